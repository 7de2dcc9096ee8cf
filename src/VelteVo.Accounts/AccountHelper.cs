#region Usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq.SqlClient;
using Componax.ExtensionMethods;

#endregion

namespace VelteVo.Accounts
{
	/// <summary>
	/// Provides helper methods for creating and registering accounts
	/// </summary>
	public static class AccountHelper
	{
		/// <summary>
		/// A null or empty value makes GetDbContext use the data context's parameterless
		/// constructor.
		/// </summary>
		private static string connectionString;

		/// <summary>
		/// Get the database connection using the connection string in the configuration
		/// </summary>
		/// <returns>The database context for connecting to the accounts database</returns>
		private static AccountsDBDataContext GetDbContext()
		{
			// Check if we've been initialized with a connection string
			if (String.IsNullOrEmpty(connectionString))
				return new AccountsDBDataContext();

			// Every call returns a new context. Each helper method therefore works with its own
			// context.
			return new AccountsDBDataContext(connectionString);
		}

		/// <summary>
		/// Sets the connection string that will be used by DB connections
		/// </summary>
		public static string ConnectionString { set { connectionString = value; } }

		/// <summary>
		/// Find a list of accounts who match a keyword query string
		/// </summary>
		/// <param name="skip">The number of accounts to skip in the DB query</param>
		/// <param name="take">The number of accounts to return</param>
		/// <param name="vendorID">Optionaly filter by vendorID</param>
		/// <param name="keywords">An array of keywords to search for</param>
		/// <returns>A filtered list of accounts, filtered by the keywords using the skip and take parameters and by vendorID</returns>
		public static ListResponse<Account> FindAccounts(int skip, int take, long? vendorID, params string[] keywords)
		{
			// Passing null for outstandingBalanceOnly applies no balance filter.
			return FindAccounts(skip, take, vendorID, null, keywords);
		}

		/// <summary>
		/// Find a list of accounts who match a keyword query string
		/// </summary>
		/// <param name="skip">The number of accounts to skip in the DB query</param>
		/// <param name="take">The number of accounts to return</param>
		/// <param name="vendorID">Optionaly filter by vendorID</param>
		/// <param name="outstandingBalanceOnly">Gets results with outstanding balance only</param>
		/// <param name="keywords">An array of keywords to search for</param>
		/// <returns>
		/// A filtered list of accounts, filtered by the keywords using the skip and take parameters and by vendorID
		/// </returns>
		public static ListResponse<Account> FindAccounts(int skip, int take, long? vendorID, bool? outstandingBalanceOnly, params string[] keywords)
		{
			// Keywords narrow the results together: each keyword must match at least one column.
			// Phone columns and the keyword both have spaces removed, so "0400 123" matches a
			// stored "0400123". The keyword goes into the LIKE pattern unchanged, so any % or _ it
			// contains acts as a wildcard.
			var response = new ListResponse<Account>();

			// Execute the query
			var db = GetDbContext();

			// Start the query on the accounts table
			var query = from a in db.Accounts select a;

			// If passed check vendor exists and then add it to the where clause
			if (vendorID != null)
			{
				query = from p in query where p.VendorID == vendorID select p;
			}

			// If we have specified keywords then use them to filter the query
			if (keywords != null && keywords.Length > 0)
			{
				// Filter alll the by keywords
				foreach (var keyword in keywords)
				{
					// Our Sql "LIKE" search string
					var likestr = string.Format("%{0}%", keyword);

					// Build the filter by
					query = from p in query
							where
							  SqlMethods.Like(p.CompanyName, likestr)
							  || SqlMethods.Like(p.MemberID, likestr)
							  || SqlMethods.Like(p.FirstName, likestr)
							  || SqlMethods.Like(p.LastName, likestr)
							  || SqlMethods.Like(p.TP_Anniversary, likestr)
							  || SqlMethods.Like(p.CustomerRef, likestr)
							  || SqlMethods.Like(p.PrimaryEmail, likestr)
							  || SqlMethods.Like(p.TP_SellerUUID, likestr)
							  || SqlMethods.Like(p.TP_BusinessPartnerNo, likestr)
							  || SqlMethods.Like(p.TP_SENSIS, likestr)
							  || SqlMethods.Like(p.ContactPhone.Replace(" ", ""), likestr.Replace(" ", ""))
							  || SqlMethods.Like(p.ContactMobile.Replace(" ", ""), likestr.Replace(" ", ""))
							  || SqlMethods.Like(p.Display_ContactPhone.Replace(" ", ""), likestr.Replace(" ", ""))
							  || SqlMethods.Like(p.Display_ContactMobile.Replace(" ", ""), likestr.Replace(" ", ""))
							select p;
				}
			}

			// If search for outstanding balance only
			if (outstandingBalanceOnly != null && outstandingBalanceOnly == true)
			{
				// True selects accounts in arrears: invoiced strictly greater than paid.
				query = from x in query where x.TotalInvoiced > x.TotalPaid select x;
			}
			else if (outstandingBalanceOnly != null && outstandingBalanceOnly == false)
			{
				// False selects accounts in credit (invoiced below paid), not accounts with no
				// balance. Accounts where the two are equal only appear when
				// outstandingBalanceOnly is null.
				query = from x in query where x.TotalInvoiced < x.TotalPaid select x;
			}

			// Stupid entity framework bug, if we apply sorting and take and skip in the linq query it has strange behaviour
			// The statement before enumerating the query into a list will force evaluation of the query

			// Execute the query into a list
			var accounts = query.ToList();

			// Force evaluation
			accounts = accounts.OrderBy(x => x.DisplayName).ToList();

			// Return the filtered list
			response.TotalRecords = accounts.Count();
			// Sorting, counting and paging all run in memory over the full filtered list.
			// TotalRecords is the count before paging, and a skip past the end or a take of 0
			// gives an empty Items list.
			response.Items = accounts.Skip(skip).Take(take).ToList();

			return response;
		}


		/// <summary>
		/// Gets payments that ware made for invoice debits
		/// </summary>
		/// <param name="skip">The number of payments to skip in the DB query</param>
		/// <param name="take">The number of payments to return</param>
		/// <param name="vendorID">Optionaly filter by vendorID</param>
		/// <param name="startDate">The start date to filter payments for</param>
		/// <param name="endDate">The end date to filter payments for</param>
		/// <param name="keywords">An array of keywords to search for</param>
		/// <returns>A filtered list of payments, filtered by the keywords using skip and take and vendorID</returns>
		public static ListResponse<Payment> GetInvoicePayments(int skip, int take, long? vendorID, DateTime startDate, DateTime endDate, string[] keywords)
		{
			var response = new ListResponse<Payment>();

			// Execute the query
			var db = GetDbContext();

			// Start the query on the payments table
			var query = from d in db.Payments select d;

			// Both bounds are inclusive and compare the full DateTime, so an endDate at midnight
			// excludes payments made later that day.
			query = from p in query
					where p.PaymentDate >= startDate && p.PaymentDate <= endDate
					select p;

			// Keyword matching for payments uses the columns of the payment's account.
			if (vendorID != null) query = from p in query where p.VendorID == vendorID select p;

			// If we have specified keywords then use them to filter the query
			if (keywords != null && keywords.Length > 0)
			{
				// Filter alll the by keywords
				foreach (var keyword in keywords)
				{
					// Our Sql "LIKE" search string
					var likestr = string.Format("%{0}%", keyword);

					// Build the filter by
					query = from p in query
							where
							  SqlMethods.Like(p.Account.CompanyName, likestr)
							  || SqlMethods.Like(p.Account.MemberID, likestr)
							  || SqlMethods.Like(p.Account.FirstName, likestr)
							  || SqlMethods.Like(p.Account.LastName, likestr)
							  || SqlMethods.Like(p.Account.TP_Anniversary, likestr)
							  || SqlMethods.Like(p.Account.CustomerRef, likestr)
							  || SqlMethods.Like(p.Account.PrimaryEmail, likestr)
							  || SqlMethods.Like(p.Account.TP_SellerUUID, likestr)
							  || SqlMethods.Like(p.Account.TP_BusinessPartnerNo, likestr)
							  || SqlMethods.Like(p.Account.TP_SENSIS, likestr)
							select p;
				}
			}

			// Stupid entity framework bug, if we apply sorting and take and skip in the linq query it has strange behaviour
			// The statement before enumerating the query into a list will force evaluation of the query

			// Execute the query into a list
			var payments = query.ToList();

			// Force evaluation
			payments = payments.OrderByDescending(d => d.PaymentDate).ToList();

			// Return the filtered list
			response.TotalRecords = payments.Count();
			// The whole filtered set is loaded, then sorted newest first and paged in memory.
			// TotalRecords is the count before paging.
			response.Items = payments.Skip(skip).Take(take).ToList();

			return response;
		}

		/// <summary>
		/// Gets pending payments
		/// </summary>
		/// <param name="skip">The number of payments to skip in the DB query</param>
		/// <param name="take">The number of payments to return</param>
		/// <param name="vendorID">Optionaly filter by vendorID</param>
		/// <returns>
		/// A list of pending payments, filtered using skip and take and vendorID
		/// </returns>
		public static ListResponse<Payment> GetPendingPayments(int skip, int take, long? vendorID)
		{
			var response = new ListResponse<Payment>();

			// Execute the query
			var db = GetDbContext();

			// Start the query on the payments table
			var query = from d in db.Payments where d.IsRefund == false && (vendorID == null || d.VendorID == vendorID) && (d.PaymentStatusID == (int)PaymentStatus.Incomplete || d.PaymentStatusID == (int)PaymentStatus.Pending) orderby d.PaymentDate descending select d;

			// Return the filtered list
			response.TotalRecords = query.Count();
			// Unlike the other list methods, counting and paging here run in the database. The
			// query is therefore sent twice, once for Count and once for the page.
			response.Items = query.Skip(skip).Take(take).ToList();

			return response;
		}

		/// <summary>
		/// Gets payments for a given credit card number
		/// </summary>
		/// <param name="ccNumber">The credit card number</param>
		/// <param name="skip">Optionally skip a number of cc payments</param>
		/// <param name="take">Optionaly return only a certain number of cc payments</param>
		/// <returns>A list of payments for the given credit card that ware made for both invoices and accounts</returns>
		public static ListResponse<Payment> GetPaymentsForCC(string ccNumber, int skip = 0, int take = 0)
		{
			var response = new ListResponse<Payment>();

			// Execute the query
			var db = GetDbContext();

			// Get all the availiable payments
			response.Items = db.ExecuteQuery<Payment>("SELECT * FROM Payments WHERE CONTAINS(PaymentDetailsXML,{0})", string.Format("<CardNumber>{0}</CardNumber>", ccNumber)).ToList();
			// CONTAINS is the SQL Server full-text predicate. The search term is the card number
			// wrapped in CardNumber tags, passed as a query parameter. TotalRecords is counted
			// before paging.
			response.TotalRecords = response.Items.Count;

			// Filter by skip and take if required
			if (take > 0)
			{
				// With the default take of 0, every match is returned and skip is ignored.
				response.Items = response.Items.Skip(skip).Take(take).ToList();
			}

			return response;
		}


		/// <summary>
		/// Get a list of invoices and credit notes
		/// </summary>
		/// <param name="skip">The number of invoices to skip in the DB query</param>
		/// <param name="take">The number of invoices to return</param>
		/// <param name="vendorID">Optionaly filter by vendorID</param>
		/// <param name="startDate">The start date to filter by</param>
		/// <param name="endDate">The end date to filter by</param>
		/// <param name="keywords">An array of keywords to search for</param>
		/// <returns>An array of invoices filtered by keywords</returns>
		public static ListResponse<Invoice> GetInvoices(int skip, int take, long? vendorID, DateTime startDate, DateTime endDate, string[] keywords)
		{
			// Defaults to newest first and no status filter.
			return GetInvoices(skip, take, vendorID, startDate, endDate, true, null, keywords);
		}

		/// <summary>
		/// Get a list of invoices and credit notes
		/// </summary>
		/// <param name="skip">The number of invoices to skip in the DB query</param>
		/// <param name="take">The number of invoices to return</param>
		/// <param name="vendorID">Optionaly filter by vendorID</param>
		/// <param name="startDate">The start date to filter by</param>
		/// <param name="endDate">The end date to filter by</param>
		/// <param name="descending">Whether to sort by descending, defaults to true</param>
		/// <param name="status">Optionally return invoices with the given status</param>
		/// <param name="keywords">An array of keywords to search for</param>
		/// <returns>
		/// An array of invoices filtered by keywords
		/// </returns>
		public static ListResponse<Invoice> GetInvoices(int skip, int take, long? vendorID, DateTime startDate, DateTime endDate, bool descending, InvoiceStatus? status, string[] keywords)
		{
			var response = new ListResponse<Invoice>();

			// Execute the query
			var db = GetDbContext();

			// Set timeout to 5 minutes
			db.CommandTimeout = 300;

			// Start the query on the invoices table
			var query = from a in db.Invoices select a;

			// A null vendorID returns invoices for all vendors.
			if (vendorID != null)
			{
				query = from q in query where q.VendorID == vendorID select q;
			}

			// Filter by dates
			query = from d in query
					where d.IssueDate >= startDate && d.IssueDate <= endDate
					select d;

			// If we have specified keywords then use them to filter the query
			if (keywords != null && keywords.Length > 0)
			{
				// Filter alll the by keywords
				foreach (var keyword in keywords)
				{
					// Our Sql "LIKE" search string
					var likestr = string.Format("%{0}%", keyword);

					// A numeric keyword restricts the results to that invoice number
					long possibleInvoiceNumber = 0;
					// A keyword that parses as a whole number acts as an invoice ID as well as
					// text. For "1234" the query is first cut to the invoice with ID 1234, which
					// then passes the OR filter below through its ID test. When parsing fails,
					// TryParse leaves possibleInvoiceNumber at 0, so the ID test below compares
					// against 0.
					if (long.TryParse(keyword, out possibleInvoiceNumber))
					{
						// Each numeric keyword adds its own ID condition, so two different numeric
						// keywords leave no results.
						query = from p in query where p.ID == possibleInvoiceNumber select p;
					}

					// Build the filter by
					query = from p in query
						where
							(SqlMethods.Like(p.Account.CompanyName, likestr) || p.ID == possibleInvoiceNumber) ||
							SqlMethods.Like(p.InvoicePDFPath, likestr) ||
							SqlMethods.Like(p.Account.MemberID, likestr) ||
							SqlMethods.Like(p.Account.TP_Anniversary, likestr) ||
							SqlMethods.Like(p.Account.CustomerRef, likestr) ||
							SqlMethods.Like(p.Account.PrimaryEmail, likestr) ||
							SqlMethods.Like(p.Account.TP_SellerUUID, likestr) ||
							SqlMethods.Like(p.Account.TP_BusinessPartnerNo, likestr) ||
							SqlMethods.Like(p.Account.TP_SENSIS, likestr)
						select p;
				}
			}

			// Filter by status
			if (status != null)
			{
				// Both sides are compared as int?, matching the enum value against the stored
				// InvoiceStatusID.
				query = from p in query where (int?)p.InvoiceStatusID == (int?)status select p;
			}

			// Sort by issue date by default
			if (descending == true)
			{
				// Ordering runs in the database, but paging below runs in memory over the full
				// result.
				query = from q in query orderby q.IssueDate descending select q;
			}
			else
			{
				query = from q in query orderby q.IssueDate select q;
			}

			// Execute the query into a list
			var invoices = query.ToList();

			// Return the filtered list
			response.TotalRecords = invoices.Count();
			// TotalRecords is the count before paging.
			response.Items = invoices.Skip(skip).Take(take).ToList();

			return response;
		}


		/// <summary>
		/// Gets account by id
		/// </summary>
		/// <param name="id">The account id</param>
		/// <returns>the account</returns>
		public static Account GetAccount(long id)
		{
			// Fetch the account from the cache
			return DataHelper.Accounts.SelectSingle(id);
		}

		/// <summary>
		/// Gets account by id
		/// </summary>
		/// <param name="memberID">The accounts member ID</param>
		/// <returns>the account or null if the member ID does not exist</returns>
		public static Account GetAccount(string memberID)
		{
			// Fetch the account from the cache
			return DataHelper.Accounts.SelectSingle(memberID);
		}

		/// <summary>
		/// Gets a single vendor who's ID matches that given
		/// </summary>
		/// <param name="id">The ID of the vendor to find, may be null</param>
		/// <returns>The vendor with the given ID, or null</returns>
		public static Vendor GetVendor(long? id)
		{
			// Check for null id
			if (id == null)
				return null;

			// A null id returns null before DataHelper is called.
			return DataHelper.GetVendor(id.Value);
		}

		/// <summary>
		/// Gets a single vendor who's ID matches that given
		/// </summary>
		/// <param name="name">The name of the vendor to find</param>
		/// <returns>The vendor with the given ID, or null</returns>
		public static Vendor GetVendor(string name)
		{
			return DataHelper.GetVendor(name);
		}

		/// <summary>
		/// Gets a list of all the availiable vendors
		/// </summary>
		/// <returns>A list containing all the vendors</returns>
		public static List<Vendor> AllVendors()
		{

			// Returns the list from DataHelper.VendorCache as is, without copying.
			return DataHelper.VendorCache;
		}

		/// <summary>
		/// Finds an invoice
		/// </summary>
		/// <param name="id">the invoice ID</param>
		/// <returns>The invoice</returns>
		public static Invoice GetInvoice(long id)
		{
			// Fetch cached invoice
			return DataHelper.Invoices.SelectSingle(id);
		}

		/// <summary>
		/// Gets a billable item by ID
		/// </summary>
		/// <param name="id">The ID of the billable item</param>
		/// <returns>The item matching the ID</returns>
		public static BillableItem GetBillableItem(long id)
		{
			return DataHelper.BillableItems.SelectSingle(id);
		}


		/// <summary>
		/// Reconciles all accounts by recalculating/adjusting accounts/invoices/payments/credits
		/// </summary>
		public static void ReconcileAllAccounts()
		{
			// Every account is included, whatever its state, because no filter is applied.
			var db = GetDbContext();

			// Get all the active account ID's from the database into a list
			foreach (var accountID in db.Accounts.Select(a => a.ID))
			{
				// Each account is reconciled with its own data context while this query is still
				// being enumerated. An exception stops reconciliation of the remaining accounts.
				ReconcileAccount(accountID);
			}
		}


		/// <summary>
		/// Reconciles an accounts invoices and payments
		/// </summary>
		/// <param name="id">The account ID to reconcile</param>
		public static void ReconcileAccount(long id)
		{
			log.Debug("==================================================");
			log.Debug("Reconciling account number: " + id);

			var db = GetDbContext();

			// Get the account
			var account = GetAccount(id);

			// Get all the payments for the account, as well as the invoices that haven't been paid in full
			var payments = db.Payments.Where(p => p.AccountID == id && p.IsRefund == false && (p.PaymentStatusID == (int)PaymentStatus.Complete || p.PaymentStatusID == (int)PaymentStatus.Pending || p.PaymentStatusID == (int)PaymentStatus.Refunded)).ToList();
			// Only refunds with no RefundedPaymentID are loaded here. Refunds linked to a payment
			// do not reduce the total below.
			var orphanrefunds = db.Payments.Where(r => r.AccountID == id && r.IsRefund == true && r.RefundedPaymentID == null).ToList(); // refunds that don't have a payment, store it as a credit for the account
			// Any invoice with a negative total counts here, whether or not it is flagged
			// IsCreditNote. Amounts are negative, so they are negated into a positive total:
			// credit notes of -50 and -20 give totalCredits 70.
			var invoices = db.Invoices.Where(i => i.AccountID == id && i.TotalAmount < 0).Select(i => i.TotalAmount).ToList(); // We need all the invoices that are credit notes for the account as well to consider when assigning payments
			var totalCredits = invoices.Count == 0 ? 0 : -invoices.Sum();

			log.Debug("Processing " + payments.Count + " payments, " + totalCredits + " credits, and " + orphanrefunds.Count + " orphan refunds..");

			// Mark all the payments as account payments to begin with
			log.Debug("Marking all remaining payments as 'Account' payments..");
			// Every payment is first reset to a plain account payment and unlinked from invoices.
			// Reconciling then rebuilds invoice status from account totals rather than from
			// individual payment links.
			foreach (var payment in payments)
			{
				log.Debug("Marking payment " + payment.ID + " as an account payment");
				payment.IsInvoicePayment = false;
				payment.PaidInvoiceID = null;
				payment.PaymentDescription = "Account payment for " + account.CustomerRef;
				payment.Save();

				// Remove any links between the payment and invoices
				if (payment.InvoicePayments.Count > 0)
				{
					DataHelper.InvoicePayments.DeleteAllInvoicePayments(payment.ID);
				}
			}

			// All payments belong to the account, and only credit notes are unpaid statements
			log.Debug("-----------------------------------------------------");
			log.Debug("Processing remaining unpaid invoices and account payments..");

			// Add up the total amount paid to the account by debit (normal) payments
			decimal totalAccountPayments = payments.Count == 0 ? 0 : payments.Sum(c => c.TotalCredit);
			// Pending and Refunded payments are included in this total along with Complete ones.
			log.Debug("Total Payments: " + totalAccountPayments);

			// Add up the total amount paid to the account by normal refunds
			decimal totalAccountRefunds = orphanrefunds.Count == 0 ? 0 : orphanrefunds.Sum(r => r.PaymentAmount);
			log.Debug("Total Refunds: " + totalAccountRefunds);

			// Add up the total amount paid to the account by credit notes
			log.Debug("Total Credits: " + totalCredits);

			// Add up the total amount paid into the account
			decimal totalAccountCredit = totalAccountPayments - totalAccountRefunds;
			log.Debug("Total Paid: " + totalAccountCredit);


			// Add up all the unpaid invoice and credit notes, and any previous credit balance
			decimal totalAccountDebit = totalAccountCredit + totalCredits;
			log.Debug("====================================");
			// This is the pool of credit spent on invoices below: payments minus orphan refunds
			// plus credit notes. Example: payments 300, orphan refunds 50 and credit notes 70 give
			// a pool of 320.
			log.Debug("Total Account Credit: " + totalAccountDebit);
			log.Debug("====================================");

			// Find the oldest unpaid invoices (for now process all invoices)
			var resetInvoices = db.Invoices.Where(i => i.AccountID == id && i.IsCreditNote == false).ToList();

			// Credit is applied greedily in the order the database returns the invoices, since no
			// ordering is requested. An invoice too large for the remaining credit is marked
			// Unpaid, but later smaller ones can still be paid. Example: with 100 credit and
			// invoices of 80, 50 and 20, the 80 is paid (20 left), the 50 is Unpaid, and the 20 is
			// paid (0 left).
			log.Debug("Processing " + resetInvoices.Count + " invoices..");

			// Process the listed invoices..
			foreach (var invoice in resetInvoices)
			{
				log.Debug("-----------------------------------------------------");
				log.Debug("Attempting to pay Invoice Number: " + invoice.InvoiceNumber + " from account creditAmount Due: " +
							invoice.TotalAmount.ToString("C"));

				// A negative-total invoice that is not flagged as a credit note is marked
				// PaidFromCredit. It leaves the pool unchanged here, because its amount is already
				// in totalCredits.
				if (invoice.TotalAmount < 0)
				{
					// mark the invoice as being a credit
					invoice.Status = InvoiceStatus.PaidFromCredit;
					invoice.Save();

					log.Debug("Marking invoice for " + invoice.TotalAmount + " as a credit note.");
				}
				else // Just a regular invoice..
					if (invoice.TotalAmount <= totalAccountDebit)
					{
						// The comparison is inclusive, so an invoice equal to the remaining credit
						// is paid and leaves 0. A zero-total invoice is always paid.
						log.Debug("The current account credit of " + totalAccountDebit.ToString("C") +
									" is enough, yay!");

						// Amount the invoice accross the account debits
						totalAccountDebit -= invoice.TotalAmount;

						// Assuming we have the funds to pay the invoice, well assign the invoice to the payment
						invoice.Status = InvoiceStatus.PaidFromCredit;
						invoice.Save();

						log.Debug("Invoice marked as paid from account credit.");
					} 
					else
					{
						// Insufficient funds to cover the invoice
						invoice.Status = InvoiceStatus.Unpaid;
						invoice.Save();

						log.Debug("The current account credit of " + totalAccountDebit.ToString("C") +
									" is insufficient to pay this invoice. Invoice marked as UNPAID.");
					}
			}

			log.Debug("-----------------------------------------------------");			
			log.Debug("Credit left over after reconciling account: " + totalAccountDebit);

			// Calculate a new invoice total and paid amount and save the account
			account = GetAccount(account.ID);
			// TotalInvoiced already includes the credit notes. TotalPaid therefore takes
			// totalAccountCredit, which excludes them, rather than the pool left after paying
			// invoices.
			account.TotalInvoiced = account.TotalOfInvoices + account.TotalOfCreditNotes;
			account.TotalPaid = totalAccountCredit;

			log.Debug("Total Invoiced: " + account.TotalInvoiced);
			log.Debug("Total Paid: " + account.TotalPaid);

			// Save the account
			account.Save();

			// TotalInvoiced above TotalPaid is arrears and below is credit. These are the same
			// comparisons the outstandingBalanceOnly filter in FindAccounts uses.
			log.Debug("Finished reconciling account " + account.ID);

			// Check that the account balences
			if (account.TotalInvoiced > account.TotalPaid)
				log.Warn("WARNING: Account is in arrears");
			if (account.TotalPaid > account.TotalInvoiced)
				log.Warn("WARNING: Account is in credit");
			if (account.TotalInvoiced == account.TotalPaid)
				log.Debug("SUCCESS: Account is in good standing");

			log.Debug("==================================================");
		}

		/// <summary>
		/// Find a payment fro the given list that matches an invoice
		/// </summary>
		/// <param name="payments">The payments to search the given invoice for</param>
		/// <param name="invoice">The invoice to seach payments for</param>
		/// <returns>The payment found, otherwise null</returns>
		private static Payment FindInvoicePayment(List<Payment> payments, Invoice invoice)
		{
			// validate
			if (payments == null)
				return null;

			// Find a payment for the invoice
			foreach (var payment in payments)
			{
				// The first payment in list order wins. The first rule matches on amount and
				// vendor only, so it can pick a payment from another account of the same vendor.
				// The match is recorded on the payment object; nothing is saved here.
				if (payment.TotalCredit == invoice.TotalAmount && payment.VendorID == invoice.VendorID)
				{
					payment.PaymentDescription = "Payment for Invoice " + invoice.InvoiceNumber;
					payment.IsInvoicePayment = true;
					payment.PaidInvoiceID = invoice.ID;
					return payment;
				}

				// This fallback requires the same account and the same amount.
				if (payment.AccountID == invoice.AccountID && payment.TotalCredit == invoice.TotalAmount)
				{
					payment.PaymentDescription = "Payment for invoice " + invoice.InvoiceNumber;
					payment.IsInvoicePayment = true;
					payment.PaidInvoiceID = invoice.ID;
					return payment;
				}
			}

			// nothing found
			return null;
		}

		/// <summary>
		/// Gets an account statement for a given account
		/// </summary>
		/// <param name="accountID">id of account to get a statement for</param>
		/// <param name="fromDate">start date</param>
		/// <param name="toDate">end date</param>
		/// <returns>A statement for the given account filtered by your dates</returns>
		public static AccountStatement GetStatement(long accountID, DateTime fromDate, DateTime toDate)
		{
			log.Debug("====================================================================");
			log.Debug("Getting account statement for: " + accountID);
			log.Debug("Start Date: " + fromDate);
			log.Debug("End Date: " + toDate);

			// retval collects the items unsorted. They are copied into statement in date order
			// after the totals are taken.
			var retval = new AccountStatement();

			var db = GetDbContext();

			// Find all the invoices for the given account and dates
			var invoices = db.Invoices.Where(i => i.AccountID == accountID && i.IssueDate >= fromDate && i.IssueDate <= toDate);
			// Count runs a separate query, and the foreach below runs the query again.
			log.Debug("Invoices: " + invoices.Count());

			// Find all the payments for the given account and dates
			var payments = db.Payments.Where(p => p.AccountID == accountID && p.PaymentDate >= fromDate && p.PaymentDate <= toDate);
			log.Debug("Payments: " + payments.Count());

			// Add each invoice and credit note to the account
			foreach (var i in invoices)
				AddInvoiceToStatement(retval, i);

			// Add each payment and refund to the account
			foreach (var p in payments)
				AddPaymentToStatement(retval, p);

			// Get the initial credit and debit values
			var statement = new AccountStatement()
								{
									AccountID = accountID,
									Balance = 0,
									DateGenerated = DateTime.Now,
									FromDate = fromDate,
									ToDate = toDate,
								};

			// Add up the credits and debits
			foreach (var item in retval)
			{
				// The balance is debits minus credits, so a positive balance is owed. Example: a
				// 200 invoice and a 150 payment give 50. A refunded payment shows as a credit and
				// its refund as a debit, so the two cancel.
				statement.TotalCredits += item.Credit;
				statement.TotalDebits += item.Debit;
			}

			// Calculate the balance
			statement.Balance = statement.TotalDebits - statement.TotalCredits;

			// sort by date
			statement.AddRange(retval.OrderBy(item => item.Date));

			log.Debug("Returning a statement with " + statement.Count + " items");
			log.Debug("====================================================================");

			// Finally return
			return statement;
		}

		/// <summary>
		/// Helper method for adding an invoice to the account statement
		/// </summary>
		/// <param name="statement">The statement to add the invoice to</param>
		/// <param name="invoice">The invoice to add</param>
		private static void AddInvoiceToStatement(AccountStatement statement, Invoice invoice)
		{
			// Add the invoice and credit note to the invoice
			if (invoice.IsCreditNote == true)
			{
				// For the credit note we need to flip the negative to a positive
				statement.Add(new StatementItem
									{
										Date = invoice.IssueDate,
										Description = "Credit Note " + invoice.InvoiceNumber,
										Credit = invoice.TotalAmount < 0 ? (invoice.TotalAmount * -1) : invoice.TotalAmount,
										Debit = 0,
										Reference = invoice.InvoiceNumber,
										Status = invoice.StatusDescription,
										Type = "Credit Note",
										ItemID = invoice.ID.ToString(),
										Highlight = true,
										Summary = ""
									});
			}
			else
			{
				// All other invoices..
				statement.Add(new StatementItem
									{
										Date = invoice.IssueDate,
										Description = "Invoice " + invoice.InvoiceNumber,
										Credit = 0,
										Debit = invoice.TotalAmount,
										Reference = invoice.InvoiceNumber,
										Status = invoice.StatusDescription,
										Type = "Invoice",
										ItemID = invoice.ID.ToString(),
										Highlight = invoice.Status == InvoiceStatus.Unpaid,
										Summary = ""
									});
			}
		}

		/// <summary>
		/// Helper method for adding a payment to the account statement
		/// </summary>
		/// <param name="statement">The statement to add the invoice to</param>
		/// <param name="payment">The payment to add</param>
		private static void AddPaymentToStatement(AccountStatement statement, Payment payment)
		{
			// Add payment and refund
			if (payment.PaymentStatus == PaymentStatus.Complete || payment.PaymentStatus == PaymentStatus.Refunded)
			{
				// Only Complete and Refunded payments reach the statement; other statuses are
				// skipped though they are counted in the log above. Refunds are debits and
				// payments are credits.
				if (payment.IsRefund == true)
				{
					// Add refund
					statement.Add(new StatementItem
									{
										Date = payment.PaymentDate,
										Description = payment.PaymentMethodDescription,
										Credit = 0,
										Debit = payment.PaymentAmount,
										Reference = payment.ID.ToString(),
										Status = payment.StatusDescription,
										Type = "Refund",
										ItemID = payment.ID.ToString(),
										Highlight = true
									});
				}
				else
				{
					// Add Payment
					statement.Add(new StatementItem
									{
										Date = payment.PaymentDate,
										Description = payment.PaymentMethodDescription,
										Credit = payment.PaymentAmount,
										Debit = 0,
										Reference = payment.ID.ToString(),
										Status = payment.StatusDescription,
										Type = "Payment",
										ItemID = payment.ID.ToString()
									});
				}
			}
		}

		/// <summary>
		/// Gets overdue invoices for a vendor
		/// </summary>
		/// <param name="vendorID">The vendor id to filter the request to</param>
		/// <returns>A list of invoices</returns>
		public static List<Invoice> GetOverdueInvoices(long? vendorID)
		{
			log.Debug("Generating a list of overdue invoices for the vendor: " + vendorID);

			// An invoice is overdue only when DueDate is strictly before local midnight today, so
			// one due today is not included. Credit notes are excluded.
			var db = GetDbContext();

			// Find all the invoices that are past overdue
			var invoices =
				db.Invoices.Where(
					i =>
					i.InvoiceStatusID == (int)InvoiceStatus.Unpaid && i.IsCreditNote == false &&
					i.DueDate < DateTime.Today && (vendorID == null || i.VendorID == vendorID))
					.OrderBy(i => i.Account.CompanyName)
					.ThenBy(i => i.DueDate).ToList();

			log.Debug("Returning a list of " + invoices.Count + " overdue invoices");

			// Return the list
			return invoices;
		}

		/// <summary>
		/// Refunds a payment for a given account
		/// </summary>
		/// <param name="accountID">The accountID</param>
		/// <param name="paymentID">The ID of the payment to refund</param>
		/// <param name="userName">Name of the user making the request</param>
		/// <param name="method">The method of refunding</param>
		/// <param name="refundMethod">Logging type for refdunding: card, transmax, cheuqe, cash</param>
		/// <returns>The new refund payment that was created to refund the payment</returns>
		public static Payment RefundPayment(long accountID, long paymentID, string userName, PaymentMethod method, string refundMethod)
		{
			log.Debug("===========================================================");
			log.Debug("Refunding payment: " + paymentID);
			log.Debug("Account ID: " + accountID);
			log.Debug("User Refunding: " + userName);
			log.Debug("Refund Method: " + refundMethod);

			// Check the payment
			var payment = DataHelper.Payments.SelectSingle(paymentID);
			// Each failed check logs and returns null rather than throwing. A successful refund is
			// always for the full PaymentAmount.
			if (payment == null)
			{
				log.Error("The payment ID does not exist, aborting");
				log.Debug("===========================================================");
				return null;
			}

			// Check that the payment is for the given account
			if (payment.AccountID != accountID)
			{
				log.Error("The payment ID specified does not belong to the specified account, aborting");
				log.Debug("===========================================================");
				return null;
			}

			// Check its not a refund, nor refunded already
			if (payment.IsRefund || payment.PaymentStatus == PaymentStatus.Refunded)
			{
				log.Error("The specified payment is a refund or has already been refunded, cannot refund it again! aborting");
				log.Debug("===========================================================");
				return null;
			}

			// Create the refund
			var refund = CreateRefund(accountID, paymentID, payment.PaymentAmount, userName, method, refundMethod);

			log.Debug("Refund payment complete");
			log.Debug("===========================================================");

			return refund;
		}

		/// <summary>
		/// Adds an account level refund
		/// </summary>
		/// <param name="accountID">The accountID</param>
		/// <param name="paymentID">The ID of The payment being refunded if any, can be null for an account refund</param>
		/// <param name="amount">The amount to be re-credited</param>
		/// <param name="userName">The name of the user creating the refund</param>
		/// <param name="method">An enum of the method being used to refund the payment</param>
		/// <param name="refundMethod">Logging type for refdunding: card, transmax, cheuqe, cash</param>
		/// <returns>The refund payment created</returns>
		public static Payment CreateRefund(long accountID, long? paymentID, decimal amount, string userName, PaymentMethod method, string refundMethod)
		{
			// A null paymentID makes this an orphan refund, which ReconcileAccount subtracts from
			// the total paid.
			log.Info("-----------------------------------------------------------");
			log.Info("Creating refund for account: " + accountID);
			log.Info(paymentID.HasValue ? ("Payment refund for: " + amount) : "Account refund for " + amount);
			log.Info("User creating the refund: " + userName);
			log.Info("Refund Method: " + refundMethod);

			// Check the account
			var account = DataHelper.Accounts.SelectSingle(accountID);
			if (account == null)
			{
				log.Error("The account ID " + accountID + " does not exist! aborting refund");
				log.Info("-----------------------------------------------------------");
				return null;
			}

			// Add the refound entry to the payments
			var refund = new Payment
							{
								AccountID = accountID,
								CurrencyCode = account.BillingCurrencyCode,
								IsRefund = true,
								NotificationStatus = NotificationStatus.Unsent,
								IsInvoicePayment = false,
								Notes = "Refund created by " + userName + " on " + DateTime.Now,
								PaymentAmount = amount,
								PaymentDate = DateTime.Now,
								PaymentMethod = method,
								PaymentMethodDescription = refundMethod,
								PaymentDescription = "Refund for account " + account.CustomerRef,
								PaymentReference = paymentID.HasValue ? paymentID.Value.ToString() : string.Empty,
								PaymentStatus = PaymentStatus.Complete,
								RefundedPaymentID = paymentID,
								VendorID = account.VendorID,
							};

			// Add the log item
			refund.AddLogItem(userName, "Created", "The refund was created");

			// Save the new refund to the database
			refund = refund.Save();

			// The refund is saved before the original payment is marked, so it remains even if the
			// original cannot be found.
			log.Debug("New refund: " + refund.ToPropertiesString());

			// If we are refunding a payment, mark the original payment as being refunded
			if (paymentID != null)
			{
				// Fetch the original payment and make sure that it exists
				var payment = DataHelper.Payments.SelectSingle(paymentID.Value);
				// A missing original payment only logs an error; the refund still stands and the
				// account is still reconciled.
				if (payment != null)
				{
					log.Debug("Updating the refunded payment: " + payment.ToPropertiesString());

					// Set the status and save the payment
					payment.PaymentStatus = PaymentStatus.Refunded;

					// Add the log item
					payment.AddLogItem(userName, "Refunded", "The payment was refunded by " + userName + " on " + DateTime.Now);

					// Save the payment to the database
					payment = payment.Save();

					log.Debug("Updated payment: " + payment.ToPropertiesString());
				}
				else
				{
					log.Error("Could not update the status of the refunded payment as it does not exist!");
				}
			}

			// Reconcile the account
			log.Debug("Reconciling the account..");
			// Totals and invoice statuses are recomputed after both saves so they reflect the new
			// refund.
			ReconcileAccount(accountID);

			log.Debug("Create refund complete");
			log.Info("-----------------------------------------------------------");

			// Finally return
			return refund;
		}

		/// <summary>
		/// Cancels a booking and all it's billable items. If the billable items are recurring then their service records are updated to the 'Cancelling' status
		/// </summary>
		/// <param name="id">The id of the booking to cancel</param>
		/// <param name="userName">The user performing the cancellation</param>
		/// <param name="reason">The reason for the cancellation</param>
		/// <param name="lastBillingDate">the last date billable items will be billed for on recurring services</param>
		public static void CancelBooking(long id, string userName, string reason, DateTime lastBillingDate)
		{
			var booking = DataHelper.Bookings.SelectSingle(id);

			// A booking that is already cancelled is left alone, and its billable items are not
			// touched.
			if (booking.IsCancelled == false)
			{
				// Cancel the booking
				booking.IsCancelled = true;
				booking.CancelledDate = DateTime.Now;
				booking.CancelledReason = reason;
				booking.Notes += "Cancelled by " + userName + " on " + DateTime.Now;
				booking.AddLogItem(userName, "Cancelled", reason);
				booking = booking.Save();

				// Cancel all the billable items
				foreach (var item in booking.BillableItems)
				{
					// Items come from the instance returned by Save.
					CancelBillableItem(item, userName, reason, lastBillingDate);
				}
			}
			else
			{
				log.Debug("The booking is already cancelled!");
			}
		}

		/// <summary>
		/// Cancels a billable item.r If the billable item is recurring then it's service records are updated to the 'Cancelling' status
		/// </summary>
		/// <param name="id">The id of the item to cancel</param>
		/// <param name="user">The user performing the request</param>
		/// <param name="reason">The reason for cancellation</param>
		/// <param name="lastBillingDate">the last date billable items will be billed for on recurring services</param>
		public static void CancelBillableItem(long id, string user, string reason, DateTime lastBillingDate)
		{
			// Fetch the item
			var item = DataHelper.BillableItems.SelectSingle(id);

			// The item is loaded here and handed to the overload that takes the object.
			CancelBillableItem(item, user, reason, lastBillingDate);
		}

		/// <summary>
		/// Cancels a billable item.r If the billable item is recurring then it's service records are updated to the 'Cancelling' status
		/// </summary>
		/// <param name="item">The item to cancel</param>
		/// <param name="userName">The user performing the request</param>
		/// <param name="reason">The reason for cancellation</param>
		/// <param name="lastBillingDate">the last date billable items will be billed for on recurring services</param>
		public static void CancelBillableItem(BillableItem item, string userName, string reason, DateTime lastBillingDate)
		{
			log.Debug("------------------- Cancel billable item ----------------");
			log.Debug("Cancelling billable item: " + item.ToPropertiesString());

			// If it's already cancelled then this must be a second call to update the service records status (happens for a recurring booking which is cancelled multiple times, or sometimes a booking is cancelled and then an item is cancelled too)
			if (item.IsCancelled == false)
			{
				// Cancel the item
				item.CancelledDate = DateTime.Now;
				item.CancelledReason = reason;
				// BillingEndDate is set only on the first cancellation; later calls keep the
				// earlier date.
				item.BillingEndDate = lastBillingDate;
				item.IsCancelled = true;
				item.Notes += "Cancelled by " + userName + " on " + DateTime.Now;
				item.AddLogItem(userName, "Cancelled", reason);
				item = item.Save();

				log.Debug("------------- Cancelled Billable Item -----------------------");
				log.Debug(item.ToPropertiesString());
				log.Debug("----------------------------------------------------------------");
			}
			else
			{
				log.Debug("The billable item was already cancelled");
			}

			// Nowe cancel the service data for the item
			log.Debug("----------------------------------------------------------------");
			log.Debug("Cancelling the services for Billable Item " + item.ID);
			// This step runs even when the item was already cancelled. Repeated calls therefore
			// move any service not yet Cancelled to Cancelling.
			foreach (var service in item.BillableServices)
			{
				log.Debug("Cancelling service: " + service.ToPropertiesString());

				// Services already Cancelled are not moved back to Cancelling.
				if (service.Status != ServiceDataItemStatus.Cancelled)
				{
					service.Status = ServiceDataItemStatus.Cancelling;
					var s = service.Save();
					log.Debug("Cancelled service: " + s.ToPropertiesString());
				}
			}

			log.Debug("--------------- Cancel billable item complete ------------------");
			log.Debug("----------------------------------------------------------------");
		}

		/// <summary>
		/// Inserts a manually created payment
		/// </summary>
		/// <param name="accountID">The ID of the account to whom this payment belongs</param>
		/// <param name="amount">The payment amount</param>
		/// <param name="method">The payment method</param>
		/// <param name="paymentDate">The date the payment was made</param>
		/// <param name="paymentMethodDescription">A description for the payment method used</param>
		/// <param name="paymentReference">A payment reference number</param>
		/// <param name="status">The status of the payment</param>
		/// <param name="userName">the userName of the operator entering this insert</param>
		/// <returns>The new payment</returns>
		public static Payment InsertManualPayment(long accountID, decimal amount, PaymentMethod method, DateTime paymentDate, string paymentMethodDescription, string paymentReference, PaymentStatus status, string userName)
		{
			log.Info("=======================================================");
			log.Info("Inserting a manual payment for account " + accountID);
			log.Info("Payment Amount: " + amount);
			log.Info("Payment Method: " + method);
			log.Info("Payment Date: " + paymentDate);
			log.Info("Payment Method Description: " + paymentMethodDescription);
			log.Info("Payment Reference: " + paymentReference);
			log.Info("Payment Status: " + status);
			log.Info("User entering payment: " + userName);

			// Check the account
			var account = DataHelper.Accounts.SelectSingle(accountID);
			if (account == null)
			{
				log.Error("The account ID " + accountID + " does not exist! aborting..");
				log.Info("=======================================================");
				return null;
			}

			// Create the payment
			var payment = new Payment
							{
								AccountID = accountID,
								CurrencyCode = account.BillingCurrencyCode,
								IsRefund = false,
								NotificationStatus = NotificationStatus.Unsent,
								PaymentAmount = amount,
								PaymentDate = paymentDate,
								PaymentMethod = method,
								PaymentReference = paymentReference,
								PaymentDescription = "Payment for account " + account.CustomerRef,
								PaymentMethodDescription = paymentMethodDescription,
								PaymentStatus = status,
								VendorID = account.VendorID,
								Notes = "Manually created by " + userName + " on " + DateTime.Now,

							};

			// Add the log item
			payment.AddLogItem(userName, "Created", "The payment was manually created by the user");

			// Save the payment
			payment = payment.Save();

			log.Debug("New Payment: " + payment.ToPropertiesString());

			// Reconcile the account
			log.Debug("Reconciling the account..");
			// Reconcile counts only Complete, Pending and Refunded payments. A manual payment
			// entered with another status leaves the balances unchanged.
			ReconcileAccount(accountID);
			log.Debug("Account reconciled");

			log.Info("Insert Manual Payment complete");
			log.Info("=======================================================");

			// Fin
			return payment;
		}

		/// <summary>
		/// Updates the status of a payment. Also records changes to the payment log
		/// </summary>
		/// <param name="accountID">The id of the account that made this payment</param>
		/// <param name="paymentID">The id of the payment</param>
		/// <param name="userName">The user who is doing the update</param>
		/// <param name="status">The new status of the payment</param>
		/// <param name="notes">Notes about this payment</param>
		/// <returns>The payment object after saving with the updated changed</returns>
		public static Payment UpdatePaymentStatus(long accountID, long paymentID, string userName, PaymentStatus status, string notes)
		{
			log.Info("==============================================================");
			log.Info("Setting payment status for account: " + accountID);
			log.Info("Payment ID: " + paymentID);
			log.Info("Status updated by: " + userName);
			log.Info("New status: " + status);
			log.Info("Notes: " + notes);

			// Fetch the account and payment
			var account = DataHelper.Accounts.SelectSingle(accountID);
			var payment = DataHelper.Payments.SelectSingle(paymentID);

			if (account == null || payment == null)
			{
				log.Error("The account or the payment ID was invalid, aborting");
				return null;
			}

			if (payment.AccountID != accountID)
			{
				log.Error("The payment account does not match the specified account ID, aborting");
				return null;
			}

			log.Debug("Payment before update: " + payment.ToPropertiesString());

			// An unchanged status only logs a warning. The log entry, save, notification reset and
			// reconcile still run.
			if (payment.PaymentStatus == status)
			{
				log.Warn("The Payment status is already set to: " + status);
			}

			// Add the log item
			payment.AddLogItem(userName, "Status Changed", "The payment status was changed from: " + payment.PaymentStatus + ", to: " + status);
			// The status-change log entry is added before the status is assigned, so its "from"
			// value is the old status.
			if (!String.IsNullOrEmpty(notes))
				payment.AddLogItem(userName, "Notes Added", notes);

			// Update the status and add the notes
			payment.PaymentStatus = status;
			// A null or empty notes value still appends a new line to existing Notes.
			payment.Notes = payment.Notes == null ? notes : payment.Notes + Environment.NewLine + notes;
			// The payment is flagged for an update notification even when only notes changed.
			payment.NotificationStatus = NotificationStatus.UpdateUnsent;

			// Save the changes
			payment = payment.Save();

			log.Debug("Payment after update: " + payment.ToPropertiesString());

			// Reconcile the account
			log.Debug("Reconciling the account..");
			ReconcileAccount(accountID);
			log.Debug("Account reconciled");

			log.Info("Set Payment Status complete");
			log.Info("==============================================================");

			// Fin
			return payment;
		}

		/// <summary>
		/// NLog's GetCurrentClassLogger names this logger after AccountHelper.
		/// </summary>
		private static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
	}
}
