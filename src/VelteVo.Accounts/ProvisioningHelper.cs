/*
 * Sets the status of one billable service through a data context. The context is built from a
 * connection string that callers may set beforehand; without it, the context's default connection
 * is used.
 */
using System.Linq;
using Componax.ExtensionMethods;
using NLog;

namespace VelteVo.Accounts
{
    public static class ProvisioningHelper
    {
        private static Logger log = LogManager.GetCurrentClassLogger();
        private static string connectionString;

        /// <summary>
        /// Each call gets a fresh context, so tracked changes from one update do not carry into
        /// another.
        /// </summary>
        private static AccountsDBDataContext GetDbContext()
        {
            if (string.IsNullOrEmpty(connectionString)) return new AccountsDBDataContext();

            return new AccountsDBDataContext(connectionString);
        }
 
        public static string ConnectionString
        {
            set { connectionString = value; }
        }

        /// <summary>
        /// Returns false without writing when no service has this ID; otherwise it saves the new
        /// status and returns true.
        /// </summary>
        public static bool UpdateServiceStatus(long serviceID, ServiceDataItemStatus status)
        {
            var dbContext = GetDbContext();
            var s = dbContext.BillableServices.Where(i => i.ID == serviceID).FirstOrDefault();
            if (s == null) return false;

            s.Status = status;
            dbContext.SubmitChanges();

            return true;
        }
    }
}
