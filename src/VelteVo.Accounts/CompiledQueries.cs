/*
 * Holds precompiled LINQ to SQL queries over the accounts data context, each as a static delegate
 * that takes the context plus any filter values and returns a deferred query. The invoice queries
 * sort invoices into print and email work lists by whether the account has an email address, or
 * pick out invoices whose PDF has not been generated. Two billable item queries choose what a
 * billing run must invoice between fromDate and toDate, split by the account's payment preference.
 * The rest list invoices, optionally for one vendor and an inclusive issue date range.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Data.SqlClient;
using System.Linq.Expressions;
using Componax.ExtensionMethods;

namespace VelteVo.Accounts
{
    #region CompiledQueries

    /// <summary>
    /// Compiled linq to sql queries for the database.
    /// </summary>
    internal static class CompiledQueries
    {
        /// <summary>
        /// An invoice goes to printing only when both account email fields are null. An empty
        /// string still counts as an address, so such invoices go to the email list instead.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, IQueryable<Invoice>> GetInvoicesToPrint = CompiledQuery.Compile<AccountsDBDataContext, IQueryable<Invoice>>((AccountsDBDataContext db) =>
            db.Invoices.Where(i => i.Account.PrimaryEmail == null && i.Account.SecondaryEmail == null && i.PrintedInvoiceStatsuID == (int)NotificationStatus.Unsent));

        /// <summary>
        /// This is the complement of GetInvoicesToPrint on the address test. Each list checks its
        /// own status column, so an invoice's print and email states are tracked separately.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, IQueryable<Invoice>> GetInvoicesToEmail = CompiledQuery.Compile<AccountsDBDataContext, IQueryable<Invoice>>((AccountsDBDataContext db) =>
            db.Invoices.Where(i => (i.Account.PrimaryEmail != null || i.Account.SecondaryEmail != null) && i.EmailInvoiceStatusID == (int)NotificationStatus.Unsent));

        /// <summary>
        /// CompiledQuery.Compile translates each expression once. Later calls reuse the cached
        /// translation with a new context and parameters.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, IQueryable<Invoice>> GetInvoicesWithoutPDFs = CompiledQuery.Compile<AccountsDBDataContext, IQueryable<Invoice>>((AccountsDBDataContext db) =>
            db.Invoices.Where(i => i.IsPDFGenerated == false));

        /// <summary>
        /// Worked case with fromDate day 1 and toDate day 31. A recurring item with BilledToDate
        /// null or day 0 is picked; one already billed to day 31 is not. A OnceOnly item ignores
        /// its end date but is picked only while BilledToDate is null. Ordering by ID gives runs a
        /// repeatable sequence.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, DateTime, DateTime, IOrderedQueryable<BillableItem>> GetBillableItemsForArrearsInvoicing = CompiledQuery.Compile<AccountsDBDataContext, DateTime, DateTime, IOrderedQueryable<BillableItem>>((AccountsDBDataContext db, DateTime fromDate, DateTime toDate) =>
            db.BillableItems.Where(d => d.Booking.Account.PaymentPreference == "Arrear"    // Get only arrears
                && d.BillingStartDate <= toDate                                            // Get only items that are ready for billing
                && (d.BillingFrequencyID == (int)BillingFrequency.OnceOnly || d.BillingEndDate == null || d.BillingEndDate >= fromDate) // Exclude end dated billable items that are out of the billing period, unless they are 0 frequency
                && (d.BilledToDate == null || (d.BilledToDate < fromDate && d.BillingFrequencyID != (int)BillingFrequency.OnceOnly))).OrderBy(d => d.ID));  // Get items that are not completely billed.

        /// <summary>
        /// The explicit null test keeps accounts with no payment preference. A SQL inequality alone
        /// evaluates to unknown for NULL and would drop them. Together with the arrears query,
        /// every account falls into exactly one of the two runs.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, DateTime, DateTime, IOrderedQueryable<BillableItem>> GetBillableItemsForAdvanceInvoicing = CompiledQuery.Compile<AccountsDBDataContext, DateTime, DateTime, IOrderedQueryable<BillableItem>>((AccountsDBDataContext db, DateTime fromDate, DateTime toDate) =>
            db.BillableItems.Where(d => (d.Booking.Account.PaymentPreference == null || d.Booking.Account.PaymentPreference != "Arrear")    // Get only in Advance
                && d.BillingStartDate <= toDate                                                                                                // Get only items that are ready for billing
                && (d.BillingFrequencyID == (int)BillingFrequency.OnceOnly || d.BillingEndDate == null || d.BillingEndDate >= fromDate)                                 // Exclude end dated billable items that are out of the billing period, unless they are 0 frequency
                && (d.BilledToDate == null || (d.BilledToDate < fromDate && d.BillingFrequencyID != (int)BillingFrequency.OnceOnly))).OrderBy(d => d.ID));                     // Get items that are not completely billed.

        /// <summary>
        /// A null vendorID turns off the vendor filter and returns every vendor's invoices, newest
        /// first.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, long?, IOrderedQueryable<Invoice>> GetAllInvoicesDescending = CompiledQuery.Compile<AccountsDBDataContext, long?, IOrderedQueryable<Invoice>>((AccountsDBDataContext db, long? vendorID) =>
            from d in db.Invoices
            where vendorID == null || d.VendorID == vendorID
            orderby d.IssueDate descending
            select d);

        /// <summary>
        /// This is the same filter as the descending form, with the oldest invoices first.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, long?, IOrderedQueryable<Invoice>> GetAllInvoicesAscending = CompiledQuery.Compile<AccountsDBDataContext, long?, IOrderedQueryable<Invoice>>((AccountsDBDataContext db, long? vendorID) =>
            from d in db.Invoices
            where vendorID == null || d.VendorID == vendorID
            orderby d.IssueDate ascending
            select d);

        /// <summary>
        /// Both ends of the range are inclusive. If IssueDate carries a time of day, an endDate at
        /// midnight leaves out the rest of that day.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, long?, DateTime, DateTime, IOrderedQueryable<Invoice>> GetAllInvoicesRangeDescending = CompiledQuery.Compile<AccountsDBDataContext, long?, DateTime, DateTime, IOrderedQueryable<Invoice>>((AccountsDBDataContext db, long? vendorID, DateTime startDate, DateTime endDate) =>
            from d in db.Invoices
            where (vendorID == null || d.VendorID == vendorID) && d.IssueDate >= startDate && d.IssueDate <= endDate
            orderby d.IssueDate descending
            select d);

        /// <summary>
        /// This matches the descending range query apart from the sort direction.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, long?, DateTime, DateTime, IOrderedQueryable<Invoice>> GetAllInvoicesRangeAscending = CompiledQuery.Compile<AccountsDBDataContext, long?, DateTime, DateTime, IOrderedQueryable<Invoice>>((AccountsDBDataContext db, long? vendorID, DateTime startDate, DateTime endDate) =>
            from d in db.Invoices
            where (vendorID == null || d.VendorID == vendorID) && d.IssueDate >= startDate && d.IssueDate <= endDate
            orderby d.IssueDate ascending
            select d);

        /// <summary>
        /// No orderby is applied, so callers must not rely on the row order.
        /// </summary>
        public static readonly Func<AccountsDBDataContext, long?, DateTime, DateTime, IQueryable<Invoice>> GetAllInvoices = CompiledQuery.Compile<AccountsDBDataContext, long?, DateTime, DateTime, IQueryable<Invoice>>((AccountsDBDataContext db, long? vendorID, DateTime startDate, DateTime endDate) =>
            from d in db.Invoices
            where (vendorID == null || d.VendorID == vendorID) && d.IssueDate >= startDate && d.IssueDate <= endDate
            select d);
    }
    #endregion

}
