/*
 * Maps dbo.Sales_Products for LINQ to SQL. Each product has a code and a description, optional
 * retail and floor prices in plain, monthly and weekly forms, and audit fields. It may also have a
 * parent product from the same table, linked through ParentId.
 */
namespace VelteVo.Sales.DAL
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    [Table(Name="dbo.Sales_Products")]
    public class Sales_Product
    {
        private Guid? _ParentId;
        private EntityRef<Sales_Product> _Sales_Product1;

        /// <summary>
        /// InsertWithNewId in AccountsDBDataContext sets this to a new Guid at insert time.
        /// </summary>
        [Column(DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
        public Guid Id { get; set; }

        [Column(Storage="_ParentId", DbType="UniqueIdentifier")]
        public Guid? ParentId
        {
            get { return this._ParentId; }
            set
            {
                // While a parent is loaded or assigned, setting a different ParentId throws;
                // change the parent through Sales_Product1.
                if (this._Sales_Product1.HasLoadedOrAssignedValue && this._ParentId != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._ParentId = value;
            }
        }

        /// <summary>
        /// Code and Description map to NOT NULL columns, so a null value fails at insert.
        /// </summary>
        [Column(DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
        public string Code { get; set; }

        [Column(DbType="NVarChar(500) NOT NULL", CanBeNull=false)]
        public string Description { get; set; }

        [Column(DbType="Money")]
        public decimal? RetailPrice { get; set; }

        [Column(DbType="Money")]
        public decimal? FloorPrice { get; set; }

        [Column(DbType="Money")]
        public decimal? RetailPriceMonthly { get; set; }

        [Column(DbType="Money")]
        public decimal? FloorPriceMonthly { get; set; }

        [Column(DbType="Money")]
        public decimal? RetailPriceWeekly { get; set; }

        [Column(DbType="Money")]
        public decimal? FloorPriceWeekly { get; set; }

        [Column(DbType="NVarChar(100)")]
        public string Creator { get; set; }

        /// <summary>
        /// Created is required; Modified and its Modifier may be null.
        /// </summary>
        [Column(DbType="DateTime NOT NULL")]
        public DateTime Created { get; set; }

        [Column(DbType="NVarChar(100)")]
        public string Modifier { get; set; }

        [Column(DbType="DateTime")]
        public DateTime? Modified { get; set; }

        [Association(Name="Sales_Product_Sales_Product", Storage="_Sales_Product1", ThisKey="ParentId", OtherKey="Id", IsForeignKey=true)]
        public Sales_Product Sales_Product1
        {
            get { return this._Sales_Product1.Entity; }
            set
            {
                // Sets only this side: there is no children collection to update, and the key is
                // copied even when the same parent is given again. A null parent clears ParentId.
                this._Sales_Product1.Entity = value;
                if (value != null)
                {
                    this._ParentId = value.Id;
                }
                else
                {
                    this._ParentId = default(Guid?);
                }
            }
        }
    }
}
