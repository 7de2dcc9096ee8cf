/*
 * Stores a log as XML in LogDataXml, reached by casting this object to ILoggableItem, so a
 * subclass must implement that interface. Each AddLogItem overload reads the whole log, appends
 * one entry and writes it all back.
 */
using System;
using Componax.ExtensionMethods;

namespace VelteVo.Accounts {
	[Serializable]
	public abstract class LoggableItemBase {

		public LogData GetLogData() {
			try {
				string xml = LogDataXml;
				// Null or empty XML, or XML that fails to deserialize, gives an empty log, so
				// AddLogItem on unreadable XML leaves only the new entry.
				return (string.IsNullOrEmpty(xml) ? new LogData() : xml.ToObjectFromXml<LogData>());
			}
			catch {
				return new LogData();
			}
		}

		public void SetLogData(LogData log) {
			LogDataXml = (log == null ? null : log.ToXml());
		}

		public void AddLogItem(LogItem item) {
			LogData log = GetLogData();
			log.Add(item);
			SetLogData(log);
		}

		public void AddLogItem(string username, string action, string description) {
			LogData log = GetLogData();
			log.Add(username, action, description);
			SetLogData(log);
		}

		public void AddLogItem(string username, string action, string description, string dataType, float dataVersion, object oldData, object newData) {
			LogData log = GetLogData();
			log.Add(username, action, description, dataType, dataVersion, oldData, newData);
			SetLogData(log);
		}

		internal string LogDataXml {
			get { return ((ILoggableItem)this).LogDataXml; }
			set { ((ILoggableItem)this).LogDataXml = value; }
		}

	}

}
