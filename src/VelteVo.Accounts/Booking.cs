/*
 * Maps each row of dbo.Bookings to a booking under one Account that owns a set of BillableItems.
 * The Account reference keeps AccountID and the account's Bookings collection in step. The
 * BillableItems set calls back into each item, so adding or removing an item also sets or clears
 * that item's Booking. Save inserts a booking that has no identity yet and updates any other
 * through DataHelper.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace VelteVo.Accounts
{
    [Table(Name = "dbo.Bookings")]
    public class Booking : LoggableItemBase, ILoggableItem
    {
        private long _AccountID;
        private EntityRef<Account> _Account;
        private EntitySet<BillableItem> _BillableItems;

        public Booking()
        {
            this._Account = default(EntityRef<Account>);
            // The attach and detach callbacks run when items are added to or removed from this
            // set. They keep each item's Booking reference matched to the set it belongs to.
            this._BillableItems = new EntitySet<BillableItem>(new Action<BillableItem>(this.attach_BillableItems), new Action<BillableItem>(this.detach_BillableItems));
        }

        [Column(AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public long ID { get; set; }

        [Column(Storage = "_AccountID", DbType = "BigInt NOT NULL")]
        public long AccountID
        {
            get { return this._AccountID; }
            set
            {
                if (this._Account.HasLoadedOrAssignedValue && this._AccountID != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._AccountID = value;
            }
        }

        /// <summary>
        /// CanBeNull = false marks BookingNumber as required, matching the NOT NULL column.
        /// </summary>
        [Column(DbType = "NVarChar(200) NOT NULL", CanBeNull = false)]
        public string BookingNumber { get; set; }

        [Column(DbType = "DateTime NOT NULL")]
        public DateTime DateCreated { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string Description { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string Notes { get; set; }

        [Column(DbType = "Bit NOT NULL")]
        public bool IsCancelled { get; set; }

        [Column(DbType = "DateTime")]
        public DateTime? CancelledDate { get; set; }

        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string CancelledReason { get; set; }

        /// <summary>
        /// The new modifier hides the base class's LogDataXml. This property is the mapped column,
        /// and code that holds the object as LoggableItemBase reaches the hidden member instead.
        /// </summary>
        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public new string LogDataXml { get; set; }

        [Association(Name = "Account_Booking", Storage = "_Account", ThisKey = "AccountID", OtherKey = "ID", IsForeignKey = true)]
        public Account Account
        {
            get { return this._Account.Entity; }
            set
            {
                Account previousValue = this._Account.Entity;
                if (previousValue != value || this._Account.HasLoadedOrAssignedValue == false)
                {
                    if (previousValue != null)
                    {
                        this._Account.Entity = null;
                        previousValue.Bookings.Remove(this);
                    }
                    this._Account.Entity = value;
                    if (value != null)
                    {
                        value.Bookings.Add(this);
                        this._AccountID = value.ID;
                    }
                    else
                    {
                        this._AccountID = default(long);
                    }
                }
            }
        }

        /// <summary>
        /// There is no IsForeignKey here because the key lives on the item side as BookingID and is
        /// matched against this ID.
        /// </summary>
        [Association(Name = "Booking_BillableItem", Storage = "_BillableItems", ThisKey = "ID", OtherKey = "BookingID")]
        public EntitySet<BillableItem> BillableItems
        {
            get { return this._BillableItems; }
            // Assign replaces the set's contents with the given items instead of swapping the set
            // object, so the attach and detach callbacks stay in place.
            set { this._BillableItems.Assign(value); }
        }

        private void attach_BillableItems(BillableItem entity)
        {
            entity.Booking = this;
        }

        private void detach_BillableItems(BillableItem entity)
        {
            entity.Booking = null;
        }

        public Booking Save()
        {
            return (ID == 0)
                ? DataHelper.Bookings.Insert(this)
                : DataHelper.Bookings.Update(this);
        }
    }
}
