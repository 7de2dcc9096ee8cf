/*
 * Maps one row of the dbo.Payments table to a LINQ to SQL entity and adds display and totalling
 * helpers on top of the mapped columns. Each column setter skips unchanged values and raises
 * PropertyChanging before the write and PropertyChanged after it, which is what the data context's
 * change tracking relies on. Four foreign-key associations (invoice, refunded payment, vendor,
 * account) keep the object reference, the raw ID column and the parent's child collection in step.
 * Save refreshes the stored status text and then routes to insert or update depending on whether
 * an ID has been assigned. ListResponse pairs a list of items with a separately set total count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Linq.Expressions;
using Componax.ExtensionMethods;
using VelteVo.EwayAPI;
using NLog;
using System.Xml.Serialization;

namespace VelteVo.Accounts
{
    /// <summary>
    /// The Table attribute binds this type to dbo.Payments, so LINQ to SQL materialises query rows
    /// into it and writes tracked changes back to that table.
    /// </summary>
    [Table(Name="dbo.Payments")]
    [Serializable]
    public class Payment : LoggableItemBase, INotifyPropertyChanging, INotifyPropertyChanged, ILoggableItem
    {
		
        /// <summary>
        /// One shared instance with an empty property name is reused for every PropertyChanging
        /// event, so no event args object is allocated per write; listeners learn only that some
        /// column is about to change, not which one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        private long _ID;
		
        private long _AccountID;

        private System.Nullable<long> _VendorID;
		
        private int _PaymentMethodID;

        private int _PaymentStatusID;
		
        private int _NotificationStatusID;
		
        private System.DateTime _PaymentDate;

        private string _PaymentDescription;
		
        private string _StatusDescription;
		
        private string _PaymentMethodDescription;

        private decimal _PaymentAmount;
		
        private string _CurrencyCode;

        private bool _IsRefund;
		
        /// <summary>
        /// Holds the ID of the payment this row refunds; the Refund association keys on it, and
        /// RefundPayments on the other payment is the reverse side.
        /// </summary>
        private System.Nullable<long> _RefundedPaymentID;
		
        private bool _IsInvoicePayment;
		
        private System.Nullable<long> _PaidInvoiceID;
		
        private string _PaymentReference;
		
        private string _PaymentDetailsType;
		
        private System.Nullable<double> _PaymentDetailsVersion;
		
        private string _PaymentDetailsXml;
		
        private string _Notes;
		
        private string _LogDataXml;

        /// <summary>
        /// Child rows in the InvoicePayment table whose PaymentID equals this payment's ID.
        /// </summary>
        private EntitySet<InvoicePayment> _InvoicePayments;
		
        /// <summary>
        /// Payments whose RefundedPaymentID points at this payment, i.e. the refunds issued against
        /// it.
        /// </summary>
        private EntitySet<Payment> _RefundPayments;
		
        private EntityRef<Invoice> _Invoice;
		
        /// <summary>
        /// The other end of the self-reference: the payment that this one refunds, reached through
        /// RefundedPaymentID.
        /// </summary>
        private EntityRef<Payment> _Refund;
		
        private EntityRef<Vendor> _Vendor;
		
        private EntityRef<Account> _Account;


        /// <summary>
        /// Prepares the association holders before any property is touched; LINQ to SQL fills the
        /// column fields afterwards when materialising a row.
        /// </summary>
        public Payment()
        {
            // The two callbacks run whenever an item is added to or removed from the set, so
            // adding a child here also sets that child's back-reference to this payment.
            _InvoicePayments = new EntitySet<InvoicePayment>(new Action<InvoicePayment>(this.attach_InvoicePayments), new Action<InvoicePayment>(this.detach_InvoicePayments));
            _RefundPayments = new EntitySet<Payment>(new Action<Payment>(this.attach_RefundPayments), new Action<Payment>(this.detach_RefundPayments));
            // A default EntityRef holds no entity and reports HasLoadedOrAssignedValue as false,
            // which lets the raw ID setters be used freely until an association is loaded or
            // assigned.
            _Invoice = default(EntityRef<Invoice>);
            _Refund = default(EntityRef<Payment>);
            _Vendor = default(EntityRef<Vendor>);
            _Account = default(EntityRef<Account>);
        }


        /// <summary>
        /// The database generates the key as an identity; AutoSync.OnInsert copies the new value
        /// back into ID after an insert, so ID stays 0 on an unsaved object, and Save depends on
        /// that.
        /// </summary>
        [Column(Storage="_ID", AutoSync = AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public long ID
        {
            get
            {
                return this._ID;
            }
            set
            {
                if ((this._ID != value))
                {
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// Once the Account association has been loaded or assigned, changing AccountID directly
        /// throws, so the ID and the referenced object cannot disagree; change the account through
        /// the Account property instead.
        /// </summary>
        [Column(Storage="_AccountID", DbType="BigInt NOT NULL")]
        public long AccountID
        {
            get
            {
                return this._AccountID;
            }
            set
            {
                if ((this._AccountID != value))
                {
                    // HasLoadedOrAssignedValue is true after lazy loading or after any assignment
                    // to Account, including assigning null.
                    if (this._Account.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._AccountID = value;
                    this.SendPropertyChanged("AccountID");
                }
            }
        }

        /// <summary>
        /// Nullable because a payment need not belong to a vendor; the same guard against the
        /// loaded Vendor reference applies as for AccountID.
        /// </summary>
        [Column(Storage="_VendorID", DbType="BigInt")]
        public long? VendorID
        {
            get
            {
                return this._VendorID;
            }
            set
            {
                if ((this._VendorID != value))
                {
                    if (this._Vendor.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._VendorID = value;
                    this.SendPropertyChanged("VendorID");
                }
            }
        }
		
        /// <summary>
        /// Stored as a plain int; the PaymentMethod property below exposes the same value as an
        /// enum.
        /// </summary>
        [Column(Storage="_PaymentMethodID", DbType="Int NOT NULL")]
        public int PaymentMethodID
        {
            get
            {
                return this._PaymentMethodID;
            }
            set
            {
                if ((this._PaymentMethodID != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentMethodID = value;
                    this.SendPropertyChanged("PaymentMethodID");
                }
            }
        }
		
        [Column(Storage="_PaymentStatusID", DbType="Int NOT NULL")]
        public int PaymentStatusID
        {
            get
            {
                return this._PaymentStatusID;
            }
            set
            {
                if ((this._PaymentStatusID != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentStatusID = value;
                    this.SendPropertyChanged("PaymentStatusID");
                }
            }
        }
		
        [Column(Storage="_NotificationStatusID", DbType="Int NOT NULL")]
        public int NotificationStatusID
        {
            get
            {
                return this._NotificationStatusID;
            }
            set
            {
                if ((this._NotificationStatusID != value))
                {
                    this.SendPropertyChanging();
                    this._NotificationStatusID = value;
                    this.SendPropertyChanged("NotificationStatusID");
                }
            }
        }

        [Column(Storage="_PaymentDate", DbType="DateTime NOT NULL")]
        public System.DateTime PaymentDate
        {
            get
            {
                return this._PaymentDate;
            }
            set
            {
                if ((this._PaymentDate != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentDate = value;
                    this.SendPropertyChanged("PaymentDate");
                }
            }
        }
		
        /// <summary>
        /// CanBeNull=false tells LINQ to SQL that a null here is invalid, matching the NOT NULL
        /// column, which holds at most 200 characters.
        /// </summary>
        [Column(Storage="_PaymentDescription", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
        public string PaymentDescription
        {
            get
            {
                return this._PaymentDescription;
            }
            set
            {
                if ((this._PaymentDescription != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentDescription = value;
                    this.SendPropertyChanged("PaymentDescription");
                }
            }
        }
		
        [Column(Storage="_StatusDescription", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
        public string StatusDescription
        {
            get
            {
                return this._StatusDescription;
            }
            set
            {
                if ((this._StatusDescription != value))
                {
                    this.SendPropertyChanging();
                    this._StatusDescription = value;
                    this.SendPropertyChanged("StatusDescription");
                }
            }
        }
		
        [Column(Storage="_PaymentMethodDescription", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
        public string PaymentMethodDescription
        {
            get
            {
                return this._PaymentMethodDescription;
            }
            set
            {
                if ((this._PaymentMethodDescription != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentMethodDescription = value;
                    this.SendPropertyChanged("PaymentMethodDescription");
                }
            }
        }
		
        /// <summary>
        /// Mapped to SQL Money; the sign is significant, since Refunded tests for a negative value.
        /// </summary>
        [Column(Storage="_PaymentAmount", DbType="Money NOT NULL")]
        public decimal PaymentAmount
        {
            get
            {
                return this._PaymentAmount;
            }
            set
            {
                if ((this._PaymentAmount != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentAmount = value;
                    this.SendPropertyChanged("PaymentAmount");
                }
            }
        }
		
        /// <summary>
        /// Three-character code that PaymentAmountFormatted puts in front of the amount.
        /// </summary>
        [Column(Storage="_CurrencyCode", DbType="NVarChar(3) NOT NULL", CanBeNull=false)]
        public string CurrencyCode
        {
            get
            {
                return this._CurrencyCode;
            }
            set
            {
                if ((this._CurrencyCode != value))
                {
                    this.SendPropertyChanging();
                    this._CurrencyCode = value;
                    this.SendPropertyChanged("CurrencyCode");
                }
            }
        }

        [Column(Storage="_IsRefund", DbType="Bit NOT NULL")]
        public bool IsRefund
        {
            get
            {
                return this._IsRefund;
            }
            set
            {
                if ((this._IsRefund != value))
                {
                    this.SendPropertyChanging();
                    this._IsRefund = value;
                    this.SendPropertyChanged("IsRefund");
                }
            }
        }
		
        /// <summary>
        /// Throws if Refund is already loaded or assigned; set the Refund property instead so
        /// RefundPayments on the target payment is updated too.
        /// </summary>
        [Column(Storage="_RefundedPaymentID", DbType="BigInt")]
        public long? RefundedPaymentID
        {
            get
            {
                return this._RefundedPaymentID;
            }
            set
            {
                if ((this._RefundedPaymentID != value))
                {
                    if (this._Refund.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._RefundedPaymentID = value;
                    this.SendPropertyChanged("RefundedPaymentID");
                }
            }
        }
		
        [Column(Storage="_IsInvoicePayment", DbType="Bit NOT NULL")]
        public bool IsInvoicePayment
        {
            get
            {
                return this._IsInvoicePayment;
            }
            set
            {
                if ((this._IsInvoicePayment != value))
                {
                    this.SendPropertyChanging();
                    this._IsInvoicePayment = value;
                    this.SendPropertyChanged("IsInvoicePayment");
                }
            }
        }
		
        [Column(Storage="_PaidInvoiceID", DbType="BigInt")]
        public long? PaidInvoiceID
        {
            get
            {
                return this._PaidInvoiceID;
            }
            set
            {
                if ((this._PaidInvoiceID != value))
                {
                    if (this._Invoice.HasLoadedOrAssignedValue)
                    {
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._PaidInvoiceID = value;
                    this.SendPropertyChanged("PaidInvoiceID");
                }
            }
        }

        [Column(Storage="_PaymentReference", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string PaymentReference
        {
            get
            {
                return this._PaymentReference;
            }
            set
            {
                if ((this._PaymentReference != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentReference = value;
                    this.SendPropertyChanged("PaymentReference");
                }
            }
        }
		
        [Column(Storage="_PaymentDetailsType", DbType="NVarChar(50)")]
        public string PaymentDetailsType
        {
            get
            {
                return this._PaymentDetailsType;
            }
            set
            {
                if ((this._PaymentDetailsType != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentDetailsType = value;
                    this.SendPropertyChanged("PaymentDetailsType");
                }
            }
        }

        [Column(Storage="_PaymentDetailsVersion", DbType="Float")]
        public double? PaymentDetailsVersion
        {
            get
            {
                return this._PaymentDetailsVersion;
            }
            set
            {
                if ((this._PaymentDetailsVersion != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentDetailsVersion = value;
                    this.SendPropertyChanged("PaymentDetailsVersion");
                }
            }
        }
		
        /// <summary>
        /// NText columns use UpdateCheck.Never, so they are left out of the optimistic-concurrency
        /// comparison when an update is submitted.
        /// </summary>
        [Column(Storage="_PaymentDetailsXml", DbType="NText", UpdateCheck=UpdateCheck.Never)]
        public string PaymentDetailsXml
        {
            get
            {
                return this._PaymentDetailsXml;
            }
            set
            {
                if ((this._PaymentDetailsXml != value))
                {
                    this.SendPropertyChanging();
                    this._PaymentDetailsXml = value;
                    this.SendPropertyChanged("PaymentDetailsXml");
                }
            }
        }
		
        [Column(Storage="_Notes", DbType="NText", UpdateCheck=UpdateCheck.Never)]
        public string Notes
        {
            get
            {
                return this._Notes;
            }
            set
            {
                if ((this._Notes != value))
                {
                    this.SendPropertyChanging();
                    this._Notes = value;
                    this.SendPropertyChanged("Notes");
                }
            }
        }

        /// <summary>
        /// Kept out of the concurrency check like the other NText columns; it is read and written
        /// as one string here.
        /// </summary>
        [Column(Storage="_LogDataXml", DbType="NText", UpdateCheck=UpdateCheck.Never)]
        public string LogDataXml
        {
            get
            {
                return this._LogDataXml;
            }
            set
            {
                if ((this._LogDataXml != value))
                {
                    this.SendPropertyChanging();
                    this._LogDataXml = value;
                    this.SendPropertyChanged("LogDataXml");
                }
            }
        }


        /// <summary>
        /// Reassigning the property copies the contents of the given sequence into the existing set
        /// through Assign rather than swapping the set object, so the attach and detach callbacks
        /// keep working.
        /// </summary>
        [Association(Name="Payment_InvoicePayment", Storage="_InvoicePayments", ThisKey="ID", OtherKey="PaymentID")]
        public EntitySet<InvoicePayment> InvoicePayments
        {
            get
            {
                return this._InvoicePayments;
            }
            set
            {
                this._InvoicePayments.Assign(value);
            }
        }
		
        /// <summary>
        /// Internal, so code outside this assembly reaches refund totals only through TotalRefunds
        /// and TotalCredit.
        /// </summary>
        [Association(Name="Payment_Payment", Storage="_RefundPayments", ThisKey="ID", OtherKey="RefundedPaymentID")]
        internal EntitySet<Payment> RefundPayments
        {
            get
            {
                return this._RefundPayments;
            }
            set
            {
                this._RefundPayments.Assign(value);
            }
        }
		
        /// <summary>
        /// The setter maintains three things together: the EntityRef, the Payments collection on
        /// the old and new invoice, and the PaidInvoiceID column.
        /// </summary>
        [Association(Name="Invoice_Payment", Storage="_Invoice", ThisKey="PaidInvoiceID", OtherKey="ID", IsForeignKey=true)]
        public Invoice Invoice
        {
            get
            {
                return this._Invoice.Entity;
            }
            set
            {
                Invoice previousValue = this._Invoice.Entity;
                // The second condition lets a first assignment go through even when the value
                // equals the current (unloaded) entity, so the reference becomes marked as
                // assigned.
                if (((previousValue != value) 
                            || (this._Invoice.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    // The old reference is cleared before removing this payment from the old
                    // invoice's collection, so any callback that collection raises sees the link
                    // already broken.
                    if ((previousValue != null))
                    {
                        this._Invoice.Entity = null;
                        previousValue.Payments.Remove(this);
                    }
                    // The backing field is written directly here, so the
                    // ForeignKeyReferenceAlreadyHasValueException guard in the PaidInvoiceID
                    // setter is bypassed on purpose.
                    this._Invoice.Entity = value;
                    if ((value != null))
                    {
                        value.Payments.Add(this);
                        // The ID is copied from the invoice at assignment time; an invoice not yet
                        // inserted still has ID 0 at this point.
                        this._PaidInvoiceID = value.ID;
                    }
                    else
                    {
                        this._PaidInvoiceID = default(Nullable<long>);
                    }
                    this.SendPropertyChanged("Invoice");
                }
            }
        }
		
        /// <summary>
        /// Self-referencing association: setting Refund on a refund payment adds that payment to
        /// the original payment's RefundPayments and copies the original's ID into
        /// RefundedPaymentID.
        /// </summary>
        [Association(Name="Payment_Payment", Storage="_Refund", ThisKey="RefundedPaymentID", OtherKey="ID", IsForeignKey=true)]
        internal Payment Refund
        {
            get
            {
                return this._Refund.Entity;
            }
            set
            {
                Payment previousValue = this._Refund.Entity;
                if (((previousValue != value) 
                            || (this._Refund.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Refund.Entity = null;
                        previousValue.RefundPayments.Remove(this);
                    }
                    this._Refund.Entity = value;
                    if ((value != null))
                    {
                        value.RefundPayments.Add(this);
                        this._RefundedPaymentID = value.ID;
                    }
                    else
                    {
                        this._RefundedPaymentID = default(Nullable<long>);
                    }
                    this.SendPropertyChanged("Refund");
                }
            }
        }
		
        /// <summary>
        /// Follows the same pattern as Invoice; assigning null clears VendorID back to null.
        /// </summary>
        [Association(Name="Vendor_Payment", Storage="_Vendor", ThisKey="VendorID", OtherKey="ID", IsForeignKey=true)]
        public Vendor Vendor
        {
            get
            {
                return this._Vendor.Entity;
            }
            set
            {
                Vendor previousValue = this._Vendor.Entity;
                if (((previousValue != value) 
                            || (this._Vendor.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Vendor.Entity = null;
                        previousValue.Payments.Remove(this);
                    }
                    this._Vendor.Entity = value;
                    if ((value != null))
                    {
                        value.Payments.Add(this);
                        this._VendorID = value.ID;
                    }
                    else
                    {
                        this._VendorID = default(Nullable<long>);
                    }
                    this.SendPropertyChanged("Vendor");
                }
            }
        }
		
        /// <summary>
        /// Follows the same pattern as Invoice, but AccountID is not nullable, so removing the
        /// account leaves the ID at zero.
        /// </summary>
        [Association(Name="Account_Payment", Storage="_Account", ThisKey="AccountID", OtherKey="ID", IsForeignKey=true)]
        public Account Account
        {
            get
            {
                return this._Account.Entity;
            }
            set
            {
                Account previousValue = this._Account.Entity;
                if (((previousValue != value) 
                            || (this._Account.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        this._Account.Entity = null;
                        previousValue.Payments.Remove(this);
                    }
                    this._Account.Entity = value;
                    if ((value != null))
                    {
                        value.Payments.Add(this);
                        this._AccountID = value.ID;
                    }
                    else
                    {
                        // default(long) is 0, so an account-less payment carries AccountID 0 until
                        // another account is assigned.
                        this._AccountID = default(long);
                    }
                    this.SendPropertyChanged("Account");
                }
            }
        }
		
        public event PropertyChangingEventHandler PropertyChanging;
		
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Called before every field write so a change tracker can record the original values
        /// before they are lost.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }
		
        /// <summary>
        /// Called after the write with the property name, so bound views can refresh just that
        /// property.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
		
        /// <summary>
        /// Runs when an InvoicePayment is added to InvoicePayments and points its Payment back at
        /// this object, so the child side follows the collection.
        /// </summary>
        private void attach_InvoicePayments(InvoicePayment entity)
        {
            this.SendPropertyChanging();
            entity.Payment = this;
        }
		
        private void detach_InvoicePayments(InvoicePayment entity)
        {
            this.SendPropertyChanging();
            entity.Payment = null;
        }
		
        /// <summary>
        /// Runs when a payment is added to RefundPayments; the Refund setter it calls then adds the
        /// entity to this set and copies this ID into its RefundedPaymentID.
        /// </summary>
        private void attach_RefundPayments(Payment entity)
        {
            this.SendPropertyChanging();
            entity.Refund = this;
        }
		
        private void detach_RefundPayments(Payment entity)
        {
            this.SendPropertyChanging();
            entity.Refund = null;
        }
		
        /// <summary>
        /// Casts the stored int to the enum and back; any int, including one with no named member,
        /// converts without an error. The setter goes through PaymentMethodID, so change
        /// notifications still fire.
        /// </summary>
        public PaymentMethod PaymentMethod
        {
            get
            {
                return (PaymentMethod)this.PaymentMethodID;
            }
            set
            {
                this.PaymentMethodID = (int)value;
            }
        }

        /// <summary>
        /// Enum view over PaymentStatusID; setting it does not update StatusDescription, which is
        /// refreshed only in Save.
        /// </summary>
        public PaymentStatus PaymentStatus
        {
            get
            {
                return (PaymentStatus)this.PaymentStatusID;
            }
            set
            {
                this.PaymentStatusID = (int)value;
            }
        }

        /// <summary>
        /// Computed from the current enum value on every read, whereas StatusDescription holds the
        /// text as of the last Save.
        /// </summary>
        public string PaymentStatusDescription
        {
            get
            {
                return this.PaymentStatus.Description();
            }
        }

        /// <summary>
        /// Enum view over NotificationStatusID with the same unchecked casts as PaymentMethod.
        /// </summary>
        public NotificationStatus NotificationStatus
        {
            get
            {
                return (NotificationStatus)this.NotificationStatusID;
            }
            set
            {
                this.NotificationStatusID = (int)value;
            }
        }

        /// <summary>
        /// Returns whatever the Insert or Update helper returns rather than this instance, so
        /// callers should use the returned object.
        /// </summary>
        public Payment Save()
        {
            // Copies the enum description into the stored column first, so the saved row always
            // carries text matching its status code.
            StatusDescription = PaymentStatus.Description();

            // An ID of 0 means the identity has not been generated yet, so the row is inserted;
            // any other ID is updated.
            return (ID == 0)
                ? DataHelper.Payments.Insert(this)
                : DataHelper.Payments.Update(this);
        }

        public string AccountName
        {
            get
            {
                return this.Account.MemberID;
            }
        }
        /// <summary>
        /// Falls back to an empty string when there is no account or when its company name is null
        /// or empty.
        /// </summary>
        public string CompanyName
        {
            get
            {
                return this.Account != null && !String.IsNullOrEmpty(this.Account.CompanyName) ? this.Account.CompanyName : String.Empty;
            }
        }

        /// <summary>
        /// Joins first and last name with a single space; string concatenation treats a null part
        /// as empty, so a missing first name leaves a leading space.
        /// </summary>
        public string OwnerName
        {
            get
            {
                return this.Account.FirstName + " " + this.Account.LastName;
            }
        }

		/// <summary>
		/// Label based only on the IsRefund flag.
		/// </summary>
		public string PaymentType
        {
            get
            {
                return IsRefund ? "Refund" : "Payment";
            }
        }

        /// <summary>
        /// True only when PaymentAmount is below zero, e.g. -10 gives true and 0 gives false; it
        /// does not consult IsRefund or RefundPayments.
        /// </summary>
        public bool Refunded
        {
            get
            {
                return PaymentAmount < 0;
            }
        }

        /// <summary>
        /// Looks the vendor up through DataHelper by VendorID instead of using the Vendor
        /// association, and reports "Unassigned" when no ID is set or the lookup finds nothing.
        /// </summary>
        public string VendorName
        {
            get
            {
                // The conditional skips the lookup entirely when VendorID is null.
                var vendor = VendorID.HasValue ? DataHelper.GetVendor(VendorID.Value) : null;

                return (vendor == null)
                    ? "Unassigned"
                    : vendor.Name;
            }
        }

        /// <summary>
        /// For CurrencyCode "AUD" and amount 12.5 this gives "AUD 12.50"; "0.00" rounds to two
        /// places and keeps the minus sign, so -5 gives "AUD -5.00". The decimal separator follows
        /// the current culture.
        /// </summary>
        public string PaymentAmountFormatted
        {
            get
            {
                return String.Format("{0} {1}", CurrencyCode, PaymentAmount.ToString("0.00"));
            }
        }

        /// <summary>
        /// The pattern gives the day without a leading zero, the abbreviated month name of the
        /// current culture and a four-digit year.
        /// </summary>
        public string PaymentDateFormatted
        {
            get
            {

                return PaymentDate.ToString("d MMM yyyy");
            }
        }

        /// <summary>
        /// Sums the amounts of the payments that refund this one. A refund row itself always
        /// reports 0, and so does a payment with no refunds; reading Count may load the set from
        /// the database.
        /// </summary>
        public decimal TotalRefunds
        {
            get
            {
                // Returning early avoids summing an empty set and keeps refunds of refunds out of
                // the total.
                if (IsRefund || RefundPayments == null || RefundPayments.Count == 0) return 0;

                return (from r in RefundPayments select r.PaymentAmount).Sum();
            }
        }

        /// <summary>
        /// Subtracts the refund total from the amount: with PaymentAmount 100 and refunds of 30 and
        /// 20, TotalRefunds is 50 and TotalCredit is 50. The sign of the refund amounts is used as
        /// stored.
        /// </summary>
        public decimal TotalCredit
        {
            get
            {
                return PaymentAmount - TotalRefunds;
            }
        }
    }

    /// <summary>
    /// Serializable carrier for a list of results plus a count; nothing here ties the two together.
    /// </summary>
    [Serializable]
    public class ListResponse<T>
    {
        private int totalRecords;
        private List<T> items;

        /// <summary>
        /// Set independently of Items, so it can report more records than Items holds, for example
        /// 250 matches with only 25 items returned.
        /// </summary>
        public int TotalRecords
        {
            get { return totalRecords; }
            set { totalRecords = value; }
        }

        public List<T> Items
        {
            get { return items; }
            set { items = value; }
        }
    }

}
