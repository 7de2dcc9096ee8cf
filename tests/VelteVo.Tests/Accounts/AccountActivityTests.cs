using System;
using System.Collections.Generic;
using System.Linq;
using VelteVo.Accounts;
using Xunit;

namespace VelteVo.Tests.Accounts
{
    [Collection("stand-ins")]
    public class AccountActivityTests
    {
        private static readonly DateTime Day = new DateTime(2026, 5, 4);

        public AccountActivityTests()
        {
            StandIns.Eway.Approve = false;
        }

        [Fact]
        public void PaymentsAreQueriedByDateKeywordStatusAndCard()
        {
            // A vendor of its own limits the vendor-scoped results below to this test's payments.
            var vendor = TestData.NewVendor();
            var account = TestData.NewAccount("Epsilon Boats", vendor: vendor);
            account.AccountType = "Business";
            account.Save();
            var received = TestData.NewPayment(account, 30, Day);
            var pending = TestData.NewPayment(account, 40, Day.AddDays(1), PaymentStatus.Pending);
            // A random middle (4 + 8 + 4 = 16 digits) keeps the card search from matching a
            // payment made in another run.
            string card = "5555" + new Random().Next(10000000, 99999999) + "4444";
            pending.PaymentDetailsXml = "<PreAuthTransactionInfo><CardNumber>" + card + "</CardNumber></PreAuthTransactionInfo>";
            pending.Save();

            // The results are expected newest first: the pending payment on Day+1, then the one on
            // Day.
            var inMay = AccountHelper.GetInvoicePayments(0, 10, vendor.ID, Day, Day.AddDays(2), new[] { "Epsilon" });
            Assert.Equal(new[] { pending.ID, received.ID }, inMay.Items.Select(p => p.ID));
            Assert.Equal(0, AccountHelper.GetInvoicePayments(0, 10, TestData.Vendor.ID, Day, Day.AddDays(2), new[] { "Epsilon" }).TotalRecords);
            // This query has no vendor filter, but neither payment falls in a range that starts
            // five days on, so it finds none.
            Assert.Equal(0, AccountHelper.GetInvoicePayments(0, 10, null, Day.AddDays(5), Day.AddDays(6), new[] { "Epsilon" }).TotalRecords);
            Assert.Equal(pending.ID, AccountHelper.GetPendingPayments(0, 10, vendor.ID).Items.Single().ID);
            Assert.Equal(pending.ID, AccountHelper.GetPaymentsForCC(card).Items.Single().ID);
            // The payment made without a status is expected among those to send.
            Assert.Contains(DataHelper.GetPaymentsToSend(), p => p.ID == received.ID);
        }

        [Fact]
        public void StatementListsInvoicesAndPaymentsWithItsBalance()
        {
            var account = TestData.NewAccount();
            TestData.NewInvoice(account, 100, Day);
            TestData.NewInvoice(account, -20, Day.AddDays(1), InvoiceStatus.Credited, creditNote: true);
            TestData.NewPayment(account, 50, Day.AddDays(2));
            TestData.NewPayment(account, 70, Day.AddDays(3), PaymentStatus.Failed);
            TestData.NewInvoice(account, 999, Day.AddMonths(2));

            // The debits are the invoice of 100, and the credits are the credit note of 20 and the
            // payment of 50, which make 70, so the balance is 100 - 70 = 30. The failed payment
            // and the invoice two months out are expected to be left off.
            var statement = AccountHelper.GetStatement(account.ID, Day, Day.AddDays(10));
            Assert.Equal(new[] { "Invoice", "Credit Note", "Payment" }, statement.Select(i => i.Type));
            Assert.Equal(100, statement.TotalDebits);
            Assert.Equal(70, statement.TotalCredits);
            Assert.Equal(30, statement.Balance);
        }

        [Fact]
        public void CancellingABookingCancelsItsItemsAndTheirServices()
        {
            var account = TestData.NewAccount();
            var booking = TestData.NewBooking(account);
            var item = TestData.NewItem(booking, BillingFrequency.Monthly, 25, Day);
            var service = new BillableService { AccountID = account.ID, BillableItemID = item.ID, ServiceName = "Listing", ServiceType = "Paid", Quantity = 1 };
            service.ServiceDictionary.Add("ListingCode", "L1");
            // service.ID below is read from the object that Save returns.
            service = service.Save();

            // The end date becomes the item's BillingEndDate, while the service only moves to
            // Cancelling until provisioning reports it as Cancelled.
            AccountHelper.CancelBooking(booking.ID, "tester", "Closed down", Day.AddMonths(1));

            Assert.True(DataHelper.Bookings.SelectSingle(booking.ID).IsCancelled);
            var cancelled = AccountHelper.GetBillableItem(item.ID);
            Assert.True(cancelled.IsCancelled);
            Assert.Equal(Day.AddMonths(1), cancelled.BillingEndDate);
            var stored = DataHelper.BillableServices.SelectSingle(service.ID);
            Assert.Equal(ServiceDataItemStatus.Cancelling, stored.Status);
            Assert.Equal("L1", stored.ServiceDictionary["ListingCode"]);

            Assert.True(ProvisioningHelper.UpdateServiceStatus(service.ID, ServiceDataItemStatus.Cancelled));
            Assert.Equal(ServiceDataItemStatus.Cancelled, DataHelper.BillableServices.SelectSingle(service.ID).Status);
            // An ID that matches no service gives false.
            Assert.False(ProvisioningHelper.UpdateServiceStatus(-1, ServiceDataItemStatus.Cancelled));
        }

        [Fact]
        public void CommissionIsSavedAgainstItsItemAndCountsTheClientsInvoices()
        {
            var agency = TestData.NewAccount();
            var client = TestData.NewAccount();
            var item = TestData.NewItem(TestData.NewBooking(client), BillingFrequency.Yearly, 500, Day);
            // The second Save must update the commission, not add another, so the stored Value is
            // 75.
            var commission = new Commission { BillableItemID = item.ID, BillerID = agency.ID, PayerID = client.ID, Description = "Setup", Value = 50 }.Save();
            commission.Value = 75;
            commission.Save();
            var invoice = TestData.NewInvoice(client, 500, Day, InvoiceStatus.Paid);
            DataHelper.InvoiceBillableItems.Insert(new InvoiceBillableItem
            {
                InvoiceID = invoice.ID, BillableItemID = item.ID, BookingID = item.BookingID, BookingNumber = "B", BookingDescription = "B",
                ItemDescription = "Year", ItemPrice = 500, Qty = 1, Days = 365, TotalPrice = 500,
            });

            var stored = DataHelper.Commissions.SelectSingle(commission.ID);
            Assert.Equal(75, stored.Value);
            Assert.Equal(agency.ID, stored.Account.ID);
            Assert.Equal(client.ID, stored.Account1.ID);
            Assert.Equal(BillingFrequency.Yearly, stored.BillingFrequency);
            // Both counts come from the one paid invoice that is linked to the item above.
            Assert.Equal(1, stored.ClientInvoiceCount);
            Assert.Equal(1, stored.ClientPaidCount);
        }

        [Fact]
        public void RecurringsReportAnnualisesEachFrequency()
        {
            Func<BillingFrequency, decimal, BillableItem> item = (f, p) => new BillableItem { BillingFrequency = f, Price = p };
            // The OnceOnly item and the item with no frequency set are expected in none of the
            // sums.
            var report = new RecurringsReport { Items = new List<BillableItem> { item(BillingFrequency.Yearly, 1200), item(BillingFrequency.Monthly, 100), item(BillingFrequency.Monthly, 50), item(BillingFrequency.Weekly, 10), item(BillingFrequency.OnceOnly, 999), new BillableItem { Price = 5 } } };

            Assert.Equal(1200, report.Yearlies);
            Assert.Equal(150, report.Monthlies);
            Assert.Equal(10, report.Weeklies);
            // The totals use 12 months and 52.14 weeks a year and 4.35 weeks a month: yearly is
            // 1200 + 1800 + 521.4 = 3521.4, and monthly is 100 + 150 + 43.5 = 293.5.
            Assert.Equal(1200 + 150 * 12 + 10 * 52.14M, report.TotalYearly);
            Assert.Equal(100 + 150 + 10 * 4.35M, report.TotalMonthly);
            Assert.Equal(1200 / 52.14M + 150 / 4.35M + 10, report.TotalWeekly);
        }
    }
}
