/*
 * Builds sales orders and products for the tests: orders stay unsaved, while products are saved at
 * once. Company names, user names and product codes are made unique so repeated runs don't
 * collide. Tests then change single fields and save or submit the order themselves.
 */
using System;
using VelteVo.Sales;
using VelteVo.Sales.BLL;
using VelteVo.Sales.DAL;

namespace VelteVo.Tests.Sales
{
    /// <summary>Sales orders and products as the sales site fills them in.</summary>
    public static class SalesData
    {
        /// <summary>
        /// Defaults give card payment upon acceptance, 100% at acceptance and email acceptance.
        /// Contact and acceptance details point to the same customer address and mobile.
        /// </summary>
        public static Sales_Order NewOrder(string companyName = null, string acceptance = "Email With Web Link", decimal charge = 120, string productCode = null)
        {
            var order = new Sales_Order
            {
                SalesRep = "rep@example.com",
                CompanyName = companyName ?? TestData.Unique("Order Co"),
                ContactFirstName = "Sam",
                ContactLastName = "Buyer",
                AddressLine1 = "5 Long Rd",
                Country = "AU",
                StateOrTerritory = "NSW",
                StateOrTerritoryName = "New South Wales",
                PostCode = "2000",
                SuburbOrDistrict = "Sydney",
                ContactPhone = "0299991111",
                ContactMobile = "0400111222",
                ContactEmail = "sam@example.com",
                UserName = TestData.Unique("buyer"),
                PaymentMethod = PaymentMethod.Credit_Card_Upon_Acceptance.GetDescription(),
                PaymentSchedule = PaymentSchedule.OneHundredPercent_Upon_Acceptance.GetDescription(),
                AcceptanceMethod = acceptance,
                AcceptanceEmail = "sam@example.com",
                AcceptanceMobile = "0400111222",
            };
            // One yearly item where retail, sale and charge prices all equal charge, so the
            // default order totals 120.
            order.Sales_OrderItems.Add(new Sales_OrderItem { ProductCode = productCode, PriceType = PriceType.Yearly.ToString(), RetailPrice = charge, SalePrice = charge, ChargePrice = charge });
            return order;
        }

        /// <summary>
        /// Saves the product through its helper in a context of its own and returns what the helper
        /// returns.
        /// </summary>
        public static Sales_Product NewProduct(decimal retail, decimal floor, Guid? parentId = null)
        {
            using (var context = new AccountsDBDataContext())
                return Sales_ProductHelper.Save(context, new Sales_Product { Code = TestData.Unique("P"), Description = "Web listing", RetailPrice = retail, FloorPrice = floor, ParentId = parentId }, "admin");
        }
    }
}
