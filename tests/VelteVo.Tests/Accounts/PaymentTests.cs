using System;
using System.Linq;
using Componax.ExtensionMethods;
using EasyList.Data.DAL.Repository;
using EasyList.Data.DAL.Repository.Entity;
using VelteVo.Accounts;
using VelteVo.EwayAPI.SecurePayment;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;
using Xunit;

namespace VelteVo.Tests.Accounts
{
    [Collection("stand-ins")]
    public class PaymentTests
    {
        public PaymentTests()
        {
            StandIns.Eway.Approve = true;
        }

        /// <summary>
        /// Fills both card slots with "Credit Card" and the card XML encrypted by CryptoHelper
        /// against this account, then saves. The overdue test reloads the account through
        /// GetAccount before reading the cards back.
        /// </summary>
        private static void StoreCards(Account account, CreditCardInfo primary, CreditCardInfo alternate)
        {
            account.PaymentMethod = "Credit Card";
            account.PaymentMethodData = CryptoHelper.Encrypt(primary.ToXml(), account);
            account.AltPaymentMethod = "Credit Card";
            account.AltPaymentMethodData = CryptoHelper.Encrypt(alternate.ToXml(), account);
            account.Save();
        }

        [Fact]
        public void CardPaymentIsChargedRecordedAndReconciled()
        {
            var account = TestData.NewAccount();
            var invoice = TestData.NewInvoice(account, 100, DateTime.Today);

            // One 100 charge against one 100 invoice. The payment is stored Complete, with the
            // gateway transaction number as its reference and the raw response XML kept.
            // Reconciliation then marks the invoice PaidFromCredit and TotalPaid reaches 100.
            var response = PaymentHelper.ProcessAccountPayment(account, 100, TestData.Card(), "127.0.0.1", "operator");
            Assert.True(response.Successful);

            var payment = AccountHelper.GetAccount(account.ID).Payments.Single();
            Assert.Equal(PaymentStatus.Complete, payment.PaymentStatus);
            Assert.Equal(response.TransactionNumber, payment.PaymentReference);
            Assert.Contains("<ewayTrxnStatus>True</ewayTrxnStatus>", payment.PaymentDetailsXml);
            Assert.Equal(InvoiceStatus.PaidFromCredit, AccountHelper.GetInvoice(invoice.ID).Status);
            Assert.Equal(100, AccountHelper.GetAccount(account.ID).TotalPaid);

            // The new 100 invoice is covered by the 40 payment already on the account plus the
            // card charge, so it also ends PaidFromCredit.
            var partlyCredited = TestData.NewInvoice(account, 100, DateTime.Today);
            TestData.NewPayment(account, 40, DateTime.Today);
            Assert.True(PaymentHelper.ProcessInvoicePayment(account, partlyCredited, 40, 60, TestData.Card(), "billing").Successful);
            Assert.Equal(InvoiceStatus.PaidFromCredit, AccountHelper.GetInvoice(partlyCredited.ID).Status);
        }

        [Fact]
        public void DeclinedCardPaymentIsRecordedAsFailedAndPaysNothing()
        {
            // A declined charge still leaves a payment row, marked Failed, and the invoice stays
            // Unpaid. The message carries the gateway code and text as "05,Do Not Honour".
            StandIns.Eway.Approve = false;
            var account = TestData.NewAccount();
            var invoice = TestData.NewInvoice(account, 100, DateTime.Today);

            var response = PaymentHelper.ProcessAccountPayment(account, 100, TestData.Card(), "127.0.0.1", "operator");
            Assert.False(response.Successful);
            Assert.Equal("05,Do Not Honour", response.Message);
            Assert.Equal(PaymentStatus.Failed, AccountHelper.GetAccount(account.ID).Payments.Single().PaymentStatus);
            Assert.Equal(InvoiceStatus.Unpaid, AccountHelper.GetInvoice(invoice.ID).Status);
            Assert.False(PaymentHelper.ProcessAccountPayment(account, 0, TestData.Card(), "127.0.0.1", "operator").Successful);
        }

        [Fact]
        public void OverdueAccountIsChargedOnItsStoredCardsPrimaryFirst()
        {
            // NewMember is used here because the stored cards' key is held on the member's single
            // sign-on user, which the crypto-key assertion checks.
            var account = TestData.NewMember();
            TestData.NewInvoice(account, 60, DateTime.Today.AddDays(-30));
            StoreCards(account, TestData.Card("4444333322221112"), TestData.Card());
            // Reload so the card slots come back from the saved, encrypted data.
            account = AccountHelper.GetAccount(account.ID);
            Assert.Equal(TestData.GoodCard, account.AlternateCreditCard().CardNumber);
            // After SetPrimaryCreditCard, PrimaryCreditCard reads the card ending 1112 that
            // StoreCards put in the primary slot.
            account.SetPrimaryCreditCard();
            Assert.Equal("4444333322221112", account.PrimaryCreditCard().CardNumber);
            Assert.NotNull(Uniquemail.SingleSignOn.SSOHelper.GetUser(account.MemberID).GetUserSetting("crypto-key"));
            Assert.Contains(PaymentHelper.GetInvoicesToPay(), i => i.AccountID == account.ID);

            // With the last argument true, the overdue amount of 60 is returned but no payment is
            // created.
            Assert.Equal(60, PaymentHelper.ProcessOverdueAccount(account.ID, "billing", true));
            Assert.Empty(AccountHelper.GetAccount(account.ID).Payments);
            // A real run tries the primary card first. That charge fails and is recorded, and the
            // alternate card then completes the 60.
            Assert.Equal(60, PaymentHelper.ProcessOverdueAccount(account.ID, "billing", false));

            var payments = AccountHelper.GetAccount(account.ID).Payments.OrderBy(p => p.ID).ToList();
            Assert.Equal(new[] { (int)PaymentStatus.Failed, (int)PaymentStatus.Complete }, payments.Select(p => (int)p.PaymentStatus));
            Assert.Contains("1112", payments[0].PaymentMethodDescription);
            Assert.Contains("1111", payments[1].PaymentMethodDescription);
            // Once the invoice is paid, nothing is overdue, so the call returns 0.
            Assert.Equal(0, PaymentHelper.ProcessOverdueAccount(account.ID, "billing", false));
        }

        [Fact]
        public void OverdueBalancesUnderFiveDollarsOrWithoutCardsAreNotCharged()
        {
            var small = TestData.NewMember();
            // 4.99 is below the five-dollar floor, so no charge is attempted even though cards are
            // stored.
            TestData.NewInvoice(small, 4.99m, DateTime.Today.AddDays(-30));
            StoreCards(small, TestData.Card(), TestData.Card());
            Assert.Equal(0, PaymentHelper.ProcessOverdueAccount(small.ID, "billing", false));

            var noCard = TestData.NewMember();
            TestData.NewInvoice(noCard, 50, DateTime.Today.AddDays(-30));
            // An account with no stored card is skipped and returns 0.
            Assert.Equal(0, PaymentHelper.ProcessOverdueAccount(noCard.ID, "billing", false));
            Assert.Empty(AccountHelper.GetAccount(small.ID).Payments);
        }

        [Fact]
        public void StoredTokenIsChargedThroughTheRapidApi()
        {
            var account = TestData.NewAccount();
            var providers = PaymentFactory.SetupProviders();
            // A shared-page access code with Method.TokenPayment creates a token customer, and
            // reading the payment back yields its TokenCustomerID.
            var message = new SendPaymentReponsiveMessage { Method = Method.TokenPayment, RedirectUrl = "http://localhost/done" };
            message.Payment.TotalAmount = 100;
            var code = providers.SharedPageProvider.SendPayment<SendPaymentReponsiveMessage, SendPaymentResponsiveResponse>(providers.Settings.SharedPaymentGetAccessCodeURL, message);
            long? token = new SecurePaymentManagerService(providers).GetPayment(code.AccessCode).Request.TokenCustomerID;
            // Kept so the Assert.Same below can show that the token charge did not go through the
            // XML channel.
            string lastXml = StandIns.Eway.LastXmlRequest;

            var response = PaymentHelper.ProcessAccountPayment(25.50m, token, "127.0.0.1", account.MemberID);
            Assert.True(response.Successful);
            var payment = AccountHelper.GetAccount(account.ID).Payments.Single();
            Assert.Equal(25.50m, payment.PaymentAmount);
            // The 25.50 decimal amount reaches the gateway in cents: 25.50 × 100 = 2550.
            Assert.Equal(2550, StandIns.Eway.Transactions[payment.PaymentReference].Amount);
            Assert.Same(lastXml, StandIns.Eway.LastXmlRequest);

            StandIns.Eway.Approve = false;
            // Token charges report a decline by throwing ApplicationException, unlike the card
            // overload, which returns an unsuccessful response. A null token also throws.
            var declined = Assert.Throws<ApplicationException>(() => PaymentHelper.ProcessAccountPayment(10, token, "127.0.0.1", account.MemberID));
            Assert.Contains("Do Not Honour", declined.Message);
            Assert.Throws<ApplicationException>(() => PaymentHelper.ProcessAccountPayment(10, null, "127.0.0.1", account.MemberID));
        }

        [Fact]
        public void PreAuthorisationIsCompletedOrVoided()
        {
            var vendor = TestData.Vendor;
            var preAuth = PaymentHelper.ProcessPreAuthPayment(30, TestData.GoodCard, "123", 12, 2030, "Jo Citizen", "AD1", "Jo", "Citizen", "jo@example.com", "1 Main St", "2000", "Ad", "127.0.0.1", "AU", vendor);
            Assert.True(preAuth.Successful);
            // Completing with the pre-auth's transaction number captures the full 30, which comes
            // back as ReturnAmount.
            var complete = PaymentHelper.ProcessAuthComplete(30, preAuth.TransactionNumber, vendor);
            Assert.True(complete.Successful);
            Assert.Equal(30, complete.ReturnAmount);

            var other = PaymentHelper.ProcessPreAuthPayment(12, TestData.GoodCard, "123", 12, 2030, "Jo Citizen", "AD2", "Jo", "Citizen", "jo@example.com", "1 Main St", "2000", "Ad", "127.0.0.1", "AU", vendor);
            // A separate pre-authorisation is voided instead of completed.
            Assert.True(PaymentHelper.ProcessAuthVoid(12, other.TransactionNumber, vendor).Successful);
        }

        [Fact]
        public void PrivateAdIsPreAuthorisedThenCompletedIntoABookingOrVoided()
        {
            var account = TestData.NewAccount();
            // A unique UserCode keeps GetUserPayments(UserCode) limited to this test's payments.
            account.UserCode = TestData.Unique("UC");
            account.Save();
            var repository = RepositorySetup.Setup();
            // ProcessPrivateAd looks up category 77 and listing L100, so both must exist in the
            // repository first.
            repository.Save(new Categories { ID = 77, Name = "Boats" });
            repository.Save(new Listings { Code = "L100", CatID = 77, LocStateProvince = "NSW" });

            var ad = PrivateUserHelper.ProcessPrivateAd(account.ID, "L100", "77", "Boats", "NSW", 19.95m, TestData.Card(), "10.0.0.1");
            Assert.False(ad.HadErrors, ad.Message);
            // Placing the ad only pre-authorises: the payment stays Pending until completed.
            Assert.Equal(PaymentStatus.Pending, DataHelper.Payments.SelectSingle(ad.PaymentID).PaymentStatus);

            var completed = PrivateUserHelper.ProcessAuthComplete(ad.PaymentID, "admin");
            Assert.False(completed.HadErrors, completed.Message);
            // A second completion of the same payment is refused.
            Assert.True(PrivateUserHelper.ProcessAuthComplete(ad.PaymentID, "admin").HadErrors);
            var booking = AccountHelper.GetAccount(account.ID).Bookings.Single();
            // The booking number is "AD" followed by the listing code: "AD" + "L100" gives
            // "ADL100".
            Assert.Equal("ADL100", booking.BookingNumber);
            var service = booking.BillableItems.Single().BillableServices.Single();
            Assert.Equal("Boats", service.Category);
            Assert.Equal("L100", service.ServiceDictionary["ListingCode"]);
            Assert.Equal(PaymentStatus.Complete, DataHelper.Payments.SelectSingle(ad.PaymentID).PaymentStatus);

            var other = PrivateUserHelper.ProcessPrivateAd(account.ID, "L100", "77", "Boats", "NSW", 5m, TestData.Card(), "10.0.0.1");
            StandIns.Eway.Approve = false;
            // A declined completion reports the gateway code and text in Message. The payment can
            // still be voided afterwards, which moves it to Cancelled.
            var refused = PrivateUserHelper.ProcessAuthComplete(other.PaymentID, "admin");
            Assert.True(refused.HadErrors);
            Assert.Equal("05,Do Not Honour", refused.Message);
            StandIns.Eway.Approve = true;
            Assert.False(PrivateUserHelper.ProcessAuthVoid(other.PaymentID, "admin", "Withdrawn").HadErrors);
            Assert.Equal(PaymentStatus.Cancelled, DataHelper.Payments.SelectSingle(other.PaymentID).PaymentStatus);
            // Both lookups, by UserCode and by account ID, see the same two payments.
            Assert.Equal(2, PrivateUserHelper.GetUserPayments(account.UserCode).Count);
            Assert.Equal(2, PrivateUserHelper.GetUserPayments(account.ID).Count);

            StandIns.Eway.Approve = false;
            // A declined pre-authorisation records a third payment, marked Failed. It is the
            // latest by ID.
            var declined = PrivateUserHelper.ProcessPrivateAd(account.ID, "L100", "77", "Boats", "NSW", 5m, TestData.Card(), "10.0.0.1");
            Assert.True(declined.HadErrors);
            Assert.Equal(PaymentStatus.Failed, PrivateUserHelper.GetUserPayments(account.ID).OrderBy(p => p.ID).Last().PaymentStatus);
            Assert.True(PrivateUserHelper.ProcessAuthComplete(-1, "admin").HadErrors);
        }

        [Fact]
        public void ManualPaymentsRefundsAndStatusChangesAreReconciled()
        {
            var account = TestData.NewAccount();
            var invoice = TestData.NewInvoice(account, 80, DateTime.Today);

            // A completed cheque of 80 reconciles straight away and pays the 80 invoice.
            var cheque = AccountHelper.InsertManualPayment(account.ID, 80, PaymentMethod.Cheque, DateTime.Today, "Cheque 123", "CHQ123", PaymentStatus.Complete, "operator");
            Assert.Equal(InvoiceStatus.PaidFromCredit, AccountHelper.GetInvoice(invoice.ID).Status);

            // The refund is a new payment row with IsRefund set and the full 80. The cheque
            // becomes Refunded and the invoice goes back to Unpaid.
            var refund = AccountHelper.RefundPayment(account.ID, cheque.ID, "operator", PaymentMethod.Cheque, "cheque");
            Assert.True(refund.IsRefund);
            Assert.Equal(80, refund.PaymentAmount);
            Assert.Equal(PaymentStatus.Refunded, DataHelper.Payments.SelectSingle(cheque.ID).PaymentStatus);
            Assert.Equal(InvoiceStatus.Unpaid, AccountHelper.GetInvoice(invoice.ID).Status);
            var owing = AccountHelper.GetAccount(account.ID);
            // The account shows the debt as -80 while the statement shows it as a positive 80
            // owed.
            Assert.Equal(-80, owing.CurrentBalance);
            Assert.Equal(0, owing.TotalPaid);
            Assert.Equal(80, AccountHelper.GetStatement(account.ID, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)).Balance);
            // Refunding a refund, or refunding the same payment twice, returns null.
            Assert.Null(AccountHelper.RefundPayment(account.ID, refund.ID, "operator", PaymentMethod.Cheque, "cheque"));
            Assert.Null(AccountHelper.RefundPayment(account.ID, cheque.ID, "operator", PaymentMethod.Cheque, "cheque"));

            // A Pending cash payment of 100 already counts toward the invoice, which shows
            // PaidFromCredit.
            var cash = PaymentHelper.InsertPayment(account.ID, account.VendorID, "AUD", 100, PaymentStatus.Pending, PaymentMethod.Cash, DateTime.Today, "Cash", "Counter", "R1", null, false);
            Assert.Equal(InvoiceStatus.PaidFromCredit, AccountHelper.GetInvoice(invoice.ID).Status);
            // Moving the payment to Failed sets its notification to UpdateUnsent and unpays the
            // invoice again.
            var updated = AccountHelper.UpdatePaymentStatus(account.ID, cash.ID, "operator", PaymentStatus.Failed, "Bounced");
            Assert.Equal(NotificationStatus.UpdateUnsent, updated.NotificationStatus);
            Assert.Equal(InvoiceStatus.Unpaid, AccountHelper.GetInvoice(invoice.ID).Status);
            // A payment ID paired with the wrong account ID returns null.
            Assert.Null(AccountHelper.UpdatePaymentStatus(account.ID + 1, cash.ID, "operator", PaymentStatus.Complete, null));

            // A refund with no source payment is a standalone credit. TotalPaid was 0 after the
            // failed cash, so it becomes -15.
            AccountHelper.CreateRefund(account.ID, null, 15, "operator", PaymentMethod.Cash, "cash");
            Assert.Equal(-15, AccountHelper.GetAccount(account.ID).TotalPaid);
        }

        [Fact]
        public void PartRefundIsTakenOffThePaymentItRefunds()
        {
            var account = TestData.NewAccount();
            TestData.NewInvoice(account, 100, DateTime.Today);
            var cheque = AccountHelper.InsertManualPayment(account.ID, 100, PaymentMethod.Cheque, DateTime.Today, "Cheque 124", "CHQ124", PaymentStatus.Complete, "operator");

            // A part refund of 40 off the 100 cheque: TotalPaid 100 - 40 = 60, and the account is
            // 40 short, shown as -40 on the account and +40 on the statement.
            AccountHelper.CreateRefund(account.ID, cheque.ID, 40, "operator", PaymentMethod.Cheque, "cheque");
            var reconciled = AccountHelper.GetAccount(account.ID);
            Assert.Equal(60, reconciled.TotalPaid);
            Assert.Equal(-40, reconciled.CurrentBalance);
            Assert.Equal(40, AccountHelper.GetStatement(account.ID, DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1)).Balance);
        }

        [Fact]
        public void ReconciliationPaysOldestCoveredInvoicesFromPaymentsAndCredits()
        {
            var account = TestData.NewAccount();
            var first = TestData.NewInvoice(account, 100, DateTime.Today.AddDays(-40));
            var second = TestData.NewInvoice(account, 50, DateTime.Today.AddDays(-10));
            // The credit note of -30 counts as credit alongside the 90 payment. The failed 500
            // payment counts for nothing.
            TestData.NewInvoice(account, -30, DateTime.Today, InvoiceStatus.Credited, creditNote: true);
            TestData.NewPayment(account, 90, DateTime.Today);
            TestData.NewPayment(account, 500, DateTime.Today, PaymentStatus.Failed);

            AccountHelper.ReconcileAllAccounts();

            // Available credit is 90 + 30 = 120. The oldest invoice takes 100, and the remaining
            // 20 cannot cover the 50, so the second invoice stays Unpaid.
            Assert.Equal(InvoiceStatus.PaidFromCredit, AccountHelper.GetInvoice(first.ID).Status);
            Assert.Equal(InvoiceStatus.Unpaid, AccountHelper.GetInvoice(second.ID).Status);
            var reconciled = AccountHelper.GetAccount(account.ID);
            // TotalInvoiced nets the credit note: 100 + 50 - 30 = 120.
            Assert.Equal(120, reconciled.TotalInvoiced);
            Assert.Equal(90, reconciled.TotalPaid);
        }
    }
}
