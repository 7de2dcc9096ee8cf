/*
 * Wraps LINQ to SQL access to the accounts database as static helpers grouped by entity, plus a
 * few cross-entity queries for the billing and notification runs. Every method builds its own data
 * context through GetDbContext, runs one query or one SubmitChanges, and returns materialised
 * lists or entities still tied to that context, so nothing except the vendor list is shared
 * between calls. Updates re-read the stored row in a fresh context, copy the caller's values onto
 * it and submit. Vendor lookups go through an in-memory list loaded once from Vendors.SelectAll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Componax.ExtensionMethods;
using NLog;
using System.Data.Linq;
using VelteVo.Accounts.Properties;
using System.Linq.Expressions;
using System.Data.Linq.Mapping;

namespace VelteVo.Accounts
{
    public static class DataHelper
    {
        /// <summary>
        /// Shared by all helpers; only GetInvoicesToPay writes to it.
        /// </summary>
        private static NLog.Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read once when the class is first used, so a settings change made later in the process
        /// is not seen by GetDbContext.
        /// </summary>
        private static string connectionString = Settings.Default.AccountsDBConnectionString;
        /// <summary>
        /// Backing field for VendorCache; null until the first access, then holds the list returned
        /// by Vendors.SelectAll.
        /// </summary>
        private static List<Vendor> vendorCache;

        /// <summary>
        /// Each call returns a new context that no other call holds, so entities it loads are
        /// tracked only by that context. A null or empty configured connection string selects the
        /// parameterless constructor instead of passing the string.
        /// </summary>
        public static AccountsDBDataContext GetDbContext()
        {
            return (string.IsNullOrEmpty(connectionString)) ? new AccountsDBDataContext() : new AccountsDBDataContext(connectionString);
        }

        /// <summary>
        /// Loads vendors lazily and keeps them for the life of the static class. A null or empty
        /// list triggers a reload, so with no vendor rows every access queries the database again.
        /// Vendors.Insert and Update do not touch this list, so once it is filled it keeps the rows
        /// loaded on first access.
        /// </summary>
        internal static List<Vendor> VendorCache
        {
            get
            {
                if (vendorCache == null || vendorCache.Count == 0)
                {
                    vendorCache = Vendors.SelectAll();
                }

                return vendorCache;
            }
        }

        /// <summary>
        /// Searches the cached list in memory with an exact, case-sensitive string comparison and
        /// returns the first match, or null when none matches.
        /// </summary>
        public static Vendor GetVendor(string name)
        {
            return VendorCache.Where(v => v.Name == name).FirstOrDefault();
        }

        /// <summary>
        /// Same in-memory search keyed on ID; returns null for an ID not in the cache, including
        /// vendors added after the cache was filled.
        /// </summary>
        public static Vendor GetVendor(long id)
        {
            return VendorCache.Where(v => v.ID == id).FirstOrDefault();
        }

#region ---- Specific Queries ----
        /// <summary>
        /// The compiled query takes the context plus the two dates, and ToList runs it at once, so
        /// results are fully loaded before returning; related rows are still reached through the
        /// context that loaded them.
        /// </summary>
        public static List<BillableItem> GetBillableItemsForAdvanceInvoicing(DateTime startDate, DateTime toDate) 
        {
            AccountsDBDataContext dbContext = GetDbContext();

            //get billableitems that will be charged via advance and invoiced within specified period-- 
            return CompiledQueries.GetBillableItemsForAdvanceInvoicing.Invoke(dbContext, startDate, toDate).ToList();
        }

        /// <summary>
        /// Mirrors the advance variant, differing only in which compiled query is invoked.
        /// </summary>
        public static List<BillableItem> GetBillableItemsForArrearsInvoicing(DateTime startDate, DateTime toDate)
        {
            AccountsDBDataContext dbContext = GetDbContext();

            //get billableitems that will be charged via Arrears and invoiced within specified period-- 
            return CompiledQueries.GetBillableItemsForArrearsInvoicing.Invoke(dbContext, startDate, toDate).ToList();
        }

        /// <summary>
        /// Status Error is included with NotSent, so invoices whose earlier email failed are picked
        /// up again on each run, but only once IsPDFGenerated is true.
        /// </summary>
        public static List<Invoice> GetInvoicesToSend()
        {
            AccountsDBDataContext dbContext = GetDbContext();
            return dbContext.Invoices.Where(i => (i.EmailInvoiceStatusID == (int)NotificationStatus.NotSent || i.EmailInvoiceStatusID == (int)NotificationStatus.Error) && i.IsPDFGenerated == true).ToList();
        }

        /// <summary>
        /// Runs in two stages: the invoice-count filter is translated to SQL, then ToList loads
        /// those accounts so HasPrimaryCreditCard, a method on the entity that the query provider
        /// cannot translate, runs in memory. Accounts with no invoices are never returned.
        /// </summary>
        public static List<Account> GetAccountsWithoutCC()
        {
            AccountsDBDataContext dbContext = GetDbContext();
            var accList = dbContext.Accounts.Where(i => i.Invoices.Count > 0).ToList();
            return accList.Where(i => !i.HasPrimaryCreditCard()).ToList();
        }

        /// <summary>
        /// Selects unpaid invoices that have no scheduled retry or whose retry time has passed,
        /// then in memory keeps those whose account has a primary or alternate card.
        /// </summary>
        public static List<Invoice> GetInvoicesToPay()
        {
            AccountsDBDataContext dbContext = GetDbContext();
            // The logged date is tomorrow at midnight, while the query itself compares with
            // DateTime.Now; run at 14:00 on day D, the log reads D+1 00:00 and the query keeps
            // rows with NextBillingAttempt null or at most 14:00 on D.
            DateTime today = DateTime.Today.AddDays(1);
            log.Debug("Getting all unpaid invoices due by " + today);
            var totalCount = dbContext.Invoices
              .Where(i => i.InvoiceStatusID == (int)InvoiceStatus.Unpaid &&
                         (i.NextBillingAttempt == null || i.NextBillingAttempt <= DateTime.Now))
            .ToList();

            log.Debug("There are "+ totalCount.Count + " invoices, filtering..");
            // Reading i.Account loads each invoice's account through the context still referenced
            // by the loaded entities, so this filter can issue one query per invoice.
            return totalCount.Where(i => i.Account.HasPrimaryCreditCard() || i.Account.HasAlternateCreditCard()).ToList();
        }

        public static List<Payment> GetPaymentsToSend()
        {
            AccountsDBDataContext dbContext = GetDbContext();
            // As with invoices, Error rows are retried along with NotSent, but payments are
            // returned only for accounts whose AccountType is exactly "Business".
            return dbContext.Payments.Where(p => (p.NotificationStatusID == (int)NotificationStatus.NotSent || p.NotificationStatusID == (int)NotificationStatus.Error) && p.Account.AccountType == "Business").ToList();
        }
#endregion 
        public static class Accounts
        {
            public static Account SelectSingle(long accountID)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.Accounts.Where(a => a.ID == accountID).FirstOrDefault();
            }

            /// <summary>
            /// One string is matched against two columns, TP_Anniversary and MemberID; if several
            /// accounts match, FirstOrDefault returns whichever row the database yields first.
            /// </summary>
            public static Account SelectSingle(string tpAccountNumber)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.Accounts.Where(a => a.TP_Anniversary == tpAccountNumber || a.MemberID == tpAccountNumber).FirstOrDefault();
            }

            /// <summary>
            /// Select(a =&gt; a) is an identity projection, so this loads the whole Accounts table.
            /// </summary>
            public static List<Account> SelectAll()
            {
                var dbContext = GetDbContext();
                return dbContext.Accounts.Select(a => a).ToList();
            }

            /// <summary>
            /// The same instance passed in is returned after SubmitChanges, which fills in
            /// database-generated columns on it where the mapping marks them so.
            /// </summary>
            public static Account Insert(Account acc)
            {
                var dbContext = GetDbContext();
                dbContext.Accounts.InsertOnSubmit(acc);
                dbContext.SubmitChanges();
                return acc;
            }

            /// <summary>
            /// A row with acc.ID must already exist; the lookup never creates one. The returned
            /// object is the re-read entity, not acc, and unlike the other Update methods no
            /// boolean is passed to CopyPropertiesFrom.
            /// </summary>
            public static Account Update(Account acc)
            {
                var dbContext = GetDbContext();
                var existing = dbContext.Accounts.Where(a => a.ID == acc.ID).FirstOrDefault();
                existing.CopyPropertiesFrom(acc, "ID", "Vendor");
                dbContext.SubmitChanges();
                return existing;
            }

            /// <summary>
            /// The enum is cast to its integer value for the stored procedure, and the procedure's
            /// integer return value is passed back unchanged.
            /// </summary>
            public static int UpdateAccountStatus(string memberId, AccountStatus status, string logData)
            {
                var dbContext = GetDbContext();
                return dbContext.SP_UpdateAccountStatus(memberId, (int)status, logData);
            }

        }

        public static class Bookings
        {
            public static Booking SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.Bookings.Where(b => b.ID == id).FirstOrDefault();
            }

            public static Booking Insert(Booking item)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.Bookings.InsertOnSubmit(item);
                dbContext.SubmitChanges();
                return item;
            }

            /// <summary>
            /// The caller's object belongs to no live context, so the stored row is fetched here
            /// and updated in place, letting the change tracker produce the UPDATE; the row must
            /// exist.
            /// </summary>
            public static Booking Update(Booking item)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                Booking booking = dbContext.Bookings.Where(b => b.ID == item.ID).FirstOrDefault();
                booking.CopyPropertiesFrom(item, false, "ID", "Account");
                dbContext.SubmitChanges();
                return booking;
            }
        }

        public static class BillableItems
        {
            public static BillableItem SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.BillableItems.Where(b => b.ID == id).FirstOrDefault();
            }

            /// <summary>
            /// Same insert-then-submit pattern as Accounts.Insert; the argument is returned with
            /// any generated values filled in.
            /// </summary>
            public static BillableItem Insert(BillableItem item)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.BillableItems.InsertOnSubmit(item);
                dbContext.SubmitChanges();
                return item;
            }

            /// <summary>
            /// Follows the same re-read, copy and submit sequence as Bookings.Update.
            /// </summary>
            public static BillableItem Update(BillableItem item)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                BillableItem bi = dbContext.BillableItems.Where(b => b.ID == item.ID).FirstOrDefault();
                bi.CopyPropertiesFrom(item, false, "ID", "Booking");
                dbContext.SubmitChanges();
                return bi;
            }
        }

        public static class BillableServices
        {
            public static BillableService SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.BillableServices.Where(b => b.ID == id).FirstOrDefault();
            }

            public static BillableService Insert(BillableService svc)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.BillableServices.InsertOnSubmit(svc);
                dbContext.SubmitChanges();
                return svc;
            }

            /// <summary>
            /// All items are queued and sent in one SubmitChanges, which LINQ to SQL wraps in a
            /// single transaction, so a failure on any row inserts none of them; an empty list
            /// submits nothing.
            /// </summary>
            public static List<BillableService> InsertAll(List<BillableService> svc)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.BillableServices.InsertAllOnSubmit(svc);
                dbContext.SubmitChanges();
                return svc;
            }

            /// <summary>
            /// Passes three names to CopyPropertiesFrom, among them the BillableItemID column as
            /// well as association names.
            /// </summary>
            public static BillableService Update(BillableService svc)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                BillableService billSvc = dbContext.BillableServices.Where(b => b.ID == svc.ID).FirstOrDefault();
                billSvc.CopyPropertiesFrom(svc, false, "ID", "Account", "BillableItemID");
                dbContext.SubmitChanges();
                return billSvc;
            }

            /// <summary>
            /// Only svc.ID is used: the row is re-fetched because DeleteOnSubmit needs an entity
            /// attached to this context, and svc was loaded elsewhere.
            /// </summary>
            public static void Delete(BillableService svc)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                BillableService billSvc = dbContext.BillableServices.Where(b => b.ID == svc.ID).FirstOrDefault();
                dbContext.BillableServices.DeleteOnSubmit(billSvc);
                dbContext.SubmitChanges();
            }
        }

        public static class Commissions
        {
            public static Commission SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.Commissions.Where(c => c.ID == id).FirstOrDefault();
            }

            public static Commission Insert(Commission comm)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.Commissions.InsertOnSubmit(comm);
                dbContext.SubmitChanges();
                return comm;
            }

            /// <summary>
            /// Passes the ID and three association names, BillableItem, BillerAccount and
            /// PayerAccount, along with false to CopyPropertiesFrom.
            /// </summary>
            public static Commission Update(Commission comm)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                Commission commission = dbContext.Commissions.Where(c => c.ID == comm.ID).FirstOrDefault();
                commission.CopyPropertiesFrom(comm, false, "ID", "BillableItem", "BillerAccount", "PayerAccount");
                dbContext.SubmitChanges();
                return commission;
            }
        }

        public static class InvoiceBillableItems
        {
            public static InvoiceBillableItem SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.InvoiceBillableItems.Where(i => i.ID == id).FirstOrDefault();
            }

            public static InvoiceBillableItem Insert(InvoiceBillableItem item)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.InvoiceBillableItems.InsertOnSubmit(item);
                dbContext.SubmitChanges();
                return item;
            }

            /// <summary>
            /// Same re-read pattern; the names passed are the ID and both associations,
            /// BillableItem and Invoice.
            /// </summary>
            public static InvoiceBillableItem Update(InvoiceBillableItem item)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                InvoiceBillableItem invItem = dbContext.InvoiceBillableItems.Where(i => i.ID == item.ID).FirstOrDefault();
                invItem.CopyPropertiesFrom(item, false, "ID", "BillableItem", "Invoice");
                dbContext.SubmitChanges();
                return invItem;
            }
        }

        public static class InvoicePayments
        {
            public static InvoicePayment SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.InvoicePayments.Where(p => p.ID == id).FirstOrDefault();
            }

            public static InvoicePayment Insert(InvoicePayment pay)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.InvoicePayments.InsertOnSubmit(pay);
                dbContext.SubmitChanges();
                return pay;
            }

            public static InvoicePayment Update(InvoicePayment pay)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                InvoicePayment item = dbContext.InvoicePayments.Where(p => p.ID == pay.ID).FirstOrDefault();
                item.CopyPropertiesFrom(pay, false, "ID", "Invoice", "Payment");
                dbContext.SubmitChanges();
                return item;
            }

            /// <summary>
            /// The query is deferred until DeleteAllOnSubmit enumerates it; LINQ to SQL then issues
            /// one DELETE per matching row on SubmitChanges, and a payment with no links deletes
            /// nothing.
            /// </summary>
            public static void DeleteAllInvoicePayments(long paymentID)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                var payments = dbContext.InvoicePayments.Where(p => p.PaymentID == paymentID);
                dbContext.InvoicePayments.DeleteAllOnSubmit(payments);
                dbContext.SubmitChanges();
            }
        }

        public static class Invoices
        {
            /// <summary>
            /// Like the other compiled-query helpers, this loads the full result with ToList before
            /// returning.
            /// </summary>
            public static List<Invoice> GetInvoicesToPrint()
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return CompiledQueries.GetInvoicesToPrint.Invoke(dbContext).ToList();
            }

            public static List<Invoice> GetInvoicesToEmail()
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return CompiledQueries.GetInvoicesToEmail.Invoke(dbContext).ToList();
            }

            public static List<Invoice> GetInvoicesWithoutPDFs()
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return CompiledQueries.GetInvoicesWithoutPDFs.Invoke(dbContext).ToList();
            }

            public static Invoice SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.Invoices.Where(i => i.ID == id).FirstOrDefault();
            }

            public static Invoice Insert(Invoice inv)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.Invoices.InsertOnSubmit(inv);
                dbContext.SubmitChanges();
                return inv;
            }

            /// <summary>
            /// Three association names, Vendor, Agency and Account, are passed with the ID to
            /// CopyPropertiesFrom.
            /// </summary>
            public static Invoice Update(Invoice inv)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                Invoice invoice = dbContext.Invoices.Where(i => i.ID == inv.ID).FirstOrDefault();
                invoice.CopyPropertiesFrom(inv, false, "ID", "Vendor", "Agency", "Account");
                dbContext.SubmitChanges();
                return invoice;
            }
        }

        public static class Payments
        {
            public static Payment SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.Payments.Where(p => p.ID == id).FirstOrDefault();
            }

            public static Payment Insert(Payment pay)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.Payments.InsertOnSubmit(pay);
                dbContext.SubmitChanges();
                return pay;
            }

            /// <summary>
            /// Passes the longest name list here, including the InvoicePayments collection and
            /// Refund.
            /// </summary>
            public static Payment Update(Payment pay)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                Payment payment = dbContext.Payments.Where(p => p.ID == pay.ID).FirstOrDefault();
                payment.CopyPropertiesFrom(pay, false, "ID", "Account", "Vendor", "Invoice", "InvoicePayments", "Refund");
                dbContext.SubmitChanges();
                return payment;
            }
        }

        public static class Vendors
        {
            public static Vendor SelectSingle(long id)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.Vendors.Where(v => v.ID == id).FirstOrDefault();
            }

            /// <summary>
            /// Source of VendorCache; also callable directly to get a fresh copy that bypasses the
            /// cache.
            /// </summary>
            public static List<Vendor> SelectAll()
            {
                AccountsDBDataContext dbContext = GetDbContext();
                return dbContext.Vendors.Select(v => v).ToList();
            }

            public static Vendor Insert(Vendor v)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                dbContext.Vendors.InsertOnSubmit(v);
                dbContext.SubmitChanges();
                return v;
            }

            /// <summary>
            /// Changes made here reach the database but not VendorCache, so GetVendor keeps
            /// returning the values loaded earlier.
            /// </summary>
            public static Vendor Update(Vendor ven)
            {
                AccountsDBDataContext dbContext = GetDbContext();
                Vendor vendor = dbContext.Vendors.Where(v => v.ID == ven.ID).FirstOrDefault();
                vendor.CopyPropertiesFrom(ven, false, "ID", "Agency");
                dbContext.SubmitChanges();
                return vendor;
            }
        }
    }
}
