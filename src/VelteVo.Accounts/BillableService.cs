/*
 * Maps each row of dbo.BillableServices to a service record tied to both an Account and a
 * BillableItem, holding descriptive columns, a quantity, a status and free-form data as XML text.
 * ServiceDictionary turns that XML into name-value pairs on first access and caches them. Save
 * writes the cached pairs back into ServiceData before inserting or updating through DataHelper,
 * so dictionary edits persist only through Save. The two reference setters keep the foreign-key
 * columns and the parents' BillableServices collections in step.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using System.Xml.Linq;

namespace VelteVo.Accounts
{
    /// <summary>
    /// A service data item provisioned for a billable item, with its data as name-value pairs.
    /// </summary>
    [Table(Name = "dbo.BillableServices")]
    public class BillableService
    {
        private long _AccountID;
        private long _BillableItemID;
        private EntityRef<Account> _Account;
        private EntityRef<BillableItem> _BillableItem;
        /// <summary>
        /// Null until ServiceDictionary is first read. From then on, this dictionary, not
        /// ServiceData, is what Save writes.
        /// </summary>
        private Dictionary<string, string> _ServiceDictionary;

        [Column(AutoSync = AutoSync.OnInsert, DbType = "BigInt NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public long ID { get; set; }

        [Column(Storage = "_AccountID", DbType = "BigInt NOT NULL")]
        public long AccountID
        {
            get { return this._AccountID; }
            set
            {
                // Refused once the Account reference is loaded or assigned and the new key
                // differs, so a record that moves to another account must be reassigned through
                // Account.
                if (this._Account.HasLoadedOrAssignedValue && this._AccountID != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._AccountID = value;
            }
        }

        [Column(Storage = "_BillableItemID", DbType = "BigInt NOT NULL")]
        public long BillableItemID
        {
            get { return this._BillableItemID; }
            set
            {
                if (this._BillableItem.HasLoadedOrAssignedValue && this._BillableItemID != value)
                    throw new ForeignKeyReferenceAlreadyHasValueException();
                this._BillableItemID = value;
            }
        }

        [Column(DbType = "NVarChar(100)")]
        public string ServiceName { get; set; }

        [Column(DbType = "NVarChar(50)")]
        public string ServiceType { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string Category { get; set; }

        [Column(DbType = "NVarChar(50)")]
        public string CategoryID { get; set; }

        [Column(DbType = "NVarChar(100)")]
        public string Region { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public int Quantity { get; set; }

        [Column(DbType = "Int NOT NULL")]
        public ServiceDataItemStatus Status { get; set; }

        /// <summary>
        /// UpdateCheck.Never keeps this NText column out of the optimistic concurrency comparison
        /// on update.
        /// </summary>
        [Column(DbType = "NText", UpdateCheck = UpdateCheck.Never)]
        public string ServiceData { get; set; }

        public Dictionary<string, string> ServiceDictionary
        {
            get
            {
                // Each child element becomes one entry keyed by its Name attribute, whatever the
                // element's own name: <ServiceData><Item Name="Port">80</Item></ServiceData> gives
                // Port mapped to 80. A repeated or missing Name makes ToDictionary throw,
                // malformed XML throws from Parse, and null or empty data gives an empty
                // dictionary. Later changes to ServiceData are not seen.
                if (this._ServiceDictionary == null)
                    this._ServiceDictionary = string.IsNullOrEmpty(ServiceData)
                        ? new Dictionary<string, string>()
                        : XElement.Parse(ServiceData).Elements().ToDictionary(e => (string)e.Attribute("Name"), e => e.Value);
                return this._ServiceDictionary;
            }
        }

        [Association(Name = "Account_BillableService", Storage = "_Account", ThisKey = "AccountID", OtherKey = "ID", IsForeignKey = true)]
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
                        // The reference is cleared before removal so that, if removal calls back
                        // into this setter with null, previousValue is already null and nothing
                        // more happens.
                        this._Account.Entity = null;
                        previousValue.BillableServices.Remove(this);
                    }
                    this._Account.Entity = value;
                    if (value != null)
                    {
                        value.BillableServices.Add(this);
                        this._AccountID = value.ID;
                    }
                    else
                    {
                        this._AccountID = default(long);
                    }
                }
            }
        }

        [Association(Name = "BillableItem_BillableService", Storage = "_BillableItem", ThisKey = "BillableItemID", OtherKey = "ID", IsForeignKey = true)]
        public BillableItem BillableItem
        {
            get { return this._BillableItem.Entity; }
            set
            {
                BillableItem previousValue = this._BillableItem.Entity;
                if (previousValue != value || this._BillableItem.HasLoadedOrAssignedValue == false)
                {
                    if (previousValue != null)
                    {
                        this._BillableItem.Entity = null;
                        previousValue.BillableServices.Remove(this);
                    }
                    this._BillableItem.Entity = value;
                    if (value != null)
                    {
                        value.BillableServices.Add(this);
                        this._BillableItemID = value.ID;
                    }
                    else
                    {
                        this._BillableItemID = default(long);
                    }
                }
            }
        }

        public BillableService Save()
        {
            // Only a dictionary that has been read is serialized, as Item elements with Name
            // attributes in the shape the getter parses. Otherwise ServiceData is saved unchanged.
            if (this._ServiceDictionary != null)
                ServiceData = new XElement("ServiceData", this._ServiceDictionary.Select(d => new XElement("Item", new XAttribute("Name", d.Key), d.Value))).ToString();
            // An ID of 0 means the database has not yet assigned an identity, so the record is
            // inserted. Any other ID updates the existing row.
            return (ID == 0)
                ? DataHelper.BillableServices.Insert(this)
                : DataHelper.BillableServices.Update(this);
        }
    }
}
