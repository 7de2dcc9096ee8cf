/*
 * Maps dbo.Payments for LINQ to SQL, linking each payment to its account, an optional vendor and
 * its sales orders. The key setters refuse a change once the related entity is loaded or assigned.
 * Links are therefore changed through the Account and Vendor properties, which keep the key and
 * the other side's Payments set in step.
 */
namespace VelteVo.Sales.DAL
{
    using System;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// A row of dbo.Payments as the sales orders see it; VelteVo.Accounts.Payment writes them.
    /// </summary>
    [Table(Name="dbo.Payments")]
    public class Payment
    {
        private long _AccountID;
        private long? _VendorID;
        private EntityRef<Account> _Account;
        private EntityRef<Vendor> _Vendor;
        private EntitySet<Sales_Order> _Sales_Orders;

        public Payment()
        {
            // The callbacks set or clear Payment on a Sales_Order as it is added to or removed
            // from Sales_Orders, so both sides stay linked.
            this._Sales_Orders = new EntitySet<Sales_Order>(new Action<Sales_Order>(this.attach_Sales_Orders), new Action<Sales_Order>(this.detach_Sales_Orders));
        }

        /// <summary>
        /// The database makes this identity value, and LINQ to SQL reads it back after the insert.
        /// </summary>
        [Column(AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long ID { get; set; }

        [Column(Storage="_AccountID", DbType="BigInt NOT NULL")]
        public long AccountID
        {
            get { return this._AccountID; }
            set
            {
                // Throws ForeignKeyReferenceAlreadyHasValueException when Account is loaded or
                // assigned and the ID differs; setting the same ID again is allowed.
                if (this._Account.HasLoadedOrAssignedValue && this._AccountID != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._AccountID = value;
            }
        }

        [Column(Storage="_VendorID", DbType="BigInt")]
        public long? VendorID
        {
            get { return this._VendorID; }
            set
            {
                if (this._Vendor.HasLoadedOrAssignedValue && this._VendorID != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._VendorID = value;
            }
        }

        [Column(DbType="Money NOT NULL")]
        public decimal PaymentAmount { get; set; }

        [Association(Name="Account_Payment", Storage="_Account", ThisKey="AccountID", OtherKey="ID", IsForeignKey=true)]
        public Account Account
        {
            get { return this._Account.Entity; }
            set
            {
                Account previousValue = this._Account.Entity;
                // This also runs when the same account is given but nothing was loaded yet. Entity
                // is cleared before Remove, so if that removal calls back into this setter with
                // null, the previous and new values are both null and the call ends at once.
                if (previousValue != value || !this._Account.HasLoadedOrAssignedValue)
                {
                    if (previousValue != null)
                    {
                        this._Account.Entity = null;
                        previousValue.Payments.Remove(this);
                    }
                    this._Account.Entity = value;
                    if (value != null)
                    {
                        value.Payments.Add(this);
                        this._AccountID = value.ID;
                    }
                    else
                    {
                        // Clearing the account leaves AccountID at 0.
                        this._AccountID = default(long);
                    }
                }
            }
        }

        [Association(Name="Vendor_Payment", Storage="_Vendor", ThisKey="VendorID", OtherKey="ID", IsForeignKey=true)]
        public Vendor Vendor
        {
            get { return this._Vendor.Entity; }
            set
            {
                Vendor previousValue = this._Vendor.Entity;
                if (previousValue != value || !this._Vendor.HasLoadedOrAssignedValue)
                {
                    if (previousValue != null)
                    {
                        this._Vendor.Entity = null;
                        previousValue.Payments.Remove(this);
                    }
                    this._Vendor.Entity = value;
                    if (value != null)
                    {
                        value.Payments.Add(this);
                        this._VendorID = value.ID;
                    }
                    else
                    {
                        // Unlike AccountID, clearing the vendor sets VendorID to null, matching
                        // its nullable column.
                        this._VendorID = default(long?);
                    }
                }
            }
        }

        [Association(Name="Payment_Sales_Order", Storage="_Sales_Orders", ThisKey="ID", OtherKey="PaymentId")]
        public EntitySet<Sales_Order> Sales_Orders
        {
            get { return this._Sales_Orders; }
            // Assign replaces the set's contents with the given orders rather than swapping the
            // set object, so the attach and detach callbacks run for them.
            set { this._Sales_Orders.Assign(value); }
        }

        private void attach_Sales_Orders(Sales_Order entity)
        {
            entity.Payment = this;
        }

        private void detach_Sales_Orders(Sales_Order entity)
        {
            entity.Payment = null;
        }
    }
}
