/*
 * A LINQ to SQL entity for one row of dbo.Commissions, linking a billable item to a biller account
 * and a payer account. Each column setter raises PropertyChanging and PropertyChanged, but only
 * when the value really changes. Each association setter keeps both ends of the relation in step:
 * it moves the commission between the related entities' collections and copies the new entity's ID
 * into the foreign-key column. A second partial part adds read-only figures taken from the linked
 * BillableItem. Save chooses insert or update from whether ID is still 0.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using NLog;
using VelteVo.EwayAPI;
using System.Xml.Linq;

namespace VelteVo.Accounts
{
    [Serializable]
    [Table(Name = "dbo.Commissions")]
    public partial class Commission : LoggableItemBase, ILoggableItem, INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is passed for every PropertyChanging
        /// event, so no new object is allocated on each change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private long _ID;
        private long _BillableItemID;
        private long _PayerID;
        private long _BillerID;
        private string _Description;
        private decimal _Value;
        private bool _IsCancelled;
        private string _LogDataXml;
        /// <summary>
        /// These EntityRef fields hold the related rows. _Account is bound to BillerID and
        /// _Account1 to PayerID, as set by the Association attributes below.
        /// </summary>
        private EntityRef<BillableItem> _BillableItem;
        private EntityRef<Account> _Account;
        private EntityRef<Account> _Account1;

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each reference starts unloaded and unassigned, so the foreign-key ID setters may be used
        /// until an entity is attached.
        /// </summary>
        public Commission()
        {
            _BillableItem = default(EntityRef<BillableItem>);
            _Account = default(EntityRef<Account>);
            _Account1 = default(EntityRef<Account>);
        }

        #region Columns
        /// <summary>
        /// The database generates this identity. AutoSync.OnInsert copies it back after insert, so
        /// a new, unsaved commission keeps ID 0, which Save relies on.
        /// </summary>
        [Column(Storage = "_ID", IsPrimaryKey = true, IsDbGenerated = true, DbType = "BigInt NOT NULL IDENTITY", AutoSync = AutoSync.OnInsert)]
        public long ID
        {
            get
            {
                return _ID;
            }
            set
            {
                if (_ID != value)
                {
                    SendPropertyChanging();
                    _ID = value;
                    SendPropertyChanged("ID");
                }
            }
        }

        [Column(Storage = "_BillableItemID", DbType = "BigInt NOT NULL")]
        public long BillableItemID
        {
            get
            {
                return _BillableItemID;
            }
            set
            {
                if (_BillableItemID != value)
                {
                    // After the BillableItem reference is loaded or assigned, the ID cannot be set
                    // directly; change it through the BillableItem property so that the entity and
                    // the ID stay consistent.
                    if (_BillableItem.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();

                    SendPropertyChanging();
                    _BillableItemID = value;
                    SendPropertyChanged("BillableItemID");
                }
            }
        }

        [Column(Storage = "_PayerID", DbType = "BigInt NOT NULL")]
        public long PayerID
        {
            get
            {
                return _PayerID;
            }
            set
            {
                if (_PayerID != value)
                {
                    // PayerID is guarded by _Account1, not _Account, because Account1 is the
                    // association keyed on PayerID.
                    if (_Account1.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();

                    SendPropertyChanging();
                    _PayerID = value;
                    SendPropertyChanged("PayerID");
                }
            }
        }

        [Column(Storage = "_BillerID", DbType = "BigInt NOT NULL")]
        public long BillerID
        {
            get
            {
                return _BillerID;
            }
            set
            {
                if (_BillerID != value)
                {
                    // BillerID is guarded by _Account, the association keyed on BillerID.
                    if (_Account.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();

                    SendPropertyChanging();
                    _BillerID = value;
                    SendPropertyChanged("BillerID");
                }
            }
        }

        /// <summary>
        /// The column is NOT NULL and limited to 200 characters, so a null or longer value fails
        /// when it is saved, not here.
        /// </summary>
        [Column(Storage = "_Description", DbType = "NVarChar(200) NOT NULL", CanBeNull = false)]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                if (_Description != value)
                {
                    SendPropertyChanging();
                    _Description = value;
                    SendPropertyChanged("Description");
                }
            }
        }

        [Column(Storage = "_Value", DbType = "Money NOT NULL")]
        public decimal Value
        {
            get
            {
                return _Value;
            }
            set
            {
                if (_Value != value)
                {
                    SendPropertyChanging();
                    _Value = value;
                    SendPropertyChanged("Value");
                }
            }
        }

        [Column(Storage = "_IsCancelled", DbType = "Bit NOT NULL")]
        public bool IsCancelled
        {
            get
            {
                return _IsCancelled;
            }
            set
            {
                if (_IsCancelled != value)
                {
                    SendPropertyChanging();
                    _IsCancelled = value;
                    SendPropertyChanged("IsCancelled");
                }
            }
        }

        /// <summary>
        /// UpdateCheck.Never leaves this column out of LINQ to SQL's optimistic concurrency check,
        /// so a change made elsewhere to the log XML does not cause an update conflict.
        /// </summary>
        [Column(Storage = "_LogDataXml", DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string LogDataXml
        {
            get
            {
                return _LogDataXml;
            }
            set
            {
                if (_LogDataXml != value)
                {
                    SendPropertyChanging();
                    _LogDataXml = value;
                    SendPropertyChanged("LogDataXml");
                }
            }
        }
        #endregion

        #region Associations
        /// <summary>
        /// The setter also runs when the reference has never been loaded or assigned, even if the
        /// value equals the current one. Assigning null the first time therefore still marks the
        /// reference as assigned and sets the ID to 0.
        /// </summary>
        [Association(Name = "BillableItem_Commission", Storage = "_BillableItem", ThisKey = "BillableItemID", OtherKey = "ID", IsForeignKey = true)]
        public BillableItem BillableItem
        {
            get
            {
                return _BillableItem.Entity;
            }
            set
            {
                BillableItem previous = _BillableItem.Entity;
                if (previous != value || !_BillableItem.HasLoadedOrAssignedValue)
                {
                    SendPropertyChanging();
                    // The reference is cleared before the commission is removed from the old
                    // item's Commissions. The collection's own handling may then read a consistent
                    // state instead of the old link.
                    if (previous != null)
                    {
                        _BillableItem.Entity = null;
                        previous.Commissions.Remove(this);
                    }
                    _BillableItem.Entity = value;
                    if (value != null)
                    {
                        value.Commissions.Add(this);
                        _BillableItemID = value.ID;
                    }
                    else
                    {
                        // Detaching the item resets the foreign key to 0. Saving in that state
                        // would point at an ID of 0.
                        _BillableItemID = 0;
                    }
                    SendPropertyChanged("BillableItem");
                }
            }
        }

        /// <summary>
        /// Despite its name, this property is the biller side: it writes BillerID and uses the
        /// account's Commissions collection.
        /// </summary>
        [Association(Name = "Account_Commission", Storage = "_Account", ThisKey = "BillerID", OtherKey = "ID", IsForeignKey = true)]
        public Account Account
        {
            get
            {
                return _Account.Entity;
            }
            set
            {
                Account previous = _Account.Entity;
                if (previous != value || !_Account.HasLoadedOrAssignedValue)
                {
                    SendPropertyChanging();
                    if (previous != null)
                    {
                        _Account.Entity = null;
                        previous.Commissions.Remove(this);
                    }
                    _Account.Entity = value;
                    if (value != null)
                    {
                        value.Commissions.Add(this);
                        _BillerID = value.ID;
                    }
                    else
                    {
                        _BillerID = 0;
                    }
                    SendPropertyChanged("Account");
                }
            }
        }

        /// <summary>
        /// The payer side: it writes PayerID and uses the account's Commissions1 collection, so
        /// payer and biller links are kept in separate lists on Account.
        /// </summary>
        [Association(Name = "Account_Commission1", Storage = "_Account1", ThisKey = "PayerID", OtherKey = "ID", IsForeignKey = true)]
        public Account Account1
        {
            get
            {
                return _Account1.Entity;
            }
            set
            {
                Account previous = _Account1.Entity;
                if (previous != value || !_Account1.HasLoadedOrAssignedValue)
                {
                    SendPropertyChanging();
                    if (previous != null)
                    {
                        _Account1.Entity = null;
                        previous.Commissions1.Remove(this);
                    }
                    _Account1.Entity = value;
                    if (value != null)
                    {
                        value.Commissions1.Add(this);
                        _PayerID = value.ID;
                    }
                    else
                    {
                        _PayerID = 0;
                    }
                    SendPropertyChanged("Account1");
                }
            }
        }
        #endregion

        #region Change notification
        /// <summary>
        /// PropertyChanging is raised before the field is written and PropertyChanged after, so
        /// listeners can capture the old state first.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
                PropertyChanging(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Partial methods.
        /// <summary>
        /// Whichever DataHelper.Commissions method runs, its result is returned. Callers should use
        /// that returned instance, for example to get the ID generated on insert.
        /// </summary>
        public Commission Save()
        {
            return ID == 0 ? DataHelper.Commissions.Insert(this) : DataHelper.Commissions.Update(this);
        }
        #endregion
    }

    partial class Commission
    {
        #region Public accessors

        /// <summary>
        /// These accessors read straight through BillableItem, so they need the item to be loaded
        /// or assigned; a null BillableItem throws a NullReferenceException.
        /// </summary>
        public BillingFrequency BillingFrequency
        {
            get
            {
                return BillableItem.BillingFrequency;
            }
        }

        public string BillingFrequencyDescription
        {
            get
            {
                return BillableItem.BillingFrequencyDescription;
            }
        }

        public string WebsiteQuoteID
        {
            get
            {
                // The same string that AttachmentHelper parses as a Guid for quote PDFs. It is
                // null for any other attachment type.
                return BillableItem.AttachmentType == "Website Quote" ? BillableItem.AttachmentValue : null;
            }
        }

        public DateTime? CreatedDate
        {
            get
            {
                return BillableItem.DateCreated;
            }
        }

        /// <summary>
        /// Retrieves the number of invoices created by the billing client based on the underlaying item in the commission
        /// </summary>
        public int ClientInvoiceCount
        {
            get
            {
                // Counts the item's invoice lines that are attached to an invoice, whether or not
                // that invoice is paid.
                return (from b in BillableItem.InvoiceBillableItems
                        where b.Invoice != null
                        select b).Count();
            }
        }

        /// <summary>
        /// Retrieves the number of paid invoices by the billing client based on the underlaying item in the commission
        /// </summary>
        public int ClientPaidCount
        {
            get
            {
                // A null collection gives 0. Otherwise only lines whose invoice exists and is
                // marked paid are counted, so this is never more than ClientInvoiceCount.
                if (BillableItem.InvoiceBillableItems == null) return 0;

                return (from b in BillableItem.InvoiceBillableItems
                        where (b.Invoice != null && b.Invoice.IsPaid)
                        select b).Count();
            }
        }
        #endregion
    }
}
