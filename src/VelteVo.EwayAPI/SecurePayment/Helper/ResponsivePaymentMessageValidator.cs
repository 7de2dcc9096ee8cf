/*
 * Checks outgoing payment messages before they are sent and throws on the first rule a message
 * breaks. ValidateMessage rejects a null message with ArgumentException, then switches on the
 * message's Method. Plain payments and token payments get the amount and currency checks, while
 * creating or updating a customer token gets the token rules. Each broken rule raises
 * ApplicationException with one of the constant texts, so a caller sees one error per call. The
 * allowed currency and country lists are static and shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.EwayAPI.SecurePayment.Helper
{
    public sealed class ResponsivePaymentMessageValidator
    {
        private const string messageNullMessageConst = "Message to be validated is null";
        private const string CancellationUrlMissingMessage = "Please provide cancellation url.";
        private const string RedirectUrlMissingMessage = "Please provide redirect url.";
        private const string TotalAmountMustBeZeroMessage = "When creating or updating customer token, Total Payment must be zero.";
        private const string FirstNameRequiredMessage = "When creating or updating customer token, customer first name is required.";
        private const string TitleRequiredMessage = "When creating or updating customer token, customer title is required.";
        private const string LastNameRequiredMessage = "When creating or updating customer token, customer last name is required.";
        private const string CountryCodeRequiredMessage = "When creating or updating customer token, customer country code is required.";
        private const string TotalPaymentMoreThanZeroMessage = "Total Payment must be bigger than zero.";
        private const string InvalidCurrencyCodeProvidedMessage = "Invalid currency code provided.";

        public static void ValidateMessage(SendPaymentCommonMessage message)
        {
            if (message == null)
                throw new ArgumentException(messageNullMessageConst);

            PerformValidateMessage(message);
        }

        private static void PerformValidateMessage(SendPaymentCommonMessage message)
        {
            // A Method not listed here passes with no check at all, because the switch has no
            // default branch.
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
                    PaymentValidation(message);
                    break;
            }
        }

        private static void SendPaymentResponsiveMessageValidation(SendPaymentReponsiveMessage message)
        {
            if (string.IsNullOrEmpty(message.CancelUrl))
                throw new ApplicationException(CancellationUrlMissingMessage);
            if (string.IsNullOrEmpty(message.RedirectUrl))
                throw new ApplicationException(RedirectUrlMissingMessage);
        }

        /// <summary>
        /// PaymentValidation matches these exactly, with case, so "aud" is rejected while "AUD"
        /// passes.
        /// </summary>
        private static IList<string> _supportedCurrencyCodeList = new List<String>()
        {
            "AUD", "USD"
        };

        /// <summary>
        /// The customer's country is upper-cased before it is compared with these, so "au" and "AU"
        /// both pass.
        /// </summary>
        private static IList<string> _supportedCustomerCountryCodeList = new List<String>()
        {
            "AU", "US"
        };

        private static void PaymentValidationForCustomerToken(SendPaymentCommonMessage paymentMessage)
        {
            // The token rules apply only to the responsive message type; any other
            // SendPaymentCommonMessage leaves this method without a check.
            SendPaymentReponsiveMessage message = paymentMessage as SendPaymentReponsiveMessage;

            if (message != null)
            {
                // A token call may leave Payment out entirely; if it is present, its amount must
                // be exactly zero, e.g. 0 passes and 1 throws.
                if ((message.Payment != null) && (message.Payment.TotalAmount != 0))
                    throw new ApplicationException(TotalAmountMustBeZeroMessage);

                if (string.IsNullOrEmpty(message.Customer.Title))
                    throw new ApplicationException(TitleRequiredMessage);

                if (string.IsNullOrEmpty(message.Customer.FirstName))
                    throw new ApplicationException(FirstNameRequiredMessage);

                if (string.IsNullOrEmpty(message.Customer.LastName))
                    throw new ApplicationException(LastNameRequiredMessage);

                // An empty country and an unsupported one get the same error, e.g. "NZ" throws the
                // country-code-required message.
                if (string.IsNullOrEmpty(message.Customer.Country) || !(_supportedCustomerCountryCodeList.Contains(message.Customer.Country.ToUpper())))
                    throw new ApplicationException(CountryCodeRequiredMessage);
            }
        }

        private static void PaymentValidation(SendPaymentCommonMessage message)
        {
            // With no Payment attached nothing is checked, so a message without payment details
            // passes.
            if (message.Payment != null)
            {
                // This is written as not-greater-than, so zero and negative amounts both fail,
                // e.g. 0 and -5 each throw.
                if (!(message.Payment.TotalAmount > 0))
                    throw new ApplicationException(TotalPaymentMoreThanZeroMessage);

                if (!(_supportedCurrencyCodeList.Contains(message.Payment.CurrencyCode)))
                    throw new ApplicationException(InvalidCurrencyCodeProvidedMessage);
            }
        }
    }
}
