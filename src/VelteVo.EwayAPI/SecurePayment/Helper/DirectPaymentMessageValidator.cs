/*
 * Checks a direct-payment request before it is sent, choosing a rule set by the request's Method
 * and throwing System.Exception with a readable message at the first broken rule. ValidateMessage
 * is the only public entry: it rejects a null request with ArgumentException and then dispatches.
 * A Method with no case in the switch passes with no checks at all. Supported currency and
 * customer country codes come from two fixed static lists.
 */
using System.Collections.Generic;
using System.Linq;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.EwayAPI.SecurePayment.Helper
{
    public sealed class DirectPaymentMessageValidator
    {
        private const string messageNullMessageConst = "Message to be validated is null";

        /// <summary>
        /// Compared exactly, so "AUD" passes while "aud" is rejected.
        /// </summary>
        private static IList<string> _supportedCurrencyCodeList = new List<string> { "AUD", "USD" };
        /// <summary>
        /// Compared against the customer country after ToUpper, so "au" is accepted as well as
        /// "AU".
        /// </summary>
        private static IList<string> _supportedCustomerCountryCodeList = new List<string> { "AU", "US" };

        public static void ValidateMessage(DirectPaymentMessageInput message)
        {
            if (message == null) throw new System.ArgumentException(messageNullMessageConst);
            PerformValidateMessage(message);
        }

        private static void PerformValidateMessage(DirectPaymentMessageInput message)
        {
            // CreateTokenCustomer and UpdateTokenCustomer share one rule set; any Method not
            // listed here returns without validation.
            switch (message.Method)
            {
                case Method.ProcessPayment:
                    PaymentValidation(message);
                    break;
                case Method.CreateTokenCustomer:
                    PaymentValidationForCustomerToken(message);
                    break;
                case Method.UpdateTokenCustomer:
                    PaymentValidationForCustomerToken(message);
                    break;
                case Method.TokenPayment:
                    TokenPaymentValidation(message);
                    break;
                case Method.Authorise:
                    AuthorizeTokenPayment(message);
                    break;
            }
        }

        /// <summary>
        /// Rules for Authorise: Payment must be present, the token customer id must be above zero,
        /// TotalAmount must be above zero, and the transaction type must not be Purchase. The
        /// checks run in that order, so the first failing one decides the message.
        /// </summary>
        private static void AuthorizeTokenPayment(DirectPaymentMessageInput message)
        {
            if (message != null)
            {
                if (message.Payment == null)
                    throw new System.Exception("Payment information must be provided.");


                if (!(message.Customer.TokenCustomerID.HasValue
                        && message.Customer.TokenCustomerID > 0))
                    throw new System.Exception("When creating or updating customer token, TokenCustomerID is required.");

                if (message.Payment.TotalAmount <= 0)
                    throw new System.Exception("Total Payment must be greater than zero.");

                // Only Purchase is rejected, so every other transaction type passes this check.
                if (message.TransactionType == TransactionType.Purchase)
                    throw new System.Exception("To perform payment pre-authorize, Transaction type can only be MOTO / Recurring.");
            }
        }

        /// <summary>
        /// Rules for creating or updating a token customer: a token id above zero plus non-empty
        /// title, first name and last name, and a country in the supported list. Payment and
        /// currency are not examined.
        /// </summary>
        private static void PaymentValidationForCustomerToken(DirectPaymentMessageInput message)
        {
            if (message != null)
            {
                if (!(message.Customer.TokenCustomerID.HasValue
                    && message.Customer.TokenCustomerID > 0))
                    throw new System.Exception("When creating or updating customer token, TokenCustomerID is required.");

                if (string.IsNullOrEmpty(message.Customer.Title))
                    throw new System.Exception("When creating or updating customer token, customer title is required.");

                if (string.IsNullOrEmpty(message.Customer.FirstName))
                    throw new System.Exception("When creating or updating customer token, customer first name is required.");

                if (string.IsNullOrEmpty(message.Customer.LastName))
                    throw new System.Exception("When creating or updating customer token, customer last name is required.");

                // The empty test comes first, so a null country gets this message instead of
                // failing on ToUpper.
                if (string.IsNullOrEmpty(message.Customer.Country) || !_supportedCustomerCountryCodeList.Contains(message.Customer.Country.ToUpper()))
                    throw new System.Exception("When creating or updating customer token, customer country code is required. For example, AU = Australia, US = America");
            }
        }

        /// <summary>
        /// Rules for TokenPayment, all skipped when Payment is null: Purchase is rejected first,
        /// then a missing or non-positive token id, a non-positive TotalAmount and a currency
        /// outside AUD and USD.
        /// </summary>
        private static void TokenPaymentValidation(DirectPaymentMessageInput message)
        {
            if (message.Payment != null)
            {
                if (message.TransactionType == TransactionType.Purchase)
                    throw new System.Exception("Transaction Type supported for TokenPayment are MOTO (Automated Telephone) or Recurring.");

                if (!(message.Customer.TokenCustomerID.HasValue
                        && message.Customer.TokenCustomerID > 0))
                    throw new System.Exception("When creating or updating customer token, TokenCustomerID is required.");

                if (message.Payment.TotalAmount <= 0)
                    throw new System.Exception("Total Payment must be greater than zero.");

                if (!_supportedCurrencyCodeList.Contains(message.Payment.CurrencyCode))
                {
                    throw new System.Exception("Invalid currency code provided.");
                }
            }
        }

        /// <summary>
        /// Rules for ProcessPayment, also skipped when Payment is null. The customer passes the
        /// first check with either a token id above zero or non-null CardDetails, so a token id of
        /// 0 with card details is accepted while neither is rejected.
        /// </summary>
        private static void PaymentValidation(DirectPaymentMessageInput message)
        {
            // Validate amount must be greater than 0
            if (message.Payment != null)
            {
                if (!(message.Customer.TokenCustomerID.HasValue
                    && message.Customer.TokenCustomerID > 0) && message.Customer.CardDetails == null)
                    throw new System.Exception("When creating or updating customer token, TokenCustomerID is required.");

                if (message.Payment.TotalAmount <= 0)
                    throw new System.Exception("Total Payment must be greater than zero.");

                if (!_supportedCurrencyCodeList.Contains(message.Payment.CurrencyCode))
                {
                    throw new System.Exception("Invalid currency code provided.");
                }
            }
        }


    }
}
