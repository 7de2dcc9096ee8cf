/*
 * Checks a sales order before it is saved, throwing an ApplicationException at the first rule
 * broken and returning true only when every rule passes. Contact and address fields come first,
 * then payment method, payment schedule and acceptance method, whose stored strings must equal the
 * description text of a member of the matching enum. Item totals and per-item floor prices follow,
 * the floors read through the supplied data context, and last comes a status rule applied only to
 * orders that already exist.
 */
using System;
using System.Linq;
using VelteVo.Sales.DAL;
using Uniquemail.SingleSignOn;
using VelteVo.Sales.BLL;
using Componax.ExtensionMethods;

namespace VelteVo.Sales.BLL
{
  internal class SalesOrderValidator : ISalesOrderValidation
  {
    #region ISalesOrderValidation Members

    public bool Validate(AccountsDBDataContext context, Sales_Order salesOrder)
    {
      // An empty Id marks an order not yet stored; the flag is read only by the status check at
      // the end.
      isNew = salesOrder.Id == Guid.Empty;

      if (string.IsNullOrEmpty(salesOrder.CompanyName))
        throw new ApplicationException("Company Name is empty.");

      if (string.IsNullOrEmpty(salesOrder.ContactFirstName))
        throw new ApplicationException("First Name is empty.");

      if (string.IsNullOrEmpty(salesOrder.ContactLastName))
        throw new ApplicationException("Last Name is empty.");

      if (string.IsNullOrEmpty(salesOrder.AddressLine1))
        throw new ApplicationException("Address Line 1 is empty.");

      if (string.IsNullOrEmpty(salesOrder.Country))
        throw new ApplicationException("Country is empty.");

      if (string.IsNullOrEmpty(salesOrder.StateOrTerritory))
        throw new ApplicationException("State/Territory is empty.");

      if (string.IsNullOrEmpty(salesOrder.PostCode))
        throw new ApplicationException("Post Code is empty.");

      if (string.IsNullOrEmpty(salesOrder.SuburbOrDistrict))
        throw new ApplicationException("Suburb/District is empty.");
      
      if (string.IsNullOrEmpty(salesOrder.ContactPhone))
        throw new ApplicationException("Contact Phone is empty.");

      if (string.IsNullOrEmpty(salesOrder.ContactMobile))
        throw new ApplicationException("Contact Mobile is empty.");

      if (string.IsNullOrEmpty(salesOrder.ContactEmail))
        throw new ApplicationException("Contact Email is empty.");

      if (string.IsNullOrEmpty(salesOrder.UserName))
        throw new ApplicationException("UserName is empty.");

      // Null and empty item lists are both rejected here, so the item checks below run on a
      // non-empty list.
      if (salesOrder.Sales_OrderItems == null || salesOrder.Sales_OrderItems.Count == 0)
        throw new ApplicationException("No Product is selected.");

      if (string.IsNullOrEmpty(salesOrder.PaymentMethod))
        throw new ApplicationException("No Payment Method is selected.");
      else
      {
        // The stored value is a description string, not an enum name; it is valid only when some
        // PaymentMethod member's GetDescription text equals it exactly.
        if (Enum.GetValues(typeof(PaymentMethod)).Cast<PaymentMethod>().Count(o => o.GetDescription() == salesOrder.PaymentMethod) == 0)
          throw new ApplicationException(string.Format("{0} is not a valid payment method.", salesOrder.PaymentMethod));
      }

      
      // Choosing the other payment method makes its free-text comments mandatory.
      if (salesOrder.PaymentMethod == PaymentMethod.Other_Payment_Method.GetDescription())
      { 
        if (string.IsNullOrEmpty(salesOrder.PaymentMethodComments))
          throw new ApplicationException("No Other Payment Method is specified.");
      }

      if (string.IsNullOrEmpty(salesOrder.PaymentSchedule))
        throw new ApplicationException("No Payment Schedule is selected.");
      else
      {        
        if (Enum.GetValues(typeof(PaymentSchedule)).Cast<PaymentSchedule>().Count(o => o.GetDescription() == salesOrder.PaymentSchedule) == 0)
          throw new ApplicationException(string.Format("{0} is not a valid payment schedule.", salesOrder.PaymentSchedule));
      }

      // The fifty percent upon acceptance schedule likewise needs its comments filled in.
      if (salesOrder.PaymentSchedule == PaymentSchedule.FiftyPercent_Upon_Acceptance.GetDescription())
      {
        if (string.IsNullOrEmpty(salesOrder.PaymentScheduleComments))
          throw new ApplicationException("No Payment Schedule is specified.");
      }

      if (string.IsNullOrEmpty(salesOrder.AcceptanceMethod))
        throw new ApplicationException("No Acceptance Method is selected.");

      // Several acceptance methods share one string joined by '+', so "A+B" splits into "A" and
      // "B" and each part must match an AcceptanceMethod description; the error quotes the whole
      // combined string.
      string[] methods = salesOrder.AcceptanceMethod.Split('+');

      foreach (string acceptanceMethod in methods)
      {
        if (Enum.GetValues(typeof(AcceptanceMethod)).Cast<AcceptanceMethod>().Count(o => o.GetDescription() == acceptanceMethod) == 0)
          throw new ApplicationException(string.Format("{0} is not a valid acceptance method.", salesOrder.AcceptanceMethod));
      }

      // These checks match substrings of the combined string, so a method is found wherever it
      // sits in the '+' list.
      if (salesOrder.AcceptanceMethod.Contains(AcceptanceMethod.Email_With_WebLink.GetDescription()))
      {
        if (string.IsNullOrEmpty(salesOrder.AcceptanceEmail))
          throw new ApplicationException("Acceptance Email is empty.");
      }

      if (salesOrder.AcceptanceMethod.Contains(AcceptanceMethod.SMS_With_WebLink.GetDescription()) || salesOrder.AcceptanceMethod.Contains(AcceptanceMethod.SMS_Response.GetDescription()))
      {
        if (string.IsNullOrEmpty(salesOrder.AcceptanceMobile))
          throw new ApplicationException("Acceptance Mobile is empty.");
      }

      if (salesOrder.AcceptanceMethod.Contains(AcceptanceMethod.SMS_Response.GetDescription()))
      {
        // SMS response must stand alone: if it appears anywhere, the whole string must equal its
        // description exactly.
        if (salesOrder.AcceptanceMethod != AcceptanceMethod.SMS_Response.GetDescription())
          throw new ApplicationException("SMS Response acceptance method is not allowed to be combined with other acceptance method.");
      }

      if (string.IsNullOrEmpty(salesOrder.SalesRep))
        throw new ApplicationException("Sales Rep is empty.");

      if (salesOrder.Sales_OrderItems != null)
      {
        // The sum of ChargePrice over all items must be above zero; two items charged 0 give
        // "$0.00 is not allowed.", shown with two decimals.
        decimal orderTotal = salesOrder.Sales_OrderItems.Sum(soi => soi.ChargePrice);
        if (orderTotal <= 0)
          throw new ApplicationException(string.Format("${0} is not allowed.", orderTotal.ToString("N2")));
      }

      foreach (Sales_OrderItem orderItem in salesOrder.Sales_OrderItems)
      {
        if (!string.IsNullOrEmpty(orderItem.ProductCode))
        {
          // Only the first product found for the code is used; items with no code or no matching
          // product skip the floor check.
          var product = Sales_ProductHelper.Search(context,
              new Sales_ProductSearchParameters
              {
                Code = orderItem.ProductCode
              }
          ).FirstOrDefault();

          if (product != null)
          {
            // The floor comes from the item's price type, matched against the PriceType member
            // name rather than a description, and is compared with SalePrice, not ChargePrice.
            Decimal priceToCheck = 0;
            if (orderItem.PriceType == PriceType.Yearly.ToString())
            {
              if (product.FloorPrice.HasValue)
                priceToCheck = product.FloorPrice.Value;
            }
            else if (orderItem.PriceType == PriceType.Monthly.ToString())
            {
              if (product.FloorPriceMonthly.HasValue)
                priceToCheck = product.FloorPriceMonthly.Value;
            }
            else if (orderItem.PriceType == PriceType.Weekly.ToString())
            {
              if (product.FloorPriceWeekly.HasValue)
                priceToCheck = product.FloorPriceWeekly.Value;
            }

            // With no floor set or an unrecognised price type the floor stays 0, so only a
            // negative price fails; a Monthly item with FloorPriceMonthly 50 and SalePrice 45 is
            // rejected.
            if (orderItem.SalePrice < priceToCheck)
              throw new ApplicationException("Invalid price.");
          }
        }
      }

      // Status changes validation
      if (!isNew)
      {
        // An existing order can be saved only while not yet submitted or awaiting acceptance.
        if (salesOrder.OrderStatus != OrderStatus.Not_Yet_Submitted.GetDescription()
            && salesOrder.OrderStatus != OrderStatus.Awaiting_Acceptance.GetDescription())
          throw new ApplicationException("Order is no longer allowed for saving.");
      }

      // Rule failures surface only as exceptions, so callers never receive false.
      return true;
    }

    #endregion

    /// <summary>
    /// Kept on the instance, so it outlives a call; each Validate call overwrites it first.
    /// </summary>
    bool isNew = false;

  }
}
