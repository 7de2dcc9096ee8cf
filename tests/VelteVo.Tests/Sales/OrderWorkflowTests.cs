using System;
using System.Linq;
using EasyList.Data.DAL.Repository.Entity.Queue;
using VelteVo.Accounts;
using VelteVo.Sales;
using VelteVo.Sales.BLL;
using VelteVo.Sales.DAL;
using AccountsDBDataContext = VelteVo.Sales.DAL.AccountsDBDataContext;
using PaymentStatus = VelteVo.Accounts.PaymentStatus;
using Xunit;

namespace VelteVo.Tests.Sales
{
    [Collection("stand-ins")]
    public class OrderWorkflowTests
    {
        /// <summary>
        /// Before each test this sets approval and empties the message log, so counts such as
        /// Single() see only this test's messages. It also sets the request address that acceptance
        /// records as AcceptedByIP.
        /// </summary>
        public OrderWorkflowTests()
        {
            StandIns.Eway.Approve = true;
            StandIns.Messaging.Messages.Clear();
            StandIns.WebRequestFrom("203.0.113.7");
        }

        /// <summary>
        /// Saves in a context of its own and returns only the ID, so each test reloads the order in
        /// whatever context it then uses.
        /// </summary>
        private static Guid SavedOrder(Sales_Order order)
        {
            using (var context = new AccountsDBDataContext())
                return Sales_OrderHelper.SaveOrder(context, order, "rep").Id;
        }

        [Fact]
        public void OrderIsSubmittedThenAcceptedWithACardCharge()
        {
            var order = SalesData.NewOrder();
            Guid id = SavedOrder(order);
            using (var context = new AccountsDBDataContext())
            {
                // Submitting provisions an account whose MemberID is the order's user name and an
                // SSO user in the Manager group. It also sends exactly one acceptance email
                // carrying the order ID.
                var submitted = Sales_OrderHelper.SubmitOrder(context, id, null, "rep");
                Assert.Equal("Awaiting Acceptance", submitted.OrderStatus);
                Assert.Equal("rep", submitted.SubmittedBy);
                var account = AccountHelper.GetAccount(submitted.AccountId.Value);
                Assert.Equal(order.UserName, account.MemberID);
                Assert.Equal(new[] { "Manager" }, Uniquemail.SingleSignOn.SSOHelper.GetUser(order.UserName).Groups);
                var email = (SendEmailRequest)StandIns.Messaging.Messages.Single();
                Assert.Equal("SalesOrderAcceptanceEmailWithWebLink", email.TemplateName);
                Assert.Equal(id.ToString(), email.NameValues["Id"]);
                Guid unknown = Guid.NewGuid();
                // An unknown ID throws, and the message names the missing order.
                Assert.Equal("Sales Order: " + unknown + " not found.", Assert.Throws<ApplicationException>(() => Sales_OrderHelper.SubmitOrder(context, unknown, null, "rep")).Message);
            }
            using (var context = new AccountsDBDataContext())
            {
                // Acceptance charges the card for the default 120 and records the address set in
                // the constructor.
                var accepted = Sales_OrderHelper.AcceptOrder(context, id, TestData.Card(), "Sam Buyer");
                Assert.Equal("Accepted", accepted.OrderStatus);
                Assert.Equal("Payment Complete", accepted.PaymentStatus);
                Assert.Equal("203.0.113.7", accepted.AcceptedByIP);
                var payment = DataHelper.Payments.SelectSingle(accepted.PaymentId.Value);
                Assert.Equal(120, payment.PaymentAmount);
                Assert.Equal(PaymentStatus.Complete, payment.PaymentStatus);
            }
            // The last email thanks the customer at the contact address for the 120.00 payment,
            // and the ops team is also emailed.
            var customer = StandIns.Messaging.Messages.OfType<SendEmailRequest>().Last();
            Assert.Equal("sam@example.com", customer.To);
            Assert.Equal("Thank you for your payment", customer.NameValues["Subject"]);
            Assert.Contains("Your payment of AUD 120.00 has been received", customer.NameValues["Message"]);
            Assert.Contains(StandIns.Messaging.Messages.OfType<SendEmailRequest>(), m => m.To == "ops@example.com");
        }

        /// <summary>
        /// Saves and submits in two steps, so the order stays stored even when submission throws,
        /// as the pay-upon-order test relies on.
        /// </summary>
        private static Sales_Order Submitted(Sales_Order order, CreditCardInfo card = null)
        {
            Guid id = SavedOrder(order);
            using (var context = new AccountsDBDataContext())
                return Sales_OrderHelper.SubmitOrder(context, id, card, "rep");
        }

        [Fact]
        public void CardPaidUponOrderIsPreAuthorisedAtSubmitAndCapturedAtAcceptance()
        {
            var order = SalesData.NewOrder(charge: 99.95m);
            order.PaymentMethod = "Credit Card Upon Order";
            order.PaymentSchedule = "50% Upon Acceptance";
            order.PaymentScheduleComments = "Rest on delivery";
            // Paying upon order needs a card at submission; without one it throws, but the saved
            // order remains for the retry below.
            Assert.Equal("Credit Card information is empty.", Assert.Throws<ApplicationException>(() => Submitted(order)).Message);

            using (var context = new AccountsDBDataContext())
            {
                var stored = context.Sales_Orders.Single(o => o.Id == order.Id);
                // With a card, submission only pre-authorises: the payment stays Pending with
                // pre-auth details.
                stored = Sales_OrderHelper.SubmitOrder(context, order.Id, TestData.Card(), "rep");
                Assert.Equal("Pre-Authorised", stored.PaymentStatus);
                // The 50% schedule halves the charge: 99.95 × 0.5 = 49.975, with no rounding
                // applied.
                Assert.Equal(49.975m, VelteVo.Sales.BLL.PaymentHelper.GetAmountToCharge(context, order.Id));
                var preAuth = DataHelper.Payments.SelectSingle(stored.PaymentId.Value);
                Assert.Equal(PaymentStatus.Pending, preAuth.PaymentStatus);
                Assert.Equal("PreAuthTransactionInfo", preAuth.PaymentDetailsType);
            }
            using (var context = new AccountsDBDataContext())
            {
                // Acceptance with no card captures the pre-auth, so that payment becomes Complete.
                // The remaining half leaves the order Awaiting Other Payment, and finance is
                // emailed. A second acceptance is refused.
                var accepted = Sales_OrderHelper.AcceptOrder(context, order.Id, (CreditCardInfo)null, "Sam Buyer");
                Assert.Equal("Awaiting Other Payment", accepted.PaymentStatus);
                Assert.Equal(PaymentStatus.Complete, DataHelper.Payments.SelectSingle(accepted.PaymentId.Value).PaymentStatus);
                Assert.Equal("This order has already been accepted.", Assert.Throws<ApplicationException>(() => Sales_OrderHelper.AcceptOrder(context, order.Id, (CreditCardInfo)null, "Sam Buyer")).Message);
            }
            Assert.Contains(StandIns.Messaging.Messages.OfType<SendEmailRequest>(), m => m.To == "finance@example.com");
        }

        [Fact]
        public void DeclinedCardAtAcceptanceLeavesTheOrderAwaitingWithAFailedPayment()
        {
            var order = Submitted(SalesData.NewOrder());
            // Approval is switched off only after submission, so just the acceptance charge is
            // declined.
            StandIns.Eway.Approve = false;
            using (var context = new AccountsDBDataContext())
            {
                var refused = Assert.Throws<ApplicationException>(() => Sales_OrderHelper.AcceptOrder(context, order.Id, TestData.Card(), "Sam Buyer"));
                Assert.Contains("05,Do Not Honour", refused.Message);
            }
            // A fresh context shows the failed charge was stored: the order is still awaiting
            // acceptance, with its payment marked failed.
            using (var context = new AccountsDBDataContext())
            {
                var stored = context.Sales_Orders.Single(o => o.Id == order.Id);
                Assert.Equal("Awaiting Acceptance", stored.OrderStatus);
                Assert.Equal("Payment Failed", stored.PaymentStatus);
                Assert.Equal(PaymentStatus.Failed, DataHelper.Payments.SelectSingle(stored.PaymentId.Value).PaymentStatus);
            }
        }

        /// <summary>
        /// Builds a token-payment message from the stored order and sends it to the shared page's
        /// access-code URL. The code it returns is what the string overload of AcceptOrder takes in
        /// place of card details.
        /// </summary>
        private static string AccessCodeFor(AccountsDBDataContext context, Guid id)
        {
            var providers = VelteVo.EwayAPI.SecurePayment.PaymentFactory.SetupProviders();
            var message = VelteVo.Sales.SalesPaymentMessageCreator.CreateBasicPaymentMessage(context.Sales_Orders.Single(o => o.Id == id));
            message.Method = VelteVo.EwayAPI.SecurePayment.Method.TokenPayment;
            message.RedirectUrl = "http://localhost/accepted";
            return providers.SharedPageProvider.SendPayment<VelteVo.EwayAPI.SecurePayment.ResponsivePage.SendPaymentReponsiveMessage, VelteVo.EwayAPI.SecurePayment.ResponsivePage.SendPaymentResponsiveResponse>(providers.Settings.SharedPaymentGetAccessCodeURL, message).AccessCode;
        }

        [Fact]
        public void OrderIsAcceptedThroughTheSharedPagesAccessCode()
        {
            var order = Submitted(SalesData.NewOrder(charge: 80.50m));
            using (var context = new AccountsDBDataContext())
            {
                var accepted = Sales_OrderHelper.AcceptOrder(context, order.Id, AccessCodeFor(context, order.Id), "Sam Buyer");
                Assert.Equal("Accepted", accepted.OrderStatus);
                Assert.Equal("Payment Complete", accepted.PaymentStatus);
                var payment = DataHelper.Payments.SelectSingle(accepted.PaymentId.Value);
                Assert.Equal(80.50m, payment.PaymentAmount);
                Assert.Equal(8050, StandIns.Eway.Transactions[payment.PaymentReference].Amount);
                Assert.NotNull(AccountHelper.GetAccount(accepted.AccountId.Value).CustomerTokenId);
            }
        }

        [Fact]
        public void DeclinedTokenChargeThroughTheAccessCodeLeavesTheOrderUnaccepted()
        {
            var order = Submitted(SalesData.NewOrder(charge: 80.50m));
            StandIns.Eway.Approve = false;
            using (var context = new AccountsDBDataContext())
            {
                // Getting the code still works while declines are on; only the charge made at
                // acceptance fails.
                string code = AccessCodeFor(context, order.Id);
                Assert.Contains("Do Not Honour", Assert.Throws<ApplicationException>(() => Sales_OrderHelper.AcceptOrder(context, order.Id, code, "Sam Buyer")).Message);
                Assert.Contains("Invalid EWAY_ACCESSCODE", Assert.Throws<ApplicationException>(() => Sales_OrderHelper.AcceptOrder(context, order.Id, "AC0", "Sam Buyer")).Message);
            }
            // After both failures, the order read back is still unaccepted.
            using (var context = new AccountsDBDataContext())
                Assert.Equal("Awaiting Acceptance", context.Sales_Orders.Single(o => o.Id == order.Id).OrderStatus);
        }

        [Fact]
        public void OtherPaymentIsAcceptedThenLinkedToAManualPayment()
        {
            var order = SalesData.NewOrder();
            order.PaymentMethod = "Other Payment Method";
            order.PaymentMethodComments = "Bank transfer";
            order = Submitted(order);
            using (var context = new AccountsDBDataContext())
                Assert.Equal("Awaiting Other Payment", Sales_OrderHelper.AcceptOrder(context, order.Id, (CreditCardInfo)null, "Sam Buyer").PaymentStatus);
            var payment = AccountHelper.InsertManualPayment(order.AccountId.Value, 120, VelteVo.Accounts.PaymentMethod.DirectDebit, DateTime.Today, "Transfer", "EFT1", PaymentStatus.Complete, "finance");
            // Cleared so the checks below see only the emails that linking sends.
            StandIns.Messaging.Messages.Clear();
            using (var context = new AccountsDBDataContext())
            {
                // Linking a completed manual payment finishes the order and points PaymentId at
                // it. Ops is emailed first and the customer last; a second link is refused because
                // the order is no longer pending.
                var linked = Sales_OrderHelper.LinkManualPayment(context, order.Id, payment.ID, "finance");
                Assert.Equal("Payment Complete", linked.PaymentStatus);
                Assert.Equal(payment.ID, linked.PaymentId);
                var recipients = StandIns.Messaging.Messages.OfType<SendEmailRequest>().Select(m => m.To).ToList();
                Assert.Equal("ops@example.com", recipients.First());
                Assert.Equal("sam@example.com", recipients.Last());
                Assert.Equal("Sales Order is not pending for payment.", Assert.Throws<ApplicationException>(() => Sales_OrderHelper.LinkManualPayment(context, order.Id, payment.ID, "finance")).Message);
            }
        }

        [Fact]
        public void NotificationsGoToTheTeamsTheSalesRepAndOnTheSmsChannelTheCustomersMobile()
        {
            // This SSO user's login matches the SalesRep address that NewOrder sets, so
            // notifications can find the rep's name and email.
            Uniquemail.SingleSignOn.SSOHelper.InsertUser(new Uniquemail.SingleSignOn.User { LoginName = "rep@example.com", FirstName = "Rita", LastName = "Rep", EmailAddress = "rita@example.com" });
            var order = SalesData.NewOrder();
            order.PaymentMethod = "Other Payment Method";
            order.PaymentMethodComments = "Cheque";
            order = Submitted(order);
            using (var context = new AccountsDBDataContext())
            {
                // The SMS channel adds a text to the contact mobile on top of the emails.
                Sales_OrderHelper.AcceptOrder(context, order.Id, (CreditCardInfo)null, "Sam Buyer", VelteVo.Sales.AcceptanceChannel.SMS);
                var recipients = StandIns.Messaging.Messages.OfType<SendEmailRequest>().Select(m => m.To).ToList();
                // The first email is the acceptance request sent at submission. Acceptance then
                // emails finance, the rep and the customer, in that order.
                Assert.Equal(new[] { "sam@example.com", "finance@example.com", "rita@example.com", "sam@example.com" }, recipients);
                Assert.Contains("Rita Rep", ((SendEmailRequest)StandIns.Messaging.Messages[2]).NameValues["Message"]);
                // 0400111222 is sent in international form as +61400111222.
                Assert.Equal("+61400111222", StandIns.Messaging.Messages.OfType<SendSMSRequest>().Single().ToNumber);

            }
        }

        [Fact]
        public void AcceptanceRequestGoesByEachMethodAndPendingSmsOrdersAreFoundByAnyNumberForm()
        {
            var sms = SalesData.NewOrder(acceptance: "SMS Response");
            // A random mobile keeps this order from matching pending orders stored by other runs,
            // since lookups are by number.
            sms.AcceptanceMobile = "0400" + new Random().Next(100000, 999999);
            sms = Submitted(sms);
            var text = (SendSMSRequest)StandIns.Messaging.Messages.Single();
            Assert.Equal("SalesOrderAcceptanceSMSWithResponse", text.TemplateName);
            // For example 0400123456 is sent to "+614" + "00123456", which is +61400123456.
            Assert.Equal("+614" + sms.AcceptanceMobile.Substring(2), text.ToNumber);

            using (var context = new AccountsDBDataContext())
            {
                // The pending order is found from both the international and the local form of the
                // number.
                Assert.Equal(sms.Id, AcceptanceHelper.GetPendingAcceptanceOrderByMobileNumber(context, text.ToNumber).Single().Id);
                Assert.Equal(sms.Id, AcceptanceHelper.GetPendingAcceptanceOrderByMobileNumber(context, sms.AcceptanceMobile).Single().Id);
                var second = SalesData.NewOrder(acceptance: "SMS Response");
                second.AcceptanceMobile = sms.AcceptanceMobile;
                // A second pending order on the same mobile is refused at submission. The Skip(1)
                // check below shows it sent no message.
                Assert.StartsWith("There is already a pending order with ID: " + sms.Id, Assert.Throws<ApplicationException>(() => Submitted(second)).Message);

                var both = Submitted(SalesData.NewOrder(acceptance: "Email With Web Link+SMS With Web Link"));
                // The combined method sends both requests, email first and then SMS, after the
                // earlier SMS.
                Assert.Equal(new[] { "SalesOrderAcceptanceEmailWithWebLink", "SalesOrderAcceptanceSMSWithWebLink" },
                    StandIns.Messaging.Messages.Skip(1).Select(m => m is SendEmailRequest ? ((SendEmailRequest)m).TemplateName : ((SendSMSRequest)m).TemplateName));

                var badNumber = context.Sales_Orders.Single(o => o.Id == both.Id);
                // A mobile that cannot be formatted makes a later acceptance send throw.
                badNumber.AcceptanceMobile = "call me";
                context.SubmitChanges();
                Assert.Equal("Invalid number", Assert.Throws<ApplicationException>(() => AcceptanceHelper.SendAcceptance(context, both.Id, "rep")).Message);
            }
            // Both a leading 0 and a leading 61 give the same +61 form.
            Assert.Equal("+61412345678", AcceptanceHelper.FormatMobileNumber("0412345678"));
            Assert.Equal("+61412345678", AcceptanceHelper.FormatMobileNumber("61412345678"));
        }

        [Fact]
        public void ProvisioningMakesTheAccountAndUsersOnceAndUpdatesThemOnResubmit()
        {
            // Submission provisions an EasyList user with an 8-character UserCode shared with the
            // SSO user. It also creates the user's catalog, feed settings and lookups, and sets a
            // password other than "default".
            var order = Submitted(SalesData.NewOrder("Theta Tiles"));
            var repository = EasyList.Data.DAL.Repository.RepositorySetup.Setup();
            var user = repository.Single<EasyList.Data.DAL.Repository.Entity.Users>(u => u.UserName == order.UserName);
            Assert.Equal(8, user.UserCode.Length);
            Assert.Equal(user.UserCode, Uniquemail.SingleSignOn.SSOHelper.GetUser(order.UserName).UserCode);
            Assert.NotNull(repository.Single<EasyList.Data.DAL.Repository.Entity.ListingCatalog>(c => c.UserCode == user.UserCode));
            Assert.NotNull(repository.Single<EasyList.Data.DAL.Repository.Entity.FeedOutDistSettings>(f => f.UserCode == user.UserCode));
            Assert.NotNull(repository.Single<EasyList.Data.DAL.Repository.Entity.UserLookups>(l => l._UserID == user._id));
            Assert.NotEqual("default", user.PasswordMD5);

            using (var context = new AccountsDBDataContext())
            {
                var stored = context.Sales_Orders.Single(o => o.Id == order.Id);
                // Changing the stored address and resubmitting without a card records
                // ResubmittedBy. The new address is pushed to both the account and the SSO user.
                stored.AddressLine1 = "9 New St";
                context.SubmitChanges();
                Assert.Equal("Awaiting Acceptance", Sales_OrderHelper.SubmitOrder(context, order.Id, "rep").OrderStatus);
                Assert.Equal("rep", stored.ResubmittedBy);
            }
            Assert.Equal("9 New St", AccountHelper.GetAccount(order.AccountId.Value).Address1);
            Assert.Equal("9 New St", Uniquemail.SingleSignOn.SSOHelper.GetUser(order.UserName).Address1);

            // Same company and user name but a different registration number: submission is
            // refused, while the matching search still finds the first account.
            var duplicate = SalesData.NewOrder("Theta Tiles");
            duplicate.UserName = order.UserName;
            duplicate.CompanyRegistrationNumber = "ABN 1";
            Assert.StartsWith("The User Name you entered is already associated", Assert.Throws<ApplicationException>(() => Submitted(duplicate)).Message);
            using (var context = new AccountsDBDataContext())
            {
                var matches = ProvisionHelper.TrySearchMatchingAccounts(context, duplicate.Id);
                Assert.Contains(matches, a => a.ID == order.AccountId.Value);
            }
        }
    
        [Fact]
        public void NotificationTextsFollowRecipientNotificationAndContentType()
        {
            // The weekly item is priced at 10 while the charge is 43.33. The customer SMS below
            // quotes "$10.00 per week", so a weekly text uses the sale price.
            var weekly = SalesData.NewOrder(charge: 43.33m);
            weekly.Sales_OrderItems[0].PriceType = "Weekly";
            weekly.Sales_OrderItems[0].SalePrice = 10;
            Guid weeklyId = SavedOrder(weekly);
            Guid yearlyId = SavedOrder(SalesData.NewOrder(charge: 250));
            using (var context = new AccountsDBDataContext())
            {
                // Reads the notification text for a given order, recipient, event and channel;
                // only saved orders are used, and none is submitted.
                Func<Guid, RecipientType, NotificationType, ContentType, string> text = (id, r, n, c) => NotificationHelper.GetNotificationContent(context, id, r, n, c);
                Assert.StartsWith("To confirm your order of $250.00 and accept", text(yearlyId, RecipientType.Customer, NotificationType.Acceptance, ContentType.SMS));
                Assert.StartsWith("To confirm your order of $10.00 per week", text(weeklyId, RecipientType.Customer, NotificationType.Acceptance, ContentType.SMS));
                Assert.StartsWith("Sorry, we were unable to process your order of $250.00.", text(yearlyId, RecipientType.Customer, NotificationType.AcceptanceFailed, ContentType.SMS));
                Assert.StartsWith("Your product order of $250.00 has now been confirmed successfully", text(yearlyId, RecipientType.Customer, NotificationType.HasBeenAccepted, ContentType.SMS));
                Assert.Equal("Sorry, we were unable to process your order.", text(yearlyId, RecipientType.Customer, NotificationType.SMSAcceptableOrderNotFound, ContentType.SMS));
                Assert.Contains("Good news, another new sale!", text(yearlyId, RecipientType.OpsTeam, NotificationType.PaymentCompleted, ContentType.Email));
                // An SMS acceptance text for the ops team is an empty string.
                Assert.Equal("", text(yearlyId, RecipientType.OpsTeam, NotificationType.Acceptance, ContentType.SMS));
            }
        }
    }
}
