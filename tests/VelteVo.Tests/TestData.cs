/*
 * Builds accounts, vendors, invoices, payments, billable items, bookings and card details for
 * tests. Each row is saved through the entity's own Save. Names and references come from Unique so
 * that rows from different tests never collide in the shared database. NewMember also registers a
 * sign-on user keyed by the account's MemberID.
 */
using System;
using VelteVo.Accounts;

namespace VelteVo.Tests
{
    /// <summary>
    /// Rows the tests make through the entities' own Save, each with names no other test uses.
    /// </summary>
    public static class TestData
    {
        /// <summary>
        /// Counter shared by every Unique call, raised once per call.
        /// </summary>
        private static int next;

        public static string Unique(string prefix)
        {
            // For example, Unique("Kw") on the first call gives "Kw1x" followed by the first six
            // hex digits of a new Guid, so names differ both between calls and between runs.
            return prefix + (++next) + "x" + Guid.NewGuid().ToString("N").Substring(0, 6);
        }

        /// <summary>
        /// Created once, when TestData is first used; NewAccount falls back to it when no vendor is
        /// given.
        /// </summary>
        public static readonly Vendor Vendor = NewVendor();

        public static Vendor NewVendor()
        {
            return new Vendor { Name = Unique("Vendor"), AgencyID = 0, EwayAccountID = "91234567", SSOWebsiteName = "listings.example" }.Save();
        }

        public static Account NewAccount(string companyName = null, string paymentPreference = null, Vendor vendor = null)
        {
            return new Account
            {
                VendorID = (vendor ?? Vendor).ID,
                MemberID = Unique("member"),
                CompanyName = companyName ?? Unique("Company"),
                FirstName = "Jo",
                LastName = "Citizen",
                PrimaryEmail = "jo@example.com",
                ContactPhone = "02 9999 0000",
                BillingCurrencyCode = "AUD",
                PaymentPreference = paymentPreference,
                Country = "AU",
            }.Save();
        }

        public static Invoice NewInvoice(Account account, decimal total, DateTime issued, InvoiceStatus status = InvoiceStatus.Unpaid, bool creditNote = false)
        {
            // Due 14 days after issue, covering one month from issue; subtotal and total are the
            // same amount.
            return new Invoice
            {
                AccountID = account.ID,
                VendorID = account.VendorID,
                Status = status,
                IssueDate = issued,
                DueDate = issued.AddDays(14),
                FromDate = issued,
                ToDate = issued.AddMonths(1),
                ServicePeriod = "One month",
                CurrencyCode = "AUD",
                SubTotal = total,
                TotalAmount = total,
                IsCreditNote = creditNote,
            }.Save();
        }

        public static Payment NewPayment(Account account, decimal amount, DateTime date, PaymentStatus status = PaymentStatus.Complete, bool refund = false)
        {
            // The reference is unique so that each payment can be told apart.
            return new Payment
            {
                AccountID = account.ID,
                VendorID = account.VendorID,
                PaymentAmount = amount,
                PaymentDate = date,
                PaymentStatus = status,
                PaymentMethod = PaymentMethod.Cheque,
                PaymentDescription = "Cheque",
                PaymentMethodDescription = "Cheque",
                PaymentReference = Unique("ref"),
                CurrencyCode = "AUD",
                IsRefund = refund,
            }.Save();
        }

        public static BillableItem NewItem(Booking booking, BillingFrequency frequency, decimal price, DateTime start)
        {
            return new BillableItem
            {
                BookingID = booking.ID,
                DateCreated = start,
                BillingStartDate = start,
                BillingFrequency = frequency,
                ProductCode = "Listing",
                ProductDescription = "Listing " + frequency,
                Price = price,
            }.Save();
        }

        /// <summary>
        /// Default card number used by Card.
        /// </summary>
        public const string GoodCard = "4444333322221111";

        public static CreditCardInfo Card(string number = GoodCard)
        {
            return new CreditCardInfo { CardHolderName = "Jo Citizen", CardType = "Visa", CardNumber = number, SecurityNumber = "123", ExpiryMonth = 12, ExpiryYear = 2030 };
        }

        /// <summary>An account whose member has a sign-on user, as the portal makes them.</summary>
        public static Account NewMember(string companyName = null)
        {
            var account = NewAccount(companyName);
            // LoginName is set to the account's MemberID, which is what ties the sign-on user to
            // the account.
            Uniquemail.SingleSignOn.SSOHelper.InsertUser(new Uniquemail.SingleSignOn.User { LoginName = account.MemberID, FirstName = "Jo", LastName = "Citizen", UserType = "Business" });
            return account;
        }

        public static Booking NewBooking(Account account)
        {
            // The booking number is unique across tests.
            return new Booking { AccountID = account.ID, BookingNumber = Unique("BK"), DateCreated = DateTime.Now, Description = "Booking" }.Save();
        }
    }
}
