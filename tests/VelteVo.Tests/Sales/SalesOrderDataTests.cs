/*
 * Exercises the sales order and product helpers against the shared test database. Orders and
 * products are saved through Sales_OrderHelper and Sales_ProductHelper, then read back in a fresh
 * AccountsDBDataContext, so stored values are checked rather than in-memory ones. Validation
 * refusals are checked by their exact ApplicationException messages. Keyword tags from
 * TestData.Unique keep each search limited to the rows its own test made.
 */
using System;
using System.Linq;
using VelteVo.Sales;
using VelteVo.Sales.BLL;
using VelteVo.Sales.DAL;
using Xunit;

namespace VelteVo.Tests.Sales
{
    [Collection("stand-ins")]
    public class SalesOrderDataTests
    {
        public SalesOrderDataTests()
        {
            StandIns.Eway.Approve = false;
        }

        [Fact]
        public void NewOrderIsValidatedSavedWithDefaultsAndItsHistory()
        {
            // The first context only saves; the second context re-reads the row, so the asserted
            // defaults come from the database.
            Guid id;
            using (var context = new AccountsDBDataContext())
                id = Sales_OrderHelper.SaveOrder(context, SalesData.NewOrder("Zeta Farms"), "rep").Id;

            using (var context = new AccountsDBDataContext())
            {
                var order = context.Sales_Orders.Single(o => o.Id == id);
                Assert.Equal("Not Yet Submitted", order.OrderStatus);
                Assert.Equal("Not Paid", order.PaymentStatus);
                Assert.Equal("rep@example.com", order.CreatedBy);
                Assert.Equal(120, order.Sales_OrderItems.Single().ChargePrice);
                // Saving an order that is already stored counts as an update, which adds the
                // second history entry checked below.
                order.CompanyName = "Zeta Farms Pty";
                Sales_OrderHelper.SaveOrder(context, order, "rep");
            }

            var history = Sales_OrderHistoryHelper.Search(new Sales_OrderHistorySearchParameters { OrderId = id });
            // Exactly two entries are expected, and ordering by Timestamp puts creation before the
            // update.
            Assert.Equal(new[] { "Order Created", "Order Updated" }, history.OrderBy(h => h.Timestamp).Select(h => h.Action));
        }
    
        /// <summary>
        /// Saves in its own context, which is disposed on return; callers only read the returned
        /// order.
        /// </summary>
        private static Sales_Order Saved(Sales_Order order)
        {
            using (var context = new AccountsDBDataContext())
                return Sales_OrderHelper.SaveOrder(context, order, "rep");
        }

        [Fact]
        public void OrdersAreSearchedNewestFirstByKeywordAccountStatusAndMobile()
        {
            // Every order here carries this tag, so searches see only this test's three orders.
            string tag = TestData.Unique("Kw");
            var older = SalesData.NewOrder(tag + " Roofing", "SMS Response");
            older.AcceptanceMobile = "0400999888";
            Saved(older);
            var newer = Saved(SalesData.NewOrder(tag + " Roofing"));
            Saved(SalesData.NewOrder(tag + " Fencing"));

            using (var context = new AccountsDBDataContext())
            {
                int total;
                // Both comma-separated terms must match, so the Fencing order drops out; newest
                // first gives newer and then older.
                var found = Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters { Keywords = tag + ", Roofing" }, out total);
                Assert.Equal(new[] { newer.Id, older.Id }, found.Select(o => o.Id));
                // Newest first, the tagged orders are Fencing, newer, older; skipping one and
                // taking one leaves newer, while total still counts all three.
                var page = Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters { Keywords = tag, Skip = 1, Take = 1 }, out total);
                Assert.Equal(3, total);
                Assert.Equal(newer.Id, page.Single().Id);
                // Acceptance method plus mobile narrow the results to the single order given both.
                Assert.Equal(older.Id, Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters { Keywords = tag, AcceptanceMethod = "SMS Response", AcceptanceMobile = "0400999888" }, out total).Single().Id);
                Assert.Equal(3, Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters { Keywords = tag, OrderStatus = "Not Yet Submitted", PaymentStatus = "Not Paid" }, out total).Count);
                // No account has this id, so the keyword match is filtered down to nothing.
                Assert.Empty(Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters { Keywords = tag, AccountId = 999999 }, out total));
                Assert.Equal(older.CompanyName, Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters { Id = older.Id }, out total).Single().CompanyName);
            }
        }

        [Fact]
        public void ValidatorRefusesIncompleteOrUnpricedOrders()
        {
            var product = SalesData.NewProduct(200, 150);
            // Each call starts from a fresh order that would pass, applies one change and expects
            // that exact refusal message.
            Action<Action<Sales_Order>, string> refused = (change, message) =>
            {
                var order = SalesData.NewOrder(productCode: product.Code, charge: 180);
                change(order);
                Assert.Equal(message, Assert.Throws<ApplicationException>(() => Saved(order)).Message);
            };
            refused(o => o.CompanyName = "", "Company Name is empty.");
            refused(o => o.Sales_OrderItems.Clear(), "No Product is selected.");
            refused(o => o.PaymentMethod = "Cash", "Cash is not a valid payment method.");
            refused(o => o.PaymentMethod = "Other Payment Method", "No Other Payment Method is specified.");
            refused(o => o.PaymentSchedule = "50% Upon Acceptance", "No Payment Schedule is specified.");
            refused(o => o.AcceptanceMethod = "Fax", "Fax is not a valid acceptance method.");
            // SMS Response may not be joined with another method by "+".
            refused(o => o.AcceptanceMethod = "SMS Response+Email With Web Link", "SMS Response acceptance method is not allowed to be combined with other acceptance method.");
            refused(o => o.Sales_OrderItems[0].ChargePrice = 0, "$0.00 is not allowed.");
            // 149 sits just under the 150 passed to NewProduct, so the sale price is refused.
            refused(o => o.Sales_OrderItems[0].SalePrice = 149, "Invalid price.");

            // Once a stored order's status is Accepted, any further save is refused.
            var submitted = Saved(SalesData.NewOrder());
            Saved(SalesData.NewOrder());
            using (var context = new AccountsDBDataContext())
            {
                var order = context.Sales_Orders.Single(o => o.Id == submitted.Id);
                order.OrderStatus = "Accepted";
                Assert.Equal("Order is no longer allowed for saving.", Assert.Throws<ApplicationException>(() => Sales_OrderHelper.SaveOrder(context, order, "rep")).Message);
            }
        }

        [Fact]
        public void ProductsAreValidatedStampedAndPathedToTheirParents()
        {
            var parent = SalesData.NewProduct(100, 80);
            var child = SalesData.NewProduct(50, 40, parent.Id);
            Assert.Equal("admin", child.Creator);

            using (var context = new AccountsDBDataContext())
            {
                // Passing true adds a further ": " segment to the path, giving two entries instead
                // of one.
                Assert.Equal("Web listing", Sales_ProductHelper.GetProductParentPath(context, child.Id));
                Assert.Equal("Web listing: Web listing", Sales_ProductHelper.GetProductParentPath(context, child.Id, true));
                Assert.Equal(child.Id, Sales_ProductHelper.Search(context, new Sales_ProductSearchParameters { Code = child.Code }).Single().Id);

                var stored = context.Sales_Products.Single(p => p.Id == child.Id);
                stored.RetailPrice = 60;
                // Save stamps Modifier with the user name it is given.
                Sales_ProductHelper.Save(context, stored, "editor");
                Assert.Equal("editor", stored.Modifier);
            }
            using (var context = new AccountsDBDataContext())
            {
                var stored = context.Sales_Products.Single(p => p.Id == child.Id);
                stored.ParentId = stored.Id;
                Assert.Equal("Not allowed to select own self as parent.", Assert.Throws<ApplicationException>(() => Sales_ProductHelper.Save(context, stored, "editor")).Message);
                var underItsChild = context.Sales_Products.Single(p => p.Id == parent.Id);
                // Placing the parent under its own child would form a cycle, and it is refused
                // with the same message as direct self-parenting.
                underItsChild.ParentId = child.Id;
                Assert.Equal("Not allowed to select own self as parent.", Assert.Throws<ApplicationException>(() => Sales_ProductHelper.Save(context, underItsChild, "editor")).Message);
                Func<Sales_Product, string> refusal = p => Assert.Throws<ApplicationException>(() => Sales_ProductHelper.Save(context, p, "admin")).Message;
                Assert.Equal("Product Code minimum length is 3.", refusal(new Sales_Product { Code = "AB", Description = "Valid" }));
                Assert.Equal("Product Description minimum length is 3.", refusal(new Sales_Product { Code = "ABC", Description = "V" }));
                // The weekly retail price of 5 is below the weekly floor of 6, so the save is
                // refused.
                Assert.Equal("Retail Price must be greater or equal to floor price.", refusal(new Sales_Product { Code = "ABC", Description = "Valid", RetailPriceWeekly = 5, FloorPriceWeekly = 6 }));
            }
        }

        [Fact]
        public void PricesAndEnumDescriptionsAreFormatted()
        {
            Assert.Equal("1,200", CommonHelper.FormatPrice(1200));
            // Decimals appear only when the value has a fraction, as 1200 shows without them.
            Assert.Equal("1,200.50", CommonHelper.FormatPrice(1200.5));
            Assert.Equal("Credit Card Upon Order", PaymentMethod.Credit_Card_Upon_Order.GetDescription());
            Assert.Equal("Accepted", OrderStatus.Accepted.GetDescription());
            // An enum value with no named member has no description, so null comes back.
            Assert.Null(((OrderStatus)99).GetDescription());
        }
    }
}
