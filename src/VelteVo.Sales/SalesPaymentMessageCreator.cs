/*
 * Builds eWAY request objects: a customer-only message for the responsive payment page,
 * token-based Recurring direct payment inputs with a Payment attached, and refund requests. The
 * direct overloads multiply a decimal amount by 100 to get an integer and hand the Payment block
 * to CreatePayment, which defaults the currency to AUD.
 */
using System;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;
using VelteVo.EwayAPI.SecurePayment;

using VelteVo.Sales.DAL;
using Payment = VelteVo.EwayAPI.SecurePayment.ResponsivePage.Payment;

namespace VelteVo.Sales
{
    public sealed class SalesPaymentMessageCreator
    {
        #region Constants and fields
        private const string EWayExtraAppendRequirement = "00";
        /// <summary>
        /// Fallback currency for the direct overloads' optional parameter and for a null currency
        /// passed to CreatePayment.
        /// </summary>
        private const string DefaultCurrencyCode = "AUD";

        #endregion
        #region methods
        /// <summary>
        /// Fills only the Customer block from the order's contact details and billing address. No
        /// amount or payment is set, so this message carries customer details alone.
        /// </summary>
        public static SendPaymentReponsiveMessage CreateBasicPaymentMessage(Sales_Order salesOrder, string countryCode = "AU", string title = "Mr.")
        {
            SendPaymentReponsiveMessage salesPaymentMessage = new SendPaymentReponsiveMessage();
            //Inputting Billing Address contact information
            salesPaymentMessage.Customer.City = salesOrder.SuburbOrDistrict;
            salesPaymentMessage.Customer.CompanyName = salesOrder.CompanyName;
            salesPaymentMessage.Customer.Country = countryCode;
            salesPaymentMessage.Customer.Email = salesOrder.ContactEmail;
            salesPaymentMessage.Customer.FirstName = salesOrder.ContactFirstName;
            salesPaymentMessage.Customer.JobDescription = salesOrder.ContactPosition;
            salesPaymentMessage.Customer.LastName = salesOrder.ContactLastName;
            salesPaymentMessage.Customer.Mobile = salesOrder.ContactMobile;
            salesPaymentMessage.Customer.Phone = salesOrder.ContactPhone;
            salesPaymentMessage.Customer.PostalCode = salesOrder.PostCode;
            salesPaymentMessage.Customer.State = salesOrder.StateOrTerritory;
            salesPaymentMessage.Customer.Street1 = salesOrder.AddressLine1;
            salesPaymentMessage.Customer.Street2 = salesOrder.AddressLine2;
            salesPaymentMessage.Customer.Title = title;
            return salesPaymentMessage;
        }

        /// <summary>
        /// Uses the same customer mapping as the page message, then adds the token customer ID, the
        /// Recurring transaction type and a Payment for the given amount.
        /// </summary>
        public static DirectPaymentMessageInput CreateBasicPaymentMessage(long? customerTokenId, Sales_Order salesOrder,
                                                                          decimal amountToCharge, string currencyCode = DefaultCurrencyCode, string countryCode = "AU", string title = "Mr.")
        {

            var salesPaymentMessage = new DirectPaymentMessageInput();
            salesPaymentMessage.Customer.City = salesOrder.SuburbOrDistrict;
            salesPaymentMessage.Customer.CompanyName = salesOrder.CompanyName;
            salesPaymentMessage.Customer.Country = countryCode;
            salesPaymentMessage.Customer.Email = salesOrder.ContactEmail;
            salesPaymentMessage.Customer.TokenCustomerID = customerTokenId;
            salesPaymentMessage.TransactionType = TransactionType.Recurring;
            salesPaymentMessage.Customer.FirstName = salesOrder.ContactFirstName;
            salesPaymentMessage.Customer.JobDescription = salesOrder.ContactPosition;
            salesPaymentMessage.Customer.LastName = salesOrder.ContactLastName;
            salesPaymentMessage.Customer.Mobile = salesOrder.ContactMobile;
            salesPaymentMessage.Customer.Phone = salesOrder.ContactPhone;
            salesPaymentMessage.Customer.PostalCode = salesOrder.PostCode;
            salesPaymentMessage.Customer.State = salesOrder.StateOrTerritory;
            salesPaymentMessage.Customer.Street1 = salesOrder.AddressLine1;
            salesPaymentMessage.Customer.Street2 = salesOrder.AddressLine2;
            salesPaymentMessage.Customer.Title = title;
            // Converts the amount to hundredths and truncates toward zero: 49.995 becomes 4999.5,
            // then 4999. Values outside the int range make the cast throw OverflowException.
            int totalAmount = (int)(amountToCharge * 100);

            // The invoice number and reference are sent empty, and the description keeps
            // CreatePayment's default.
            salesPaymentMessage.Payment = CreatePayment(totalAmount, currencyCode, "", "");
            return salesPaymentMessage;
        }

        /// <summary>
        /// Token-only variant: it sets no name, contact or address fields, just the country, token
        /// ID, Recurring type and payment.
        /// </summary>
        public static DirectPaymentMessageInput CreateBasicPaymentMessage(long? customerTokenId,
         decimal amountToCharge, string currencyCode = DefaultCurrencyCode, string countryCode = "AU", string title = "Mr.")
        {

            var salesPaymentMessage = new DirectPaymentMessageInput();
            salesPaymentMessage.Customer.Country = countryCode;
            salesPaymentMessage.Customer.TokenCustomerID = customerTokenId;
            salesPaymentMessage.TransactionType = TransactionType.Recurring;

            int totalAmount = (int)(amountToCharge * 100);

            salesPaymentMessage.Payment = CreatePayment(totalAmount, currencyCode, "", "");
            return salesPaymentMessage;
        }

        /// <summary>
        /// TotalAmount is stored exactly as given, so callers pass it already in hundredths. The
        /// invoice number is written to both InvoiceNumber and InvoiceReference.
        /// </summary>
        public static Payment CreatePayment(int totalAmount, string currencyCode, string invoiceNumber, string InvoiceDescription = "Fabrikam Invoice")
        {
            Payment clientPayment = new Payment();

            // Only null falls back to AUD; an empty string is passed through unchanged.
            clientPayment.CurrencyCode = currencyCode == null ? DefaultCurrencyCode : currencyCode;
            clientPayment.InvoiceDescription = InvoiceDescription;
            clientPayment.InvoiceNumber = invoiceNumber;
            clientPayment.InvoiceReference = invoiceNumber;

            clientPayment.TotalAmount = totalAmount;
            return clientPayment;
        }

        public static RefundRequest CreateRefundRequest(int refundAmount)
        {
            // Wraps a new Refund that holds only the amount. Unlike the charge overloads, nothing
            // is multiplied by 100 here, so the value is used exactly as given.
            RefundRequest refundPaymentInformation = new RefundRequest();
            refundPaymentInformation.Refund = new Refund();
            refundPaymentInformation.Refund.TotalAmount = refundAmount;

            return refundPaymentInformation;
        }
        #endregion
    }
}
