/*
 * Maps one row of the dbo.Accounts table to an Account object for LINQ to SQL. It has one property
 * per column, two child collections (Payments and Sales_Orders) joined on ID, and a foreign-key
 * reference to a Vendor. Each column setter follows the same sequence: compare with the stored
 * value, call the OnXChanging hook, raise PropertyChanging, assign the field, raise
 * PropertyChanged, then call the OnXChanged hook. The child collections call back into this class
 * when items are added or removed, and those callbacks set each child's Account reference. Vendor
 * and VendorID share state: once a Vendor is loaded or assigned, the key can change only through
 * the Vendor property, which also updates the vendor's Accounts collection.
 */
namespace VelteVo.Sales.DAL
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System;
	using System.ComponentModel;
	
	
	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.Accounts")]
	public partial class Account : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// One PropertyChangingEventArgs with an empty property name is shared by every Account
		/// instance and every setter, so raising PropertyChanging allocates nothing. The cost is
		/// that listeners learn only that this entity is about to change, not which member. Change
		/// tracking needs only that signal to capture original values before the first edit.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// Holds the identity key. On a new Account it stays 0 until an insert is submitted and the
		/// database value is synced back through the ID mapping below.
		/// </summary>
		private long _ID;
		
		/// <summary>
		/// Written both by the VendorID property and directly by the Vendor setter. A change made
		/// through Vendor therefore updates this field without running OnVendorIDChanging or
		/// OnVendorIDChanged.
		/// </summary>
		private long _VendorID;
		
		private string _CustomerRef;
		
		private string _MemberID;
		
		private System.Nullable<long> _AgencyID;
		
		private System.Nullable<long> _ParentAccountID;
		
		private int _AccountStatusID;
		
		private int _InvoiceMethodID;
		
		/// <summary>
		/// Nullable, so a stored NULL stays distinct from a discount of 0; the setter treats
		/// null-to-0 as a real change.
		/// </summary>
		private System.Nullable<decimal> _DiscountPercent;
		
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
		
		/// <summary>
		/// A non-nullable decimal, so a new Account starts with 0 here and in TotalPaid. Nothing in
		/// this class derives either total from the other or from the Payments collection.
		/// </summary>
		private decimal _TotalInvoiced;
		
		private decimal _TotalPaid;
		
		private string _BillingCurrencyCode;
		
		/// <summary>
		/// Defaults to false on a new Account, because the Bit column is NOT NULL and the field is
		/// a plain bool.
		/// </summary>
		private bool _PaysGST;
		
		private string _PaymentMethod;
		
		private System.Nullable<double> _PaymentMethodVersion;
		
		private string _PaymentMethodData;
		
		private string _PaymentPreference;
		
		private string _PaymentBonus1;
		
		private string _PaymentBonus2;
		
		private string _AltPaymentMethod;
		
		private System.Nullable<double> _AltPaymentMethodVersion;
		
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
		
		private System.Nullable<long> _AccountManager;
		
		private string _UserCode;
		
		private string _ActiveStatus;
		
		private string _TP_Password;

		private System.Nullable<int> _PaymentTerms;
		
		private System.Nullable<int> _GracePeriod;
		
		/// <summary>
		/// Each notice stage keeps its Date and its Sent flag in separate columns. This class does
		/// not tie them together, so setting one leaves the other as it was.
		/// </summary>
		private System.Nullable<System.DateTime> _FirstNoticeDate;
		
		private System.Nullable<bool> _FirstNoticeSent;
		
		private System.Nullable<System.DateTime> _SecondNoticeDate;
		
		private System.Nullable<bool> _SecondNoticeSent;
		
		private System.Nullable<System.DateTime> _FinalNoticeDate;
		
		private System.Nullable<bool> _FinalNoticeSent;
		
		private System.Nullable<System.DateTime> _ServiceCutoffDate;
		
		private System.Nullable<System.DateTime> _LastBillingDate;
		
		private System.Nullable<System.DateTime> _NextBillingDate;
		
		private string _AccountType;
		
		/// <summary>
		/// Created once in the constructor and not replaced afterwards. The Payments setter copies
		/// into this object with Assign, so the attach and detach callbacks wired here stay in
		/// force for the entity's lifetime.
		/// </summary>
		private EntitySet<Payment> _Payments;
		
		/// <summary>
		/// Same arrangement as _Payments, for the Sales_Order children joined through their
		/// AccountId member.
		/// </summary>
		private EntitySet<Sales_Order> _Sales_Orders;
		
		/// <summary>
		/// Holds the loaded or assigned Vendor. Its HasLoadedOrAssignedValue flag decides whether
		/// VendorID may still be written directly or must throw.
		/// </summary>
		private EntityRef<Vendor> _Vendor;
		
    #region Extensibility Method Definitions
    /// <summary>
    /// LINQ to SQL calls OnLoaded after it fills an Account from a query result. As with every hook
    /// in this region, it runs only if another part of this partial class supplies a body; C# omits
    /// any call to a partial method that has no implementation.
    /// </summary>
    partial void OnLoaded();
    /// <summary>
    /// LINQ to SQL calls this during SubmitChanges with the pending ChangeAction (Insert, Update or
    /// Delete). An exception thrown here stops the submit.
    /// </summary>
    partial void OnValidate(System.Data.Linq.ChangeAction action);
    /// <summary>
    /// Runs at the end of the constructor, after both child sets exist. An implementation can
    /// therefore add default children or set defaults. Any property it sets goes through the normal
    /// setter, hooks included.
    /// </summary>
    partial void OnCreated();
    /// <summary>
    /// Each column has a pair of hooks. The Changing hook receives the proposed value while the old
    /// one is still stored. The Changed hook runs after PropertyChanged, once the new value is in
    /// place.
    /// </summary>
    partial void OnIDChanging(long value);
    partial void OnIDChanged();
    /// <summary>
    /// These two hooks fire only for writes through the VendorID property, not when the key is
    /// updated by assigning Vendor.
    /// </summary>
    partial void OnVendorIDChanging(long value);
    partial void OnVendorIDChanged();
    partial void OnCustomerRefChanging(string value);
    partial void OnCustomerRefChanged();
    partial void OnMemberIDChanging(string value);
    partial void OnMemberIDChanged();
    partial void OnAgencyIDChanging(System.Nullable<long> value);
    partial void OnAgencyIDChanged();
    partial void OnParentAccountIDChanging(System.Nullable<long> value);
    partial void OnParentAccountIDChanged();
    partial void OnAccountStatusIDChanging(int value);
    partial void OnAccountStatusIDChanged();
    partial void OnInvoiceMethodIDChanging(int value);
    partial void OnInvoiceMethodIDChanged();
    partial void OnDiscountPercentChanging(System.Nullable<decimal> value);
    partial void OnDiscountPercentChanged();
    partial void OnCompanyNameChanging(string value);
    partial void OnCompanyNameChanged();
    partial void OnTitleChanging(string value);
    partial void OnTitleChanged();
    partial void OnFirstNameChanging(string value);
    partial void OnFirstNameChanged();
    partial void OnLastNameChanging(string value);
    partial void OnLastNameChanged();
    partial void OnAddress1Changing(string value);
    partial void OnAddress1Changed();
    partial void OnAddress2Changing(string value);
    partial void OnAddress2Changed();
    partial void OnCityTownChanging(string value);
    partial void OnCityTownChanged();
    partial void OnStateProvinceChanging(string value);
    partial void OnStateProvinceChanged();
    partial void OnStateProvinceNameChanging(string value);
    partial void OnStateProvinceNameChanged();
    partial void OnCountryChanging(string value);
    partial void OnCountryChanged();
    partial void OnPostalCodeChanging(string value);
    partial void OnPostalCodeChanged();
    partial void OnBillingContactNameChanging(string value);
    partial void OnBillingContactNameChanged();
    partial void OnContactMobileChanging(string value);
    partial void OnContactMobileChanged();
    partial void OnContactPhoneChanging(string value);
    partial void OnContactPhoneChanged();
    partial void OnPrimaryEmailChanging(string value);
    partial void OnPrimaryEmailChanged();
    partial void OnSecondaryEmailChanging(string value);
    partial void OnSecondaryEmailChanged();
    partial void OnContactFaxChanging(string value);
    partial void OnContactFaxChanged();
    partial void OnNotesChanging(string value);
    partial void OnNotesChanged();
    partial void OnTotalInvoicedChanging(decimal value);
    partial void OnTotalInvoicedChanged();
    partial void OnTotalPaidChanging(decimal value);
    partial void OnTotalPaidChanged();
    partial void OnBillingCurrencyCodeChanging(string value);
    partial void OnBillingCurrencyCodeChanged();
    partial void OnPaysGSTChanging(bool value);
    partial void OnPaysGSTChanged();
    partial void OnPaymentMethodChanging(string value);
    partial void OnPaymentMethodChanged();
    partial void OnPaymentMethodVersionChanging(System.Nullable<double> value);
    partial void OnPaymentMethodVersionChanged();
    partial void OnPaymentMethodDataChanging(string value);
    partial void OnPaymentMethodDataChanged();
    partial void OnPaymentPreferenceChanging(string value);
    partial void OnPaymentPreferenceChanged();
    partial void OnPaymentBonus1Changing(string value);
    partial void OnPaymentBonus1Changed();
    partial void OnPaymentBonus2Changing(string value);
    partial void OnPaymentBonus2Changed();
    partial void OnAltPaymentMethodChanging(string value);
    partial void OnAltPaymentMethodChanged();
    partial void OnAltPaymentMethodVersionChanging(System.Nullable<double> value);
    partial void OnAltPaymentMethodVersionChanged();
    partial void OnAltPaymentMethodDataChanging(string value);
    partial void OnAltPaymentMethodDataChanged();
    partial void OnLogDataXmlChanging(string value);
    partial void OnLogDataXmlChanged();
    partial void OnTP_SellerUUIDChanging(string value);
    partial void OnTP_SellerUUIDChanged();
    partial void OnTP_BusinessPartnerNoChanging(string value);
    partial void OnTP_BusinessPartnerNoChanged();
    partial void OnTP_AnniversaryChanging(string value);
    partial void OnTP_AnniversaryChanged();
    partial void OnTP_SENSISChanging(string value);
    partial void OnTP_SENSISChanged();
    partial void OnTP_URLChanging(string value);
    partial void OnTP_URLChanged();
    partial void OnSalesLead_TypeChanging(string value);
    partial void OnSalesLead_TypeChanged();
    partial void OnSalesLead_EmailChanging(string value);
    partial void OnSalesLead_EmailChanged();
    partial void OnSalesLead_PhoneChanging(string value);
    partial void OnSalesLead_PhoneChanged();
    partial void OnDisplay_CompanyNameChanging(string value);
    partial void OnDisplay_CompanyNameChanged();
    partial void OnDisplay_Address1Changing(string value);
    partial void OnDisplay_Address1Changed();
    partial void OnDisplay_Address2Changing(string value);
    partial void OnDisplay_Address2Changed();
    partial void OnDisplay_CityTownChanging(string value);
    partial void OnDisplay_CityTownChanged();
    partial void OnDisplay_StateProvinceChanging(string value);
    partial void OnDisplay_StateProvinceChanged();
    partial void OnDisplay_StateProvinceNameChanging(string value);
    partial void OnDisplay_StateProvinceNameChanged();
    partial void OnDisplay_CountryChanging(string value);
    partial void OnDisplay_CountryChanged();
    partial void OnDisplay_PostalCodeChanging(string value);
    partial void OnDisplay_PostalCodeChanged();
    partial void OnDisplay_ContactMobileChanging(string value);
    partial void OnDisplay_ContactMobileChanged();
    partial void OnDisplay_ContactPhoneChanging(string value);
    partial void OnDisplay_ContactPhoneChanged();
    partial void OnDisplay_PrimaryEmailChanging(string value);
    partial void OnDisplay_PrimaryEmailChanged();
    partial void OnDisplay_MapCodeChanging(string value);
    partial void OnDisplay_MapCodeChanged();
    partial void OnCompany_TAC_TypeChanging(string value);
    partial void OnCompany_TAC_TypeChanged();
    partial void OnCompany_TAC_NoChanging(string value);
    partial void OnCompany_TAC_NoChanged();
    partial void OnCompany_Dealer_LicenseChanging(string value);
    partial void OnCompany_Dealer_LicenseChanged();
    partial void OnAccountManagerChanging(System.Nullable<long> value);
    partial void OnAccountManagerChanged();
    partial void OnUserCodeChanging(string value);
    partial void OnUserCodeChanged();
    partial void OnActiveStatusChanging(string value);
    partial void OnActiveStatusChanged();
    partial void OnTP_PasswordChanging(string value);
    partial void OnTP_PasswordChanged();
    partial void OnPaymentTermsChanging(System.Nullable<int> value);
    partial void OnPaymentTermsChanged();
    partial void OnGracePeriodChanging(System.Nullable<int> value);
    partial void OnGracePeriodChanged();
    partial void OnFirstNoticeDateChanging(System.Nullable<System.DateTime> value);
    partial void OnFirstNoticeDateChanged();
    partial void OnFirstNoticeSentChanging(System.Nullable<bool> value);
    partial void OnFirstNoticeSentChanged();
    partial void OnSecondNoticeDateChanging(System.Nullable<System.DateTime> value);
    partial void OnSecondNoticeDateChanged();
    partial void OnSecondNoticeSentChanging(System.Nullable<bool> value);
    partial void OnSecondNoticeSentChanged();
    partial void OnFinalNoticeDateChanging(System.Nullable<System.DateTime> value);
    partial void OnFinalNoticeDateChanged();
    partial void OnFinalNoticeSentChanging(System.Nullable<bool> value);
    partial void OnFinalNoticeSentChanged();
    partial void OnServiceCutoffDateChanging(System.Nullable<System.DateTime> value);
    partial void OnServiceCutoffDateChanged();
    partial void OnLastBillingDateChanging(System.Nullable<System.DateTime> value);
    partial void OnLastBillingDateChanged();
    partial void OnNextBillingDateChanging(System.Nullable<System.DateTime> value);
    partial void OnNextBillingDateChanged();
    partial void OnAccountTypeChanging(string value);
    partial void OnAccountTypeChanged();
    #endregion
		
		/// <summary>
		/// Each EntitySet receives this Account's attach and detach methods as callbacks. That is
		/// how adding a Payment to Payments also sets that Payment's Account. _Vendor starts as an
		/// empty reference, so HasLoadedOrAssignedValue is false and VendorID can be set freely
		/// until a Vendor is loaded or assigned.
		/// </summary>
		public Account()
		{
			this._Payments = new EntitySet<Payment>(new Action<Payment>(this.attach_Payments), new Action<Payment>(this.detach_Payments));
			this._Sales_Orders = new EntitySet<Sales_Order>(new Action<Sales_Order>(this.attach_Sales_Orders), new Action<Sales_Order>(this.detach_Sales_Orders));
			this._Vendor = default(EntityRef<Vendor>);
			// Called last, so any defaults an OnCreated implementation applies see fully
			// initialised association fields.
			OnCreated();
		}
		
		/// <summary>
		/// The database fills this BigInt IDENTITY key. Because the column is DB-generated, any
		/// value assigned before insert is left out of the INSERT. AutoSync.OnInsert copies the
		/// real value back into _ID after SubmitChanges. Payments and Sales_Orders join on this
		/// value, so children added before the insert get their key only after it completes.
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
				// Writing the value already stored is a no-op: no hooks run, no events are raised,
				// and a change tracker does not see the entity as modified.
				if ((this._ID != value))
				{
					// The Changing hook runs before SendPropertyChanging, so a hook that throws
					// rejects the value before anything has been recorded. SendPropertyChanging
					// must come before the assignment, because a change tracker captures the
					// original values at that moment.
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					// The name passed must match the property exactly, since binding listeners
					// compare it with member names.
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		/// <summary>
		/// BigInt NOT NULL key matched against Vendor.ID through the Vendor_Account association
		/// declared below.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_VendorID", DbType="BigInt NOT NULL")]
		public long VendorID
		{
			get
			{
				return this._VendorID;
			}
			set
			{
				if ((this._VendorID != value))
				{
					// Once a Vendor has been loaded or assigned, changing the key alone would
					// leave _Vendor and VendorID pointing at different vendors, so the setter
					// throws ForeignKeyReferenceAlreadyHasValueException instead. Assigning the
					// Vendor property is the route that moves the account. The check sits inside
					// the inequality test and before any hook or event, so re-writing the current
					// value never throws, and a refused change leaves no trace.
					if (this._Vendor.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnVendorIDChanging(value);
					this.SendPropertyChanging();
					this._VendorID = value;
					this.SendPropertyChanged("VendorID");
					this.OnVendorIDChanged();
				}
			}
		}
		
		/// <summary>
		/// The column is NVarChar(20) NOT NULL with CanBeNull=false, yet the setter checks neither
		/// nullness nor length. A new Account holds null here until it is set, and over-long or
		/// null values are left for the database to handle.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CustomerRef", DbType="NVarChar(20) NOT NULL", CanBeNull=false)]
		public string CustomerRef
		{
			get
			{
				return this._CustomerRef;
			}
			set
			{
				// For strings, != compares contents, so assigning an equal string from another
				// instance is a no-op. Null and the empty string count as different values.
				if ((this._CustomerRef != value))
				{
					this.OnCustomerRefChanging(value);
					this.SendPropertyChanging();
					this._CustomerRef = value;
					this.SendPropertyChanged("CustomerRef");
					this.OnCustomerRefChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MemberID", DbType="NVarChar(200)")]
		public string MemberID
		{
			get
			{
				return this._MemberID;
			}
			set
			{
				if ((this._MemberID != value))
				{
					this.OnMemberIDChanging(value);
					this.SendPropertyChanging();
					this._MemberID = value;
					this.SendPropertyChanged("MemberID");
					this.OnMemberIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable keys are compared with lifted operators: null to null is no change, while null
		/// to 5 and 5 to null are both changes. No association is declared for AgencyID or
		/// ParentAccountID, so only the raw number is stored and no related object is loaded or
		/// kept in step.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AgencyID", DbType="BigInt")]
		public System.Nullable<long> AgencyID
		{
			get
			{
				return this._AgencyID;
			}
			set
			{
				if ((this._AgencyID != value))
				{
					this.OnAgencyIDChanging(value);
					this.SendPropertyChanging();
					this._AgencyID = value;
					this.SendPropertyChanged("AgencyID");
					this.OnAgencyIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ParentAccountID", DbType="BigInt")]
		public System.Nullable<long> ParentAccountID
		{
			get
			{
				return this._ParentAccountID;
			}
			set
			{
				if ((this._ParentAccountID != value))
				{
					this.OnParentAccountIDChanging(value);
					this.SendPropertyChanging();
					this._ParentAccountID = value;
					this.SendPropertyChanged("ParentAccountID");
					this.OnParentAccountIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Int NOT NULL, so a new Account holds 0 until set. No range or lookup check is made here,
		/// and the same holds for InvoiceMethodID.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountStatusID", DbType="Int NOT NULL")]
		public int AccountStatusID
		{
			get
			{
				return this._AccountStatusID;
			}
			set
			{
				if ((this._AccountStatusID != value))
				{
					this.OnAccountStatusIDChanging(value);
					this.SendPropertyChanging();
					this._AccountStatusID = value;
					this.SendPropertyChanged("AccountStatusID");
					this.OnAccountStatusIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceMethodID", DbType="Int NOT NULL")]
		public int InvoiceMethodID
		{
			get
			{
				return this._InvoiceMethodID;
			}
			set
			{
				if ((this._InvoiceMethodID != value))
				{
					this.OnInvoiceMethodIDChanging(value);
					this.SendPropertyChanging();
					this._InvoiceMethodID = value;
					this.SendPropertyChanged("InvoiceMethodID");
					this.OnInvoiceMethodIDChanged();
				}
			}
		}
		
		/// <summary>
		/// Stored in a money column, which holds four decimal places, even though the property is
		/// named as a percentage. The setter does not check that the value lies in any range.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DiscountPercent", DbType="Money")]
		public System.Nullable<decimal> DiscountPercent
		{
			get
			{
				return this._DiscountPercent;
			}
			set
			{
				if ((this._DiscountPercent != value))
				{
					this.OnDiscountPercentChanging(value);
					this.SendPropertyChanging();
					this._DiscountPercent = value;
					this.SendPropertyChanged("DiscountPercent");
					this.OnDiscountPercentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CompanyName", DbType="NVarChar(100)")]
		public string CompanyName
		{
			get
			{
				return this._CompanyName;
			}
			set
			{
				if ((this._CompanyName != value))
				{
					this.OnCompanyNameChanging(value);
					this.SendPropertyChanging();
					this._CompanyName = value;
					this.SendPropertyChanged("CompanyName");
					this.OnCompanyNameChanged();
				}
			}
		}
		
		/// <summary>
		/// The name, address and contact strings are nullable NVarChar columns of differing widths,
		/// for example 30 for Title and 200 for Address1. None of their setters checks length or
		/// format.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Title", DbType="NVarChar(30)")]
		public string Title
		{
			get
			{
				return this._Title;
			}
			set
			{
				if ((this._Title != value))
				{
					this.OnTitleChanging(value);
					this.SendPropertyChanging();
					this._Title = value;
					this.SendPropertyChanged("Title");
					this.OnTitleChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstName", DbType="NVarChar(50)")]
		public string FirstName
		{
			get
			{
				return this._FirstName;
			}
			set
			{
				if ((this._FirstName != value))
				{
					this.OnFirstNameChanging(value);
					this.SendPropertyChanging();
					this._FirstName = value;
					this.SendPropertyChanged("FirstName");
					this.OnFirstNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastName", DbType="NVarChar(50)")]
		public string LastName
		{
			get
			{
				return this._LastName;
			}
			set
			{
				if ((this._LastName != value))
				{
					this.OnLastNameChanging(value);
					this.SendPropertyChanging();
					this._LastName = value;
					this.SendPropertyChanged("LastName");
					this.OnLastNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address1", DbType="NVarChar(200)")]
		public string Address1
		{
			get
			{
				return this._Address1;
			}
			set
			{
				if ((this._Address1 != value))
				{
					this.OnAddress1Changing(value);
					this.SendPropertyChanging();
					this._Address1 = value;
					this.SendPropertyChanged("Address1");
					this.OnAddress1Changed();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Address2", DbType="NVarChar(200)")]
		public string Address2
		{
			get
			{
				return this._Address2;
			}
			set
			{
				if ((this._Address2 != value))
				{
					this.OnAddress2Changing(value);
					this.SendPropertyChanging();
					this._Address2 = value;
					this.SendPropertyChanged("Address2");
					this.OnAddress2Changed();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CityTown", DbType="NVarChar(50)")]
		public string CityTown
		{
			get
			{
				return this._CityTown;
			}
			set
			{
				if ((this._CityTown != value))
				{
					this.OnCityTownChanging(value);
					this.SendPropertyChanging();
					this._CityTown = value;
					this.SendPropertyChanged("CityTown");
					this.OnCityTownChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StateProvince", DbType="NVarChar(50)")]
		public string StateProvince
		{
			get
			{
				return this._StateProvince;
			}
			set
			{
				if ((this._StateProvince != value))
				{
					this.OnStateProvinceChanging(value);
					this.SendPropertyChanging();
					this._StateProvince = value;
					this.SendPropertyChanged("StateProvince");
					this.OnStateProvinceChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_StateProvinceName", DbType="NVarChar(200)")]
		public string StateProvinceName
		{
			get
			{
				return this._StateProvinceName;
			}
			set
			{
				if ((this._StateProvinceName != value))
				{
					this.OnStateProvinceNameChanging(value);
					this.SendPropertyChanging();
					this._StateProvinceName = value;
					this.SendPropertyChanged("StateProvinceName");
					this.OnStateProvinceNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Country", DbType="NVarChar(50)")]
		public string Country
		{
			get
			{
				return this._Country;
			}
			set
			{
				if ((this._Country != value))
				{
					this.OnCountryChanging(value);
					this.SendPropertyChanging();
					this._Country = value;
					this.SendPropertyChanged("Country");
					this.OnCountryChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PostalCode", DbType="NVarChar(50)")]
		public string PostalCode
		{
			get
			{
				return this._PostalCode;
			}
			set
			{
				if ((this._PostalCode != value))
				{
					this.OnPostalCodeChanging(value);
					this.SendPropertyChanging();
					this._PostalCode = value;
					this.SendPropertyChanged("PostalCode");
					this.OnPostalCodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingContactName", DbType="NVarChar(100)")]
		public string BillingContactName
		{
			get
			{
				return this._BillingContactName;
			}
			set
			{
				if ((this._BillingContactName != value))
				{
					this.OnBillingContactNameChanging(value);
					this.SendPropertyChanging();
					this._BillingContactName = value;
					this.SendPropertyChanged("BillingContactName");
					this.OnBillingContactNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContactMobile", DbType="NVarChar(50)")]
		public string ContactMobile
		{
			get
			{
				return this._ContactMobile;
			}
			set
			{
				if ((this._ContactMobile != value))
				{
					this.OnContactMobileChanging(value);
					this.SendPropertyChanging();
					this._ContactMobile = value;
					this.SendPropertyChanged("ContactMobile");
					this.OnContactMobileChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContactPhone", DbType="NVarChar(50)")]
		public string ContactPhone
		{
			get
			{
				return this._ContactPhone;
			}
			set
			{
				if ((this._ContactPhone != value))
				{
					this.OnContactPhoneChanging(value);
					this.SendPropertyChanging();
					this._ContactPhone = value;
					this.SendPropertyChanged("ContactPhone");
					this.OnContactPhoneChanged();
				}
			}
		}
		
		/// <summary>
		/// Unlike SecondaryEmail, this column is NOT NULL with CanBeNull=false. The setter still
		/// accepts null and any text, and does not check the value's format.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PrimaryEmail", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string PrimaryEmail
		{
			get
			{
				return this._PrimaryEmail;
			}
			set
			{
				if ((this._PrimaryEmail != value))
				{
					this.OnPrimaryEmailChanging(value);
					this.SendPropertyChanging();
					this._PrimaryEmail = value;
					this.SendPropertyChanged("PrimaryEmail");
					this.OnPrimaryEmailChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SecondaryEmail", DbType="NVarChar(100)")]
		public string SecondaryEmail
		{
			get
			{
				return this._SecondaryEmail;
			}
			set
			{
				if ((this._SecondaryEmail != value))
				{
					this.OnSecondaryEmailChanging(value);
					this.SendPropertyChanging();
					this._SecondaryEmail = value;
					this.SendPropertyChanged("SecondaryEmail");
					this.OnSecondaryEmailChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ContactFax", DbType="NVarChar(50)")]
		public string ContactFax
		{
			get
			{
				return this._ContactFax;
			}
			set
			{
				if ((this._ContactFax != value))
				{
					this.OnContactFaxChanging(value);
					this.SendPropertyChanging();
					this._ContactFax = value;
					this.SendPropertyChanged("ContactFax");
					this.OnContactFaxChanged();
				}
			}
		}
		
		/// <summary>
		/// NText with UpdateCheck.Never, so Notes is left out of the optimistic-concurrency
		/// comparison on UPDATE. If another writer changes Notes between read and submit, no
		/// conflict is reported for it.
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
					this.OnNotesChanging(value);
					this.SendPropertyChanging();
					this._Notes = value;
					this.SendPropertyChanged("Notes");
					this.OnNotesChanged();
				}
			}
		}
		
		/// <summary>
		/// Money NOT NULL, like TotalPaid. The setter accepts any decimal and leaves scale and
		/// range to the column.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalInvoiced", DbType="Money NOT NULL")]
		public decimal TotalInvoiced
		{
			get
			{
				return this._TotalInvoiced;
			}
			set
			{
				if ((this._TotalInvoiced != value))
				{
					this.OnTotalInvoicedChanging(value);
					this.SendPropertyChanging();
					this._TotalInvoiced = value;
					this.SendPropertyChanged("TotalInvoiced");
					this.OnTotalInvoicedChanged();
				}
			}
		}
		
		/// <summary>
		/// No rule here relates TotalPaid to TotalInvoiced: either can be set alone, and the
		/// Payments collection is not summed into it.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalPaid", DbType="Money NOT NULL")]
		public decimal TotalPaid
		{
			get
			{
				return this._TotalPaid;
			}
			set
			{
				if ((this._TotalPaid != value))
				{
					this.OnTotalPaidChanging(value);
					this.SendPropertyChanging();
					this._TotalPaid = value;
					this.SendPropertyChanged("TotalPaid");
					this.OnTotalPaidChanged();
				}
			}
		}
		
		/// <summary>
		/// NVarChar(3) NOT NULL. The setter does not check the length or whether the code is known,
		/// and a new Account starts with null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingCurrencyCode", DbType="NVarChar(3) NOT NULL", CanBeNull=false)]
		public string BillingCurrencyCode
		{
			get
			{
				return this._BillingCurrencyCode;
			}
			set
			{
				if ((this._BillingCurrencyCode != value))
				{
					this.OnBillingCurrencyCodeChanging(value);
					this.SendPropertyChanging();
					this._BillingCurrencyCode = value;
					this.SendPropertyChanged("BillingCurrencyCode");
					this.OnBillingCurrencyCodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaysGST", DbType="Bit NOT NULL")]
		public bool PaysGST
		{
			get
			{
				return this._PaysGST;
			}
			set
			{
				if ((this._PaysGST != value))
				{
					this.OnPaysGSTChanging(value);
					this.SendPropertyChanging();
					this._PaysGST = value;
					this.SendPropertyChanged("PaysGST");
					this.OnPaysGSTChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentMethod", DbType="NVarChar(50)")]
		public string PaymentMethod
		{
			get
			{
				return this._PaymentMethod;
			}
			set
			{
				if ((this._PaymentMethod != value))
				{
					this.OnPaymentMethodChanging(value);
					this.SendPropertyChanging();
					this._PaymentMethod = value;
					this.SendPropertyChanged("PaymentMethod");
					this.OnPaymentMethodChanged();
				}
			}
		}
		
		/// <summary>
		/// Stored in a SQL Float column as double?. NaN never equals itself under !=, so assigning
		/// NaN when NaN is already stored still runs the hooks and raises both events.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentMethodVersion", DbType="Float")]
		public System.Nullable<double> PaymentMethodVersion
		{
			get
			{
				return this._PaymentMethodVersion;
			}
			set
			{
				if ((this._PaymentMethodVersion != value))
				{
					this.OnPaymentMethodVersionChanging(value);
					this.SendPropertyChanging();
					this._PaymentMethodVersion = value;
					this.SendPropertyChanged("PaymentMethodVersion");
					this.OnPaymentMethodVersionChanged();
				}
			}
		}
		
		/// <summary>
		/// Another NText column with UpdateCheck.Never. Like Notes, it takes no part in conflict
		/// detection on update.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentMethodData", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string PaymentMethodData
		{
			get
			{
				return this._PaymentMethodData;
			}
			set
			{
				if ((this._PaymentMethodData != value))
				{
					this.OnPaymentMethodDataChanging(value);
					this.SendPropertyChanging();
					this._PaymentMethodData = value;
					this.SendPropertyChanged("PaymentMethodData");
					this.OnPaymentMethodDataChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentPreference", DbType="NVarChar(30)")]
		public string PaymentPreference
		{
			get
			{
				return this._PaymentPreference;
			}
			set
			{
				if ((this._PaymentPreference != value))
				{
					this.OnPaymentPreferenceChanging(value);
					this.SendPropertyChanging();
					this._PaymentPreference = value;
					this.SendPropertyChanged("PaymentPreference");
					this.OnPaymentPreferenceChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentBonus1", DbType="NVarChar(30)")]
		public string PaymentBonus1
		{
			get
			{
				return this._PaymentBonus1;
			}
			set
			{
				if ((this._PaymentBonus1 != value))
				{
					this.OnPaymentBonus1Changing(value);
					this.SendPropertyChanging();
					this._PaymentBonus1 = value;
					this.SendPropertyChanged("PaymentBonus1");
					this.OnPaymentBonus1Changed();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentBonus2", DbType="NVarChar(30)")]
		public string PaymentBonus2
		{
			get
			{
				return this._PaymentBonus2;
			}
			set
			{
				if ((this._PaymentBonus2 != value))
				{
					this.OnPaymentBonus2Changing(value);
					this.SendPropertyChanging();
					this._PaymentBonus2 = value;
					this.SendPropertyChanged("PaymentBonus2");
					this.OnPaymentBonus2Changed();
				}
			}
		}
		
		/// <summary>
		/// AltPaymentMethod, AltPaymentMethodVersion and AltPaymentMethodData repeat the column
		/// types and update-check settings of the PaymentMethod trio. No setter copies values
		/// between the two sets.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AltPaymentMethod", DbType="NVarChar(50)")]
		public string AltPaymentMethod
		{
			get
			{
				return this._AltPaymentMethod;
			}
			set
			{
				if ((this._AltPaymentMethod != value))
				{
					this.OnAltPaymentMethodChanging(value);
					this.SendPropertyChanging();
					this._AltPaymentMethod = value;
					this.SendPropertyChanged("AltPaymentMethod");
					this.OnAltPaymentMethodChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AltPaymentMethodVersion", DbType="Float")]
		public System.Nullable<double> AltPaymentMethodVersion
		{
			get
			{
				return this._AltPaymentMethodVersion;
			}
			set
			{
				if ((this._AltPaymentMethodVersion != value))
				{
					this.OnAltPaymentMethodVersionChanging(value);
					this.SendPropertyChanging();
					this._AltPaymentMethodVersion = value;
					this.SendPropertyChanged("AltPaymentMethodVersion");
					this.OnAltPaymentMethodVersionChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AltPaymentMethodData", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string AltPaymentMethodData
		{
			get
			{
				return this._AltPaymentMethodData;
			}
			set
			{
				if ((this._AltPaymentMethodData != value))
				{
					this.OnAltPaymentMethodDataChanging(value);
					this.SendPropertyChanging();
					this._AltPaymentMethodData = value;
					this.SendPropertyChanged("AltPaymentMethodData");
					this.OnAltPaymentMethodDataChanged();
				}
			}
		}
		
		/// <summary>
		/// Held as a plain string in NText. Nothing here parses or validates it as XML, and it is
		/// excluded from concurrency checks.
		/// </summary>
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
					this.OnLogDataXmlChanging(value);
					this.SendPropertyChanging();
					this._LogDataXml = value;
					this.SendPropertyChanged("LogDataXml");
					this.OnLogDataXmlChanged();
				}
			}
		}
		
		/// <summary>
		/// The TP_ columns are strings stored without parsing, NVarChar(100) here and NVarChar(50)
		/// for TP_Password further down. TP_SellerUUID and TP_URL are not checked as a UUID or a
		/// URL.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TP_SellerUUID", DbType="NVarChar(100)")]
		public string TP_SellerUUID
		{
			get
			{
				return this._TP_SellerUUID;
			}
			set
			{
				if ((this._TP_SellerUUID != value))
				{
					this.OnTP_SellerUUIDChanging(value);
					this.SendPropertyChanging();
					this._TP_SellerUUID = value;
					this.SendPropertyChanged("TP_SellerUUID");
					this.OnTP_SellerUUIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TP_BusinessPartnerNo", DbType="NVarChar(100)")]
		public string TP_BusinessPartnerNo
		{
			get
			{
				return this._TP_BusinessPartnerNo;
			}
			set
			{
				if ((this._TP_BusinessPartnerNo != value))
				{
					this.OnTP_BusinessPartnerNoChanging(value);
					this.SendPropertyChanging();
					this._TP_BusinessPartnerNo = value;
					this.SendPropertyChanged("TP_BusinessPartnerNo");
					this.OnTP_BusinessPartnerNoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TP_Anniversary", DbType="NVarChar(100)")]
		public string TP_Anniversary
		{
			get
			{
				return this._TP_Anniversary;
			}
			set
			{
				if ((this._TP_Anniversary != value))
				{
					this.OnTP_AnniversaryChanging(value);
					this.SendPropertyChanging();
					this._TP_Anniversary = value;
					this.SendPropertyChanged("TP_Anniversary");
					this.OnTP_AnniversaryChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TP_SENSIS", DbType="NVarChar(100)")]
		public string TP_SENSIS
		{
			get
			{
				return this._TP_SENSIS;
			}
			set
			{
				if ((this._TP_SENSIS != value))
				{
					this.OnTP_SENSISChanging(value);
					this.SendPropertyChanging();
					this._TP_SENSIS = value;
					this.SendPropertyChanged("TP_SENSIS");
					this.OnTP_SENSISChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TP_URL", DbType="NVarChar(100)")]
		public string TP_URL
		{
			get
			{
				return this._TP_URL;
			}
			set
			{
				if ((this._TP_URL != value))
				{
					this.OnTP_URLChanging(value);
					this.SendPropertyChanging();
					this._TP_URL = value;
					this.SendPropertyChanged("TP_URL");
					this.OnTP_URLChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesLead_Type", DbType="NVarChar(100)")]
		public string SalesLead_Type
		{
			get
			{
				return this._SalesLead_Type;
			}
			set
			{
				if ((this._SalesLead_Type != value))
				{
					this.OnSalesLead_TypeChanging(value);
					this.SendPropertyChanging();
					this._SalesLead_Type = value;
					this.SendPropertyChanged("SalesLead_Type");
					this.OnSalesLead_TypeChanged();
				}
			}
		}
		
		/// <summary>
		/// NVarChar(MAX) with no UpdateCheck setting. Unlike the NText columns, it keeps the
		/// default check and so is compared when detecting update conflicts.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesLead_Email", DbType="NVarChar(MAX)")]
		public string SalesLead_Email
		{
			get
			{
				return this._SalesLead_Email;
			}
			set
			{
				if ((this._SalesLead_Email != value))
				{
					this.OnSalesLead_EmailChanging(value);
					this.SendPropertyChanging();
					this._SalesLead_Email = value;
					this.SendPropertyChanged("SalesLead_Email");
					this.OnSalesLead_EmailChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SalesLead_Phone", DbType="NVarChar(200)")]
		public string SalesLead_Phone
		{
			get
			{
				return this._SalesLead_Phone;
			}
			set
			{
				if ((this._SalesLead_Phone != value))
				{
					this.OnSalesLead_PhoneChanging(value);
					this.SendPropertyChanging();
					this._SalesLead_Phone = value;
					this.SendPropertyChanged("SalesLead_Phone");
					this.OnSalesLead_PhoneChanged();
				}
			}
		}
		
		/// <summary>
		/// The Display_ columns form a second set of company, address and contact fields beside the
		/// ones above. No setter copies between a field and its counterpart, so Display_Address1
		/// and Address1 change independently.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_CompanyName", DbType="NVarChar(100)")]
		public string Display_CompanyName
		{
			get
			{
				return this._Display_CompanyName;
			}
			set
			{
				if ((this._Display_CompanyName != value))
				{
					this.OnDisplay_CompanyNameChanging(value);
					this.SendPropertyChanging();
					this._Display_CompanyName = value;
					this.SendPropertyChanged("Display_CompanyName");
					this.OnDisplay_CompanyNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_Address1", DbType="NVarChar(200)")]
		public string Display_Address1
		{
			get
			{
				return this._Display_Address1;
			}
			set
			{
				if ((this._Display_Address1 != value))
				{
					this.OnDisplay_Address1Changing(value);
					this.SendPropertyChanging();
					this._Display_Address1 = value;
					this.SendPropertyChanged("Display_Address1");
					this.OnDisplay_Address1Changed();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_Address2", DbType="NVarChar(200)")]
		public string Display_Address2
		{
			get
			{
				return this._Display_Address2;
			}
			set
			{
				if ((this._Display_Address2 != value))
				{
					this.OnDisplay_Address2Changing(value);
					this.SendPropertyChanging();
					this._Display_Address2 = value;
					this.SendPropertyChanged("Display_Address2");
					this.OnDisplay_Address2Changed();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_CityTown", DbType="NVarChar(50)")]
		public string Display_CityTown
		{
			get
			{
				return this._Display_CityTown;
			}
			set
			{
				if ((this._Display_CityTown != value))
				{
					this.OnDisplay_CityTownChanging(value);
					this.SendPropertyChanging();
					this._Display_CityTown = value;
					this.SendPropertyChanged("Display_CityTown");
					this.OnDisplay_CityTownChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_StateProvince", DbType="NVarChar(50)")]
		public string Display_StateProvince
		{
			get
			{
				return this._Display_StateProvince;
			}
			set
			{
				if ((this._Display_StateProvince != value))
				{
					this.OnDisplay_StateProvinceChanging(value);
					this.SendPropertyChanging();
					this._Display_StateProvince = value;
					this.SendPropertyChanged("Display_StateProvince");
					this.OnDisplay_StateProvinceChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_StateProvinceName", DbType="NVarChar(200)")]
		public string Display_StateProvinceName
		{
			get
			{
				return this._Display_StateProvinceName;
			}
			set
			{
				if ((this._Display_StateProvinceName != value))
				{
					this.OnDisplay_StateProvinceNameChanging(value);
					this.SendPropertyChanging();
					this._Display_StateProvinceName = value;
					this.SendPropertyChanged("Display_StateProvinceName");
					this.OnDisplay_StateProvinceNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_Country", DbType="NVarChar(50)")]
		public string Display_Country
		{
			get
			{
				return this._Display_Country;
			}
			set
			{
				if ((this._Display_Country != value))
				{
					this.OnDisplay_CountryChanging(value);
					this.SendPropertyChanging();
					this._Display_Country = value;
					this.SendPropertyChanged("Display_Country");
					this.OnDisplay_CountryChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_PostalCode", DbType="NVarChar(50)")]
		public string Display_PostalCode
		{
			get
			{
				return this._Display_PostalCode;
			}
			set
			{
				if ((this._Display_PostalCode != value))
				{
					this.OnDisplay_PostalCodeChanging(value);
					this.SendPropertyChanging();
					this._Display_PostalCode = value;
					this.SendPropertyChanged("Display_PostalCode");
					this.OnDisplay_PostalCodeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_ContactMobile", DbType="NVarChar(50)")]
		public string Display_ContactMobile
		{
			get
			{
				return this._Display_ContactMobile;
			}
			set
			{
				if ((this._Display_ContactMobile != value))
				{
					this.OnDisplay_ContactMobileChanging(value);
					this.SendPropertyChanging();
					this._Display_ContactMobile = value;
					this.SendPropertyChanged("Display_ContactMobile");
					this.OnDisplay_ContactMobileChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_ContactPhone", DbType="NVarChar(50)")]
		public string Display_ContactPhone
		{
			get
			{
				return this._Display_ContactPhone;
			}
			set
			{
				if ((this._Display_ContactPhone != value))
				{
					this.OnDisplay_ContactPhoneChanging(value);
					this.SendPropertyChanging();
					this._Display_ContactPhone = value;
					this.SendPropertyChanged("Display_ContactPhone");
					this.OnDisplay_ContactPhoneChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_PrimaryEmail", DbType="NVarChar(100)")]
		public string Display_PrimaryEmail
		{
			get
			{
				return this._Display_PrimaryEmail;
			}
			set
			{
				if ((this._Display_PrimaryEmail != value))
				{
					this.OnDisplay_PrimaryEmailChanging(value);
					this.SendPropertyChanging();
					this._Display_PrimaryEmail = value;
					this.SendPropertyChanged("Display_PrimaryEmail");
					this.OnDisplay_PrimaryEmailChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Display_MapCode", DbType="NVarChar(200)")]
		public string Display_MapCode
		{
			get
			{
				return this._Display_MapCode;
			}
			set
			{
				if ((this._Display_MapCode != value))
				{
					this.OnDisplay_MapCodeChanging(value);
					this.SendPropertyChanging();
					this._Display_MapCode = value;
					this.SendPropertyChanged("Display_MapCode");
					this.OnDisplay_MapCodeChanged();
				}
			}
		}
		
		/// <summary>
		/// Company_TAC_Type, Company_TAC_No and Company_Dealer_License are plain nullable strings
		/// of widths 20, 50 and 50, with no format check.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Company_TAC_Type", DbType="NVarChar(20)")]
		public string Company_TAC_Type
		{
			get
			{
				return this._Company_TAC_Type;
			}
			set
			{
				if ((this._Company_TAC_Type != value))
				{
					this.OnCompany_TAC_TypeChanging(value);
					this.SendPropertyChanging();
					this._Company_TAC_Type = value;
					this.SendPropertyChanged("Company_TAC_Type");
					this.OnCompany_TAC_TypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Company_TAC_No", DbType="NVarChar(50)")]
		public string Company_TAC_No
		{
			get
			{
				return this._Company_TAC_No;
			}
			set
			{
				if ((this._Company_TAC_No != value))
				{
					this.OnCompany_TAC_NoChanging(value);
					this.SendPropertyChanging();
					this._Company_TAC_No = value;
					this.SendPropertyChanged("Company_TAC_No");
					this.OnCompany_TAC_NoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Company_Dealer_License", DbType="NVarChar(50)")]
		public string Company_Dealer_License
		{
			get
			{
				return this._Company_Dealer_License;
			}
			set
			{
				if ((this._Company_Dealer_License != value))
				{
					this.OnCompany_Dealer_LicenseChanging(value);
					this.SendPropertyChanging();
					this._Company_Dealer_License = value;
					this.SendPropertyChanged("Company_Dealer_License");
					this.OnCompany_Dealer_LicenseChanged();
				}
			}
		}
		
		/// <summary>
		/// A bare nullable BigInt. No association is declared for it, so no object reference is
		/// loaded or kept in step with the number.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountManager", DbType="BigInt")]
		public System.Nullable<long> AccountManager
		{
			get
			{
				return this._AccountManager;
			}
			set
			{
				if ((this._AccountManager != value))
				{
					this.OnAccountManagerChanging(value);
					this.SendPropertyChanging();
					this._AccountManager = value;
					this.SendPropertyChanged("AccountManager");
					this.OnAccountManagerChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UserCode", DbType="NVarChar(20)")]
		public string UserCode
		{
			get
			{
				return this._UserCode;
			}
			set
			{
				if ((this._UserCode != value))
				{
					this.OnUserCodeChanging(value);
					this.SendPropertyChanging();
					this._UserCode = value;
					this.SendPropertyChanged("UserCode");
					this.OnUserCodeChanged();
				}
			}
		}
		
		/// <summary>
		/// A free string stored separately from the integer AccountStatusID. This class keeps no
		/// link between the two.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ActiveStatus", DbType="NVarChar(50)")]
		public string ActiveStatus
		{
			get
			{
				return this._ActiveStatus;
			}
			set
			{
				if ((this._ActiveStatus != value))
				{
					this.OnActiveStatusChanging(value);
					this.SendPropertyChanging();
					this._ActiveStatus = value;
					this.SendPropertyChanged("ActiveStatus");
					this.OnActiveStatusChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TP_Password", DbType="NVarChar(50)")]
		public string TP_Password
		{
			get
			{
				return this._TP_Password;
			}
			set
			{
				if ((this._TP_Password != value))
				{
					this.OnTP_PasswordChanging(value);
					this.SendPropertyChanging();
					this._TP_Password = value;
					this.SendPropertyChanged("TP_Password");
					this.OnTP_PasswordChanged();
				}
			}
		}
		
		/// <summary>
		/// Nullable ints with no unit or range enforced here, like GracePeriod. Null stays distinct
		/// from 0, and neither value feeds any date computed in this class.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_PaymentTerms", DbType="Int")]
		public System.Nullable<int> PaymentTerms
		{
			get
			{
				return this._PaymentTerms;
			}
			set
			{
				if ((this._PaymentTerms != value))
				{
					this.OnPaymentTermsChanging(value);
					this.SendPropertyChanging();
					this._PaymentTerms = value;
					this.SendPropertyChanged("PaymentTerms");
					this.OnPaymentTermsChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_GracePeriod", DbType="Int")]
		public System.Nullable<int> GracePeriod
		{
			get
			{
				return this._GracePeriod;
			}
			set
			{
				if ((this._GracePeriod != value))
				{
					this.OnGracePeriodChanging(value);
					this.SendPropertyChanging();
					this._GracePeriod = value;
					this.SendPropertyChanged("GracePeriod");
					this.OnGracePeriodChanged();
				}
			}
		}
		
		/// <summary>
		/// SQL date columns have no time of day, so a time part on the assigned DateTime is not
		/// kept once the row is stored and reloaded. The in-memory value keeps it until then.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstNoticeDate", DbType="Date")]
		public System.Nullable<System.DateTime> FirstNoticeDate
		{
			get
			{
				return this._FirstNoticeDate;
			}
			set
			{
				if ((this._FirstNoticeDate != value))
				{
					this.OnFirstNoticeDateChanging(value);
					this.SendPropertyChanging();
					this._FirstNoticeDate = value;
					this.SendPropertyChanged("FirstNoticeDate");
					this.OnFirstNoticeDateChanged();
				}
			}
		}
		
		/// <summary>
		/// A nullable Bit with three states: null, false and true. Setting FirstNoticeDate does not
		/// set this flag, nor the reverse.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FirstNoticeSent", DbType="Bit")]
		public System.Nullable<bool> FirstNoticeSent
		{
			get
			{
				return this._FirstNoticeSent;
			}
			set
			{
				if ((this._FirstNoticeSent != value))
				{
					this.OnFirstNoticeSentChanging(value);
					this.SendPropertyChanging();
					this._FirstNoticeSent = value;
					this.SendPropertyChanged("FirstNoticeSent");
					this.OnFirstNoticeSentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SecondNoticeDate", DbType="Date")]
		public System.Nullable<System.DateTime> SecondNoticeDate
		{
			get
			{
				return this._SecondNoticeDate;
			}
			set
			{
				if ((this._SecondNoticeDate != value))
				{
					this.OnSecondNoticeDateChanging(value);
					this.SendPropertyChanging();
					this._SecondNoticeDate = value;
					this.SendPropertyChanged("SecondNoticeDate");
					this.OnSecondNoticeDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_SecondNoticeSent", DbType="Bit")]
		public System.Nullable<bool> SecondNoticeSent
		{
			get
			{
				return this._SecondNoticeSent;
			}
			set
			{
				if ((this._SecondNoticeSent != value))
				{
					this.OnSecondNoticeSentChanging(value);
					this.SendPropertyChanging();
					this._SecondNoticeSent = value;
					this.SendPropertyChanged("SecondNoticeSent");
					this.OnSecondNoticeSentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FinalNoticeDate", DbType="Date")]
		public System.Nullable<System.DateTime> FinalNoticeDate
		{
			get
			{
				return this._FinalNoticeDate;
			}
			set
			{
				if ((this._FinalNoticeDate != value))
				{
					this.OnFinalNoticeDateChanging(value);
					this.SendPropertyChanging();
					this._FinalNoticeDate = value;
					this.SendPropertyChanged("FinalNoticeDate");
					this.OnFinalNoticeDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FinalNoticeSent", DbType="Bit")]
		public System.Nullable<bool> FinalNoticeSent
		{
			get
			{
				return this._FinalNoticeSent;
			}
			set
			{
				if ((this._FinalNoticeSent != value))
				{
					this.OnFinalNoticeSentChanging(value);
					this.SendPropertyChanging();
					this._FinalNoticeSent = value;
					this.SendPropertyChanged("FinalNoticeSent");
					this.OnFinalNoticeSentChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ServiceCutoffDate", DbType="Date")]
		public System.Nullable<System.DateTime> ServiceCutoffDate
		{
			get
			{
				return this._ServiceCutoffDate;
			}
			set
			{
				if ((this._ServiceCutoffDate != value))
				{
					this.OnServiceCutoffDateChanging(value);
					this.SendPropertyChanging();
					this._ServiceCutoffDate = value;
					this.SendPropertyChanged("ServiceCutoffDate");
					this.OnServiceCutoffDateChanged();
				}
			}
		}
		
		/// <summary>
		/// LastBillingDate and NextBillingDate are set independently. NextBillingDate is not
		/// derived from LastBillingDate, PaymentTerms or GracePeriod here.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_LastBillingDate", DbType="Date")]
		public System.Nullable<System.DateTime> LastBillingDate
		{
			get
			{
				return this._LastBillingDate;
			}
			set
			{
				if ((this._LastBillingDate != value))
				{
					this.OnLastBillingDateChanging(value);
					this.SendPropertyChanging();
					this._LastBillingDate = value;
					this.SendPropertyChanged("LastBillingDate");
					this.OnLastBillingDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NextBillingDate", DbType="Date")]
		public System.Nullable<System.DateTime> NextBillingDate
		{
			get
			{
				return this._NextBillingDate;
			}
			set
			{
				if ((this._NextBillingDate != value))
				{
					this.OnNextBillingDateChanging(value);
					this.SendPropertyChanging();
					this._NextBillingDate = value;
					this.SendPropertyChanged("NextBillingDate");
					this.OnNextBillingDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AccountType", DbType="NVarChar(50)")]
		public string AccountType
		{
			get
			{
				return this._AccountType;
			}
			set
			{
				if ((this._AccountType != value))
				{
					this.OnAccountTypeChanging(value);
					this.SendPropertyChanging();
					this._AccountType = value;
					this.SendPropertyChanged("AccountType");
					this.OnAccountTypeChanged();
				}
			}
		}
		
		/// <summary>
		/// Joins Payment rows whose AccountID equals this ID. When deferred loading is on, the set
		/// is filled from the database on first use rather than when the Account is read.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Account_Payment", Storage="_Payments", ThisKey="ID", OtherKey="AccountID")]
		public EntitySet<Payment> Payments
		{
			get
			{
				return this._Payments;
			}
			set
			{
				// Assign copies the given items into the existing set instead of swapping the set
				// object. The callbacks wired in the constructor therefore remain attached.
				this._Payments.Assign(value);
			}
		}
		
		/// <summary>
		/// OtherKey names Sales_Order's member as AccountId, spelled differently from Payment's
		/// AccountID. It has to match the member as declared on Sales_Order for the mapping to
		/// resolve.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Account_Sales_Order", Storage="_Sales_Orders", ThisKey="ID", OtherKey="AccountId")]
		public EntitySet<Sales_Order> Sales_Orders
		{
			get
			{
				return this._Sales_Orders;
			}
			set
			{
				this._Sales_Orders.Assign(value);
			}
		}
		
		/// <summary>
		/// IsForeignKey marks this side as holding the key. VendorID is matched against Vendor.ID,
		/// and Vendor's Accounts collection is the other end that the setter below keeps updated.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Vendor_Account", Storage="_Vendor", ThisKey="VendorID", OtherKey="ID", IsForeignKey=true)]
		public Vendor Vendor
		{
			get
			{
				// With deferred loading, reading Entity can load the vendor. After that,
				// HasLoadedOrAssignedValue is true and VendorID can no longer be written directly.
				return this._Vendor.Entity;
			}
			set
			{
				Vendor previousValue = this._Vendor.Entity;
				// Runs when the vendor differs, or when nothing has been loaded or assigned yet.
				// The second clause lets a first assignment of null go through, marking the
				// reference assigned and setting VendorID to 0. Re-assigning the same loaded
				// vendor does nothing.
				if (((previousValue != value) 
							|| (this._Vendor.HasLoadedOrAssignedValue == false)))
				{
					// Raised once, before any detaching, so a tracker records the original state
					// before either collection is touched.
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Entity is cleared before the old vendor's Accounts.Remove(this) is
						// called. If that removal sets this Account's Vendor back to null, the
						// re-entered setter finds Entity already null and the reference assigned,
						// so its condition fails and it returns without looping.
						this._Vendor.Entity = null;
						previousValue.Accounts.Remove(this);
					}
					// Entity is set before value.Accounts.Add(this) for the same reason. A handler
					// that assigns Vendor = value during Add sees an unchanged, assigned reference
					// and stops.
					this._Vendor.Entity = value;
					if ((value != null))
					{
						value.Accounts.Add(this);
						// The key is written to the field rather than through VendorID. The
						// property would throw, since the reference now holds a value, and it
						// would also fire the VendorID hooks. Assigning a vendor whose ID is 42
						// leaves VendorID at 42, with PropertyChanged raised for "Vendor" only,
						// not "VendorID".
						this._VendorID = value.ID;
					}
					else
					{
						// With no vendor the key falls back to 0 rather than null, because
						// VendorID is a non-nullable long mapped to a NOT NULL column.
						this._VendorID = default(long);
					}
					this.SendPropertyChanged("Vendor");
				}
			}
		}
		
		/// <summary>
		/// A DataContext subscribes to PropertyChanging for change tracking, while PropertyChanged
		/// serves data binding and other observers. Setters raise both, but association callbacks
		/// below raise only the first.
		/// </summary>
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Does nothing when there are no subscribers. Otherwise it passes the shared empty-name
		/// args, so every setter reports the same anonymous change.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike SendPropertyChanging, it allocates new args carrying the property name on each
		/// call.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// The Payments set calls this when a Payment is added. It raises PropertyChanging on this
		/// Account first, so a tracker notes the parent as changing, then points the Payment's
		/// Account at this one so both ends agree.
		/// </summary>
		private void attach_Payments(Payment entity)
		{
			this.SendPropertyChanging();
			entity.Account = this;
		}
		
		/// <summary>
		/// The Payments set calls this when a Payment is removed. It clears the child's
		/// back-reference but does not delete the Payment or touch its row here.
		/// </summary>
		private void detach_Payments(Payment entity)
		{
			this.SendPropertyChanging();
			entity.Account = null;
		}
		
		/// <summary>
		/// Same pattern as attach_Payments, for a Sales_Order added to Sales_Orders.
		/// </summary>
		private void attach_Sales_Orders(Sales_Order entity)
		{
			this.SendPropertyChanging();
			entity.Account = this;
		}
		
		/// <summary>
		/// Same pattern as detach_Payments. The removed Sales_Order keeps existing, with its
		/// Account cleared.
		/// </summary>
		private void detach_Sales_Orders(Sales_Order entity)
		{
			this.SendPropertyChanging();
			entity.Account = null;
		}
	}
}
