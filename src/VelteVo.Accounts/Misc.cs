namespace VelteVo.Accounts
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.ComponentModel;
    using Componax.ExtensionMethods;
    using EasyList.Data.DAL.Repository;
    using System.Data.Linq;

	/// <summary>
	/// In memmory list of actions performed by the user during their visit
	/// </summary>
    [Serializable]
    public class LogData
    {
        /// <summary>
        /// Gets or sets The List of Actions
        /// </summary>
        public List<LogItem> Items { get; set; }

        /// <summary>
        /// Initializes a new instance of the Logdata class
        /// </summary>
        public LogData()
        {
            // The list is created here so that a new LogData accepts Add calls at once.
            Items = new List<LogItem>();
        }

        /// <summary>
        /// Adds a new item to the log
        /// </summary>
        /// <param name="item">Item to be Logged</param>
        public void Add(LogItem item)
        {
            // The item is stored as given, without a timestamp being stamped. An unset Timestamp
            // stays at DateTime.MinValue, and duplicate items are kept.
            Items.Add(item);
        }

        /// <summary>
        /// Adds a new item to the log
        /// </summary>
        /// <param name="user">Username of the user performing the action</param>
        /// <param name="action">Unique identifier of the action</param>
        /// <param name="description">Friendly description of the action</param>
        public void Add(string user, string action, string description)
        {
            // The timestamp is the server's local time at the moment Add runs, not a UTC value.
            Items.Add(new LogItem() { UserName = user, Action = action, Description = description, Timestamp = DateTime.Now });
        }

        /// <summary>
        /// Adds a new item to the log
        /// </summary>
        /// <param name="user">Username of the user performing the action</param>
        /// <param name="action">Unique identifier of the action</param>
        /// <param name="description">Friendly description of the action</param>
        /// <param name="dataType">The type of data that has been changed.</param>
        /// <param name="dataVersion">The version of the data that has been changed.</param>
        /// <param name="oldData">The data in it's original form.</param>
        /// <param name="newData">The data in it's new form.</param>
        public void Add(string user, string action, string description, string dataType, float dataVersion, object oldData, object newData)
        {
            // Both objects are turned into XML strings during this call, so later changes to them
            // do not alter the logged values. A null value is stored as null and is not passed to
            // ToXml.
            Items.Add(new LogItem() {
                UserName = user,
                Action = action,
                Description = description,
                Timestamp = DateTime.Now,
                ValueType = dataType,
                ValueVersion = dataVersion,
                PreviousValue = oldData != null ? oldData.ToXml() : null,
                NewValue = newData != null ? newData.ToXml() : null
            });
        }
    }

    /// <summary>
    /// User Action item
    /// </summary>
    [Serializable]
    public class LogItem
    {
        /// <summary>
        /// Gets or sets Time the action was performed
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets Username of the user
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Gets or sets Unique identifier of the action
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// Gets or sets Friendly description of the action
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the type of data that has been modified.
        /// </summary>
        public string ValueType { get; set; }

        /// <summary>
        /// Gets or sets the version of the data that has changed. may be the version number or date the value was changed
        /// </summary>
        public float ValueVersion { get; set; }

        /// <summary>
        /// Gets or sets the value of the previous data
        /// </summary>
        public string PreviousValue { get; set; }

        /// <summary>
        /// Gets or sets the current value of the data
        /// </summary>
        public string NewValue { get; set; }
    }

	/// <summary>
	/// A credit to an invoice item
	/// </summary>
    [Serializable]
    public class CreditItem
    {
        /// <summary>
        /// Gets or sets the <see cref="InvoiceBillableItem"/> to credit
        /// </summary>
        public long InvoiceBillableItemID { get; set; }

        /// <summary>
        /// Gets or sets the credit amount
        /// </summary>
        public decimal CreditAmount { get; set; }
    }
}
