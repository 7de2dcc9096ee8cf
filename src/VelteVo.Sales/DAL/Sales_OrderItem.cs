/*
 * Maps dbo.Sales_OrderItems for LINQ to SQL: one product line of a sales order, with its product
 * code, price type and three prices, linked to the order through OrderId.
 */
namespace VelteVo.Sales.DAL
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    [Table(Name="dbo.Sales_OrderItems")]
    public class Sales_OrderItem
    {
        private Guid _OrderId;
        private EntityRef<Sales_Order> _Sales_Order;

        /// <summary>
        /// InsertWithNewId in AccountsDBDataContext sets this to a new Guid when the row is
        /// inserted, replacing any earlier value. Until then it holds whatever was set, Guid.Empty
        /// by default.
        /// </summary>
        [Column(DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
        public Guid Id { get; set; }

        [Column(Storage="_OrderId", DbType="UniqueIdentifier NOT NULL")]
        public Guid OrderId
        {
            get { return this._OrderId; }
            set
            {
                // Throws ForeignKeyReferenceAlreadyHasValueException if the order is loaded or
                // assigned and the ID differs.
                if (this._Sales_Order.HasLoadedOrAssignedValue && this._OrderId != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._OrderId = value;
            }
        }

        [Column(DbType="NVarChar(100)")]
        public string ProductCode { get; set; }

        [Column(DbType="NVarChar(20)")]
        public string PriceType { get; set; }

        /// <summary>
        /// The three prices are NOT NULL, so an item always stores each of them, 0 when never set.
        /// </summary>
        [Column(DbType="Money NOT NULL")]
        public decimal RetailPrice { get; set; }

        [Column(DbType="Money NOT NULL")]
        public decimal SalePrice { get; set; }

        [Column(DbType="Money NOT NULL")]
        public decimal ChargePrice { get; set; }

        [Association(Name="Sales_Order_Sales_OrderItem", Storage="_Sales_Order", ThisKey="OrderId", OtherKey="Id", IsForeignKey=true)]
        public Sales_Order Sales_Order
        {
            get { return this._Sales_Order.Entity; }
            set
            {
                Sales_Order previousValue = this._Sales_Order.Entity;
                // The move runs in this order: detach from the old order's Sales_OrderItems, store
                // the new entity, add to its list and copy its Id. A null order gives Guid.Empty.
                if (previousValue != value || !this._Sales_Order.HasLoadedOrAssignedValue)
                {
                    if (previousValue != null)
                    {
                        this._Sales_Order.Entity = null;
                        previousValue.Sales_OrderItems.Remove(this);
                    }
                    this._Sales_Order.Entity = value;
                    if (value != null)
                    {
                        value.Sales_OrderItems.Add(this);
                        this._OrderId = value.Id;
                    }
                    else
                    {
                        this._OrderId = default(Guid);
                    }
                }
            }
        }
    }
}
