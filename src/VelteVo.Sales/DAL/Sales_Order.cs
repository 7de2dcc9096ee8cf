/*
 * Maps one row of the dbo.Sales_Orders table to an object that LINQ to SQL can query, track and
 * save. Each column property keeps its value in a backing field. When a new value differs from the
 * stored one, the setter raises PropertyChanging before the write and PropertyChanged after it,
 * which is how a DataContext learns of edits. Two parent links, Account and Payment, are held in
 * EntityRef fields and kept in step with the AccountId and PaymentId columns. Two child
 * collections, order histories and order items, are held in EntitySet fields whose attach and
 * detach callbacks set each child's back-reference to this order. A foreign key id can only be set
 * directly while its reference is neither loaded nor assigned; after that it must change through
 * the reference property.
 */
namespace VelteVo.Sales.DAL
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Linq.Expressions;

    /// <summary>
    /// Both notification interfaces matter to LINQ to SQL: when an entity implements
    /// INotifyPropertyChanging, a DataContext copies an entity's original values only once it is
    /// told a change is coming, instead of keeping a snapshot of every row it loads.
    /// </summary>
    [Table(Name="dbo.Sales_Orders")]
    public class Sales_Order : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// These fields are the Storage targets named in the Column attributes, so LINQ to SQL
        /// fills them directly when it reads rows. Loading from the database therefore goes around
        /// the setters and raises no change events.
        /// </summary>
        private Guid _Id;
        /// <summary>
        /// Written by two paths: the AccountId setter and the Account setter. It holds the value
        /// saved to the AccountId column, so it must always agree with the Account reference once
        /// one is assigned.
        /// </summary>
        private long? _AccountId;
        private bool _IsExistingAccount;
        private string _SalesRep;
        private string _CompanyName;
        private string _ContactFirstName;
        private string _ContactLastName;
        private string _ContactPosition;
        private string _CompanyRegistrationType;
        private string _CompanyRegistrationNumber;
        private string _AddressLine1;
        private string _AddressLine2;
        private string _Country;
        private string _StateOrTerritory;
        private string _StateOrTerritoryName;
        private string _PostCode;
        private string _SuburbOrDistrict;
        private string _ContactPhone;
        private string _ContactMobile;
        private string _ContactEmail;
        private string _OrderStatus;
        /// <summary>
        /// Unlike the other dates this one is a non-nullable DateTime. Its default,
        /// DateTime.MinValue, lies below the lower bound of the SQL Server datetime type, so it has
        /// to be set before the row is inserted.
        /// </summary>
        private DateTime _CreatedDate;
        private string _CreatedBy;
        private DateTime? _SubmittedDate;
        private string _SubmittedBy;
        private DateTime? _ResubmittedDate;
        private string _ResubmittedBy;
        private DateTime? _AcceptedDate;
        private string _AcceptedBy;
        private string _AcceptedByIP;
        private string _PaymentMethod;
        private string _PaymentMethodComments;
        private string _PaymentSchedule;
        private string _PaymentScheduleComments;
        private string _AcceptanceMethod;
        private string _AcceptanceEmail;
        private string _AcceptanceMobile;
        private string _PaymentStatus;
        /// <summary>
        /// Same two-writer pattern as _AccountId, here driven by the PaymentId and Payment setters.
        /// </summary>
        private long? _PaymentId;
        private string _OrderComments;
        private string _ProvisioningComments;
        private bool? _FeedIn;
        private bool? _FeedOut;
        private int? _DomainType;
        private string _DomainName;
        private string _UserName;
        /// <summary>
        /// Child rows whose OrderId column equals this order's Id, as given by the Association
        /// attributes on the matching properties further down.
        /// </summary>
        private EntitySet<Sales_OrderHistory> _Sales_OrderHistories;
        private EntitySet<Sales_OrderItem> _Sales_OrderItems;
        /// <summary>
        /// A default EntityRef holds no entity and reports HasLoadedOrAssignedValue as false. That
        /// flag stays false until a DataContext loads the reference or a setter assigns it.
        /// </summary>
        private EntityRef<Account> _Account;
        private EntityRef<Payment> _Payment;

        public Sales_Order()
        {
            // The EntitySet calls the first delegate for each entity added to the collection and
            // the second for each entity removed. That keeps the child's Sales_Order reference in
            // step with collection membership, whether the change comes from Add, Remove or
            // Assign.
            this._Sales_OrderHistories = new EntitySet<Sales_OrderHistory>(new Action<Sales_OrderHistory>(this.attach_Sales_OrderHistories), new Action<Sales_OrderHistory>(this.detach_Sales_OrderHistories));
            this._Sales_OrderItems = new EntitySet<Sales_OrderItem>(new Action<Sales_OrderItem>(this.attach_Sales_OrderItems), new Action<Sales_OrderItem>(this.detach_Sales_OrderItems));
            // Starting both references empty is what lets the AccountId and PaymentId setters
            // accept values on a new order. For example, AccountId = 7 succeeds here, but would
            // throw once the Account reference has been read from a context or assigned.
            this._Account = default(EntityRef<Account>);
            this._Payment = default(EntityRef<Payment>);
        }

        /// <summary>
        /// IsDbGenerated tells LINQ to SQL to leave this column out of the INSERT and read the
        /// database's value back into _Id afterwards. A Guid assigned before insert is therefore
        /// replaced by the stored one.
        /// </summary>
        [Column(Storage="_Id", DbType="UniqueIdentifier NOT NULL", IsPrimaryKey=true, IsDbGenerated=true)]
        public Guid Id
        {
            get { return this._Id; }
            set
            {
                // Each setter in this class uses this guard, so assigning an equal value raises no
                // events and does not mark the entity as changed.
                if (this._Id != value)
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }
        /// <summary>
        /// IsForeignKey marks this order as the dependent side. ThisKey AccountId is matched
        /// against the ID member of Account.
        /// </summary>
        [Association(Name="Account_Sales_Order", Storage="_Account", ThisKey="AccountId", OtherKey="ID", IsForeignKey=true)]
        public Account Account
        {
            get { return this._Account.Entity; }
            set
            {
                // Reading Entity on a deferred EntityRef can trigger the load of the parent
                // account before the comparison below.
                Account previousValue = this._Account.Entity;
                // The second condition forces the first assignment through even when the value is
                // unchanged. For example, setting null on a reference that was never loaded still
                // marks it as assigned and clears _AccountId, so later AccountId writes are
                // blocked.
                if (previousValue != value || !this._Account.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        // The reference is cleared before the old account's collection is touched.
                        // If that collection calls back into this setter, previousValue is then
                        // null and the exchange stops instead of removing again.
                        this._Account.Entity = null;
                        previousValue.Sales_Orders.Remove(this);
                    }
                    // The new entity is stored before Add for the same reason: a call back from
                    // the new parent's collection sees the value already in place and the guard
                    // above ends it.
                    this._Account.Entity = value;
                    if (value != null)
                    {
                        value.Sales_Orders.Add(this);
                        // The key is copied straight into the field, bypassing the AccountId
                        // setter and its exception. For an account with ID 42, _AccountId becomes
                        // 42 and only an "Account" change is reported, not "AccountId".
                        this._AccountId = value.ID;
                    }
                    else
                    {
                        // Detaching from any account also empties the foreign key column, so the
                        // row is saved with a NULL AccountId.
                        this._AccountId = default(long?);
                    }
                    this.SendPropertyChanged("Account");
                }
            }
        }
        [Column(Storage="_AccountId", DbType="BigInt")]
        public long? AccountId
        {
            get { return this._AccountId; }
            set
            {
                if (this._AccountId != value)
                {
                    // Once a reference has been loaded or assigned, the id may only change through
                    // Account; otherwise the stored id and the referenced entity could disagree.
                    // LINQ to SQL signals this with ForeignKeyReferenceAlreadyHasValueException.
                    if (this._Account.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._AccountId = value;
                    this.SendPropertyChanged("AccountId");
                }
            }
        }
        /// <summary>
        /// A non-nullable bool, so a new order carries false until it is set.
        /// </summary>
        [Column(Storage="_IsExistingAccount", DbType="Bit NOT NULL")]
        public bool IsExistingAccount
        {
            get { return this._IsExistingAccount; }
            set
            {
                if (this._IsExistingAccount != value)
                {
                    this.SendPropertyChanging();
                    this._IsExistingAccount = value;
                    this.SendPropertyChanged("IsExistingAccount");
                }
            }
        }
        /// <summary>
        /// CanBeNull=false marks the column as required, yet the setter itself accepts null. A null
        /// SalesRep is only rejected when changes are submitted to the NOT NULL column.
        /// </summary>
        [Column(Storage="_SalesRep", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
        public string SalesRep
        {
            get { return this._SalesRep; }
            set
            {
                // For strings, != compares contents, so writing the same text again raises
                // nothing.
                if (this._SalesRep != value)
                {
                    this.SendPropertyChanging();
                    this._SalesRep = value;
                    this.SendPropertyChanged("SalesRep");
                }
            }
        }
        /// <summary>
        /// The NVarChar lengths on these string columns are not checked in the setters. A longer
        /// value is refused only by the database when changes are submitted.
        /// </summary>
        [Column(Storage="_CompanyName", DbType="NVarChar(100)")]
        public string CompanyName
        {
            get { return this._CompanyName; }
            set
            {
                if (this._CompanyName != value)
                {
                    this.SendPropertyChanging();
                    this._CompanyName = value;
                    this.SendPropertyChanged("CompanyName");
                }
            }
        }
        [Column(Storage="_ContactFirstName", DbType="NVarChar(50)")]
        public string ContactFirstName
        {
            get { return this._ContactFirstName; }
            set
            {
                if (this._ContactFirstName != value)
                {
                    this.SendPropertyChanging();
                    this._ContactFirstName = value;
                    this.SendPropertyChanged("ContactFirstName");
                }
            }
        }
        [Column(Storage="_ContactLastName", DbType="NVarChar(50)")]
        public string ContactLastName
        {
            get { return this._ContactLastName; }
            set
            {
                if (this._ContactLastName != value)
                {
                    this.SendPropertyChanging();
                    this._ContactLastName = value;
                    this.SendPropertyChanged("ContactLastName");
                }
            }
        }
        [Column(Storage="_ContactPosition", DbType="NVarChar(100)")]
        public string ContactPosition
        {
            get { return this._ContactPosition; }
            set
            {
                if (this._ContactPosition != value)
                {
                    this.SendPropertyChanging();
                    this._ContactPosition = value;
                    this.SendPropertyChanged("ContactPosition");
                }
            }
        }
        [Column(Storage="_CompanyRegistrationType", DbType="NVarChar(20)")]
        public string CompanyRegistrationType
        {
            get { return this._CompanyRegistrationType; }
            set
            {
                if (this._CompanyRegistrationType != value)
                {
                    this.SendPropertyChanging();
                    this._CompanyRegistrationType = value;
                    this.SendPropertyChanged("CompanyRegistrationType");
                }
            }
        }
        [Column(Storage="_CompanyRegistrationNumber", DbType="NVarChar(50)")]
        public string CompanyRegistrationNumber
        {
            get { return this._CompanyRegistrationNumber; }
            set
            {
                if (this._CompanyRegistrationNumber != value)
                {
                    this.SendPropertyChanging();
                    this._CompanyRegistrationNumber = value;
                    this.SendPropertyChanged("CompanyRegistrationNumber");
                }
            }
        }
        [Column(Storage="_AddressLine1", DbType="NVarChar(100)")]
        public string AddressLine1
        {
            get { return this._AddressLine1; }
            set
            {
                if (this._AddressLine1 != value)
                {
                    this.SendPropertyChanging();
                    this._AddressLine1 = value;
                    this.SendPropertyChanged("AddressLine1");
                }
            }
        }
        [Column(Storage="_AddressLine2", DbType="NVarChar(100)")]
        public string AddressLine2
        {
            get { return this._AddressLine2; }
            set
            {
                if (this._AddressLine2 != value)
                {
                    this.SendPropertyChanging();
                    this._AddressLine2 = value;
                    this.SendPropertyChanged("AddressLine2");
                }
            }
        }
        [Column(Storage="_Country", DbType="NVarChar(50)")]
        public string Country
        {
            get { return this._Country; }
            set
            {
                if (this._Country != value)
                {
                    this.SendPropertyChanging();
                    this._Country = value;
                    this.SendPropertyChanged("Country");
                }
            }
        }
        [Column(Storage="_StateOrTerritory", DbType="NVarChar(50)")]
        public string StateOrTerritory
        {
            get { return this._StateOrTerritory; }
            set
            {
                if (this._StateOrTerritory != value)
                {
                    this.SendPropertyChanging();
                    this._StateOrTerritory = value;
                    this.SendPropertyChanged("StateOrTerritory");
                }
            }
        }
        [Column(Storage="_StateOrTerritoryName", DbType="NVarChar(200)")]
        public string StateOrTerritoryName
        {
            get { return this._StateOrTerritoryName; }
            set
            {
                if (this._StateOrTerritoryName != value)
                {
                    this.SendPropertyChanging();
                    this._StateOrTerritoryName = value;
                    this.SendPropertyChanged("StateOrTerritoryName");
                }
            }
        }
        [Column(Storage="_PostCode", DbType="NVarChar(50)")]
        public string PostCode
        {
            get { return this._PostCode; }
            set
            {
                if (this._PostCode != value)
                {
                    this.SendPropertyChanging();
                    this._PostCode = value;
                    this.SendPropertyChanged("PostCode");
                }
            }
        }
        [Column(Storage="_SuburbOrDistrict", DbType="NVarChar(50)")]
        public string SuburbOrDistrict
        {
            get { return this._SuburbOrDistrict; }
            set
            {
                if (this._SuburbOrDistrict != value)
                {
                    this.SendPropertyChanging();
                    this._SuburbOrDistrict = value;
                    this.SendPropertyChanged("SuburbOrDistrict");
                }
            }
        }
        [Column(Storage="_ContactPhone", DbType="NVarChar(50)")]
        public string ContactPhone
        {
            get { return this._ContactPhone; }
            set
            {
                if (this._ContactPhone != value)
                {
                    this.SendPropertyChanging();
                    this._ContactPhone = value;
                    this.SendPropertyChanged("ContactPhone");
                }
            }
        }
        [Column(Storage="_ContactMobile", DbType="NVarChar(50)")]
        public string ContactMobile
        {
            get { return this._ContactMobile; }
            set
            {
                if (this._ContactMobile != value)
                {
                    this.SendPropertyChanging();
                    this._ContactMobile = value;
                    this.SendPropertyChanged("ContactMobile");
                }
            }
        }
        [Column(Storage="_ContactEmail", DbType="NVarChar(50)")]
        public string ContactEmail
        {
            get { return this._ContactEmail; }
            set
            {
                if (this._ContactEmail != value)
                {
                    this.SendPropertyChanging();
                    this._ContactEmail = value;
                    this.SendPropertyChanged("ContactEmail");
                }
            }
        }
        /// <summary>
        /// Another required text column. Like SalesRep and CreatedBy, it needs a non-null value
        /// before insert.
        /// </summary>
        [Column(Storage="_OrderStatus", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string OrderStatus
        {
            get { return this._OrderStatus; }
            set
            {
                if (this._OrderStatus != value)
                {
                    this.SendPropertyChanging();
                    this._OrderStatus = value;
                    this.SendPropertyChanged("OrderStatus");
                }
            }
        }
        [Column(Storage="_CreatedDate", DbType="DateTime NOT NULL")]
        public DateTime CreatedDate
        {
            get { return this._CreatedDate; }
            set
            {
                if (this._CreatedDate != value)
                {
                    this.SendPropertyChanging();
                    this._CreatedDate = value;
                    this.SendPropertyChanged("CreatedDate");
                }
            }
        }
        [Column(Storage="_CreatedBy", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string CreatedBy
        {
            get { return this._CreatedBy; }
            set
            {
                if (this._CreatedBy != value)
                {
                    this.SendPropertyChanging();
                    this._CreatedBy = value;
                    this.SendPropertyChanged("CreatedBy");
                }
            }
        }
        /// <summary>
        /// Nullable dates use the lifted != operator, so moving from null to a date, or from a date
        /// back to null, counts as a change and raises both events.
        /// </summary>
        [Column(Storage="_SubmittedDate", DbType="DateTime")]
        public DateTime? SubmittedDate
        {
            get { return this._SubmittedDate; }
            set
            {
                if (this._SubmittedDate != value)
                {
                    this.SendPropertyChanging();
                    this._SubmittedDate = value;
                    this.SendPropertyChanged("SubmittedDate");
                }
            }
        }
        [Column(Storage="_SubmittedBy", DbType="NVarChar(100)")]
        public string SubmittedBy
        {
            get { return this._SubmittedBy; }
            set
            {
                if (this._SubmittedBy != value)
                {
                    this.SendPropertyChanging();
                    this._SubmittedBy = value;
                    this.SendPropertyChanged("SubmittedBy");
                }
            }
        }
        [Column(Storage="_ResubmittedDate", DbType="DateTime")]
        public DateTime? ResubmittedDate
        {
            get { return this._ResubmittedDate; }
            set
            {
                if (this._ResubmittedDate != value)
                {
                    this.SendPropertyChanging();
                    this._ResubmittedDate = value;
                    this.SendPropertyChanged("ResubmittedDate");
                }
            }
        }
        [Column(Storage="_ResubmittedBy", DbType="NVarChar(100)")]
        public string ResubmittedBy
        {
            get { return this._ResubmittedBy; }
            set
            {
                if (this._ResubmittedBy != value)
                {
                    this.SendPropertyChanging();
                    this._ResubmittedBy = value;
                    this.SendPropertyChanged("ResubmittedBy");
                }
            }
        }
        [Column(Storage="_AcceptedDate", DbType="DateTime")]
        public DateTime? AcceptedDate
        {
            get { return this._AcceptedDate; }
            set
            {
                if (this._AcceptedDate != value)
                {
                    this.SendPropertyChanging();
                    this._AcceptedDate = value;
                    this.SendPropertyChanged("AcceptedDate");
                }
            }
        }
        [Column(Storage="_AcceptedBy", DbType="NVarChar(100)")]
        public string AcceptedBy
        {
            get { return this._AcceptedBy; }
            set
            {
                if (this._AcceptedBy != value)
                {
                    this.SendPropertyChanging();
                    this._AcceptedBy = value;
                    this.SendPropertyChanged("AcceptedBy");
                }
            }
        }
        /// <summary>
        /// Stored as text of at most 50 characters, with no format check in this class.
        /// </summary>
        [Column(Storage="_AcceptedByIP", DbType="NVarChar(50)")]
        public string AcceptedByIP
        {
            get { return this._AcceptedByIP; }
            set
            {
                if (this._AcceptedByIP != value)
                {
                    this.SendPropertyChanging();
                    this._AcceptedByIP = value;
                    this.SendPropertyChanged("AcceptedByIP");
                }
            }
        }
        [Column(Storage="_PaymentMethod", DbType="NVarChar(50)")]
        public string PaymentMethod
        {
            get { return this._PaymentMethod; }
            set
            {
                if (this._PaymentMethod != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentMethod = value;
                    this.SendPropertyChanged("PaymentMethod");
                }
            }
        }
        /// <summary>
        /// NVarChar(MAX) columns have no practical length limit, unlike the 50 and 100 character
        /// fields around them.
        /// </summary>
        [Column(Storage="_PaymentMethodComments", DbType="NVarChar(MAX)")]
        public string PaymentMethodComments
        {
            get { return this._PaymentMethodComments; }
            set
            {
                if (this._PaymentMethodComments != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentMethodComments = value;
                    this.SendPropertyChanged("PaymentMethodComments");
                }
            }
        }
        [Column(Storage="_PaymentSchedule", DbType="NVarChar(50)")]
        public string PaymentSchedule
        {
            get { return this._PaymentSchedule; }
            set
            {
                if (this._PaymentSchedule != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentSchedule = value;
                    this.SendPropertyChanged("PaymentSchedule");
                }
            }
        }
        [Column(Storage="_PaymentScheduleComments", DbType="NVarChar(MAX)")]
        public string PaymentScheduleComments
        {
            get { return this._PaymentScheduleComments; }
            set
            {
                if (this._PaymentScheduleComments != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentScheduleComments = value;
                    this.SendPropertyChanged("PaymentScheduleComments");
                }
            }
        }
        [Column(Storage="_AcceptanceMethod", DbType="NVarChar(50)")]
        public string AcceptanceMethod
        {
            get { return this._AcceptanceMethod; }
            set
            {
                if (this._AcceptanceMethod != value)
                {
                    this.SendPropertyChanging();
                    this._AcceptanceMethod = value;
                    this.SendPropertyChanged("AcceptanceMethod");
                }
            }
        }
        [Column(Storage="_AcceptanceEmail", DbType="NVarChar(50)")]
        public string AcceptanceEmail
        {
            get { return this._AcceptanceEmail; }
            set
            {
                if (this._AcceptanceEmail != value)
                {
                    this.SendPropertyChanging();
                    this._AcceptanceEmail = value;
                    this.SendPropertyChanged("AcceptanceEmail");
                }
            }
        }
        [Column(Storage="_AcceptanceMobile", DbType="NVarChar(50)")]
        public string AcceptanceMobile
        {
            get { return this._AcceptanceMobile; }
            set
            {
                if (this._AcceptanceMobile != value)
                {
                    this.SendPropertyChanging();
                    this._AcceptanceMobile = value;
                    this.SendPropertyChanged("AcceptanceMobile");
                }
            }
        }
        [Column(Storage="_PaymentStatus", DbType="NVarChar(50)")]
        public string PaymentStatus
        {
            get { return this._PaymentStatus; }
            set
            {
                if (this._PaymentStatus != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentStatus = value;
                    this.SendPropertyChanged("PaymentStatus");
                }
            }
        }
        [Column(Storage="_PaymentId", DbType="BigInt")]
        public long? PaymentId
        {
            get { return this._PaymentId; }
            set
            {
                if (this._PaymentId != value)
                {
                    // Same rule as AccountId: once the Payment reference has been loaded or
                    // assigned, the id must change through Payment, or this exception is thrown.
                    if (this._Payment.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._PaymentId = value;
                    this.SendPropertyChanged("PaymentId");
                }
            }
        }
        [Column(Storage="_OrderComments", DbType="NVarChar(MAX)")]
        public string OrderComments
        {
            get { return this._OrderComments; }
            set
            {
                if (this._OrderComments != value)
                {
                    this.SendPropertyChanging();
                    this._OrderComments = value;
                    this.SendPropertyChanged("OrderComments");
                }
            }
        }
        [Column(Storage="_ProvisioningComments", DbType="NVarChar(MAX)")]
        public string ProvisioningComments
        {
            get { return this._ProvisioningComments; }
            set
            {
                if (this._ProvisioningComments != value)
                {
                    this.SendPropertyChanging();
                    this._ProvisioningComments = value;
                    this.SendPropertyChanged("ProvisioningComments");
                }
            }
        }
        /// <summary>
        /// This column and the three after it give no DbType, so LINQ to SQL infers the SQL type
        /// from the CLR type. Here that is a nullable bool.
        /// </summary>
        [Column(Storage="_FeedIn")]
        public bool? FeedIn
        {
            get { return this._FeedIn; }
            set
            {
                if (this._FeedIn != value)
                {
                    this.SendPropertyChanging();
                    this._FeedIn = value;
                    this.SendPropertyChanged("FeedIn");
                }
            }
        }
        [Column(Storage="_FeedOut")]
        public bool? FeedOut
        {
            get { return this._FeedOut; }
            set
            {
                if (this._FeedOut != value)
                {
                    this.SendPropertyChanging();
                    this._FeedOut = value;
                    this.SendPropertyChanged("FeedOut");
                }
            }
        }
        /// <summary>
        /// DomainType is kept as a plain nullable int; this class gives its values no meaning.
        /// </summary>
        [Column(Storage="_DomainType")]
        public int? DomainType
        {
            get { return this._DomainType; }
            set
            {
                if (this._DomainType != value)
                {
                    this.SendPropertyChanging();
                    this._DomainType = value;
                    this.SendPropertyChanged("DomainType");
                }
            }
        }
        [Column(Storage="_DomainName")]
        public string DomainName
        {
            get { return this._DomainName; }
            set
            {
                if (this._DomainName != value)
                {
                    this.SendPropertyChanging();
                    this._DomainName = value;
                    this.SendPropertyChanged("DomainName");
                }
            }
        }
        [Column(Storage="_UserName")]
        public string UserName
        {
            get { return this._UserName; }
            set
            {
                if (this._UserName != value)
                {
                    this.SendPropertyChanging();
                    this._UserName = value;
                    this.SendPropertyChanged("UserName");
                }
            }
        }

        /// <summary>
        /// Unlike Account and Payment, this association has no IsForeignKey flag, so this order is
        /// the parent side. Its Id is matched against each child's OrderId.
        /// </summary>
        [Association(Name = "Sales_Order_Sales_OrderHistory", Storage = "_Sales_OrderHistories", OtherKey = "OrderId", ThisKey = "Id")]
        public EntitySet<Sales_OrderHistory> Sales_OrderHistories
        {
            get { return this._Sales_OrderHistories; }
            // Assign replaces the collection's contents with the given items instead of swapping
            // the EntitySet instance. Removed and added items still pass through the detach and
            // attach callbacks from the constructor.
            set { this._Sales_OrderHistories.Assign(value); }
        }
        [Association(Name = "Sales_Order_Sales_OrderItem", Storage = "_Sales_OrderItems", OtherKey = "OrderId", ThisKey = "Id")]
        public EntitySet<Sales_OrderItem> Sales_OrderItems
        {
            get { return this._Sales_OrderItems; }
            // Same replacement rule as the history collection: the field always keeps the
            // EntitySet built in the constructor, with its callbacks.
            set { this._Sales_OrderItems.Assign(value); }
        }
        /// <summary>
        /// Mirrors the Account association, matching PaymentId against the ID member of Payment.
        /// </summary>
        [Association(Name="Payment_Sales_Order", Storage="_Payment", ThisKey="PaymentId", OtherKey="ID", IsForeignKey=true)]
        public Payment Payment
        {
            get { return this._Payment.Entity; }
            set
            {
                Payment previousValue = this._Payment.Entity;
                // Follows the same order as the Account setter: force the first assignment, detach
                // from the old payment, store the new one, attach, then copy its key.
                if (previousValue != value || !this._Payment.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        this._Payment.Entity = null;
                        previousValue.Sales_Orders.Remove(this);
                    }
                    this._Payment.Entity = value;
                    if (value != null)
                    {
                        value.Sales_Orders.Add(this);
                        // The payment's ID goes straight into _PaymentId, so the PaymentId guard
                        // is not triggered and only "Payment" is reported.
                        this._PaymentId = value.ID;
                    }
                    else
                    {
                        this._PaymentId = default(long?);
                    }
                    this.SendPropertyChanged("Payment");
                }
            }
        }
        /// <summary>
        /// PropertyChanging is what a DataContext listens to in order to copy original values.
        /// PropertyChanged serves other listeners, such as data binding.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;
 

        /// <summary>
        /// This sends no property name; every call reuses the one shared empty-name argument
        /// object. Listeners learn only that this entity is about to change, not which member.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Called after the field write with the changed property's name. A new argument object is
        /// created for each call.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// SendPropertyChanging runs first so change tracking records this order before the link
        /// changes. The child's Sales_Order is then pointed at this order to match its new
        /// collection membership.
        /// </summary>
        private void attach_Sales_OrderHistories(Sales_OrderHistory entity)
        {
            this.SendPropertyChanging();
            entity.Sales_Order = this;
        }

        /// <summary>
        /// When a child leaves the collection, its Sales_Order reference is cleared so that both
        /// sides of the link agree.
        /// </summary>
        private void detach_Sales_OrderHistories(Sales_OrderHistory entity)
        {
            this.SendPropertyChanging();
            entity.Sales_Order = null;
        }

        /// <summary>
        /// Same pattern as the history callbacks, applied to order items.
        /// </summary>
        private void attach_Sales_OrderItems(Sales_OrderItem entity)
        {
            this.SendPropertyChanging();
            entity.Sales_Order = this;
        }

        /// <summary>
        /// Clears the item's back-reference after the order has announced a change.
        /// </summary>
        private void detach_Sales_OrderItems(Sales_OrderItem entity)
        {
            this.SendPropertyChanging();
            entity.Sales_Order = null;
        }
    
        /// <summary>
        /// A static field, so it is initialised before any instance is created and one empty-name
        /// argument object serves every SendPropertyChanging call on every order.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
       

    }
}
