/*
 * Maps one row of dbo.BillableItems to an object that LINQ to SQL can query, track and save, and
 * adds a few computed helpers. Every column setter follows the same sequence: return if the value
 * is unchanged, call an OnXChanging method, raise PropertyChanging so the tracking context can
 * record the old value, store the field, raise PropertyChanged, then call OnXChanged. The Booking
 * setter and the attach/detach callbacks wired up in the constructor keep both ends of each
 * relationship in step. Save chooses insert or update from the ID.
 */
#pragma warning disable 1591

namespace VelteVo.Accounts
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.BillableItems")]
	[Serializable]
	public partial class BillableItem : LoggableItemBase, ILoggableItem, INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance is passed on every PropertyChanging raise, so announcing a
		/// change allocates nothing; listeners cannot learn from it which property is changing.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _ID;
		
		private long _BookingID;
		
		private System.DateTime _DateCreated;
		
		private System.DateTime _BillingStartDate;
		
		private System.Nullable<System.DateTime> _BillingEndDate;
		
		private System.Nullable<System.DateTime> _BilledToDate;
		
		private System.Nullable<int> _BillingFrequencyID;
		
		private string _ProductCode;
		
		private string _ProductDescription;
		
		private System.Nullable<decimal> _NormalPrice;
		
		private decimal _Price;
		
		private bool _IsCancelled;
		
		private System.Nullable<System.DateTime> _CancelledDate;
		
		private string _CancelledReason;
		
		private string _AttachmentType;
		
		private string _AttachmentFileName;
		
		private string _AttachmentValue;
		
		private string _LogDataXml;
		
		private string _Notes;
		
		/// <summary>
		/// Child rows whose BillableItemID matches this item's ID. The set is created in the
		/// constructor with callbacks that fix up each child's back-reference.
		/// </summary>
		private EntitySet<Commission> _Commissions;
		
		private EntitySet<BillableService> _BillableServices;
		
		private EntitySet<InvoiceBillableItem> _InvoiceBillableItems;
		
		/// <summary>
		/// Holds the parent Booking and starts unloaded. While it has a loaded or assigned value,
		/// the BookingID setter refuses changes.
		/// </summary>
		private EntityRef<Booking> _Booking;

		#region Non persistable properties...

		/// <summary>
		/// Typed view over BillingFrequencyID. A null ID reads as (BillingFrequency)-1, and writing
		/// always stores a non-null int, so this property can never clear the column.
		/// </summary>
		public BillingFrequency BillingFrequency {
			get { return (BillingFrequency)(BillingFrequencyID ?? -1); }
			set { BillingFrequencyID = (int)value; }
		}

		#endregion

    #region Extenders

    /// <summary>
    /// ID is a database identity that stays 0 until the first insert writes the generated value
    /// back, so 0 selects Insert and any other value selects Update. It returns the result of that
    /// call rather than this instance.
    /// </summary>
    public BillableItem Save() {
      if (this.ID == 0)
        return DataHelper.BillableItems.Insert(this);
      else
        return DataHelper.BillableItems.Update(this);
    }

    public bool HasAttachment {
      get {
        // An attachment needs a type plus at least one of value or file name. A type with only a
        // file name gives true, while a value and a file name with no type give false.
        if (!string.IsNullOrEmpty(this.AttachmentType) && (!string.IsNullOrEmpty(this.AttachmentValue) || !string.IsNullOrEmpty(this.AttachmentFileName)))
          return true;
        else
          return false;
      }
    }

    public string BillingFrequencyDescription {
      get {
        // Any value that is not one of the four listed members, such as an unmatched ID read from
        // the database, gives "Unknown".
        switch (this.BillingFrequency) {
          case VelteVo.Accounts.BillingFrequency.Yearly:
            return "Yearly";
          case VelteVo.Accounts.BillingFrequency.Monthly:
            return "Monthly";
          case VelteVo.Accounts.BillingFrequency.Weekly:
            return "Weekly";
          case VelteVo.Accounts.BillingFrequency.OnceOnly:
            return "Once Only";
          default:
            return "Unknown";
            
        }
      }
    }
    #endregion

    /// <summary>
    /// Each EntitySet gets attach and detach callbacks, so adding or removing a child through the
    /// collection also sets or clears that child's BillableItem. OnCreated runs last, so it sees
    /// the collections and the empty Booking reference already in place.
    /// </summary>
    public BillableItem()
		{
			this._Commissions = new EntitySet<Commission>(new Action<Commission>(this.attach_Commissions), new Action<Commission>(this.detach_Commissions));
			this._BillableServices = new EntitySet<BillableService>(new Action<BillableService>(this.attach_BillableServices), new Action<BillableService>(this.detach_BillableServices));
			this._InvoiceBillableItems = new EntitySet<InvoiceBillableItem>(new Action<InvoiceBillableItem>(this.attach_InvoiceBillableItems), new Action<InvoiceBillableItem>(this.detach_InvoiceBillableItems));
			this._Booking = default(EntityRef<Booking>);
			OnCreated();
		}
		
		/// <summary>
		/// IsDbGenerated keeps this column out of the INSERT. AutoSync.OnInsert then copies the new
		/// identity into the object, and that is what lets Save tell new rows from stored ones.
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
				// The equality check means that assigning the current value raises no events and
				// marks nothing as changed; the other setters use the same guard.
				if ((this._ID != value))
				{
					this.OnIDChanging(value);
					// PropertyChanging must fire before the field is written, because LINQ to SQL
					// change tracking listens for it in order to capture the original values.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BookingID", DbType="BigInt NOT NULL")]
		public long BookingID
		{
			get
			{
				return this._BookingID;
			}
			set
			{
				if ((this._BookingID != value))
				{
					// Once the Booking reference is loaded or assigned, the key can only change
					// through the Booking property, and setting BookingID directly throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._Booking.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnBookingIDChanging(value);
					this.SendPropertyChanging();
					this._BookingID = value;
					this.SendPropertyChanged("BookingID");
					this.OnBookingIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DateCreated", DbType="DateTime NOT NULL")]
		public System.DateTime DateCreated
		{
			get
			{
				return this._DateCreated;
			}
			set
			{
				if ((this._DateCreated != value))
				{
					this.OnDateCreatedChanging(value);
					this.SendPropertyChanging();
					this._DateCreated = value;
					this.SendPropertyChanged("DateCreated");
					this.OnDateCreatedChanged();
				}
			}
		}
		
		/// <summary>
		/// This is a SQL date column, so any time of day is dropped on save, unlike DateCreated,
		/// which keeps the full DateTime.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingStartDate", DbType="Date NOT NULL")]
		public System.DateTime BillingStartDate
		{
			get
			{
				return this._BillingStartDate;
			}
			set
			{
				if ((this._BillingStartDate != value))
				{
					this.OnBillingStartDateChanging(value);
					this.SendPropertyChanging();
					this._BillingStartDate = value;
					this.SendPropertyChanged("BillingStartDate");
					this.OnBillingStartDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingEndDate", DbType="Date")]
		public System.Nullable<System.DateTime> BillingEndDate
		{
			get
			{
				return this._BillingEndDate;
			}
			set
			{
				if ((this._BillingEndDate != value))
				{
					this.OnBillingEndDateChanging(value);
					this.SendPropertyChanging();
					this._BillingEndDate = value;
					this.SendPropertyChanged("BillingEndDate");
					this.OnBillingEndDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BilledToDate", DbType="Date")]
		public System.Nullable<System.DateTime> BilledToDate
		{
			get
			{
				return this._BilledToDate;
			}
			set
			{
				if ((this._BilledToDate != value))
				{
					this.OnBilledToDateChanging(value);
					this.SendPropertyChanging();
					this._BilledToDate = value;
					this.SendPropertyChanged("BilledToDate");
					this.OnBilledToDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillingFrequencyID", DbType="Int")]
		public System.Nullable<int> BillingFrequencyID
		{
			get
			{
				return this._BillingFrequencyID;
			}
			set
			{
				if ((this._BillingFrequencyID != value))
				{
					this.OnBillingFrequencyIDChanging(value);
					this.SendPropertyChanging();
					this._BillingFrequencyID = value;
					this.SendPropertyChanged("BillingFrequencyID");
					this.OnBillingFrequencyIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductCode", DbType="NVarChar(100)")]
		public string ProductCode
		{
			get
			{
				return this._ProductCode;
			}
			set
			{
				if ((this._ProductCode != value))
				{
					this.OnProductCodeChanging(value);
					this.SendPropertyChanging();
					this._ProductCode = value;
					this.SendPropertyChanged("ProductCode");
					this.OnProductCodeChanged();
				}
			}
		}
		
		/// <summary>
		/// UpdateCheck.Never leaves this NText column out of the optimistic-concurrency comparison
		/// on update, as on the other NText columns. CanBeNull=false marks it as required even
		/// though a string can hold null.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ProductDescription", DbType="NText NOT NULL", CanBeNull=false, UpdateCheck=UpdateCheck.Never)]
		public string ProductDescription
		{
			get
			{
				return this._ProductDescription;
			}
			set
			{
				if ((this._ProductDescription != value))
				{
					this.OnProductDescriptionChanging(value);
					this.SendPropertyChanging();
					this._ProductDescription = value;
					this.SendPropertyChanged("ProductDescription");
					this.OnProductDescriptionChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NormalPrice", DbType="Money")]
		public System.Nullable<decimal> NormalPrice
		{
			get
			{
				return this._NormalPrice;
			}
			set
			{
				if ((this._NormalPrice != value))
				{
					this.OnNormalPriceChanging(value);
					this.SendPropertyChanging();
					this._NormalPrice = value;
					this.SendPropertyChanged("NormalPrice");
					this.OnNormalPriceChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Price", DbType="Money NOT NULL")]
		public decimal Price
		{
			get
			{
				return this._Price;
			}
			set
			{
				if ((this._Price != value))
				{
					this.OnPriceChanging(value);
					this.SendPropertyChanging();
					this._Price = value;
					this.SendPropertyChanged("Price");
					this.OnPriceChanged();
				}
			}
		}
		
		/// <summary>
		/// Changing IsCancelled leaves CancelledDate and CancelledReason untouched; each of the
		/// three is set on its own.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsCancelled", DbType="Bit NOT NULL")]
		public bool IsCancelled
		{
			get
			{
				return this._IsCancelled;
			}
			set
			{
				if ((this._IsCancelled != value))
				{
					this.OnIsCancelledChanging(value);
					this.SendPropertyChanging();
					this._IsCancelled = value;
					this.SendPropertyChanged("IsCancelled");
					this.OnIsCancelledChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CancelledDate", DbType="DateTime")]
		public System.Nullable<System.DateTime> CancelledDate
		{
			get
			{
				return this._CancelledDate;
			}
			set
			{
				if ((this._CancelledDate != value))
				{
					this.OnCancelledDateChanging(value);
					this.SendPropertyChanging();
					this._CancelledDate = value;
					this.SendPropertyChanged("CancelledDate");
					this.OnCancelledDateChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_CancelledReason", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string CancelledReason
		{
			get
			{
				return this._CancelledReason;
			}
			set
			{
				if ((this._CancelledReason != value))
				{
					this.OnCancelledReasonChanging(value);
					this.SendPropertyChanging();
					this._CancelledReason = value;
					this.SendPropertyChanged("CancelledReason");
					this.OnCancelledReasonChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttachmentType", DbType="NVarChar(50)")]
		public string AttachmentType
		{
			get
			{
				return this._AttachmentType;
			}
			set
			{
				if ((this._AttachmentType != value))
				{
					this.OnAttachmentTypeChanging(value);
					this.SendPropertyChanging();
					this._AttachmentType = value;
					this.SendPropertyChanged("AttachmentType");
					this.OnAttachmentTypeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttachmentFileName", DbType="NVarChar(250)")]
		public string AttachmentFileName
		{
			get
			{
				return this._AttachmentFileName;
			}
			set
			{
				if ((this._AttachmentFileName != value))
				{
					this.OnAttachmentFileNameChanging(value);
					this.SendPropertyChanging();
					this._AttachmentFileName = value;
					this.SendPropertyChanged("AttachmentFileName");
					this.OnAttachmentFileNameChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AttachmentValue", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string AttachmentValue
		{
			get
			{
				return this._AttachmentValue;
			}
			set
			{
				if ((this._AttachmentValue != value))
				{
					this.OnAttachmentValueChanging(value);
					this.SendPropertyChanging();
					this._AttachmentValue = value;
					this.SendPropertyChanged("AttachmentValue");
					this.OnAttachmentValueChanged();
				}
			}
		}
		
		/// <summary>
		/// Holds the raw XML for the log kept by LoggableItemBase, which reaches this property
		/// through ILoggableItem. The whole string is rewritten on each AddLogItem call.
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
		/// Assigning replaces the contents of the existing EntitySet, not the set object, so the
		/// attach and detach callbacks still run for each item added or removed.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="BillableItem_Commission", Storage="_Commissions", ThisKey="ID", OtherKey="BillableItemID")]
		public EntitySet<Commission> Commissions
		{
			get
			{
				return this._Commissions;
			}
			set
			{
				this._Commissions.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="BillableItem_BillableService", Storage="_BillableServices", ThisKey="ID", OtherKey="BillableItemID")]
		public EntitySet<BillableService> BillableServices
		{
			get
			{
				return this._BillableServices;
			}
			set
			{
				this._BillableServices.Assign(value);
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="BillableItem_InvoiceBillableItem", Storage="_InvoiceBillableItems", ThisKey="ID", OtherKey="BillableItemID")]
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
		/// With DeleteOnNull=true, setting this reference to null makes SubmitChanges delete the
		/// row instead of saving it without a parent. DeleteRule CASCADE records that the database
		/// removes these rows along with their booking.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Booking_BillableItem", Storage="_Booking", ThisKey="BookingID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Booking Booking
		{
			get
			{
				return this._Booking.Entity;
			}
			set
			{
				Booking previousValue = this._Booking.Entity;
				// The body runs when the target differs or when the reference has never been
				// loaded, so assigning the same Booking to an unloaded reference still links both
				// sides.
				if (((previousValue != value) 
							|| (this._Booking.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// The old link is cleared before Remove, so if the booking's collection
						// callback sets this property again, it finds no previous value and does
						// not repeat the removal.
						this._Booking.Entity = null;
						previousValue.BillableItems.Remove(this);
					}
					this._Booking.Entity = value;
					if ((value != null))
					{
						value.BillableItems.Add(this);
						// The key field is written directly rather than through BookingID, whose
						// setter would throw now that the reference holds a value. For an unsaved
						// booking, value.ID may still be 0 here.
						this._BookingID = value.ID;
					}
					else
					{
						// Clearing the parent resets the key to 0, and together with DeleteOnNull
						// this marks the row for deletion on submit.
						this._BookingID = default(long);
					}
					this.SendPropertyChanged("Booking");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// Every column setter calls this before writing, and so does each child attach or detach
		/// callback, so changes to the collections also mark this item as changing.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, this one carries the property name, so bound views know which
		/// value to refresh.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
		
		/// <summary>
		/// Called by the Commissions set when an entity is added. Pointing the child's BillableItem
		/// at this item keeps the child's side of the relationship consistent.
		/// </summary>
		private void attach_Commissions(Commission entity)
		{
			this.SendPropertyChanging();
			entity.BillableItem = this;
		}
		
		/// <summary>
		/// Called on removal; clearing the child's BillableItem detaches it from this item.
		/// </summary>
		private void detach_Commissions(Commission entity)
		{
			this.SendPropertyChanging();
			entity.BillableItem = null;
		}
		
		/// <summary>
		/// These follow the same pattern as the Commissions callbacks, for BillableServices and
		/// then InvoiceBillableItems.
		/// </summary>
		private void attach_BillableServices(BillableService entity)
		{
			this.SendPropertyChanging();
			entity.BillableItem = this;
		}
		
		private void detach_BillableServices(BillableService entity)
		{
			this.SendPropertyChanging();
			entity.BillableItem = null;
		}
		
		private void attach_InvoiceBillableItems(InvoiceBillableItem entity)
		{
			this.SendPropertyChanging();
			entity.BillableItem = this;
		}
		
		private void detach_InvoiceBillableItems(InvoiceBillableItem entity)
		{
			this.SendPropertyChanging();
			entity.BillableItem = null;
		}
	}
}
#pragma warning restore 1591
