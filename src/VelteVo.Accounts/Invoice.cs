/*
 * Maps one row of the dbo.Invoices table to a LINQ to SQL entity: scalar columns, three child
 * collections (invoice payments, billable items, payments) and a foreign-key reference to the
 * owning account. Every column setter compares the new value, raises PropertyChanging, writes the
 * field and then raises PropertyChanged, which is how a DataContext's change tracker learns of
 * edits. The constructor wires each child EntitySet to attach/detach handlers that keep the
 * child's Invoice back-reference in step, and the Account setter keeps both sides of that
 * relationship and AccountID in agreement. The members in the Extensions region turn stored ints
 * into status enums, format values for display and look up vendor, payment and card data when
 * read. Save picks insert or update by whether ID is still zero.
 */
#pragma warning disable 1591

namespace VelteVo.Accounts
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;
	using Componax.ExtensionMethods;

	/// <summary>
	/// The Table mapping ties this class to dbo.Invoices; each property below that carries a Column
	/// attribute is read and written through its Storage field rather than through the property
	/// setter when LINQ to SQL materializes rows.
	/// </summary>
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Invoices")]
	[Serializable]
    public class Invoice : LoggableItemBase, ILoggableItem, INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance with an empty property name is reused for every
		/// PropertyChanging event, so listeners learn that something is about to change but not
		/// which property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _ID;
		
		private long _AccountID;
		
		private System.Nullable<long> _VendorID;
		
		private int _InvoiceStatusID;
		
		private bool _IsPDFGenerated;
		
		private string _InvoicePDFPath;
		
		private int _EmailInvoiceStatusID;
		
		private int _PrintedInvoiceStatsuID;
		
		private System.DateTime _IssueDate;
		
		private System.DateTime _DueDate;
		
		private System.Nullable<System.DateTime> _AutoPayDate;

		private string _ServicePeriod;

		private string _CurrencyCode;
		
		private decimal _SubTotal;
		
		private decimal _SubTotalExGST;
		
		private decimal _DiscountPercent;
		
		private decimal _Discount;
		
		private decimal _TotalAmount;
		
		private decimal _TaxAmount;
		
		private decimal _OverdueAmount;
		
		private bool _IsCreditNote;
		
		private System.Nullable<long> _CreditedInvoiceID;
		
		private int _BillingAttempts;
		
		private System.Nullable<System.DateTime> _NextBillingAttempt;
		
		private string _Notes;

		private string _LogDataXml;

		private System.DateTime _FromDate;

		private System.DateTime _ToDate;

		private EntitySet<InvoicePayment> _InvoicePayments;
		
		private EntitySet<InvoiceBillableItem> _InvoiceBillableItems;
		
		private EntitySet<Payment> _Payments;
		
		private EntityRef<Account> _Account;
		#region Extensions

	    /// <summary>
	    /// Casts the stored int both ways with no range check, so an InvoiceStatusID with no
	    /// matching member still yields an enum value and falls through to the default branch of
	    /// StatusDescription.
	    /// </summary>
	    public InvoiceStatus Status
        {
            get { return (InvoiceStatus) this.InvoiceStatusID; }
            set { this.InvoiceStatusID = (int) value; }
        }

        public NotificationStatus EmailInvoiceStatus
        {
            get { return (NotificationStatus) this.EmailInvoiceStatusID; }
            set { this.EmailInvoiceStatusID = (int) value; }
        }

        /// <summary>
        /// Backed by PrintedInvoiceStatsuID; setting it goes through that property's setter and so
        /// raises its change events.
        /// </summary>
        public NotificationStatus PrintedInvoiceStatus
        {
            get { return (NotificationStatus) this.PrintedInvoiceStatsuID; }
            set { this.PrintedInvoiceStatsuID = (int) value; }
        }


        /// <summary>
        /// ID 0 means the database has not yet assigned an identity, so the invoice goes to Insert;
        /// any other ID goes to Update. The caller receives whatever those calls return, not
        /// necessarily this instance.
        /// </summary>
        public Invoice Save()
        {
            if (this.ID == 0) {
                 return DataHelper.Invoices.Insert(this);
            }
            else {
                 
                return  DataHelper.Invoices.Update(this);
            };
        }


        public string InvoiceNumber
	    {
	        get
	        {
	            // Zero-pads the ID to at least eight digits: ID 42 gives "00000042", while an ID
	            // of nine or more digits is printed in full.
	            return this.ID.ToString("00000000");
	        }
	    }

        public string DisplayName
        {
            get
            {
                // Reads through the Account reference, so it throws NullReferenceException when no
                // account is loaded or assigned.
                return this.Account.DisplayName;
            }
        }

        public string VendorName
        {
            get
            {
                // Calls DataHelper.GetVendor on every read with no caching; with no VendorID the
                // result is an empty string.
                return (this.VendorID.HasValue ? DataHelper.GetVendor(this.VendorID.Value).Name : string.Empty);
            }
        }

        public string InvoiceType
        {
            get { return this.IsCreditNote ? "Credit Note" : "Tax Invoice"; }
        }

        public bool Credit {get { return this.IsCreditNote;}}

	    public string StatusDescription
        {
            get
            {
                // A credit note reports "Credit Note" whatever its InvoiceStatusID holds.
                if (this.IsCreditNote) {
					return string.Format("Credit Note");
                }
                else
                {
                    switch (this.Status) {
                        case InvoiceStatus.Creating:
                            return "Processing..";
                        case InvoiceStatus.Credited:
                            return "Credited";
                        case InvoiceStatus.Paid:
                            return "Paid";
                        case InvoiceStatus.PaidFromCredit:
                            return "Paid from account credit";
                        case InvoiceStatus.PaidFromPaymentAndCredit:
                            return "Paid by credit and payment";
                        default:
                        {
                            // Compares against DateTime.Today, so an invoice due today still reads
                            // "Due in …" and only becomes overdue from the following day. Both
                            // branches pass the same two arguments to GetTimespanDescription.
                            if (this.DueDate < DateTime.Today) {
                                return string.Format("Overdue by {0}", FormatHelper.GetTimespanDescription(this.DueDate.GetEndOfDay(), DateTime.Now));
                            }
                            else
                            {
                                return string.Format("Due in {0}", FormatHelper.GetTimespanDescription(this.DueDate.GetEndOfDay(), DateTime.Now));
                            }
                        }
                    }
                }
            }
        }

        internal DateTime GetLastPaymentDate()
        {
            Payment lastPayment = this.GetLastPayment();
            return (lastPayment != null ? lastPayment.PaymentDate : DateTime.MinValue);
        }
        /// <summary>
        /// Picks the InvoicePayment link with the highest ID, not the latest payment date. Reading
        /// InvoicePayments may load the set from the database. With no links the result is null,
        /// and GetLastPaymentDate then returns DateTime.MinValue.
        /// </summary>
        internal Payment GetLastPayment()
        {
             
            var payment = this.InvoicePayments.OrderByDescending(p =>p.ID).FirstOrDefault();

            return (payment != null ? payment.Payment : null);
        }

        public bool IsPaid
        {
            get {
                // Only the three paid statuses count; Credited and Creating do not, so a credited
                // invoice reports false.
                return this.Status == InvoiceStatus.Paid ||
                       this.Status == InvoiceStatus.PaidFromPaymentAndCredit ||
                       this.Status == InvoiceStatus.PaidFromCredit;
            }
        }

        public Vendor BillingVendor
        {
            get {
                // When VendorID is null this falls back to vendor ID 1, unlike VendorName, which
                // returns an empty string in that case.
                return DataHelper.GetVendor(this.VendorID ?? 1);
            }
        }

        public string PaymentMethodDescription
        {
            get
            {
                // Throws if Account is null, for the same reason as DisplayName.
                var currentCard = this.Account.PrimaryCreditCard();
                
                if (currentCard != null) {
                    // A card counts as expired only once its whole expiry month has passed. In
                    // month 5 of year Y, a card marked month 4 of Y is expired, one marked month 5
                    // of Y is not, and any card from an earlier year is expired.
                    if (currentCard.ExpiryYear < DateTime.Now.Year || (currentCard.ExpiryYear == DateTime.Now.Year && currentCard.ExpiryMonth < DateTime.Now.Month)) {
                        return "Your payment method on-file has expired.";
                    }
                    else
                    {
                        return currentCard.PaymentMethodDescription;
                    }
                }
                else
                    return "There is no payment method on-file for your account.";
            }

        }


        /// <summary>
        /// Formats with the current culture: day without a leading zero, abbreviated month name,
        /// four-digit year.
        /// </summary>
        public string IssueDateString {get { return this.IssueDate.ToString("d MMM yyyy"); }}
        public string DueDateString { get { return this.DueDate.ToString("d MMM yyyy");} }

        #endregion

        /// <summary>
        /// Each EntitySet gets callbacks that run when an entity is added to or removed from it, so
        /// adding a child through the collection also sets that child's Invoice reference. The
        /// account reference starts empty, with nothing loaded or assigned.
        /// </summary>
        public Invoice()
		{
			this._InvoicePayments = new EntitySet<InvoicePayment>(new Action<InvoicePayment>(this.attach_InvoicePayments), new Action<InvoicePayment>(this.detach_InvoicePayments));
			this._InvoiceBillableItems = new EntitySet<InvoiceBillableItem>(new Action<InvoiceBillableItem>(this.attach_InvoiceBillableItems), new Action<InvoiceBillableItem>(this.detach_InvoiceBillableItems));
			this._Payments = new EntitySet<Payment>(new Action<Payment>(this.attach_Payments), new Action<Payment>(this.detach_Payments));
			this._Account = default(EntityRef<Account>);
		}
		
		/// <summary>
		/// The database generates this identity value; AutoSync.OnInsert copies it back into _ID
		/// after an insert, which is what lets a later Save call take the Update path.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="BigInt NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public long ID
		{
			get
			{
				return this._ID;
			}
			set
			{
				// The equality guard means assigning the same value raises no events and marks
				// nothing as changed; every column setter below follows this pattern.
				if ((this._ID != value))
				{
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountID", DbType="BigInt NOT NULL")]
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
					// Once Account has been loaded or assigned, AccountID can no longer be changed
					// directly and the setter throws; change the relationship through the Account
					// property instead, which updates _AccountID itself.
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
		/// Nullable; VendorName and BillingVendor each treat the missing case differently.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VendorID", DbType="BigInt")]
		public System.Nullable<long> VendorID
		{
			get
			{
				return this._VendorID;
			}
			set
			{
				if ((this._VendorID != value))
				{
					this.SendPropertyChanging();
					this._VendorID = value;
					this.SendPropertyChanged("VendorID");
				}
			}
		}
		
		/// <summary>
		/// The raw value behind Status; any int is accepted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceStatusID", DbType="Int NOT NULL")]
		public int InvoiceStatusID
		{
			get
			{
				return this._InvoiceStatusID;
			}
			set
			{
				if ((this._InvoiceStatusID != value))
				{
					this.SendPropertyChanging();
					this._InvoiceStatusID = value;
					this.SendPropertyChanged("InvoiceStatusID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsPDFGenerated", DbType="Bit NOT NULL")]
		public bool IsPDFGenerated
		{
			get
			{
				return this._IsPDFGenerated;
			}
			set
			{
				if ((this._IsPDFGenerated != value))
				{
					this.SendPropertyChanging();
					this._IsPDFGenerated = value;
					this.SendPropertyChanged("IsPDFGenerated");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoicePDFPath", DbType="NVarChar(MAX)")]
		public string InvoicePDFPath
		{
			get
			{
				return this._InvoicePDFPath;
			}
			set
			{
				if ((this._InvoicePDFPath != value))
				{
					this.SendPropertyChanging();
					this._InvoicePDFPath = value;
					this.SendPropertyChanged("InvoicePDFPath");
				}
			}
		}
		
		/// <summary>
		/// The raw value behind EmailInvoiceStatus.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_EmailInvoiceStatusID", DbType="Int NOT NULL")]
		public int EmailInvoiceStatusID
		{
			get
			{
				return this._EmailInvoiceStatusID;
			}
			set
			{
				if ((this._EmailInvoiceStatusID != value))
				{
					this.SendPropertyChanging();
					this._EmailInvoiceStatusID = value;
					this.SendPropertyChanged("EmailInvoiceStatusID");
				}
			}
		}
		
		/// <summary>
		/// The raw value behind PrintedInvoiceStatus.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrintedInvoiceStatsuID", DbType="Int NOT NULL")]
		public int PrintedInvoiceStatsuID
		{
			get
			{
				return this._PrintedInvoiceStatsuID;
			}
			set
			{
				if ((this._PrintedInvoiceStatsuID != value))
				{
					this.SendPropertyChanging();
					this._PrintedInvoiceStatsuID = value;
					this.SendPropertyChanged("PrintedInvoiceStatsuID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IssueDate", DbType="Date NOT NULL")]
		public System.DateTime IssueDate
		{
			get
			{
				return this._IssueDate;
			}
			set
			{
				if ((this._IssueDate != value))
				{
					this.SendPropertyChanging();
					this._IssueDate = value;
					this.SendPropertyChanged("IssueDate");
				}
			}
		}
		
		/// <summary>
		/// Mapped to a Date column, so any time part is not kept in the database; StatusDescription
		/// compares this against today's date.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DueDate", DbType="Date NOT NULL")]
		public System.DateTime DueDate
		{
			get
			{
				return this._DueDate;
			}
			set
			{
				if ((this._DueDate != value))
				{
					this.SendPropertyChanging();
					this._DueDate = value;
					this.SendPropertyChanged("DueDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AutoPayDate", DbType="Date")]
		public System.Nullable<System.DateTime> AutoPayDate
		{
			get
			{
				return this._AutoPayDate;
			}
			set
			{
				if ((this._AutoPayDate != value))
				{
					this.SendPropertyChanging();
					this._AutoPayDate = value;
					this.SendPropertyChanged("AutoPayDate");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false declares the column non-nullable to LINQ to SQL, so a null here fails
		/// when the row is written rather than being stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServicePeriod", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
        public string ServicePeriod
		{
			get
			{
				return this._ServicePeriod;
			}
			set
			{
				if ((this._ServicePeriod != value))
				{
					this.SendPropertyChanging();
					this._ServicePeriod = value;
					this.SendPropertyChanged("ServicePeriod");
				}
			}
		}
		
		/// <summary>
		/// The column holds at most three characters.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CurrencyCode", DbType="NVarChar(3) NOT NULL", CanBeNull=false)]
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
		
		/// <summary>
		/// The Money columns hold up to four decimal places in SQL Server, so values with more
		/// precision are rounded when stored.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubTotal", DbType="Money NOT NULL")]
		public decimal SubTotal
		{
			get
			{
				return this._SubTotal;
			}
			set
			{
				if ((this._SubTotal != value))
				{
					this.SendPropertyChanging();
					this._SubTotal = value;
					this.SendPropertyChanged("SubTotal");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SubTotalExGST", DbType="Money NOT NULL")]
		public decimal SubTotalExGST
		{
			get
			{
				return this._SubTotalExGST;
			}
			set
			{
				if ((this._SubTotalExGST != value))
				{
					this.SendPropertyChanging();
					this._SubTotalExGST = value;
					this.SendPropertyChanged("SubTotalExGST");
				}
			}
		}
		
		/// <summary>
		/// Stored in a Money column like the amounts, although it holds a percentage.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiscountPercent", DbType="Money NOT NULL")]
		public decimal DiscountPercent
		{
			get
			{
				return this._DiscountPercent;
			}
			set
			{
				if ((this._DiscountPercent != value))
				{
					this.SendPropertyChanging();
					this._DiscountPercent = value;
					this.SendPropertyChanged("DiscountPercent");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Discount", DbType="Money NOT NULL")]
		public decimal Discount
		{
			get
			{
				return this._Discount;
			}
			set
			{
				if ((this._Discount != value))
				{
					this.SendPropertyChanging();
					this._Discount = value;
					this.SendPropertyChanged("Discount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalAmount", DbType="Money NOT NULL")]
		public decimal TotalAmount
		{
			get
			{
				return this._TotalAmount;
			}
			set
			{
				if ((this._TotalAmount != value))
				{
					this.SendPropertyChanging();
					this._TotalAmount = value;
					this.SendPropertyChanged("TotalAmount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TaxAmount", DbType="Money NOT NULL")]
		public decimal TaxAmount
		{
			get
			{
				return this._TaxAmount;
			}
			set
			{
				if ((this._TaxAmount != value))
				{
					this.SendPropertyChanging();
					this._TaxAmount = value;
					this.SendPropertyChanged("TaxAmount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_OverdueAmount", DbType="Money NOT NULL")]
		public decimal OverdueAmount
		{
			get
			{
				return this._OverdueAmount;
			}
			set
			{
				if ((this._OverdueAmount != value))
				{
					this.SendPropertyChanging();
					this._OverdueAmount = value;
					this.SendPropertyChanged("OverdueAmount");
				}
			}
		}
		
		/// <summary>
		/// When true, StatusDescription and InvoiceType report a credit note regardless of status.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsCreditNote", DbType="Bit NOT NULL")]
		public bool IsCreditNote
		{
			get
			{
				return this._IsCreditNote;
			}
			set
			{
				if ((this._IsCreditNote != value))
				{
					this.SendPropertyChanging();
					this._IsCreditNote = value;
					this.SendPropertyChanged("IsCreditNote");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CreditedInvoiceID", DbType="BigInt")]
		public System.Nullable<long> CreditedInvoiceID
		{
			get
			{
				return this._CreditedInvoiceID;
			}
			set
			{
				if ((this._CreditedInvoiceID != value))
				{
					this.SendPropertyChanging();
					this._CreditedInvoiceID = value;
					this.SendPropertyChanged("CreditedInvoiceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingAttempts", DbType="Int NOT NULL")]
		public int BillingAttempts
		{
			get
			{
				return this._BillingAttempts;
			}
			set
			{
				if ((this._BillingAttempts != value))
				{
					this.SendPropertyChanging();
					this._BillingAttempts = value;
					this.SendPropertyChanged("BillingAttempts");
				}
			}
		}
		
		/// <summary>
		/// Unlike the Date columns, this DateTime column keeps the time of day.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NextBillingAttempt", DbType="DateTime")]
		public System.Nullable<System.DateTime> NextBillingAttempt
		{
			get
			{
				return this._NextBillingAttempt;
			}
			set
			{
				if ((this._NextBillingAttempt != value))
				{
					this.SendPropertyChanging();
					this._NextBillingAttempt = value;
					this.SendPropertyChanged("NextBillingAttempt");
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this NText column out of the optimistic-concurrency comparison
		/// on update, because SQL Server cannot compare text values with an equality check.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Notes", DbType="NText", UpdateCheck=UpdateCheck.Never)]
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

		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LogDataXml", DbType="NText", UpdateCheck=UpdateCheck.Never)]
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FromDate", DbType="Date NOT NULL")]
		public System.DateTime FromDate
		{
			get
			{
				return this._FromDate;
			}
			set
			{
				if ((this._FromDate != value))
				{
					this.SendPropertyChanging();
					this._FromDate = value;
					this.SendPropertyChanged("FromDate");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ToDate", DbType="Date NOT NULL")]
		public System.DateTime ToDate
		{
			get
			{
				return this._ToDate;
			}
			set
			{
				if ((this._ToDate != value))
				{
					this.SendPropertyChanging();
					this._ToDate = value;
					this.SendPropertyChanged("ToDate");
				}
			}
		}
		
		/// <summary>
		/// The setter calls Assign, which replaces the contents of the existing set instead of
		/// swapping the instance, so the attach/detach callbacks wired in the constructor keep
		/// firing.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Invoice_InvoicePayment", Storage="_InvoicePayments", ThisKey="ID", OtherKey="InvoiceID")]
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
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Invoice_InvoiceBillableItem", Storage="_InvoiceBillableItems", ThisKey="ID", OtherKey="InvoiceID")]
        public EntitySet<InvoiceBillableItem> InvoiceBillableItems
		{
			get
			{
				return this._InvoiceBillableItems;
			}
			set
			{
				this._InvoiceBillableItems.Assign(value);
			}
		}
		
		/// <summary>
		/// Joined on Payment.PaidInvoiceID, a separate link from the InvoicePayment rows reached
		/// through InvoicePayments.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Invoice_Payment", Storage="_Payments", ThisKey="ID", OtherKey="PaidInvoiceID")]
        public EntitySet<Payment> Payments
		{
			get
			{
				return this._Payments;
			}
			set
			{
				this._Payments.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Account_Invoice", Storage="_Account", ThisKey="AccountID", OtherKey="ID", IsForeignKey=true)]
        public Account Account
		{
			get
			{
				return this._Account.Entity;
			}
			set
			{
				Account previousValue = this._Account.Entity;
				// Proceeds when the value differs or when nothing has been loaded or assigned yet,
				// so the first assignment of the same reference still registers.
				if (((previousValue != value) 
							|| (this._Account.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The reference is cleared before the previous account's Invoices set is
						// changed, so this side no longer points at that account during the
						// removal.
						this._Account.Entity = null;
						previousValue.Invoices.Remove(this);
					}
					this._Account.Entity = value;
					if ((value != null))
					{
						value.Invoices.Add(this);
						// Writes the field directly, which skips the AccountID setter's
						// foreign-key check and raises no AccountID change event.
						this._AccountID = value.ID;
					}
					else
					{
						// With a null account, AccountID falls back to 0.
						this._AccountID = default(long);
					}
					this.SendPropertyChanged("Account");
				}
			}
		}

		 public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Must run before the field is written so that a listener sees the entity in its old
		/// state; every setter and attach/detach handler calls it first.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
		}
		
		/// <summary>
		/// Allocates new event arguments with the property name on each call, unlike
		/// SendPropertyChanging.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
		}
		
		/// <summary>
		/// Called when an entity is added to InvoicePayments: it raises this invoice's changing
		/// event and points the child back at this invoice.
		/// </summary>
		private void attach_InvoicePayments(InvoicePayment entity)
		{
			this.SendPropertyChanging();
			entity.Invoice = this;
		}
		
		/// <summary>
		/// Called on removal from the set; clearing the child's Invoice reference leaves it with no
		/// owning invoice.
		/// </summary>
		private void detach_InvoicePayments(InvoicePayment entity)
		{
			this.SendPropertyChanging();
			entity.Invoice = null;
		}
		
		/// <summary>
		/// Same pattern as the InvoicePayments handlers, for billable items.
		/// </summary>
		private void attach_InvoiceBillableItems(InvoiceBillableItem entity)
		{
			this.SendPropertyChanging();
			entity.Invoice = this;
		}
		
		private void detach_InvoiceBillableItems(InvoiceBillableItem entity)
		{
			this.SendPropertyChanging();
			entity.Invoice = null;
		}
		
		/// <summary>
		/// Same pattern, for Payment rows joined on PaidInvoiceID.
		/// </summary>
		private void attach_Payments(Payment entity)
		{
			this.SendPropertyChanging();
			entity.Invoice = this;
		}
		
		private void detach_Payments(Payment entity)
		{
			this.SendPropertyChanging();
			entity.Invoice = null;
		}
	}
}
#pragma warning restore 1591
