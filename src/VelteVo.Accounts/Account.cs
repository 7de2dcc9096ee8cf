/*
 * Maps one row of the dbo.Accounts table to a LINQ to SQL entity and adds billing logic on top of
 * the mapped columns. Save writes the row through DataHelper.Accounts and, for a new row, fills in
 * CustomerRef only once an ID exists, because the reference is computed from that ID. The primary
 * and alternate payment slots each have a method string, a version and a data string; the
 * credit-card helpers decrypt that data and read it as XML. The balance properties sum the loaded
 * Invoices and Payments sets each time they are read. Every mapped setter raises PropertyChanging
 * before and PropertyChanged after the change, and the attach/detach callbacks and the Vendor
 * setter keep both sides of each association in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using Uniquemail.SingleSignOn;
using Componax.ExtensionMethods;
using System.Xml.Serialization;

namespace VelteVo.Accounts
{
    /// <summary>
    /// Change tracking comes from INotifyPropertyChanging and INotifyPropertyChanged: the data
    /// context listens to PropertyChanging so it can snapshot the original values before the first
    /// edit, and to PropertyChanged to learn which member changed. The Table attribute binds the
    /// class to dbo.Accounts; each Column attribute below names the private field LINQ to SQL reads
    /// and writes directly, bypassing the setters, when it materializes a row.
    /// </summary>
    [Serializable]
    [Table(Name = "dbo.Accounts")]
    public class Account : LoggableItemBase, ILoggableItem, INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One logger is shared by every Account instance; GetUserType writes a warning to it when
        /// the single sign-on lookup finds no user.
        /// </summary>
        static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// A single shared argument object with an empty property name is reused for every
        /// PropertyChanging event, so raising that event allocates nothing and never says which
        /// property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        /// <summary>
        /// Backing fields are named in the Storage setting of each Column or Association attribute,
        /// so renaming one breaks the mapping unless the attribute is updated to match.
        /// </summary>
        private long _ID;
        private long _VendorID;
        private string _CustomerRef;
        private string _MemberID;
        private long? _AgencyID;
        private long? _ParentAccountID;
        private int _AccountStatusID;
        private int _InvoiceMethodID;
        private decimal? _DiscountPercent;
        private string _CompanyName;
        private string _Title;
        private string _FirstName;
        private string _LastName;
        private string _Address1;
        private string _Address2;
        private string _CityTown;
        private string _StateProvince;
        private string _StateProvinceName;
        private string _Country;
        private string _PostalCode;
        private string _BillingContactName;
        private string _ContactMobile;
        private string _ContactPhone;
        private string _PrimaryEmail;
        private string _SecondaryEmail;
        private string _ContactFax;
        private string _Notes;
        private decimal _TotalInvoiced;
        private decimal _TotalPaid;
        private string _BillingCurrencyCode;
        private bool _PaysGST;
        private string _PaymentMethod;
        private double? _PaymentMethodVersion;
        private string _PaymentMethodData;
        private string _PaymentPreference;
        private string _PaymentBonus1;
        private string _PaymentBonus2;
        private string _AltPaymentMethod;
        private double? _AltPaymentMethodVersion;
        private string _AltPaymentMethodData;
        private string _LogDataXml;
        private string _TP_SellerUUID;
        private string _TP_BusinessPartnerNo;
        private string _TP_Anniversary;
        private string _TP_SENSIS;
        private string _TP_URL;
        private string _SalesLead_Type;
        private string _SalesLead_Email;
        private string _SalesLead_Phone;
        private string _Display_CompanyName;
        private string _Display_Address1;
        private string _Display_Address2;
        private string _Display_CityTown;
        private string _Display_StateProvince;
        private string _Display_StateProvinceName;
        private string _Display_Country;
        private string _Display_PostalCode;
        private string _Display_ContactMobile;
        private string _Display_ContactPhone;
        private string _Display_PrimaryEmail;
        private string _Display_MapCode;
        private string _Company_TAC_Type;
        private string _Company_TAC_No;
        private string _Company_Dealer_License;
        private long? _AccountManager;
        private string _UserCode;
        private string _ActiveStatus;
        private string _TP_Password;
        private int? _PaymentTerms;
        private int? _GracePeriod;
        private DateTime? _FirstNoticeDate;
        private bool? _FirstNoticeSent;
        private DateTime? _SecondNoticeDate;
        private bool? _SecondNoticeSent;
        private DateTime? _FinalNoticeDate;
        private bool? _FinalNoticeSent;
        private DateTime? _ServiceCutoffDate;
        private DateTime? _LastBillingDate;
        private DateTime? _NextBillingDate;
        private string _AccountType;
        private long? _CustomerTokenId;
        /// <summary>
        /// Two separate commission sets exist because Commission rows point at an account through
        /// two keys: _Commissions joins on BillerID and _Commissions1 joins on PayerID.
        /// </summary>
        private EntitySet<Commission> _Commissions;
        private EntitySet<Commission> _Commissions1;
        private EntitySet<AccountNote> _AccountNotes;
        private EntitySet<BillableService> _BillableServices;
        private EntitySet<Booking> _Bookings;
        private EntitySet<Invoice> _Invoices;
        private EntitySet<Payment> _Payments;
        /// <summary>
        /// Holds the loaded or assigned Vendor; while it holds none, VendorID can still be changed
        /// directly, and once it does the VendorID setter throws.
        /// </summary>
        private EntityRef<Vendor> _Vendor;

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Prefers TP_Anniversary when it has text; otherwise builds "TP" plus BPayRef. With
        /// TP_Anniversary empty and CustomerRef "12-3456-7" the result is "TP1234567". Reading it
        /// with both TP_Anniversary empty and CustomerRef null throws, because BPayRef calls
        /// Replace on the null reference.
        /// </summary>
        public string AccountNumber { get { return string.IsNullOrEmpty(TP_Anniversary) ? "TP" + BPayRef : TP_Anniversary; } }
        /// <summary>
        /// Strips every hyphen from CustomerRef, so "12-3456-7" becomes "1234567"; a reference
        /// without hyphens comes back unchanged.
        /// </summary>
        public string BPayRef { get { return this.CustomerRef.Replace("-", ""); } }

        /// <summary>
        /// Typed view over the AccountStatusID column; the cast accepts any integer, so a stored
        /// value with no matching enum member still comes back as an AccountStatus holding that
        /// number.
        /// </summary>
        public AccountStatus AccountStatus
        {
            get { return (AccountStatus)AccountStatusID; }
            set { AccountStatusID = (int)value; }
        }

        /// <summary>
        /// Typed view over the InvoiceMethodID column; setting it goes through the InvoiceMethodID
        /// setter, so change notifications and tracking still happen.
        /// </summary>
        public InvoiceMethod InvoiceMethod
        {
            get { return (InvoiceMethod)InvoiceMethodID; }
            set { InvoiceMethodID = (int)value; }
        }


        /// <summary>
        /// Persists the account and returns the instance returned by DataHelper.Accounts. A zero ID
        /// marks a row not yet inserted, since ID is generated by the database. New rows are
        /// written twice: once to obtain an ID and once more with the CustomerRef computed from
        /// that ID.
        /// </summary>
        public Account Save()
        {
            if (ID == 0)
            {
                // CustomerRef maps to a NOT NULL column, so a blank reference is replaced with the
                // "Unassigned" text before the first insert; the real reference cannot be computed
                // until the database has assigned an ID.
                if (string.IsNullOrEmpty(this.CustomerRef))
                    this.CustomerRef = "Unassigned";

                // The returned account is the object whose CustomerRef is set and then updated, so
                // callers should use the value Save returns rather than assume this instance holds
                // the final state.
                Account account = DataHelper.Accounts.Insert(this);
                // The reference comes from Mod10Helper.CalculateCustomerRef using the vendor ID,
                // the agency ID (0 when AgencyID is null) and this object's ID as read after the
                // insert call. For example, with AgencyID null the agency argument is 0.
                account.CustomerRef = Mod10Helper.CalculateCustomerRef(this.VendorID, !this.AgencyID.HasValue ? 0 : this.AgencyID.Value, ID);
                return DataHelper.Accounts.Update(account);
            }
            else
            {
                // An existing row whose reference still contains the "Unassigned" text gets a
                // computed reference on this save, so a row left with the placeholder is repaired
                // the next time it is saved. CustomerRef must not be null here, because Contains
                // is called on it.
                if (this.CustomerRef.Contains("Unassigned"))
                {
                    CustomerRef = Mod10Helper.CalculateCustomerRef(this.VendorID, !this.AgencyID.HasValue ? 0 : this.AgencyID.Value, ID);
                    return DataHelper.Accounts.Update(this);
                }
                else
                    return DataHelper.Accounts.Update(this);
            }
        }

        /// <summary>
        /// Returns null unless HasPrimaryCreditCard holds; otherwise decrypts and deserializes the
        /// primary payment data.
        /// </summary>
        public CreditCardInfo PrimaryCreditCard() { return this.HasPrimaryCreditCard() ? GetCreditCard(false) : null; }
        /// <summary>
        /// Same as PrimaryCreditCard but reads AltPaymentMethod and AltPaymentMethodData.
        /// </summary>
        public CreditCardInfo AlternateCreditCard() { return this.HasAlternateCreditCard() ? GetCreditCard(true) : null; }

        /// <summary>
        /// Only marks the primary slot as a credit card and sets its version to 1;
        /// PaymentMethodData is left as it was, so HasPrimaryCreditCard stays false until that
        /// field also holds data.
        /// </summary>
        public void SetPrimaryCreditCard() { this.SetCreditCardInfo(true, false); }
        /// <summary>
        /// Marks the alternate slot as a credit card with version 1, leaving AltPaymentMethodData
        /// untouched.
        /// </summary>
        public void SetAlternateCreditCard() { this.SetCreditCardInfo(true, true); }

        /// <summary>
        /// True only when the method string equals "Credit Card" exactly (case matters) and the
        /// encrypted data field is neither null nor empty.
        /// </summary>
        public bool HasPrimaryCreditCard() { return this.PaymentMethod == "Credit Card" && !string.IsNullOrEmpty(this.PaymentMethodData); }
        public bool HasAlternateCreditCard() { return this.AltPaymentMethod == "Credit Card" && !string.IsNullOrEmpty(this.AltPaymentMethodData); }

        /// <summary>
        /// Picks the primary or alternate slot by the flag, repeats the method and empty-data
        /// checks so it returns null instead of trying to decrypt nothing, and otherwise decrypts
        /// the stored string.
        /// </summary>
        private CreditCardInfo GetCreditCard(bool alternate)
        {
            string cardType = alternate ? AltPaymentMethod : this.PaymentMethod;
            if (cardType != "Credit Card")
                return null;

            string cardData = alternate ? AltPaymentMethodData : this.PaymentMethodData;
            if (string.IsNullOrEmpty(cardData))
                return null;

            // CryptoHelper.Decrypt receives this account along with the data, and the decrypted
            // text is then read as XML into a CreditCardInfo by the ToObjectFromXml extension.
            return CryptoHelper.Decrypt(cardData, this).ToObjectFromXml<CreditCardInfo>();
        }


        /// <summary>
        /// The first flag chooses between marking the slot as a credit card and clearing it; the
        /// second chooses the alternate slot over the primary one.
        /// </summary>
        private void SetCreditCardInfo(bool cc, bool alternate)
        {
            if (alternate)
            {

                if (!cc)
                {
                    // The chained assignment sets both AltPaymentMethod and AltPaymentMethodData
                    // to null through their setters, so both raise change events and are written
                    // on the next submit.
                    this.AltPaymentMethodData = this.AltPaymentMethod = null;
                    this.AltPaymentMethodVersion = null;
                }
                else
                {
                    this.AltPaymentMethod = "Credit Card";
                    // Version 1 is stored alongside the method string in the Float column
                    // AltPaymentMethodVersion.
                    this.AltPaymentMethodVersion = 1;
                }
            }
            else
            {
                if (!cc)
                {
                    // Clears the primary method string and its data together, then the version,
                    // leaving the slot empty so HasPrimaryCreditCard returns false.
                    this.PaymentMethodData = this.PaymentMethod = null;
                    this.PaymentMethodVersion = null;
                }
                else
                {
                    // Only the method string and version are set here; the encrypted data is
                    // expected in PaymentMethodData, which this method does not write.
                    this.PaymentMethod = "Credit Card";
                    this.PaymentMethodVersion = 1;
                }
            }
        }

        /// <summary>
        /// Looks the account up in single sign-on by MemberID; the lookup result is not cached, so
        /// each call goes to SSOHelper again.
        /// </summary>
        public User GetSSOUser()
        {
            return SSOHelper.GetUser(this.MemberID);
        }

        /// <summary>
        /// Returns the user type held by single sign-on when a user is found for MemberID. When
        /// none is found it logs a warning with the ID and names and guesses from CompanyName: an
        /// empty or null company name gives "Private", any other value gives "Business".
        /// </summary>
        public string GetUserType()
        {
            User user = this.GetSSOUser();
            if (user == null)
            {
                log.Warn("Unable to determin the user type for account ID: " + this.ID + ", Company Name: " + this.CompanyName + ", First Name: " + this.FirstName + ", Last Name: " + this.LastName);
                return string.IsNullOrEmpty(this.CompanyName) ? "Private" : "Business";
            }
            else
                return this.GetSSOUser().UserType;
        }

        /// <summary>
        /// Sums TotalAmount over invoices whose Credit flag is false. Enumerating Invoices loads
        /// the related rows from the database if they are not yet loaded, and the sum is recomputed
        /// on every read; an account with no invoices gives 0.
        /// </summary>
        public decimal TotalOfInvoices { get { return this.Invoices.Where(i => i.Credit == false).Select(i => i.TotalAmount).Sum(); } }
        /// <summary>
        /// Sums TotalAmount over invoices with IsCreditNote true. This filter tests IsCreditNote
        /// while TotalOfInvoices tests Credit, and the two flags are checked independently. The
        /// result is added to TotalOfInvoices in the balance properties, so the sign stored in a
        /// credit note's TotalAmount decides whether it raises or lowers the total.
        /// </summary>
        public decimal TotalOfCreditNotes { get { return this.Invoices.Where(i => i.IsCreditNote == true).Select(i => i.TotalAmount).Sum(); } }
        /// <summary>
        /// Counts only payments that are not refunds and whose status is Complete, Pending or
        /// Refunded; any other status, for example a failed one, is excluded. Pending payments
        /// therefore already reduce the balance before they complete.
        /// </summary>
        public decimal TotalOfPayments { get { return this.Payments.Where(p => p.IsRefund == false && (p.PaymentStatus == PaymentStatus.Complete || p.PaymentStatus == PaymentStatus.Pending || p.PaymentStatus == PaymentStatus.Refunded)).Select(p => p.PaymentAmount).Sum(); } }
        /// <summary>
        /// Sums every payment flagged as a refund regardless of its status.
        /// </summary>
        public decimal TotalOfRefunds { get { return this.Payments.Where(p => p.IsRefund == true).Select(p => p.PaymentAmount).Sum(); } }

        /// <summary>
        /// Invoice total plus credit-note total, without any payments.
        /// </summary>
        public decimal AccountValue { get { return this.TotalOfInvoices + this.TotalOfCreditNotes; } }
        /// <summary>
        /// Net payments minus account value. With invoices 300, credit notes 0, payments 200 and
        /// refunds 20 it gives 180 - 300 = -120, so a negative result means money is owed. Each
        /// read enumerates both sets four times through the total properties.
        /// </summary>
        public decimal CurrentBalance { get { return this.TotalOfPayments - this.TotalOfRefunds - (this.TotalOfInvoices + this.TotalOfCreditNotes); } }
        /// <summary>
        /// The same figure as CurrentBalance with the sign reversed: with the numbers above, (300 +
        /// 0) - (200 - 20) = 120, so a positive result means money is owed.
        /// </summary>
        public decimal CurrentOutstandingBalance { get { return ((this.TotalOfInvoices + this.TotalOfCreditNotes) - (this.TotalOfPayments - this.TotalOfRefunds)); } }

        /// <summary>
        /// Returns a new list of invoices that are not credit notes, are due no later than the end
        /// of today, and have none of the three paid statuses.
        /// </summary>
        public List<Invoice> GetUnpaidInvoices()
        {
            // Comparing DueDate with the start of tomorrow (DateTime.Today plus one day, local
            // time) includes invoices due at any time today as well as earlier ones. The list is
            // built in memory from the loaded Invoices set, so it does not reflect rows added to
            // the database after the set was loaded.
            return this.Invoices.Where(u => u.IsCreditNote == false && (u.DueDate < DateTime.Today.AddDays(1) && u.Status != InvoiceStatus.Paid && u.Status != InvoiceStatus.PaidFromCredit && u.Status != InvoiceStatus.PaidFromPaymentAndCredit)).ToList();
        }

        /// <summary>
        /// Builds an HTML block with each part passed through HtmlEncode: Address1 and a line
        /// break, then Address2 and a line break only when Address2 has text, then "City, State.
        /// Country. Postcode". With Address2 empty it reads "A1&lt;br /&gt;City, ST. Country.
        /// 1234"; string.Format renders the null placeholder for Address2 as nothing.
        /// </summary>
        public string DisplayAddressHtml { get { return string.Format("{0}{1}{2}, {3}. {4}. {5}", Address1.HtmlEncode() + "<br />", string.IsNullOrEmpty(Address2) ? null : Address2.HtmlEncode() + "<br />", CityTown.HtmlEncode(), StateProvince.HtmlEncode(), Country.HtmlEncode(), PostalCode.HtmlEncode()); } }

        /// <summary>
        /// Uses CompanyName when it has text, otherwise "FirstName LastName".
        /// </summary>
        public string DisplayName
        {
            get
            {
                // The "First Last" fallback is formatted on every read even when CompanyName is
                // used; a null first or last name formats as empty, leaving a stray space.
                return this.CompanyName.IfNullOrEmpty(string.Format("{0} {1}", FirstName, LastName));
            }
        }

        /// <summary>
        /// DisplayName followed by MemberID in parentheses, for example "Acme (m123)"; a null
        /// MemberID yields empty parentheses.
        /// </summary>
        public string DisplayNameEx
        {
            get
            {
                return string.Format("{0} ({1})", DisplayName, this.MemberID);
            }
        }

        /// <summary>
        /// Formats the name surname-first, as "Last, First"; null parts format as empty strings, so
        /// a missing last name gives a leading ", ".
        /// </summary>
        public string ContactName
        {
            get
            {
                return string.Format("{0}, {1}", LastName, FirstName);
            }
        }

        /// <summary>
        /// Each EntitySet is created with attach and detach callbacks; LINQ to SQL calls them when
        /// an entity is added to or removed from the set, and they set the child's back-reference
        /// so both sides agree without the caller doing it.
        /// </summary>
        public Account()
        {
            this._Commissions = new EntitySet<Commission>(new Action<Commission>(this.attach_Commissions), new Action<Commission>(this.detach_Commissions));
            this._Commissions1 = new EntitySet<Commission>(new Action<Commission>(this.attach_Commissions1), new Action<Commission>(this.detach_Commissions1));
            this._AccountNotes = new EntitySet<AccountNote>(new Action<AccountNote>(this.attach_AccountNotes), new Action<AccountNote>(this.detach_AccountNotes));
            this._BillableServices = new EntitySet<BillableService>(new Action<BillableService>(this.attach_BillableServices), new Action<BillableService>(this.detach_BillableServices));
            this._Bookings = new EntitySet<Booking>(new Action<Booking>(this.attach_Bookings), new Action<Booking>(this.detach_Bookings));
            this._Invoices = new EntitySet<Invoice>(new Action<Invoice>(this.attach_Invoices), new Action<Invoice>(this.detach_Invoices));
            this._Payments = new EntitySet<Payment>(new Action<Payment>(this.attach_Payments), new Action<Payment>(this.detach_Payments));
            // A default EntityRef holds no loaded or assigned Vendor, which is the state in which
            // the VendorID setter still accepts a new value.
            this._Vendor = default(EntityRef<Vendor>);
        }

        /// <summary>
        /// The database generates the ID and AutoSync.OnInsert copies it back into the entity after
        /// insert. Save relies on 0 meaning "not yet inserted", so the ID should not be set by hand
        /// on a new account.
        /// </summary>
        [Column(Storage = "_ID", AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public long ID
        {
            get { return this._ID; }
            set
            {
                // The equality check keeps a same-value assignment from raising events or marking
                // the entity as modified; every mapped setter below follows this pattern.
                if (this._ID != value)
                {
                    // PropertyChanging must fire before the field changes so the data context can
                    // capture the original row values for change tracking; reversing the order
                    // would record the new value as the original.
                    this.SendPropertyChanging();
                    this._ID = value;
                    this.SendPropertyChanged("ID");
                }
            }
        }

        /// <summary>
        /// Foreign key to the vendor; a new account's VendorID is also one of the inputs Save
        /// passes to CalculateCustomerRef.
        /// </summary>
        [Column(Storage = "_VendorID", DbType = "BigInt NOT NULL")]
        public long VendorID
        {
            get { return this._VendorID; }
            set
            {
                if (this._VendorID != value)
                {
                    // Once a Vendor object has been loaded or assigned, the key may only change
                    // through the Vendor property; changing it here would leave the key and the
                    // referenced object disagreeing, so the setter throws instead.
                    if (this._Vendor.HasLoadedOrAssignedValue)
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._VendorID = value;
                    this.SendPropertyChanged("VendorID");
                }
            }
        }

        /// <summary>
        /// NOT NULL and at most 20 characters in the database. Save fills it with the "Unassigned"
        /// text on first insert and replaces that with a computed reference afterwards; BPayRef and
        /// AccountNumber are derived from it.
        /// </summary>
        [Column(Storage = "_CustomerRef", DbType = "NVarChar(20) NOT NULL", CanBeNull = false)]
        public string CustomerRef
        {
            get { return this._CustomerRef; }
            set
            {
                if (this._CustomerRef != value)
                {
                    this.SendPropertyChanging();
                    this._CustomerRef = value;
                    this.SendPropertyChanged("CustomerRef");
                }
            }
        }

        /// <summary>
        /// Key used for the single sign-on lookup in GetSSOUser and shown in DisplayNameEx;
        /// nullable in the database.
        /// </summary>
        [Column(Storage = "_MemberID", DbType = "NVarChar(200)")]
        public string MemberID
        {
            get { return this._MemberID; }
            set
            {
                if (this._MemberID != value)
                {
                    this.SendPropertyChanging();
                    this._MemberID = value;
                    this.SendPropertyChanged("MemberID");
                }
            }
        }

        /// <summary>
        /// Nullable; Save substitutes 0 for a missing agency when computing CustomerRef, so a null
        /// agency and an agency ID of 0 produce the same reference.
        /// </summary>
        [Column(Storage = "_AgencyID", DbType = "BigInt")]
        public long? AgencyID
        {
            get { return this._AgencyID; }
            set
            {
                if (this._AgencyID != value)
                {
                    this.SendPropertyChanging();
                    this._AgencyID = value;
                    this.SendPropertyChanged("AgencyID");
                }
            }
        }

        [Column(Storage = "_ParentAccountID", DbType = "BigInt")]
        public long? ParentAccountID
        {
            get { return this._ParentAccountID; }
            set
            {
                if (this._ParentAccountID != value)
                {
                    this.SendPropertyChanging();
                    this._ParentAccountID = value;
                    this.SendPropertyChanged("ParentAccountID");
                }
            }
        }

        /// <summary>
        /// Stored as an integer and exposed as an enum through the AccountStatus property; either
        /// member can be used, and both end up in this field.
        /// </summary>
        [Column(Storage = "_AccountStatusID", DbType = "Int NOT NULL")]
        public int AccountStatusID
        {
            get { return this._AccountStatusID; }
            set
            {
                if (this._AccountStatusID != value)
                {
                    this.SendPropertyChanging();
                    this._AccountStatusID = value;
                    this.SendPropertyChanged("AccountStatusID");
                }
            }
        }

        /// <summary>
        /// Integer storage behind the InvoiceMethod enum property.
        /// </summary>
        [Column(Storage = "_InvoiceMethodID", DbType = "Int NOT NULL")]
        public int InvoiceMethodID
        {
            get { return this._InvoiceMethodID; }
            set
            {
                if (this._InvoiceMethodID != value)
                {
                    this.SendPropertyChanging();
                    this._InvoiceMethodID = value;
                    this.SendPropertyChanged("InvoiceMethodID");
                }
            }
        }

        /// <summary>
        /// Mapped to a Money column although the value is a percentage; it is nullable, so null and
        /// 0 are distinct values.
        /// </summary>
        [Column(Storage = "_DiscountPercent", DbType = "Money")]
        public decimal? DiscountPercent
        {
            get { return this._DiscountPercent; }
            set
            {
                if (this._DiscountPercent != value)
                {
                    this.SendPropertyChanging();
                    this._DiscountPercent = value;
                    this.SendPropertyChanged("DiscountPercent");
                }
            }
        }

        [Column(Storage = "_CompanyName", DbType = "NVarChar(100)")]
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

        [Column(Storage = "_Title", DbType = "NVarChar(30)")]
        public string Title
        {
            get { return this._Title; }
            set
            {
                if (this._Title != value)
                {
                    this.SendPropertyChanging();
                    this._Title = value;
                    this.SendPropertyChanged("Title");
                }
            }
        }

        [Column(Storage = "_FirstName", DbType = "NVarChar(50)")]
        public string FirstName
        {
            get { return this._FirstName; }
            set
            {
                if (this._FirstName != value)
                {
                    this.SendPropertyChanging();
                    this._FirstName = value;
                    this.SendPropertyChanged("FirstName");
                }
            }
        }

        [Column(Storage = "_LastName", DbType = "NVarChar(50)")]
        public string LastName
        {
            get { return this._LastName; }
            set
            {
                if (this._LastName != value)
                {
                    this.SendPropertyChanging();
                    this._LastName = value;
                    this.SendPropertyChanged("LastName");
                }
            }
        }

        [Column(Storage = "_Address1", DbType = "NVarChar(200)")]
        public string Address1
        {
            get { return this._Address1; }
            set
            {
                if (this._Address1 != value)
                {
                    this.SendPropertyChanging();
                    this._Address1 = value;
                    this.SendPropertyChanged("Address1");
                }
            }
        }

        [Column(Storage = "_Address2", DbType = "NVarChar(200)")]
        public string Address2
        {
            get { return this._Address2; }
            set
            {
                if (this._Address2 != value)
                {
                    this.SendPropertyChanging();
                    this._Address2 = value;
                    this.SendPropertyChanged("Address2");
                }
            }
        }

        [Column(Storage = "_CityTown", DbType = "NVarChar(50)")]
        public string CityTown
        {
            get { return this._CityTown; }
            set
            {
                if (this._CityTown != value)
                {
                    this.SendPropertyChanging();
                    this._CityTown = value;
                    this.SendPropertyChanged("CityTown");
                }
            }
        }

        [Column(Storage = "_StateProvince", DbType = "NVarChar(50)")]
        public string StateProvince
        {
            get { return this._StateProvince; }
            set
            {
                if (this._StateProvince != value)
                {
                    this.SendPropertyChanging();
                    this._StateProvince = value;
                    this.SendPropertyChanged("StateProvince");
                }
            }
        }

        [Column(Storage = "_StateProvinceName", DbType = "NVarChar(200)")]
        public string StateProvinceName
        {
            get { return this._StateProvinceName; }
            set
            {
                if (this._StateProvinceName != value)
                {
                    this.SendPropertyChanging();
                    this._StateProvinceName = value;
                    this.SendPropertyChanged("StateProvinceName");
                }
            }
        }

        [Column(Storage = "_Country", DbType = "NVarChar(50)")]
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

        [Column(Storage = "_PostalCode", DbType = "NVarChar(50)")]
        public string PostalCode
        {
            get { return this._PostalCode; }
            set
            {
                if (this._PostalCode != value)
                {
                    this.SendPropertyChanging();
                    this._PostalCode = value;
                    this.SendPropertyChanged("PostalCode");
                }
            }
        }

        [Column(Storage = "_BillingContactName", DbType = "NVarChar(100)")]
        public string BillingContactName
        {
            get { return this._BillingContactName; }
            set
            {
                if (this._BillingContactName != value)
                {
                    this.SendPropertyChanging();
                    this._BillingContactName = value;
                    this.SendPropertyChanged("BillingContactName");
                }
            }
        }

        [Column(Storage = "_ContactMobile", DbType = "NVarChar(50)")]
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

        [Column(Storage = "_ContactPhone", DbType = "NVarChar(50)")]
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

        /// <summary>
        /// NOT NULL and CanBeNull = false, so a new account must have a primary email before it is
        /// inserted.
        /// </summary>
        [Column(Storage = "_PrimaryEmail", DbType = "NVarChar(100) NOT NULL", CanBeNull = false)]
        public string PrimaryEmail
        {
            get { return this._PrimaryEmail; }
            set
            {
                if (this._PrimaryEmail != value)
                {
                    this.SendPropertyChanging();
                    this._PrimaryEmail = value;
                    this.SendPropertyChanged("PrimaryEmail");
                }
            }
        }

        [Column(Storage = "_SecondaryEmail", DbType = "NVarChar(100)")]
        public string SecondaryEmail
        {
            get { return this._SecondaryEmail; }
            set
            {
                if (this._SecondaryEmail != value)
                {
                    this.SendPropertyChanging();
                    this._SecondaryEmail = value;
                    this.SendPropertyChanged("SecondaryEmail");
                }
            }
        }

        [Column(Storage = "_ContactFax", DbType = "NVarChar(50)")]
        public string ContactFax
        {
            get { return this._ContactFax; }
            set
            {
                if (this._ContactFax != value)
                {
                    this.SendPropertyChanging();
                    this._ContactFax = value;
                    this.SendPropertyChanged("ContactFax");
                }
            }
        }

        /// <summary>
        /// NText column with UpdateCheck.Never, so its value is left out of the optimistic
        /// concurrency comparison LINQ to SQL makes when it updates the row; a concurrent change to
        /// Notes alone does not cause a conflict.
        /// </summary>
        [Column(Storage = "_Notes", DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string Notes
        {
            get { return this._Notes; }
            set
            {
                if (this._Notes != value)
                {
                    this.SendPropertyChanging();
                    this._Notes = value;
                    this.SendPropertyChanged("Notes");
                }
            }
        }

        /// <summary>
        /// Stored running total in a NOT NULL Money column; this class never updates it, and the
        /// TotalOfInvoices property computes its figure from the Invoices set instead of reading
        /// this column.
        /// </summary>
        [Column(Storage = "_TotalInvoiced", DbType = "Money NOT NULL")]
        public decimal TotalInvoiced
        {
            get { return this._TotalInvoiced; }
            set
            {
                if (this._TotalInvoiced != value)
                {
                    this.SendPropertyChanging();
                    this._TotalInvoiced = value;
                    this.SendPropertyChanged("TotalInvoiced");
                }
            }
        }

        /// <summary>
        /// Stored paid total; like TotalInvoiced, it is independent of the computed TotalOfPayments
        /// property.
        /// </summary>
        [Column(Storage = "_TotalPaid", DbType = "Money NOT NULL")]
        public decimal TotalPaid
        {
            get { return this._TotalPaid; }
            set
            {
                if (this._TotalPaid != value)
                {
                    this.SendPropertyChanging();
                    this._TotalPaid = value;
                    this.SendPropertyChanged("TotalPaid");
                }
            }
        }

        /// <summary>
        /// NOT NULL and at most three characters in the database, so it must be set before insert.
        /// </summary>
        [Column(Storage = "_BillingCurrencyCode", DbType = "NVarChar(3) NOT NULL", CanBeNull = false)]
        public string BillingCurrencyCode
        {
            get { return this._BillingCurrencyCode; }
            set
            {
                if (this._BillingCurrencyCode != value)
                {
                    this.SendPropertyChanging();
                    this._BillingCurrencyCode = value;
                    this.SendPropertyChanged("BillingCurrencyCode");
                }
            }
        }

        /// <summary>
        /// Stored as a NOT NULL bit, so the database cannot hold a third, unknown state for it.
        /// </summary>
        [Column(Storage = "_PaysGST", DbType = "Bit NOT NULL")]
        public bool PaysGST
        {
            get { return this._PaysGST; }
            set
            {
                if (this._PaysGST != value)
                {
                    this.SendPropertyChanging();
                    this._PaysGST = value;
                    this.SendPropertyChanged("PaysGST");
                }
            }
        }

        /// <summary>
        /// The credit-card helpers compare this against the exact text "Credit Card"; any other
        /// spelling or casing makes HasPrimaryCreditCard false.
        /// </summary>
        [Column(Storage = "_PaymentMethod", DbType = "NVarChar(50)")]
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
        /// Set to 1 whenever SetCreditCardInfo marks the primary slot as a credit card, and cleared
        /// with it.
        /// </summary>
        [Column(Storage = "_PaymentMethodVersion", DbType = "Float")]
        public double? PaymentMethodVersion
        {
            get { return this._PaymentMethodVersion; }
            set
            {
                if (this._PaymentMethodVersion != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentMethodVersion = value;
                    this.SendPropertyChanged("PaymentMethodVersion");
                }
            }
        }

        /// <summary>
        /// Encrypted payment data read by GetCreditCard; as an NText column it is excluded from
        /// concurrency checks through UpdateCheck.Never.
        /// </summary>
        [Column(Storage = "_PaymentMethodData", DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string PaymentMethodData
        {
            get { return this._PaymentMethodData; }
            set
            {
                if (this._PaymentMethodData != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentMethodData = value;
                    this.SendPropertyChanged("PaymentMethodData");
                }
            }
        }

        [Column(Storage = "_PaymentPreference", DbType = "NVarChar(30)")]
        public string PaymentPreference
        {
            get { return this._PaymentPreference; }
            set
            {
                if (this._PaymentPreference != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentPreference = value;
                    this.SendPropertyChanged("PaymentPreference");
                }
            }
        }

        [Column(Storage = "_PaymentBonus1", DbType = "NVarChar(30)")]
        public string PaymentBonus1
        {
            get { return this._PaymentBonus1; }
            set
            {
                if (this._PaymentBonus1 != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentBonus1 = value;
                    this.SendPropertyChanged("PaymentBonus1");
                }
            }
        }

        [Column(Storage = "_PaymentBonus2", DbType = "NVarChar(30)")]
        public string PaymentBonus2
        {
            get { return this._PaymentBonus2; }
            set
            {
                if (this._PaymentBonus2 != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentBonus2 = value;
                    this.SendPropertyChanged("PaymentBonus2");
                }
            }
        }

        /// <summary>
        /// Alternate-slot counterpart of PaymentMethod, tested against the same "Credit Card" text
        /// by HasAlternateCreditCard.
        /// </summary>
        [Column(Storage = "_AltPaymentMethod", DbType = "NVarChar(50)")]
        public string AltPaymentMethod
        {
            get { return this._AltPaymentMethod; }
            set
            {
                if (this._AltPaymentMethod != value)
                {
                    this.SendPropertyChanging();
                    this._AltPaymentMethod = value;
                    this.SendPropertyChanged("AltPaymentMethod");
                }
            }
        }

        [Column(Storage = "_AltPaymentMethodVersion", DbType = "Float")]
        public double? AltPaymentMethodVersion
        {
            get { return this._AltPaymentMethodVersion; }
            set
            {
                if (this._AltPaymentMethodVersion != value)
                {
                    this.SendPropertyChanging();
                    this._AltPaymentMethodVersion = value;
                    this.SendPropertyChanged("AltPaymentMethodVersion");
                }
            }
        }

        /// <summary>
        /// Encrypted alternate payment data, decrypted by GetCreditCard when the alternate flag is
        /// true.
        /// </summary>
        [Column(Storage = "_AltPaymentMethodData", DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string AltPaymentMethodData
        {
            get { return this._AltPaymentMethodData; }
            set
            {
                if (this._AltPaymentMethodData != value)
                {
                    this.SendPropertyChanging();
                    this._AltPaymentMethodData = value;
                    this.SendPropertyChanged("AltPaymentMethodData");
                }
            }
        }

        /// <summary>
        /// NText column excluded from concurrency checks, like the other large text fields.
        /// </summary>
        [Column(Storage = "_LogDataXml", DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string LogDataXml
        {
            get { return this._LogDataXml; }
            set
            {
                if (this._LogDataXml != value)
                {
                    this.SendPropertyChanging();
                    this._LogDataXml = value;
                    this.SendPropertyChanged("LogDataXml");
                }
            }
        }

        [Column(Storage = "_TP_SellerUUID", DbType = "NVarChar(100)")]
        public string TP_SellerUUID
        {
            get { return this._TP_SellerUUID; }
            set
            {
                if (this._TP_SellerUUID != value)
                {
                    this.SendPropertyChanging();
                    this._TP_SellerUUID = value;
                    this.SendPropertyChanged("TP_SellerUUID");
                }
            }
        }

        [Column(Storage = "_TP_BusinessPartnerNo", DbType = "NVarChar(100)")]
        public string TP_BusinessPartnerNo
        {
            get { return this._TP_BusinessPartnerNo; }
            set
            {
                if (this._TP_BusinessPartnerNo != value)
                {
                    this.SendPropertyChanging();
                    this._TP_BusinessPartnerNo = value;
                    this.SendPropertyChanged("TP_BusinessPartnerNo");
                }
            }
        }

        /// <summary>
        /// When non-empty, AccountNumber returns this value instead of building one from
        /// CustomerRef.
        /// </summary>
        [Column(Storage = "_TP_Anniversary", DbType = "NVarChar(100)")]
        public string TP_Anniversary
        {
            get { return this._TP_Anniversary; }
            set
            {
                if (this._TP_Anniversary != value)
                {
                    this.SendPropertyChanging();
                    this._TP_Anniversary = value;
                    this.SendPropertyChanged("TP_Anniversary");
                }
            }
        }

        [Column(Storage = "_TP_SENSIS", DbType = "NVarChar(100)")]
        public string TP_SENSIS
        {
            get { return this._TP_SENSIS; }
            set
            {
                if (this._TP_SENSIS != value)
                {
                    this.SendPropertyChanging();
                    this._TP_SENSIS = value;
                    this.SendPropertyChanged("TP_SENSIS");
                }
            }
        }

        [Column(Storage = "_TP_URL", DbType = "NVarChar(100)")]
        public string TP_URL
        {
            get { return this._TP_URL; }
            set
            {
                if (this._TP_URL != value)
                {
                    this.SendPropertyChanging();
                    this._TP_URL = value;
                    this.SendPropertyChanged("TP_URL");
                }
            }
        }

        [Column(Storage = "_SalesLead_Type", DbType = "NVarChar(100)")]
        public string SalesLead_Type
        {
            get { return this._SalesLead_Type; }
            set
            {
                if (this._SalesLead_Type != value)
                {
                    this.SendPropertyChanging();
                    this._SalesLead_Type = value;
                    this.SendPropertyChanged("SalesLead_Type");
                }
            }
        }

        /// <summary>
        /// The only column mapped as NVarChar(MAX); the other string columns have fixed maximum
        /// lengths.
        /// </summary>
        [Column(Storage = "_SalesLead_Email", DbType = "NVarChar(MAX)")]
        public string SalesLead_Email
        {
            get { return this._SalesLead_Email; }
            set
            {
                if (this._SalesLead_Email != value)
                {
                    this.SendPropertyChanging();
                    this._SalesLead_Email = value;
                    this.SendPropertyChanged("SalesLead_Email");
                }
            }
        }

        [Column(Storage = "_SalesLead_Phone", DbType = "NVarChar(200)")]
        public string SalesLead_Phone
        {
            get { return this._SalesLead_Phone; }
            set
            {
                if (this._SalesLead_Phone != value)
                {
                    this.SendPropertyChanging();
                    this._SalesLead_Phone = value;
                    this.SendPropertyChanged("SalesLead_Phone");
                }
            }
        }

        [Column(Storage = "_Display_CompanyName", DbType = "NVarChar(100)")]
        public string Display_CompanyName
        {
            get { return this._Display_CompanyName; }
            set
            {
                if (this._Display_CompanyName != value)
                {
                    this.SendPropertyChanging();
                    this._Display_CompanyName = value;
                    this.SendPropertyChanged("Display_CompanyName");
                }
            }
        }

        [Column(Storage = "_Display_Address1", DbType = "NVarChar(200)")]
        public string Display_Address1
        {
            get { return this._Display_Address1; }
            set
            {
                if (this._Display_Address1 != value)
                {
                    this.SendPropertyChanging();
                    this._Display_Address1 = value;
                    this.SendPropertyChanged("Display_Address1");
                }
            }
        }

        [Column(Storage = "_Display_Address2", DbType = "NVarChar(200)")]
        public string Display_Address2
        {
            get { return this._Display_Address2; }
            set
            {
                if (this._Display_Address2 != value)
                {
                    this.SendPropertyChanging();
                    this._Display_Address2 = value;
                    this.SendPropertyChanged("Display_Address2");
                }
            }
        }

        [Column(Storage = "_Display_CityTown", DbType = "NVarChar(50)")]
        public string Display_CityTown
        {
            get { return this._Display_CityTown; }
            set
            {
                if (this._Display_CityTown != value)
                {
                    this.SendPropertyChanging();
                    this._Display_CityTown = value;
                    this.SendPropertyChanged("Display_CityTown");
                }
            }
        }

        [Column(Storage = "_Display_StateProvince", DbType = "NVarChar(50)")]
        public string Display_StateProvince
        {
            get { return this._Display_StateProvince; }
            set
            {
                if (this._Display_StateProvince != value)
                {
                    this.SendPropertyChanging();
                    this._Display_StateProvince = value;
                    this.SendPropertyChanged("Display_StateProvince");
                }
            }
        }

        [Column(Storage = "_Display_StateProvinceName", DbType = "NVarChar(200)")]
        public string Display_StateProvinceName
        {
            get { return this._Display_StateProvinceName; }
            set
            {
                if (this._Display_StateProvinceName != value)
                {
                    this.SendPropertyChanging();
                    this._Display_StateProvinceName = value;
                    this.SendPropertyChanged("Display_StateProvinceName");
                }
            }
        }

        [Column(Storage = "_Display_Country", DbType = "NVarChar(50)")]
        public string Display_Country
        {
            get { return this._Display_Country; }
            set
            {
                if (this._Display_Country != value)
                {
                    this.SendPropertyChanging();
                    this._Display_Country = value;
                    this.SendPropertyChanged("Display_Country");
                }
            }
        }

        [Column(Storage = "_Display_PostalCode", DbType = "NVarChar(50)")]
        public string Display_PostalCode
        {
            get { return this._Display_PostalCode; }
            set
            {
                if (this._Display_PostalCode != value)
                {
                    this.SendPropertyChanging();
                    this._Display_PostalCode = value;
                    this.SendPropertyChanged("Display_PostalCode");
                }
            }
        }

        [Column(Storage = "_Display_ContactMobile", DbType = "NVarChar(50)")]
        public string Display_ContactMobile
        {
            get { return this._Display_ContactMobile; }
            set
            {
                if (this._Display_ContactMobile != value)
                {
                    this.SendPropertyChanging();
                    this._Display_ContactMobile = value;
                    this.SendPropertyChanged("Display_ContactMobile");
                }
            }
        }

        [Column(Storage = "_Display_ContactPhone", DbType = "NVarChar(50)")]
        public string Display_ContactPhone
        {
            get { return this._Display_ContactPhone; }
            set
            {
                if (this._Display_ContactPhone != value)
                {
                    this.SendPropertyChanging();
                    this._Display_ContactPhone = value;
                    this.SendPropertyChanged("Display_ContactPhone");
                }
            }
        }

        [Column(Storage = "_Display_PrimaryEmail", DbType = "NVarChar(100)")]
        public string Display_PrimaryEmail
        {
            get { return this._Display_PrimaryEmail; }
            set
            {
                if (this._Display_PrimaryEmail != value)
                {
                    this.SendPropertyChanging();
                    this._Display_PrimaryEmail = value;
                    this.SendPropertyChanged("Display_PrimaryEmail");
                }
            }
        }

        [Column(Storage = "_Display_MapCode", DbType = "NVarChar(200)")]
        public string Display_MapCode
        {
            get { return this._Display_MapCode; }
            set
            {
                if (this._Display_MapCode != value)
                {
                    this.SendPropertyChanging();
                    this._Display_MapCode = value;
                    this.SendPropertyChanged("Display_MapCode");
                }
            }
        }

        [Column(Storage = "_Company_TAC_Type", DbType = "NVarChar(20)")]
        public string Company_TAC_Type
        {
            get { return this._Company_TAC_Type; }
            set
            {
                if (this._Company_TAC_Type != value)
                {
                    this.SendPropertyChanging();
                    this._Company_TAC_Type = value;
                    this.SendPropertyChanged("Company_TAC_Type");
                }
            }
        }

        [Column(Storage = "_Company_TAC_No", DbType = "NVarChar(50)")]
        public string Company_TAC_No
        {
            get { return this._Company_TAC_No; }
            set
            {
                if (this._Company_TAC_No != value)
                {
                    this.SendPropertyChanging();
                    this._Company_TAC_No = value;
                    this.SendPropertyChanged("Company_TAC_No");
                }
            }
        }

        [Column(Storage = "_Company_Dealer_License", DbType = "NVarChar(50)")]
        public string Company_Dealer_License
        {
            get { return this._Company_Dealer_License; }
            set
            {
                if (this._Company_Dealer_License != value)
                {
                    this.SendPropertyChanging();
                    this._Company_Dealer_License = value;
                    this.SendPropertyChanged("Company_Dealer_License");
                }
            }
        }

        /// <summary>
        /// Nullable BigInt holding an identifier; no association is mapped for it, so no related
        /// object is loaded with it.
        /// </summary>
        [Column(Storage = "_AccountManager", DbType = "BigInt")]
        public long? AccountManager
        {
            get { return this._AccountManager; }
            set
            {
                if (this._AccountManager != value)
                {
                    this.SendPropertyChanging();
                    this._AccountManager = value;
                    this.SendPropertyChanged("AccountManager");
                }
            }
        }

        [Column(Storage = "_UserCode", DbType = "NVarChar(20)")]
        public string UserCode
        {
            get { return this._UserCode; }
            set
            {
                if (this._UserCode != value)
                {
                    this.SendPropertyChanging();
                    this._UserCode = value;
                    this.SendPropertyChanged("UserCode");
                }
            }
        }

        [Column(Storage = "_ActiveStatus", DbType = "NVarChar(50)")]
        public string ActiveStatus
        {
            get { return this._ActiveStatus; }
            set
            {
                if (this._ActiveStatus != value)
                {
                    this.SendPropertyChanging();
                    this._ActiveStatus = value;
                    this.SendPropertyChanged("ActiveStatus");
                }
            }
        }

        [Column(Storage = "_TP_Password", DbType = "NVarChar(50)")]
        public string TP_Password
        {
            get { return this._TP_Password; }
            set
            {
                if (this._TP_Password != value)
                {
                    this.SendPropertyChanging();
                    this._TP_Password = value;
                    this.SendPropertyChanged("TP_Password");
                }
            }
        }

        [Column(Storage = "_PaymentTerms", DbType = "Int")]
        public int? PaymentTerms
        {
            get { return this._PaymentTerms; }
            set
            {
                if (this._PaymentTerms != value)
                {
                    this.SendPropertyChanging();
                    this._PaymentTerms = value;
                    this.SendPropertyChanged("PaymentTerms");
                }
            }
        }

        [Column(Storage = "_GracePeriod", DbType = "Int")]
        public int? GracePeriod
        {
            get { return this._GracePeriod; }
            set
            {
                if (this._GracePeriod != value)
                {
                    this.SendPropertyChanging();
                    this._GracePeriod = value;
                    this.SendPropertyChanged("GracePeriod");
                }
            }
        }

        /// <summary>
        /// Date columns store no time of day, so any time set on this value is lost once the row is
        /// saved and reloaded.
        /// </summary>
        [Column(Storage = "_FirstNoticeDate", DbType = "Date")]
        public DateTime? FirstNoticeDate
        {
            get { return this._FirstNoticeDate; }
            set
            {
                if (this._FirstNoticeDate != value)
                {
                    this.SendPropertyChanging();
                    this._FirstNoticeDate = value;
                    this.SendPropertyChanged("FirstNoticeDate");
                }
            }
        }

        /// <summary>
        /// Nullable bit, so it can hold true, false or no value; the notice flags that follow work
        /// the same way.
        /// </summary>
        [Column(Storage = "_FirstNoticeSent", DbType = "Bit")]
        public bool? FirstNoticeSent
        {
            get { return this._FirstNoticeSent; }
            set
            {
                if (this._FirstNoticeSent != value)
                {
                    this.SendPropertyChanging();
                    this._FirstNoticeSent = value;
                    this.SendPropertyChanged("FirstNoticeSent");
                }
            }
        }

        [Column(Storage = "_SecondNoticeDate", DbType = "Date")]
        public DateTime? SecondNoticeDate
        {
            get { return this._SecondNoticeDate; }
            set
            {
                if (this._SecondNoticeDate != value)
                {
                    this.SendPropertyChanging();
                    this._SecondNoticeDate = value;
                    this.SendPropertyChanged("SecondNoticeDate");
                }
            }
        }

        [Column(Storage = "_SecondNoticeSent", DbType = "Bit")]
        public bool? SecondNoticeSent
        {
            get { return this._SecondNoticeSent; }
            set
            {
                if (this._SecondNoticeSent != value)
                {
                    this.SendPropertyChanging();
                    this._SecondNoticeSent = value;
                    this.SendPropertyChanged("SecondNoticeSent");
                }
            }
        }

        [Column(Storage = "_FinalNoticeDate", DbType = "Date")]
        public DateTime? FinalNoticeDate
        {
            get { return this._FinalNoticeDate; }
            set
            {
                if (this._FinalNoticeDate != value)
                {
                    this.SendPropertyChanging();
                    this._FinalNoticeDate = value;
                    this.SendPropertyChanged("FinalNoticeDate");
                }
            }
        }

        [Column(Storage = "_FinalNoticeSent", DbType = "Bit")]
        public bool? FinalNoticeSent
        {
            get { return this._FinalNoticeSent; }
            set
            {
                if (this._FinalNoticeSent != value)
                {
                    this.SendPropertyChanging();
                    this._FinalNoticeSent = value;
                    this.SendPropertyChanged("FinalNoticeSent");
                }
            }
        }

        /// <summary>
        /// Date-only column, so the time part of the value is not kept.
        /// </summary>
        [Column(Storage = "_ServiceCutoffDate", DbType = "Date")]
        public DateTime? ServiceCutoffDate
        {
            get { return this._ServiceCutoffDate; }
            set
            {
                if (this._ServiceCutoffDate != value)
                {
                    this.SendPropertyChanging();
                    this._ServiceCutoffDate = value;
                    this.SendPropertyChanged("ServiceCutoffDate");
                }
            }
        }

        [Column(Storage = "_LastBillingDate", DbType = "Date")]
        public DateTime? LastBillingDate
        {
            get { return this._LastBillingDate; }
            set
            {
                if (this._LastBillingDate != value)
                {
                    this.SendPropertyChanging();
                    this._LastBillingDate = value;
                    this.SendPropertyChanged("LastBillingDate");
                }
            }
        }

        [Column(Storage = "_NextBillingDate", DbType = "Date")]
        public DateTime? NextBillingDate
        {
            get { return this._NextBillingDate; }
            set
            {
                if (this._NextBillingDate != value)
                {
                    this.SendPropertyChanging();
                    this._NextBillingDate = value;
                    this.SendPropertyChanged("NextBillingDate");
                }
            }
        }

        [Column(Storage = "_AccountType", DbType = "NVarChar(50)")]
        public string AccountType
        {
            get { return this._AccountType; }
            set
            {
                if (this._AccountType != value)
                {
                    this.SendPropertyChanging();
                    this._AccountType = value;
                    this.SendPropertyChanged("AccountType");
                }
            }
        }

        /// <summary>
        /// No DbType is given, so LINQ to SQL derives the column type from the nullable long.
        /// </summary>
        [Column(Storage = "_CustomerTokenId")]
        public long? CustomerTokenId
        {
            get { return this._CustomerTokenId; }
            set
            {
                if (this._CustomerTokenId != value)
                {
                    this.SendPropertyChanging();
                    this._CustomerTokenId = value;
                    this.SendPropertyChanged("CustomerTokenId");
                }
            }
        }

        /// <summary>
        /// Commissions whose BillerID equals this account's ID. Assigning a collection replaces the
        /// set's contents through Assign, which calls the attach and detach callbacks for the
        /// entities that enter and leave.
        /// </summary>
        [Association(Name = "Account_Commission", Storage = "_Commissions", ThisKey = "ID", OtherKey = "BillerID")]
        public EntitySet<Commission> Commissions
        {
            get { return this._Commissions; }
            set { this._Commissions.Assign(value); }
        }

        /// <summary>
        /// Commissions whose PayerID equals this account's ID; its callbacks set
        /// Commission.Account1 rather than Commission.Account.
        /// </summary>
        [Association(Name = "Account_Commission1", Storage = "_Commissions1", ThisKey = "ID", OtherKey = "PayerID")]
        public EntitySet<Commission> Commissions1
        {
            get { return this._Commissions1; }
            set { this._Commissions1.Assign(value); }
        }

        [Association(Name = "Account_AccountNote", Storage = "_AccountNotes", ThisKey = "ID", OtherKey = "AccountID")]
        public EntitySet<AccountNote> AccountNotes
        {
            get { return this._AccountNotes; }
            set { this._AccountNotes.Assign(value); }
        }

        [Association(Name = "Account_BillableService", Storage = "_BillableServices", ThisKey = "ID", OtherKey = "AccountID")]
        public EntitySet<BillableService> BillableServices
        {
            get { return this._BillableServices; }
            set { this._BillableServices.Assign(value); }
        }

        [Association(Name = "Account_Booking", Storage = "_Bookings", ThisKey = "ID", OtherKey = "AccountID")]
        public EntitySet<Booking> Bookings
        {
            get { return this._Bookings; }
            set { this._Bookings.Assign(value); }
        }

        /// <summary>
        /// Invoices for this account; the total and unpaid-invoice members read this set, which
        /// loads its rows the first time it is enumerated.
        /// </summary>
        [Association(Name = "Account_Invoice", Storage = "_Invoices", ThisKey = "ID", OtherKey = "AccountID")]
        public EntitySet<Invoice> Invoices
        {
            get { return this._Invoices; }
            set { this._Invoices.Assign(value); }
        }

        /// <summary>
        /// Payments for this account; TotalOfPayments and TotalOfRefunds filter this set.
        /// </summary>
        [Association(Name = "Account_Payment", Storage = "_Payments", ThisKey = "ID", OtherKey = "AccountID")]
        public EntitySet<Payment> Payments
        {
            get { return this._Payments; }
            set { this._Payments.Assign(value); }
        }

        /// <summary>
        /// Foreign-key side of the vendor link. Setting it keeps the Vendor's Accounts set and
        /// VendorID in step, so callers should change the vendor here rather than through VendorID
        /// once a Vendor has been loaded.
        /// </summary>
        [Association(Name = "Vendor_Account", Storage = "_Vendor", ThisKey = "VendorID", OtherKey = "ID", IsForeignKey = true)]
        public Vendor Vendor
        {
            get { return this._Vendor.Entity; }
            set
            {
                Vendor previousValue = this._Vendor.Entity;
                // Proceeds when the vendor actually changes or when nothing has been loaded or
                // assigned yet. The second condition means assigning null to an unloaded reference
                // still runs: VendorID becomes 0 and the reference counts as assigned, after which
                // the VendorID setter rejects changes.
                if (previousValue != value || !this._Vendor.HasLoadedOrAssignedValue)
                {
                    this.SendPropertyChanging();
                    if (previousValue != null)
                    {
                        // The link is cleared before removing this account from the old vendor's
                        // set, so if that removal calls back into this setter with null, the
                        // previous value is already null and the setter does nothing more.
                        this._Vendor.Entity = null;
                        previousValue.Accounts.Remove(this);
                    }
                    // The new vendor is stored before adding this account to its Accounts set, so
                    // a callback that assigns the same vendor here finds it equal to the stored
                    // one and does nothing.
                    this._Vendor.Entity = value;
                    if (value != null)
                    {
                        value.Accounts.Add(this);
                        // VendorID is written to the field directly rather than through its
                        // setter, which would throw now that a Vendor is assigned.
                        this._VendorID = value.ID;
                    }
                    else
                    {
                        // Removing the vendor resets the key to 0, a value the database ID column
                        // does not generate by default.
                        this._VendorID = default(long);
                    }
                    this.SendPropertyChanged("Vendor");
                }
            }
        }

        /// <summary>
        /// Raises PropertyChanging with the shared empty-name argument; the null check skips the
        /// call when nothing is subscribed, which is the case for an entity not attached to a data
        /// context.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (this.PropertyChanging != null)
                this.PropertyChanging(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// Raises PropertyChanged naming the changed member; a new argument object is created on
        /// each call because the name differs.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Called by the Commissions set when a commission is added; it notifies before changing so
        /// the account counts as modified, then points the commission's Account at this account.
        /// </summary>
        private void attach_Commissions(Commission entity)
        {
            this.SendPropertyChanging();
            entity.Account = this;
        }

        /// <summary>
        /// Called when a commission leaves the Commissions set; clearing Account detaches it from
        /// this account on the commission's side.
        /// </summary>
        private void detach_Commissions(Commission entity)
        {
            this.SendPropertyChanging();
            entity.Account = null;
        }

        /// <summary>
        /// Attach callback for the PayerID set, so it sets Account1 instead of Account.
        /// </summary>
        private void attach_Commissions1(Commission entity)
        {
            this.SendPropertyChanging();
            entity.Account1 = this;
        }

        /// <summary>
        /// Detach callback for the PayerID set; it clears Account1.
        /// </summary>
        private void detach_Commissions1(Commission entity)
        {
            this.SendPropertyChanging();
            entity.Account1 = null;
        }

        /// <summary>
        /// Each remaining attach callback follows the same order: notify first, then point the
        /// child's Account at this account.
        /// </summary>
        private void attach_AccountNotes(AccountNote entity)
        {
            this.SendPropertyChanging();
            entity.Account = this;
        }

        /// <summary>
        /// Each remaining detach callback notifies first, then sets the child's Account to null.
        /// </summary>
        private void detach_AccountNotes(AccountNote entity)
        {
            this.SendPropertyChanging();
            entity.Account = null;
        }

        private void attach_BillableServices(BillableService entity)
        {
            this.SendPropertyChanging();
            entity.Account = this;
        }

        private void detach_BillableServices(BillableService entity)
        {
            this.SendPropertyChanging();
            entity.Account = null;
        }

        private void attach_Bookings(Booking entity)
        {
            this.SendPropertyChanging();
            entity.Account = this;
        }

        private void detach_Bookings(Booking entity)
        {
            this.SendPropertyChanging();
            entity.Account = null;
        }

        /// <summary>
        /// Attaching an invoice here is what makes it count in the total properties and in
        /// GetUnpaidInvoices through the Invoices set.
        /// </summary>
        private void attach_Invoices(Invoice entity)
        {
            this.SendPropertyChanging();
            entity.Account = this;
        }

        private void detach_Invoices(Invoice entity)
        {
            this.SendPropertyChanging();
            entity.Account = null;
        }

        /// <summary>
        /// Attaching a payment makes it part of the Payments set that TotalOfPayments and
        /// TotalOfRefunds filter.
        /// </summary>
        private void attach_Payments(Payment entity)
        {
            this.SendPropertyChanging();
            entity.Account = this;
        }

        private void detach_Payments(Payment entity)
        {
            this.SendPropertyChanging();
            entity.Account = null;
        }
    }
}
