using System;
using System.Linq;
using EasyList.Data.DAL.Repository.Entity.Queue;
using VelteVo.Accounts;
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
        public OrderWorkflowTests()
        {
            StandIns.Eway.Approve = true;
            StandIns.Messaging.Messages.Clear();
            StandIns.WebRequestFrom("203.0.113.7");
        }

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
                var submitted = Sales_OrderHelper.SubmitOrder(context, id, null, "rep");
                Assert.Equal("Awaiting Acceptance", submitted.OrderStatus);
                Assert.Equal("rep", submitted.SubmittedBy);
                var account = AccountHelper.GetAccount(submitted.AccountId.Value);
                Assert.Equal(order.UserName, account.MemberID);
                Assert.Equal(new[] { "Manager" }, Uniquemail.SingleSignOn.SSOHelper.GetUser(order.UserName).Groups);
                var email = (SendEmailRequest)StandIns.Messaging.Messages.Single();
                Assert.Equal("SalesOrderAcceptanceEmailWithWebLink", email.TemplateName);
                Assert.Equal(id.ToString(), email.NameValues["Id"]);
            }
            using (var context = new AccountsDBDataContext())
            {
                var accepted = Sales_OrderHelper.AcceptOrder(context, id, TestData.Card(), "Sam Buyer");
                Assert.Equal("Accepted", accepted.OrderStatus);
                Assert.Equal("Payment Complete", accepted.PaymentStatus);
                Assert.Equal("203.0.113.7", accepted.AcceptedByIP);
                var payment = DataHelper.Payments.SelectSingle(accepted.PaymentId.Value);
                Assert.Equal(120, payment.PaymentAmount);
                Assert.Equal(PaymentStatus.Complete, payment.PaymentStatus);
            }
            var customer = StandIns.Messaging.Messages.OfType<SendEmailRequest>().Last();
            Assert.Equal("sam@example.com", customer.To);
            Assert.Equal("Thank you for your payment", customer.NameValues["Subject"]);
        }
    }
}
