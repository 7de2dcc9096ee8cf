/*
 * Maps rows of the dbo.Vendors table to objects for LINQ to SQL, so a DataContext can load, track
 * and save vendors. Each scalar property is backed by a private field and raises PropertyChanging
 * before a write and PropertyChanged after it, but only when the new value differs. The Accounts
 * and Payments sets hold the rows whose VendorID matches this vendor's ID. The constructor wires
 * callbacks into both sets, so that adding or removing a child also sets or clears that child's
 * Vendor property.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using EasyList.Data.DAL.Repository;
using VelteVo.Accounts;

namespace VelteVo.Sales.DAL
{
    /// <summary>
    /// The Table attribute ties this class to dbo.Vendors, and each Column attribute below ties a
    /// property to a column of that table.
    /// </summary>
    [Table(Name="dbo.Vendors")]
    public class Vendor : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is reused for every PropertyChanging
        /// raise, so setters allocate nothing here; listeners cannot learn from it which property
        /// is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        /// <summary>
        /// The Storage names in the Column attributes point at these fields, so LINQ to SQL fills
        /// them directly when it loads a row and raises no change events while doing so.
        /// </summary>
        private long _ID;
        
        private string _Name;
        
        private long _AgencyID;
        
        /// <summary>
        /// The child collections are created in the constructor and never replaced, because the
        /// property setters only reassign their contents.
        /// </summary>
        private EntitySet<Account> _Accounts;
        
        private string _EwayAccountID;
        
        private string _SSOWebsiteName;

        private EntitySet<Payment> _Payments;
        
        private string _InvoiceEmailTemplate;
        
        private string _FirstReminderEmailTemplate;
        
        private string _SecondReminderEmailTemplate;
        
        private string _FinalReminderEmailTemplate;
        
        private string _ServicesSuspendedEmailTemplate;
        
        private string _ServicesCancelledEmailTemplate;
        
        private string _CreditCardExpiringEmailTemplate;
        
        private string _BPayBillerCode;

        public Vendor()
        {
            // Creating both sets here with attach and detach callbacks ties each added or removed
            // child back to this vendor; a set built without them would leave the child's Vendor
            // reference untouched.
            _Accounts = new EntitySet<Account>(new Action<Account>(this.attach_Accounts), new Action<Account>(this.detach_Accounts));
            _Payments = new EntitySet<Payment>(new Action<Payment>(this.attach_Payments), new Action<Payment>(this.detach_Payments));
        }

        /// <summary>
        /// The database generates ID as an identity, and AutoSync.OnInsert reads it back after the
        /// insert, so a new Vendor holds 0 until its insert has been submitted.
        /// </summary>
        [Column(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                // Setting the same value again, such as 5 over 5, passes neither branch step, so
                // no event fires and the tracker records no change.
                if ((this._ID != value)) 
                {
                    // The Changing raise must come before the field write so a listener can still
                    // see the old value; the Changed raise follows the write and names the
                    // property.
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        [Column(Storage="_Name", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                // For strings, != compares contents, so assigning a different instance holding the
                // same text counts as no change, while null and "" count as different.
                if ((this._Name != value)) 
                {
                    this.SendPropertyChanging();
                    this._Name = value;
                    this.SendPropertyChanged("Name");
                }
            }
        }

        [Column(Storage="_AgencyID", DbType="BigInt NOT NULL")]
        public long AgencyID
        {
            get
            {
                return this._AgencyID;
            }
            set
            {
                if ((this._AgencyID != value)) 
                {
                    this.SendPropertyChanging();
                    this._AgencyID = value;
                    this.SendPropertyChanged("AgencyID");
                }
            }
        }

        /// <summary>
        /// The mapping declares this column NOT NULL with a maximum of 20 characters, and the
        /// setter itself checks neither null nor length.
        /// </summary>
        [Column(Storage = "_EwayAccountID", DbType = "NVarChar(20) NOT NULL", CanBeNull = false)]
        public string EwayAccountID
        {
            get
            {
                return this._EwayAccountID;
            }
            set
            {
                if ((this._EwayAccountID != value))
                {
                    this.SendPropertyChanging();
                    this._EwayAccountID = value;
                    this.SendPropertyChanged("EwayAccountID");
                }
            }
        }

        [Column(Storage = "_SSOWebsiteName", DbType = "NVarChar(50) NOT NULL", CanBeNull = false)]
        public string SSOWebsiteName
        {
            get
            {
                return this._SSOWebsiteName;
            }
            set
            {
                if ((this._SSOWebsiteName != value))
                {
                    this.SendPropertyChanging();
                    this._SSOWebsiteName = value;
                    this.SendPropertyChanged("SSOWebsiteName");
                }
            }
        }
        
        /// <summary>
        /// The template columns leave CanBeNull at its default, so each may hold null, which is
        /// stored as NULL, and each is limited to 100 characters in the database.
        /// </summary>
        [Column(Storage="_InvoiceEmailTemplate", DbType="NVarChar(100)")]
        public string InvoiceEmailTemplate
        {
            get
            {
                return this._InvoiceEmailTemplate;
            }
            set
            {
                if ((this._InvoiceEmailTemplate != value))
                {
                    this.SendPropertyChanging();
                    this._InvoiceEmailTemplate = value;
                    this.SendPropertyChanged("InvoiceEmailTemplate");
                }
            }
        }
        
        [Column(Storage="_FirstReminderEmailTemplate", DbType="NVarChar(100)")]
        public string FirstReminderEmailTemplate
        {
            get
            {
                return this._FirstReminderEmailTemplate;
            }
            set
            {
                if ((this._FirstReminderEmailTemplate != value))
                {
                    this.SendPropertyChanging();
                    this._FirstReminderEmailTemplate = value;
                    this.SendPropertyChanged("FirstReminderEmailTemplate");
                }
            }
        }
        
        [Column(Storage="_SecondReminderEmailTemplate", DbType="NVarChar(100)")]
        public string SecondReminderEmailTemplate
        {
            get
            {
                return this._SecondReminderEmailTemplate;
            }
            set
            {
                if ((this._SecondReminderEmailTemplate != value))
                {
                    this.SendPropertyChanging();
                    this._SecondReminderEmailTemplate = value;
                    this.SendPropertyChanged("SecondReminderEmailTemplate");
                }
            }
        }
        
        [Column(Storage="_FinalReminderEmailTemplate", DbType="NVarChar(100)")]
        public string FinalReminderEmailTemplate
        {
            get
            {
                return this._FinalReminderEmailTemplate;
            }
            set
            {
                if ((this._FinalReminderEmailTemplate != value))
                {
                    this.SendPropertyChanging();
                    this._FinalReminderEmailTemplate = value;
                    this.SendPropertyChanged("FinalReminderEmailTemplate");
                }
            }
        }
        
        [Column(Storage="_ServicesSuspendedEmailTemplate", DbType="NVarChar(100)")]
        public string ServicesSuspendedEmailTemplate
        {
            get
            {
                return this._ServicesSuspendedEmailTemplate;
            }
            set
            {
                if ((this._ServicesSuspendedEmailTemplate != value))
                {
                    this.SendPropertyChanging();
                    this._ServicesSuspendedEmailTemplate = value;
                    this.SendPropertyChanged("ServicesSuspendedEmailTemplate");
                }
            }
        }
        
        [Column(Storage="_ServicesCancelledEmailTemplate", DbType="NVarChar(100)")]
        public string ServicesCancelledEmailTemplate
        {
            get
            {
                return this._ServicesCancelledEmailTemplate;
            }
            set
            {
                if ((this._ServicesCancelledEmailTemplate != value))
                {
                    this.SendPropertyChanging();
                    this._ServicesCancelledEmailTemplate = value;
                    this.SendPropertyChanged("ServicesCancelledEmailTemplate");
                }
            }
        }
        
        [Column(Storage="_CreditCardExpiringEmailTemplate", DbType="NVarChar(100)")]
        public string CreditCardExpiringEmailTemplate
        {
            get
            {
                return this._CreditCardExpiringEmailTemplate;
            }
            set
            {
                if ((this._CreditCardExpiringEmailTemplate != value))
                {
                    this.SendPropertyChanging();
                    this._CreditCardExpiringEmailTemplate = value;
                    this.SendPropertyChanged("CreditCardExpiringEmailTemplate");
                }
            }
        }

        [Column(Storage = "_BPayBillerCode", DbType = "NVarChar(100)")]
        public string BPayBillerCode
        {
            get
            {
                return this._BPayBillerCode;
            }
            set
            {
                if ((this._BPayBillerCode != value))
                {
                    this.SendPropertyChanging();
                    this._BPayBillerCode = value;
                    this.SendPropertyChanged("BPayBillerCode");
                }
            }
        }
        
        /// <summary>
        /// ThisKey and OtherKey define the join: an Account belongs here when its VendorID equals
        /// this vendor's ID.
        /// </summary>
        [Association(Name="Vendor_Account", Storage="_Accounts", ThisKey="ID", OtherKey="VendorID")]
        public EntitySet<Account> Accounts
        {
            get
            {
                return this._Accounts;
            }
            set
            {
                // Assign copies the given items into the existing set rather than swapping in a
                // new instance, so the callbacks wired in the constructor stay in place.
                this._Accounts.Assign(value);
            }
        }

        [Association(Name = "Vendor_Payment", Storage = "_Payments", ThisKey = "ID", OtherKey = "VendorID")]
        public EntitySet<Payment> Payments
        {
            get
            {
                return this._Payments;
            }
            set
            {
                // Uses the same Assign approach as Accounts, so the payment callbacks also survive
                // a reassignment.
                this._Payments.Assign(value);
            }
        }
        
        /// <summary>
        /// Raised before a scalar property changes, and also when a child is attached or detached.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checking for null first means raising with no subscribers does nothing; every call
        /// passes the shared empty-name args.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // Unlike the Changing event, each raise allocates fresh args carrying the property
                // name given by the setter.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Runs when an Account is added to Accounts. It signals a pending change on this vendor
        /// first, then points the child's Vendor at this instance so both sides of the relation
        /// agree.
        /// </summary>
        private void attach_Accounts(Account entity)
        {
            this.SendPropertyChanging();
            entity.Vendor = this;
        }
        
        /// <summary>
        /// Runs when an Account is removed from Accounts, and clears the child's Vendor so the
        /// child no longer refers to this vendor.
        /// </summary>
        private void detach_Accounts(Account entity)
        {
            this.SendPropertyChanging();
            entity.Vendor = null;
        }

        /// <summary>
        /// Works like attach_Accounts for the Payments set: it signals a change, then sets the
        /// payment's Vendor to this instance.
        /// </summary>
        private void attach_Payments(Payment entity)
        {
            this.SendPropertyChanging();
            entity.Vendor = this;
        }

        /// <summary>
        /// Works like detach_Accounts for Payments: a removed payment has its Vendor reference
        /// cleared after the change signal.
        /// </summary>
        private void detach_Payments(Payment entity)
        {
            this.SendPropertyChanging();
            entity.Vendor = null;
        }
    }
}
