/*
 * Walks one customer through a whole sale and prints each result. It saves a vendor and a product,
 * then saves an order with one item, submits it and accepts it. It records a manual bank payment,
 * links it to the order and reconciles the account. It prints the statement and then tries a card
 * charge. Stages pass the order along by its Guid and the account by its numeric id, and each
 * order stage uses its own data context. A simulated web request is installed first, so later
 * calls reading HttpContext.Current find a client address.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Hosting;
using VelteVo.Accounts;
using VelteVo.Sales;
using VelteVo.Sales.BLL;
using VelteVo.Sales.DAL;
using AccountsDBDataContext = VelteVo.Sales.DAL.AccountsDBDataContext;
using PaymentMethod = VelteVo.Accounts.PaymentMethod;
using PaymentStatus = VelteVo.Accounts.PaymentStatus;
using PaymentHelper = VelteVo.Accounts.PaymentHelper;
using Vendor = VelteVo.Accounts.Vendor;

namespace VelteVo.Example
{
    /// <summary>
    /// Goes once through the main flow the way the sales and billing sites call the library, printing what comes back.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // A 14-digit timestamp to the second, appended to the vendor name, product code, user
            // name and payment reference, so runs started in different seconds use different
            // values.
            string run = DateTime.Now.ToString("yyyyMMddHHmmss");
            ServeRequestFrom("203.0.113.7");

            var vendor = new Vendor { Name = "Harbour Classifieds " + run, AgencyID = 0, EwayAccountID = "91234567", SSOWebsiteName = "listings.example" }.Save();
            Console.WriteLine("Vendor {0}: {1}", vendor.ID, vendor.Name);

            Guid orderId;
            // Each stage gets a fresh context, so nothing tracked in one stage is reused by the
            // next; only orderId is carried forward.
            using (var context = new AccountsDBDataContext())
            {
                var product = Sales_ProductHelper.Save(context, new Sales_Product { Code = "WEB" + run, Description = "Website listing", RetailPrice = 1200, FloorPrice = 900 }, "admin");
                Console.WriteLine("Product {0}: {1}, retail {2:N2}", product.Code, product.Description, product.RetailPrice);

                var order = new Sales_Order
                {
                    SalesRep = "rep@example.com", CompanyName = "Bayside Bakery", ContactFirstName = "Sam", ContactLastName = "Baker",
                    AddressLine1 = "5 Long Rd", Country = "AU", StateOrTerritory = "NSW", StateOrTerritoryName = "New South Wales", PostCode = "2000",
                    SuburbOrDistrict = "Sydney", ContactPhone = "0299991111", ContactMobile = "0400111222", ContactEmail = "sam@example.com",
                    UserName = "bayside" + run, PaymentMethod = "Other Payment Method", PaymentMethodComments = "Bank transfer",
                    PaymentSchedule = "100% Upon Acceptance", AcceptanceMethod = "Email With Web Link", AcceptanceEmail = "sam@example.com",
                };
                // Sold below the 1200 retail price and above the 900 floor price; the charge price
                // of 1000 matches the manual payment recorded later.
                order.Sales_OrderItems.Add(new Sales_OrderItem { ProductCode = product.Code, PriceType = "Yearly", RetailPrice = 1200, SalePrice = 1000, ChargePrice = 1000 });
                orderId = Sales_OrderHelper.SaveOrder(context, order, "rep").Id;
                Console.WriteLine("Order {0} saved: {1}, {2} item(s)", orderId, order.OrderStatus, order.Sales_OrderItems.Count);
            }

            long accountId;
            using (var context = new AccountsDBDataContext())
            {
                var order = Sales_OrderHelper.SubmitOrder(context, orderId, null, "rep");
                // .Value throws InvalidOperationException if the submitted order has no account
                // id, and every later step needs that id.
                accountId = order.AccountId.Value;
                var account = AccountHelper.GetAccount(accountId);
                Console.WriteLine("Order submitted: {0}; account {1} ({2}) provisioned for {3}", order.OrderStatus, account.ID, account.CustomerRef, account.MemberID);
            }

            using (var context = new AccountsDBDataContext())
            {
                // Casting null to CreditCardInfo picks the AcceptOrder overload that takes card
                // details, with no card given.
                var order = Sales_OrderHelper.AcceptOrder(context, orderId, (CreditCardInfo)null, "Sam Baker");
                Console.WriteLine("Order accepted: {0}, payment {1}, by {2} from {3}", order.OrderStatus, order.PaymentStatus, order.AcceptedBy, order.AcceptedByIP);
            }

            var payment = AccountHelper.InsertManualPayment(accountId, 1000, PaymentMethod.DirectDebit, DateTime.Today, "Bank transfer", "EFT" + run, PaymentStatus.Complete, "finance");
            using (var context = new AccountsDBDataContext())
            {
                var order = Sales_OrderHelper.LinkManualPayment(context, orderId, payment.ID, "finance");
                Console.WriteLine("Payment {0} of {1:N2} recorded: {2}; order payment {3}", payment.ID, payment.PaymentAmount, payment.StatusDescription, order.PaymentStatus);
            }

            AccountHelper.ReconcileAccount(accountId);
            var reconciled = AccountHelper.GetAccount(accountId);
            Console.WriteLine("Account reconciled: invoiced {0:N2}, paid {1:N2}", reconciled.TotalInvoiced, reconciled.TotalPaid);
            // The range runs from a month back to tomorrow, so entries dated today fall inside it
            // whether or not the end bound is inclusive.
            var statement = AccountHelper.GetStatement(accountId, DateTime.Today.AddMonths(-1), DateTime.Today.AddDays(1));
            foreach (var item in statement)
                Console.WriteLine("  {0:d} {1,-10} {2,-30} debit {3,8:N2} credit {4,8:N2}", item.Date, item.Type, item.Description, item.Debit, item.Credit);
            Console.WriteLine("Statement balance: {0:N2}", statement.Balance);

            var card = new CreditCardInfo { CardHolderName = "Sam Baker", CardType = "Visa", CardNumber = "4444333322221111", SecurityNumber = "123", ExpiryMonth = 12, ExpiryYear = 2030 };
            var charge = PaymentHelper.ProcessAccountPayment(reconciled, 49.95m, card, "203.0.113.7", "billing");
            Console.WriteLine("Card charge of 49.95: {0}, \"{1}\"", charge.Successful ? "approved" : "declined", charge.Message);
        }

        /// <summary>
        /// The web request a site would be serving. Mono's System.Web puts its web.config system in place of the
        /// application's configuration on first use; this console host has no web.config, so App.config is put back.
        /// </summary>
        private static void ServeRequestFrom(string address)
        {
            // This is the private static field holding ConfigurationManager's current
            // configuration system, and its value is saved before System.Web can replace it.
            // GetField gives null if the runtime has no such field, and GetValue then throws.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic);
            object appConfig = configSystem.GetValue(null);
            HttpContext.Current = new HttpContext(new ClientRequest(address));
            // Reading a server variable makes System.Web set up its configuration now, before the
            // saved value is restored; otherwise the swap would happen later and stay.
            HttpContext.Current.Request.ServerVariables.Get("REMOTE_ADDR");
            configSystem.SetValue(null, appConfig);
        }

        private class ClientRequest : SimpleWorkerRequest
        {
            private readonly string address;

            /// <summary>
            /// Application path "/" at the program folder, page accept.aspx, an empty query string,
            /// and output written to a StringWriter that nothing reads.
            /// </summary>
            public ClientRequest(string address) : base("/", AppDomain.CurrentDomain.BaseDirectory, "accept.aspx", "", new StringWriter())
            {
                this.address = address;
            }

            /// <summary>
            /// Gives the chosen address wherever System.Web asks the worker request for the
            /// client's IP, as for the REMOTE_ADDR server variable.
            /// </summary>
            public override string GetRemoteAddress()
            {
                return address;
            }
        }
    }
}
