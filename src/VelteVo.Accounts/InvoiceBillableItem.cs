/*
 * Maps one row of dbo.InvoiceBillableItems through LINQ to SQL: a line on an invoice that ties a
 * billable item to a booking and carries its prices, quantity, days, date range and agency client
 * details. Each column setter returns early when the value is unchanged; otherwise it raises
 * PropertyChanging before the write and PropertyChanged after it, which is how a DataContext's
 * change tracking sees edits. Each foreign key is kept in step with its entity reference
 * (InvoiceID with Invoice, BillableItemID with BillableItem). Assigning an entity copies its ID
 * and updates that entity's InvoiceBillableItems collection, while changing a raw key once the
 * entity is loaded or assigned throws. Save hands the object to DataHelper and chooses insert or
 * update from the ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq.Mapping;
using System.Data.Linq;

namespace VelteVo.Accounts
{
  [System.Serializable]
  [Table(Name = "dbo.InvoiceBillableItems")]
  public class InvoiceBillableItem : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
  {
    
    /// <summary>
    /// Stays 0 until the database assigns an identity, and Save uses that 0 to choose an insert.
    /// </summary>
    private long _ID;
    
    private long _InvoiceID;
    
    private long _BillableItemID;
    
    private long _BookingID;
    
    private string _BookingNumber;
    
    private string _BookingDescription;
    
    private string _ItemDescription;
    
    /// <summary>
    /// Nullable, unlike _ItemPrice, so a line can be stored with no normal price.
    /// </summary>
    private System.Nullable<decimal> _NormalPrice;
    
    private decimal _ItemPrice;
    
    private int _Qty;
    
    private int _Days;
    
    /// <summary>
    /// Stored as its own column; nothing in this class works it out from ItemPrice, Qty or Days, so
    /// changing those leaves it as it was.
    /// </summary>
    private decimal _TotalPrice;

    private System.Nullable<System.DateTime> _FromDate;

    private System.Nullable<System.DateTime> _ToDate;
    
    private bool _IsCommission;
    
    private string _AgencyClientAccountNumber;
    
    private string _AgencyClientName;
    
    /// <summary>
    /// Holds the loaded or assigned BillableItem; its HasLoadedOrAssignedValue flag decides whether
    /// BillableItemID may still be set directly.
    /// </summary>
    private EntityRef<BillableItem> _BillableItem;
    
    private EntityRef<Invoice> _Invoice;

    /// <summary>
    /// Returns whatever DataHelper's Insert or Update returns, so callers should use the returned
    /// object rather than assume it is this instance.
    /// </summary>
    public InvoiceBillableItem Save()
    {
        // Any ID other than 0, including a negative one, takes the update path.
        if (this.ID == 0)
            return DataHelper.InvoiceBillableItems.Insert(this);
        else
            return DataHelper.InvoiceBillableItems.Update(this);
    }

    /// <summary>
    /// Reads the same reference as Invoice, so reading it can trigger the same deferred load.
    /// </summary>
    public Invoice ParentInvoice
    {
        get { return this.Invoice; }
    }
		
		/// <summary>
		/// A default EntityRef has no loaded or assigned value, so the two key setters can be used
		/// freely until an entity is attached or loaded.
		/// </summary>
		public InvoiceBillableItem()
		{
			this._BillableItem = default(EntityRef<BillableItem>);
			this._Invoice = default(EntityRef<Invoice>);
		}
		
		/// <summary>
		/// IsDbGenerated with AutoSync.OnInsert makes LINQ to SQL write the new identity into _ID
		/// after an insert. Because Storage names the field, that write skips this setter and
		/// raises no change events.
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
				if ((this._ID != value))
				{
					// Raising PropertyChanging before the write lets the change tracker record the
					// original value before it is lost.
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_InvoiceID", DbType="BigInt NOT NULL")]
		public long InvoiceID
		{
			get
			{
				return this._InvoiceID;
			}
			set
			{
				if ((this._InvoiceID != value))
				{
					// Once the Invoice entity is loaded or assigned, the key can only change
					// through the Invoice property; setting it here throws
					// ForeignKeyReferenceAlreadyHasValueException.
					if (this._Invoice.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._InvoiceID = value;
					this.SendPropertyChanged("InvoiceID");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BillableItemID", DbType="BigInt NOT NULL")]
		public long BillableItemID
		{
			get
			{
				return this._BillableItemID;
			}
			set
			{
				if ((this._BillableItemID != value))
				{
					if (this._BillableItem.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.SendPropertyChanging();
					this._BillableItemID = value;
					this.SendPropertyChanged("BillableItemID");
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
					this.SendPropertyChanging();
					this._BookingID = value;
					this.SendPropertyChanged("BookingID");
				}
			}
		}
		
		/// <summary>
		/// CanBeNull=false matches the NOT NULL column, so a null BookingNumber fails when changes
		/// are submitted.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BookingNumber", DbType="NVarChar(200) NOT NULL", CanBeNull=false)]
		public string BookingNumber
		{
			get
			{
				return this._BookingNumber;
			}
			set
			{
				if ((this._BookingNumber != value))
				{
					this.SendPropertyChanging();
					this._BookingNumber = value;
					this.SendPropertyChanged("BookingNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_BookingDescription", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string BookingDescription
		{
			get
			{
				return this._BookingDescription;
			}
			set
			{
				if ((this._BookingDescription != value))
				{
					this.SendPropertyChanging();
					this._BookingDescription = value;
					this.SendPropertyChanged("BookingDescription");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ItemDescription", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string ItemDescription
		{
			get
			{
				return this._ItemDescription;
			}
			set
			{
				if ((this._ItemDescription != value))
				{
					this.SendPropertyChanging();
					this._ItemDescription = value;
					this.SendPropertyChanged("ItemDescription");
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
					this.SendPropertyChanging();
					this._NormalPrice = value;
					this.SendPropertyChanged("NormalPrice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ItemPrice", DbType="Money NOT NULL")]
		public decimal ItemPrice
		{
			get
			{
				return this._ItemPrice;
			}
			set
			{
				if ((this._ItemPrice != value))
				{
					this.SendPropertyChanging();
					this._ItemPrice = value;
					this.SendPropertyChanged("ItemPrice");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Qty", DbType="Int NOT NULL")]
		public int Qty
		{
			get
			{
				return this._Qty;
			}
			set
			{
				if ((this._Qty != value))
				{
					this.SendPropertyChanging();
					this._Qty = value;
					this.SendPropertyChanged("Qty");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Days", DbType="Int NOT NULL")]
		public int Days
		{
			get
			{
				return this._Days;
			}
			set
			{
				if ((this._Days != value))
				{
					this.SendPropertyChanging();
					this._Days = value;
					this.SendPropertyChanged("Days");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_TotalPrice", DbType="Money NOT NULL")]
		public decimal TotalPrice
		{
			get
			{
				return this._TotalPrice;
			}
			set
			{
				if ((this._TotalPrice != value))
				{
					this.SendPropertyChanging();
					this._TotalPrice = value;
					this.SendPropertyChanged("TotalPrice");
				}
			}
		}
		
		/// <summary>
		/// The SQL Date type keeps no time of day, so any time part is dropped when the row is
		/// saved.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_FromDate", DbType="Date")]
		public System.Nullable<System.DateTime> FromDate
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ToDate", DbType="Date")]
		public System.Nullable<System.DateTime> ToDate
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
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IsCommission", DbType="Bit NOT NULL")]
		public bool IsCommission
		{
			get
			{
				return this._IsCommission;
			}
			set
			{
				if ((this._IsCommission != value))
				{
					this.SendPropertyChanging();
					this._IsCommission = value;
					this.SendPropertyChanged("IsCommission");
				}
			}
		}
		
		/// <summary>
		/// Optional column of at most 50 characters; null is allowed here, unlike the booking text
		/// columns.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AgencyClientAccountNumber", DbType="NVarChar(50)")]
		public string AgencyClientAccountNumber
		{
			get
			{
				return this._AgencyClientAccountNumber;
			}
			set
			{
				if ((this._AgencyClientAccountNumber != value))
				{
					this.SendPropertyChanging();
					this._AgencyClientAccountNumber = value;
					this.SendPropertyChanged("AgencyClientAccountNumber");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_AgencyClientName", DbType="NVarChar(300)")]
		public string AgencyClientName
		{
			get
			{
				return this._AgencyClientName;
			}
			set
			{
				if ((this._AgencyClientName != value))
				{
					this.SendPropertyChanging();
					this._AgencyClientName = value;
					this.SendPropertyChanged("AgencyClientName");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="BillableItem_InvoiceBillableItem", Storage="_BillableItem", ThisKey="BillableItemID", OtherKey="ID", IsForeignKey=true)]
		public BillableItem BillableItem
		{
			get
			{
				return this._BillableItem.Entity;
			}
			set
			{
				BillableItem previousValue = this._BillableItem.Entity;
				// The second test lets the first assignment go through even when it equals the
				// current value, for example setting null on a fresh object, so the reference is
				// marked as assigned.
				if (((previousValue != value) 
							|| (this._BillableItem.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						// Clearing this side first means this item is already detached when the
						// old item's collection is changed.
						this._BillableItem.Entity = null;
						previousValue.InvoiceBillableItems.Remove(this);
					}
					this._BillableItem.Entity = value;
					if ((value != null))
					{
						value.InvoiceBillableItems.Add(this);
						// Writes the key field directly, because the BillableItemID setter would
						// throw now that the reference holds a value.
						this._BillableItemID = value.ID;
					}
					else
					{
						// Removing the billable item sets the key back to 0.
						this._BillableItemID = default(long);
					}
					this.SendPropertyChanged("BillableItem");
				}
			}
		}
		
		/// <summary>
		/// DeleteOnNull means that setting Invoice to null and then submitting deletes this row
		/// rather than leaving it without an invoice.
		/// </summary>
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="Invoice_InvoiceBillableItem", Storage="_Invoice", ThisKey="InvoiceID", OtherKey="ID", IsForeignKey=true, DeleteOnNull=true, DeleteRule="CASCADE")]
		public Invoice Invoice
		{
			get
			{
				return this._Invoice.Entity;
			}
			set
			{
				Invoice previousValue = this._Invoice.Entity;
				if (((previousValue != value) 
							|| (this._Invoice.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._Invoice.Entity = null;
						previousValue.InvoiceBillableItems.Remove(this);
					}
					this._Invoice.Entity = value;
					if ((value != null))
					{
						value.InvoiceBillableItems.Add(this);
						// As with BillableItem, the key is copied into the field so the throwing
						// InvoiceID setter is not used.
						this._InvoiceID = value.ID;
					}
					else
					{
						this._InvoiceID = default(long);
					}
					this.SendPropertyChanged("Invoice");
				}
			}
		}

    /// <summary>
    /// One shared instance with an empty property name serves every changing event, so those
    /// listeners are not told which property is about to change.
    /// </summary>
    private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

    public event PropertyChangingEventHandler PropertyChanging;

    public event PropertyChangedEventHandler PropertyChanged;

	
		/// <summary>
		/// Does nothing when no handler is attached, for example on an object that no DataContext
		/// is tracking.
		/// </summary>
		protected virtual void SendPropertyChanging()
		{
			if ((this.PropertyChanging != null))
			{
				this.PropertyChanging(this, emptyChangingEventArgs);
			}
		}
		
		/// <summary>
		/// Unlike the changing event, each call builds new arguments that name the property that
		/// changed.
		/// </summary>
		protected virtual void SendPropertyChanged(String propertyName)
		{
			if ((this.PropertyChanged != null))
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
