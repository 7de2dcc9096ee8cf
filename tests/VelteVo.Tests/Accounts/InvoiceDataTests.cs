using System;
using System.Linq;
using VelteVo.Accounts;
using VelteVo.Accounts.Data;
using Xunit;

namespace VelteVo.Tests.Accounts
{
    [Collection("stand-ins")]
    public class InvoiceDataTests
    {
        /// <summary>
        /// A fixed day keeps the date-window assertions independent of when the tests run.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2026, 3, 10);

        /// <summary>
        /// xUnit builds a new instance for each fact, so every test here starts with Approve false.
        /// </summary>
        public InvoiceDataTests()
        {
            StandIns.Eway.Approve = false;
        }

        [Fact]
        public void InvoicesAreListedByDateStatusAndKeyword()
        {
            var vendor = TestData.NewVendor();
            var account = TestData.NewAccount("Gamma Motors", vendor: vendor);
            var unpaid = TestData.NewInvoice(account, 110, Day);
            var paid = TestData.NewInvoice(account, 55, Day.AddDays(2), InvoiceStatus.Paid);
            var later = TestData.NewInvoice(account, 22, Day.AddMonths(2));

            // The window Day-1 to Day+20 takes in unpaid (Day) and paid (Day+2) but not later (Day
            // plus two months). An empty keyword array filters nothing out.
            var inMarch = AccountHelper.GetInvoices(0, 10, vendor.ID, Day.AddDays(-1), Day.AddDays(20), new string[0]);
            // The later-dated paid invoice is expected first, so this overload lists newest first.
            Assert.Equal(new[] { paid.ID, unpaid.ID }, inMarch.Items.Select(i => i.ID));
            // With a status of Paid, only the paid invoice of the two in the window is returned.
            Assert.Equal(paid.ID, AccountHelper.GetInvoices(0, 10, vendor.ID, Day.AddDays(-1), Day.AddDays(20), true, InvoiceStatus.Paid, null).Items.Single().ID);
            // A null vendor searches every vendor, and "Gamma" matches the account name.
            // TotalRecords counts all three matches across the whole result, not just the 0..10
            // page.
            Assert.Equal(3, AccountHelper.GetInvoices(0, 10, null, Day.AddYears(-1), Day.AddYears(1), new[] { "Gamma" }).TotalRecords);
            // A keyword equal to an invoice ID as text narrows the result to that one invoice.
            Assert.Equal(paid.ID, AccountHelper.GetInvoices(0, 10, null, Day.AddYears(-1), Day.AddYears(1), new[] { paid.ID.ToString() }).Items.Single().ID);
            Assert.Equal(110, AccountHelper.GetInvoice(unpaid.ID).TotalAmount);
            // Each compiled range query, given a null vendor and the same window, must leave out
            // the invoice dated two months later.
            using (var db = new AccountsDBDataContext())
                foreach (var range in new Func<AccountsDBDataContext, long?, DateTime, DateTime, IQueryable<Invoice>>[] { CompiledQueries.GetAllInvoicesRangeDescending, CompiledQueries.GetAllInvoicesRangeAscending, CompiledQueries.GetAllInvoices })
                    Assert.DoesNotContain(range(db, null, Day.AddDays(-1), Day.AddDays(20)), i => i.ID == later.ID);
        }

        [Fact]
        public void OverdueInvoicesAreUnpaidDebitsPastTheirDueDate()
        {
            var vendor = TestData.NewVendor();
            var account = TestData.NewAccount(vendor: vendor);
            // This one is unpaid, a debit, and 20 days old, so it is the only overdue invoice. The
            // paid one, the credit note and the 10-day-old one of the same age group are all left
            // out.
            var overdue = TestData.NewInvoice(account, 10, DateTime.Today.AddDays(-20));
            TestData.NewInvoice(account, 10, DateTime.Today.AddDays(-20), InvoiceStatus.Paid);
            TestData.NewInvoice(account, 10, DateTime.Today.AddDays(-20), creditNote: true);
            TestData.NewInvoice(account, 10, DateTime.Today.AddDays(-10));

            Assert.Equal(overdue.ID, AccountHelper.GetOverdueInvoices(vendor.ID).Single().ID);
            Assert.StartsWith("Overdue by", overdue.StatusDescription);
            // An invoice 14 days old is still "Due in" while one 20 days old is "Overdue by", so
            // the due date falls between those two ages.
            Assert.StartsWith("Due in", TestData.NewInvoice(account, 10, DateTime.Today.AddDays(-14)).StatusDescription);
        }

        [Fact]
        public void InvoiceQueuesSelectWhatIsLeftToPrintEmailOrRender()
        {
            var emailed = TestData.NewAccount();
            var toEmail = TestData.NewInvoice(emailed, 10, Day);
            var rendered = TestData.NewInvoice(emailed, 10, Day);
            // Marking the PDF as generated and the email as Sent should take this invoice out of
            // both the email queue and the PDF queue.
            rendered.IsPDFGenerated = true;
            rendered.EmailInvoiceStatus = NotificationStatus.Sent;
            rendered.Save();

            Assert.Contains(DataHelper.Invoices.GetInvoicesToEmail(), i => i.ID == toEmail.ID);
            Assert.DoesNotContain(DataHelper.Invoices.GetInvoicesToEmail(), i => i.ID == rendered.ID);
            // A fresh invoice on a default account is waiting for email, not print.
            Assert.DoesNotContain(DataHelper.Invoices.GetInvoicesToPrint(), i => i.ID == toEmail.ID);
            Assert.Contains(DataHelper.Invoices.GetInvoicesWithoutPDFs(), i => i.ID == toEmail.ID);
            Assert.DoesNotContain(DataHelper.Invoices.GetInvoicesWithoutPDFs(), i => i.ID == rendered.ID);
            // Neither invoice is in the send list: rendered was already Sent, and toEmail has no
            // PDF yet.
            Assert.DoesNotContain(DataHelper.GetInvoicesToSend(), i => i.ID == rendered.ID || i.ID == toEmail.ID);
            // An email status of Error puts an invoice with a PDF back on the send list.
            rendered.EmailInvoiceStatus = NotificationStatus.Error;
            rendered.Save();
            Assert.Contains(DataHelper.GetInvoicesToSend(), i => i.ID == rendered.ID);
        }

        [Fact]
        public void BillableItemsDueAreSplitOnPaymentPreference()
        {
            var advance = TestData.NewBooking(TestData.NewAccount());
            // An account with the "Arrear" payment preference moves its items from the advance
            // query to the arrears query. A default account is invoiced in advance.
            var arrears = TestData.NewBooking(TestData.NewAccount(paymentPreference: "Arrear"));
            var monthly = TestData.NewItem(advance, BillingFrequency.Monthly, 30, Day);
            var arrear = TestData.NewItem(arrears, BillingFrequency.Monthly, 30, Day);
            // This item starts three months out, so it falls outside the one-month window Day to
            // Day+1 month.
            var future = TestData.NewItem(advance, BillingFrequency.Monthly, 30, Day.AddMonths(3));
            var billed = TestData.NewItem(advance, BillingFrequency.OnceOnly, 30, Day);
            // A once-only item whose BilledToDate is already Day is not billed again.
            billed.BilledToDate = Day;
            billed.Save();

            var inAdvance = DataHelper.GetBillableItemsForAdvanceInvoicing(Day, Day.AddMonths(1)).Select(i => i.ID).ToList();
            Assert.Contains(monthly.ID, inAdvance);
            Assert.DoesNotContain(arrear.ID, inAdvance);
            Assert.DoesNotContain(future.ID, inAdvance);
            Assert.DoesNotContain(billed.ID, inAdvance);
            var inArrears = DataHelper.GetBillableItemsForArrearsInvoicing(Day, Day.AddMonths(1)).Select(i => i.ID).ToList();
            Assert.Contains(arrear.ID, inArrears);
            Assert.DoesNotContain(monthly.ID, inArrears);
        }

        [Fact]
        public void InvoiceInfoGroupsLinesByBooking()
        {
            var account = TestData.NewAccount("Delta Homes");
            // Markup in the address checks that address lines are HTML-encoded before they are
            // joined with "<br />".
            account.Address1 = "<b>1 Main St</b>";
            account.Save();
            var booking = TestData.NewBooking(account);
            var item = TestData.NewItem(booking, BillingFrequency.Monthly, 40, Day);
            var invoice = TestData.NewInvoice(account, 44, Day);
            // Two lines with the same booking must collapse into one InvoiceInfo item.
            foreach (var description in new[] { "First month", "Second month" })
                DataHelper.InvoiceBillableItems.Insert(new InvoiceBillableItem
                {
                    InvoiceID = invoice.ID, BillableItemID = item.ID, BookingID = booking.ID, BookingNumber = booking.BookingNumber,
                    BookingDescription = "Web listing", ItemDescription = description, ItemPrice = 20, Qty = 1, Days = 30, TotalPrice = 20,
                });

            var info = InvoiceInfo.FromInvoice(invoice.ID);
            Assert.Equal("Delta Homes", info.CompanyName);
            Assert.StartsWith("&lt;b&gt;1 Main St&lt;/b&gt;<br />", info.CompanyAddress);
            Assert.StartsWith("&lt;b&gt;1 Main St&lt;/b&gt;<br />", account.DisplayAddressHtml);
            Assert.Equal(invoice.InvoiceNumber, info.InvoiceNumber);
            // NewCharges is formatted from the invoice's TotalAmount of 44, not from the 20 + 20
            // of its lines.
            Assert.Equal("$ 44.00", info.NewCharges);
            var line = Assert.Single(info.Items);
            // The group takes its text from BookingDescription. Its inner items keep their
            // insertion order.
            Assert.Equal("Web listing", line.Description);
            Assert.Equal(new[] { "First month", "Second month" }, line.Items.Select(i => i.Description));
            // An unknown invoice ID yields null rather than an exception.
            Assert.Null(InvoiceInfo.FromInvoice(-1));
        }
    }
}
