/*
 * Card payments for sales orders are validated, charged through the account-level payment helper
 * or a hosted gateway, and recorded as Payment rows. PreAuthOrder reserves funds and stores the
 * pre-auth details as XML on the Payment. ProcessPreAuthOrder later reads that XML back to
 * complete the charge, so the two must be called in that order for an order. Both DirectPayOrder
 * overloads charge immediately. Every charging path takes its amount from GetAmountToCharge,
 * records the Payment before checking whether the gateway succeeded, and marks the account's
 * primary or alternate credit card on success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VelteVo.Accounts;
using VelteVo.Sales.DAL;
using Componax.ExtensionMethods;
using NLog;

namespace VelteVo.Sales.BLL
{
    using DataHelper = VelteVo.Accounts.DataHelper;
    using Account = VelteVo.Accounts.Account;
    using Payment = VelteVo.Accounts.Payment;
    using Vendor = VelteVo.Accounts.Vendor;
    using AccountsDBDataContext = VelteVo.Sales.DAL.AccountsDBDataContext;
    using PaymentStatus = VelteVo.Accounts.PaymentStatus;
    using PaymentMethod = VelteVo.Accounts.PaymentMethod;

    /// <summary>
    /// Holds only static members and keeps no per-call state; callers pass in the data context used
    /// for order lookups.
    /// </summary>
    public class PaymentHelper
    {
        /// <summary>
        /// NLog logger shared by all methods, used for error logging before rethrowing and for a
        /// debug line with the masked card description.
        /// </summary>
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Returns nothing directly; the saved Payment's id comes back through paymentId, and
        /// failure is reported by throwing ApplicationException.
        /// </summary>
        public static void PreAuthOrder(AccountsDBDataContext context, Guid salesOrderId, CreditCardInfo creditCardInfo, string ip, out long paymentId)
        {
            // The out parameter must be assigned on every path, so it starts at 0 and stays 0 when
            // validation fails or nothing is charged.
            paymentId = 0;

            try
            {

                #region Validation

                // Order lookup is by exact id, and a missing order stops the call before any
                // gateway traffic.
                Sales_Order order = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (order == null)
                {
                    throw new ApplicationException("Sales Order not found.");
                }

                if (creditCardInfo == null)
                {
                    throw new ApplicationException("Credit Card information is empty.");
                }

                if (!order.AccountId.HasValue)
                {
                    throw new ApplicationException("Account Id is empty.");
                }

                // Account details supply the payer's name, email, address and vendor for the
                // gateway request, so a missing account is fatal.
                Account account = DataHelper.Accounts.SelectSingle(order.AccountId.Value);
                if (account == null)
                {
                    throw new ApplicationException("Account not found.");
                }

                #endregion Validation

                // When the payment schedule matches neither known schedule this is 0, and the
                // whole charging block below is skipped without error.
                decimal amountToCharge = GetAmountToCharge(context, salesOrderId);

                // The order id goes to the gateway twice: as the invoice reference argument and
                // inside this description text.
                var invoiceDescription = "Zentabex.com.au sales order id: " + salesOrderId.ToString();
                // One timestamp is reused for the Payment date and the stored pre-auth info, so
                // both records show the same moment.
                var preAuthTimestamp = DateTime.Now;

                Payment payment = null;
                PreAuthTransactionInfo authTransactionInfo = null;

                if (amountToCharge > 0)
                {
                    // The full card number and security number are sent to the gateway here, and
                    // only masked forms are persisted afterwards.
                    var preAuthResponse = VelteVo.Accounts.PaymentHelper.ProcessPreAuthPayment(
                                                    amountToCharge,
                                                    creditCardInfo.CardNumber,
                                                    creditCardInfo.SecurityNumber,
                                                    creditCardInfo.ExpiryMonth,
                                                    creditCardInfo.ExpiryYear,
                                                    creditCardInfo.CardHolderName,
                                                    salesOrderId.ToString(),
                                                    account.FirstName,
                                                    account.LastName,
                                                    account.PrimaryEmail,
                                                    account.Address1,
                                                    account.PostalCode,
                                                    invoiceDescription,
                                                    ip,
                                                    account.Country,
                                                    account.Vendor);

                    // This object is serialised into the Payment and later deserialised by
                    // ProcessPreAuthOrder, which relies on PreAuthAuthorisationCode holding the
                    // gateway transaction number to complete the charge.
                    authTransactionInfo = new PreAuthTransactionInfo
                    {
                        BookingID = null,
                        CardHolderName = creditCardInfo.CardHolderName,
                        CardNumber = MaskCardNumber(creditCardInfo.CardNumber),
                        IPAddress = ip,
                        ListingCode = salesOrderId.ToString(),
                        PreAuthTimestamp = preAuthTimestamp,
                        PreAuthResponse = preAuthResponse,
                        PreAuthResponseCode = preAuthResponse.Error,
                        PreAuthAuthorisationCode = preAuthResponse.TransactionNumber
                    };

                    // PaymentAmount is the amount the gateway reports back, not amountToCharge,
                    // and the status becomes Pre_Authorised or Failed according to the response.
                    payment = new Payment
                    {
                        AccountID = account.ID,
                        CurrencyCode = account.BillingCurrencyCode,
                        IsRefund = false,
                        PaymentAmount = preAuthResponse.ReturnAmount,
                        PaymentDate = preAuthTimestamp,
                        PaymentDescription = "Payment for account " + account.CustomerRef,
                        PaymentMethodDescription = SafeCreditCardDescription(creditCardInfo),
                        PaymentDetailsType = "PreAuthTransactionInfo",
                        PaymentDetailsVersion = 1.0,
                        PaymentDetailsXml = authTransactionInfo.ToXml(),
                        PaymentMethod = PaymentMethod.CreditCard,
                        PaymentReference = preAuthResponse.TransactionNumber,
                        PaymentStatus = preAuthResponse.Successful ? PaymentStatus.Pre_Authorised : PaymentStatus.Failed,
                        NotificationStatus = NotificationStatus.Received,
                        VendorID = account.VendorID,
                        Notes = "Payer IP Address: " + ip
                    };

                    payment.AddLogItem(account.MemberID, "Created", "The payment item was created");
                    // The Payment is saved before the success check, so a declined pre-auth is
                    // still recorded with Failed status.
                    payment = payment.Save();

                    // Set before the failure check, so paymentId already holds the saved row's id
                    // when the exception below is thrown.
                    paymentId = payment.ID;

                    if (!preAuthResponse.Successful)
                    {
                        throw new ApplicationException("Payment Pre-authorization unsuccessful: " + preAuthResponse.Message);
                    }

                    // The first successful card payment marks the account's primary card, and
                    // later ones mark the alternate card.
                    if (!account.HasPrimaryCreditCard())
                    {
                        account.SetPrimaryCreditCard();
                    }
                    else
                    {
                        account.SetAlternateCreditCard();
                    }

                    account.Save();
                }
            }
            catch (ApplicationException ae)
            {
                // Validation and gateway failures reach the caller with their message and are not
                // logged here.
                throw ae;
            }
            catch (Exception ex)
            {
                // Unexpected errors are logged with the order id, and the bare throw keeps the
                // original stack trace.
                log.Error(string.Format("VelteVo.Sales.BLL.PaymentHelper: Error pre-authorizing order with Id {0}: ", salesOrderId.ToString()) + ex);
                throw;
            }
        }

        /// <summary>
        /// Completes a charge reserved earlier by PreAuthOrder, using the Payment linked to the
        /// order and the authorisation code stored in its XML; userName is written into the
        /// Payment's log items.
        /// </summary>
        public static void ProcessPreAuthOrder(AccountsDBDataContext context, Guid salesOrderId, string userName)
        {
            try
            {

                #region Validation

                Sales_Order order = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (order == null)
                {
                    throw new ApplicationException("Sales Order not found.");
                }

                if (!order.PaymentId.HasValue)
                {
                    throw new ApplicationException("Pre-authorised payment is not found.");
                }

                // The order's status is a string, compared with the description of the Sales
                // PaymentStatus enum, which is a different enum from the Accounts one used on
                // Payment.
                if (order.PaymentStatus != VelteVo.Sales.PaymentStatus.Pre_Authorised.GetDescription())
                {
                    throw new ApplicationException("Payment is not pre-authorised.");
                }

                Payment payment = DataHelper.Payments.SelectSingle(order.Payment.ID);
                if (payment == null || string.IsNullOrEmpty(payment.PaymentDetailsXml))
                {
                    throw new ApplicationException("Pre-authorised payment is not found.");
                }

                // The details type must match the one PreAuthOrder writes, or the XML would not
                // deserialise as PreAuthTransactionInfo.
                if (string.IsNullOrEmpty(payment.PaymentDetailsXml) || payment.PaymentDetailsType != "PreAuthTransactionInfo")
                {
                    throw new ApplicationException("The Pre-auth transaction info is missing.");
                }

                // The XML is turned back into the object that PreAuthOrder serialised; a null
                // result means it could not be read as pre-auth info.
                PreAuthTransactionInfo authTransactionInfo = payment.PaymentDetailsXml.ToObjectFromXml<PreAuthTransactionInfo>();
                if (authTransactionInfo == null)
                {
                    throw new ApplicationException("The Pre-auth transaction info is invalid.");
                }

                #endregion Validation

                // The vendor is reloaded through the payment's account and passed to the
                // completion call.
                Vendor vendor = DataHelper.Vendors.SelectSingle(payment.Account.Vendor.ID);

                // The amount completed is the stored PaymentAmount, which is the amount returned
                // by the pre-auth, together with the pre-auth transaction number.
                ProcessPaymentResponse completeAuthResponse =
                    VelteVo.Accounts.PaymentHelper.ProcessAuthComplete(payment.PaymentAmount, authTransactionInfo.PreAuthAuthorisationCode, vendor);

                // The completion response is attached to the pre-auth info on both the success
                // path and the failure path, so the saved XML always shows the last attempt.
                authTransactionInfo.CompleteResponse = completeAuthResponse;
                authTransactionInfo.CompleteResponseCode = completeAuthResponse.Error;

                if (!completeAuthResponse.Successful)
                {
                    // On failure the response is still persisted and logged, but PaymentStatus is
                    // left unchanged.
                    payment.PaymentDetailsXml = authTransactionInfo.ToXml();
                    payment.AddLogItem(userName, "Complete Pre-Auth Failed", completeAuthResponse.Error);
                    payment.Save();

                    // The exception text carries the bank's error so the caller can show it to the
                    // payer as it stands.
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine("Payment Unsuccessful");
                    sb.AppendLine("");
                    sb.AppendLine("Unfortunately, your payment didn't work - the response from your bank was: ");
                    sb.Append(completeAuthResponse.Error);
                    throw new ApplicationException(sb.ToString());
                }

                // The completion time and authorisation code are set only after success, so their
                // presence in the XML marks a completed pre-auth.
                authTransactionInfo.CompleteTimestamp = DateTime.Now;
                authTransactionInfo.CompleteAuthorisationCode = completeAuthResponse.TransactionNumber;

                payment.PaymentDetailsXml = authTransactionInfo.ToXml();
                // Status moves from Pre_Authorised to Approved only after the updated XML has been
                // set on the same Payment, and one Save call writes both.
                payment.PaymentStatus = PaymentStatus.Approved;
                payment.AddLogItem(userName, "Complete Pre-Auth Successful", completeAuthResponse.Error);
                payment.Save();
            }
            catch (ApplicationException ae)
            {
                // Unlike the other methods, ApplicationExceptions are logged here as well before
                // being rethrown.
                log.Error(string.Format("VelteVo.Sales.BLL.PaymentHelper: Error processing pre-auth for order with Id {0}: ", salesOrderId.ToString()) + ae);
                throw ae;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("VelteVo.Sales.BLL.PaymentHelper: Error processing pre-auth for order with Id {0}: ", salesOrderId.ToString()) + ex);
                throw;
            }
        }



        /// <summary>
        /// Charges the card in one step, with no pre-auth stage, and reports the saved Payment's id
        /// through paymentId.
        /// </summary>
        public static void DirectPayOrder(AccountsDBDataContext context, Guid salesOrderId, CreditCardInfo creditCardInfo, string ip, out long paymentId)
        {
            paymentId = 0;

            try
            {

                #region Validation

                Sales_Order order = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (order == null)
                {
                    throw new ApplicationException("Sales Order not found.");
                }

                if (creditCardInfo == null)
                {
                    throw new ApplicationException("Credit Card information is empty.");
                }

                if (!order.AccountId.HasValue)
                {
                    throw new ApplicationException("Account Id is empty.");
                }

                Account account = DataHelper.Accounts.SelectSingle(order.AccountId.Value);
                if (account == null)
                {
                    throw new ApplicationException("Account not found.");
                }

                #endregion Validation

                // The amount follows the order's payment schedule; when it comes back as 0 no
                // charge, Payment or card update happens.
                decimal amountToCharge = GetAmountToCharge(context, salesOrderId);

                var invoiceDescription = "Zentabex.com.au sales order id: " + salesOrderId.ToString();
                var paymentTimestamp = DateTime.Now;

                Payment payment = null;

                if (amountToCharge > 0)
                {
                    // Same argument layout as the pre-auth call, but the charge is taken at once.
                    var paymentResponse = VelteVo.Accounts.PaymentHelper.ProcessSimplePayment(
                                                    amountToCharge,
                                                    creditCardInfo.CardNumber,
                                                    creditCardInfo.SecurityNumber,
                                                    creditCardInfo.ExpiryMonth,
                                                    creditCardInfo.ExpiryYear,
                                                    creditCardInfo.CardHolderName,
                                                    order.Id.ToString(),
                                                    account.FirstName,
                                                    account.LastName,
                                                    account.PrimaryEmail,
                                                    account.Address1,
                                                    account.PostalCode,
                                                    invoiceDescription,
                                                    ip,
                                                    account.Country,
                                                    account.Vendor);

                    // The gateway's own XML is stored as the payment details, with type "eWAY", so
                    // ProcessPreAuthOrder would reject this Payment.
                    payment = new Payment
                    {
                        AccountID = account.ID,
                        CurrencyCode = account.BillingCurrencyCode,
                        IsRefund = false,
                        PaymentAmount = paymentResponse.ReturnAmount,
                        PaymentDate = paymentTimestamp,
                        PaymentDescription = "Payment for account " + account.CustomerRef,
                        PaymentMethodDescription = FormatHelper.SafeCreditCardDescription(creditCardInfo),
                        PaymentDetailsType = "eWAY",
                        PaymentDetailsVersion = 1.0,
                        PaymentDetailsXml = paymentResponse.XmlData,
                        PaymentMethod = PaymentMethod.CreditCard,
                        PaymentReference = paymentResponse.TransactionNumber,
                        PaymentStatus = paymentResponse.Successful ? PaymentStatus.Approved : PaymentStatus.Failed,
                        NotificationStatus = 0,
                        StatusDescription = paymentResponse.Successful ? "Successful" : "Failed",
                        VendorID = account.VendorID,
                        Notes = "Payer IP Address: " + ip
                    };

                    payment.AddLogItem(account.MemberID, "Created", "The payment item was created");
                    // Saved before the success check so that declined charges leave a Failed
                    // record and paymentId is filled in.
                    payment = payment.Save();

                    paymentId = payment.ID;

                    // The thrown message includes the gateway's message and asks the payer to
                    // recheck the card details.
                    if (!paymentResponse.Successful)
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.AppendLine("Payment Unsuccessful");
                        sb.AppendLine("");
                        sb.AppendLine("Unfortunately, your payment didn't work - the response from your bank was: " + paymentResponse.Message);
                        sb.AppendLine("");
                        sb.AppendLine("Please check the card details entered, then try again.");
                        throw new ApplicationException(sb.ToString());
                    }

                    if (!account.HasPrimaryCreditCard())
                    {
                        account.SetPrimaryCreditCard();
                    }
                    else
                    {
                        account.SetAlternateCreditCard();
                    }

                    account.Save();
                }
            }
            catch (ApplicationException ae)
            {
                throw ae;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("VelteVo.Sales.BLL.PaymentHelper: Error direct paying order with Id {0}: ", salesOrderId.ToString()) + ex);
                throw;
            }
        }

        /// <summary>
        /// Derives the deposit due from the order items' ChargePrice sum and the order's payment
        /// schedule string.
        /// </summary>
        public static decimal GetAmountToCharge(AccountsDBDataContext context, Guid salesOrderId)
        {
            decimal amountToCharge = 0;

            // Throws ApplicationException with the order id when the order is missing, so callers
            // never get 0 for an unknown order.
            Sales_Order order = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
            if (order == null)
            {
                throw new ApplicationException(string.Format("Sales Order: {0} not found.", salesOrderId));
            }

            // An order with no items sums to 0, which leads to no charge.
            List<Sales_OrderItem> salesOrderItems = order.Sales_OrderItems.ToList();
            if (salesOrderItems != null)
            {
                decimal subTotalAmount = salesOrderItems.Sum(soi => soi.ChargePrice);

                // Example: items charged at 30 and 70 give a subtotal of 100, so the full schedule
                // returns 100 and the half schedule returns 50.00; any other schedule leaves 0.
                if (order.PaymentSchedule == PaymentSchedule.OneHundredPercent_Upon_Acceptance.GetDescription())
                {
                    amountToCharge = subTotalAmount;
                }
                else if (order.PaymentSchedule == PaymentSchedule.FiftyPercent_Upon_Acceptance.GetDescription())
                {
                    amountToCharge = subTotalAmount * 0.5M;
                }
            }

            return amountToCharge;
        }

        /// <summary>
        /// Returns the difference between the summed RetailPrice and summed SalePrice of the
        /// order's items, for example 120 - 100 = 20. The result is negative if sale prices exceed
        /// retail prices.
        /// </summary>
        public static decimal GetTotalDiscount(AccountsDBDataContext context, Guid salesOrderId)
        {
            decimal totalDiscount = 0;

            Sales_Order order = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
            if (order == null)
            {
                throw new ApplicationException(string.Format("Sales Order: {0} not found.", salesOrderId));
            }

            List<Sales_OrderItem> salesOrderItems = order.Sales_OrderItems.ToList();
            if (salesOrderItems != null)
            {
                decimal subTotalAmountSale = salesOrderItems.Sum(soi => soi.SalePrice);
                decimal subTotalAmountRetail = salesOrderItems.Sum(soi => soi.RetailPrice);

                totalDiscount = subTotalAmountRetail - subTotalAmountSale;
            }

            return totalDiscount;
        }

        /// <summary>
        /// Converts a sale price to the amount charged per period, matching priceType against the
        /// PriceType enum names. Unknown types return salePrice unchanged.
        /// </summary>
        public static decimal GetChargePrice(string priceType, decimal salePrice)
        {
            decimal chargePrice = salePrice;

            if (priceType == PriceType.Yearly.ToString())
            {
                // Do nothing - the charge price should be same as Sale Price
            }
            else if (priceType == PriceType.Monthly.ToString())
            {
                // No conversion required
            }
            else if (priceType == PriceType.Weekly.ToString())
            {
                // A weekly price is spread across months as 52 weeks over 12, for example 10 * 52
                // / 12 = 43.333... rounded to 43.33 with Math.Round's default to-even rule at
                // midpoints.
                chargePrice = Math.Round((salePrice * 52) / 12, 2);
            }

            return chargePrice;
        }

        /// <summary>
        /// Null or empty input is returned as is, which keeps null when no card number was given.
        /// </summary>
        private static string MaskCardNumber(string cardNumber)
        {
            if (string.IsNullOrEmpty(cardNumber))
            {
                return cardNumber;
            }

            // Numbers of 10 characters or fewer are fully masked, since there would be no middle
            // left to hide after keeping 6 + 4 characters.
            if (cardNumber.Length <= 10)
            {
                return new string('x', cardNumber.Length);
            }

            // Example: an 11-character number keeps its first 6 and last 4 characters with 1 x
            // between them, and a 19-character number gets 9 x's.
            return cardNumber.Substring(0, 6) + new string('x', cardNumber.Length - 10) + cardNumber.Substring(cardNumber.Length - 4);
        }

        /// <summary>
        /// Builds the card text stored on the Payment. Only the card type, the first six and last
        /// four digits and the expiry appear, never the full number.
        /// </summary>
        private static string SafeCreditCardDescription(CreditCardInfo cc)
        {
            // Anything shorter than 15 characters, or a missing card, gives a fixed prompt to
            // update account preferences instead of a description.
            if (cc == null || string.IsNullOrEmpty(cc.CardNumber) || cc.CardNumber.Length < 15)
            {
                return "Invalid Credit Card - Please update your account preferences";
            }
            else
            {
                // The "00" format pads the expiry to two digits, so month 3 appears as 03.
                string s = string.Format(
                    "{0} {1}xxxxxx{2} Expires {3}/{4}",
                    cc.CardType,
                    cc.CardNumber.Substring(0, 6),
                    cc.CardNumber.Substring(cc.CardNumber.Length - 4),
                    cc.ExpiryMonth.ToString("00"),
                    cc.ExpiryYear.ToString("00"));

                PaymentHelper.log.Debug("Formatted CC: " + s);

                return s;
            }
        }
        
        /// <summary>
        /// Overload for the hosted-page flow: card details were entered on the gateway page, and
        /// accessCode identifies that session. The card is charged through the gateway's direct
        /// payment call using the customer token the session produced.
        /// </summary>
        public static void DirectPayOrder(AccountsDBDataContext context, Sales_Order salesOrder, string accessCode, string ip, out long paymentId)
        {
            paymentId = 0;
            
            try
            {
                // Makes sure the order is non-null and has an AccountId, which the next line reads
                // with .Value.
                ValidatePaymentSalesOrder(salesOrder);

                Account account = DataHelper.Accounts.SelectSingle(salesOrder.AccountId.Value);
                if (account == null)
                {
                    throw new ApplicationException("Account not found.");
                }

                #region Direct Payment

                // The amount is recomputed from the database by order id, so it reflects the
                // stored items rather than the passed object.
                decimal amountToCharge = GetAmountToCharge(context, salesOrder.Id);
                string invoiceDescription = "Zentabex.com.au sales order id: " + salesOrder.Id.ToString();
                var paymentTimestamp = DateTime.Now;

                Payment payment = null;
                VelteVo.EwayAPI.SecurePayment.DirectPaymentResponse directPaymentResponse = null;

                if (amountToCharge > 0)
                {
                    // The gateway service is set up from the provider factory on each call.
                    var eWayProvider = new VelteVo.EwayAPI.SecurePayment.SecurePaymentManagerService(VelteVo.EwayAPI.SecurePayment.PaymentFactory.SetupProviders());

                    // Gets the result of the hosted session; a null Request means the lookup
                    // failed, and the response's Error becomes the exception message.
                    var paymentResponsiveResponse = eWayProvider.GetPayment(accessCode);
                    if (paymentResponsiveResponse.Request == null)
                        throw new ApplicationException(paymentResponsiveResponse.Error);

                    // Only a session whose server state is Server_Success goes on to charge; any
                    // other state throws with the request's detail message.
                    if (paymentResponsiveResponse.Request.PaymentStatus == VelteVo.EwayAPI.SecurePayment.ResponsivePage.ServerResponseState.Server_Success)
                    {
                        // The token customer id from the hosted session identifies the stored card
                        // for the direct charge. The amount to charge is passed as the third
                        // argument.
                        var directPaymentMessage = CreateDirectPaymentMessage(paymentResponsiveResponse.Request.TokenCustomerID, salesOrder, amountToCharge);
                        directPaymentMessage.Method = VelteVo.EwayAPI.SecurePayment.Method.DirectPayment;

                        directPaymentResponse = eWayProvider.SendDirectPayment(directPaymentMessage);

                        // A server-level failure throws before any Payment is created, so unlike
                        // the other paths nothing is recorded in that case.
                        if (directPaymentResponse.PaymentStatus == VelteVo.EwayAPI.SecurePayment.ResponsivePage.ServerResponseState.Server_Failed)
                            throw new ApplicationException(directPaymentResponse.DetailErrorMessage);

                        // The amount recorded is amountToCharge itself, and the card description
                        // is empty because this flow never sees the card number.
                        payment = new Payment
                        {
                            AccountID = account.ID,
                            CurrencyCode = account.BillingCurrencyCode,
                            IsRefund = false,
                            PaymentAmount = amountToCharge,
                            PaymentDate = paymentTimestamp,
                            PaymentDescription = "Payment for account " + account.CustomerRef,
                            PaymentMethodDescription = String.Empty,
                            PaymentDetailsType = "eWAY",
                            PaymentDetailsVersion = 1.0,
                            PaymentMethod = PaymentMethod.CreditCard,
                            PaymentReference = Convert.ToString(directPaymentResponse.TransactionID),
                            PaymentStatus = directPaymentResponse.TransactionStatus.Value ? PaymentStatus.Approved : PaymentStatus.Failed,
                            NotificationStatus = 0,
                            StatusDescription = directPaymentResponse.TransactionStatus.Value ? "Successful" : "Failed",
                            VendorID = account.VendorID,
                            Notes = "Payer IP Address: " + ip
                        };

                        payment.AddLogItem(account.MemberID, "Created", "The payment item was created");
                        // A declined transaction is still saved as Failed before the exception
                        // below, and paymentId holds its id.
                        payment = payment.Save();

                        paymentId = payment.ID;

                        if (!directPaymentResponse.TransactionStatus.Value)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.AppendLine("Payment Unsuccessful");
                            sb.AppendLine("");
                            sb.AppendLine("Unfortunately, your payment didn't work - the response from your bank was: " + directPaymentResponse.DetailErrorMessage);
                            sb.AppendLine("");
                            sb.AppendLine("Please check the card details entered, then try again.");
                            throw new ApplicationException(sb.ToString());
                        }

                        if (!account.HasPrimaryCreditCard())
                        {
                            account.SetPrimaryCreditCard();
                        }
                        else
                        {
                            account.SetAlternateCreditCard();
                        }
                        // The gateway's customer token is kept on the account and persisted by the
                        // Save that follows.
                        account.CustomerTokenId = paymentResponsiveResponse.Request.TokenCustomerID;

                        account.Save();
                    }
                    else
                    {
                        throw new ApplicationException(paymentResponsiveResponse.Request.DetailErrorMessage);
                    }
                }

                #endregion Direct Payment
            }
            catch (ApplicationException ae)
            {
                throw ae;
            }
            catch (Exception ex)
            {
                // Uses salesOrder.Id in the log text, which assumes salesOrder was not null when
                // the error happened.
                log.Error(string.Format("VelteVo.Sales.BLL.PaymentHelper: Error direct paying order with Id {0}: ", salesOrder.Id.ToString()) + ex);
                throw;
            }
        }

        /// <summary>
        /// Shared precondition check for the hosted-page overload; it throws ApplicationException
        /// so the caller's catch rethrows it without logging.
        /// </summary>
        private static void ValidatePaymentSalesOrder(Sales_Order salesOrder)
        {
            if (salesOrder == null)
            {
                throw new ApplicationException("Sales Order not found.");
            }

            if (!salesOrder.AccountId.HasValue)
            {
                throw new ApplicationException("Account Id is empty.");
            }
        }

        /// <summary>
        /// Delegates to SalesPaymentMessageCreator with fixed currency code, country code and title
        /// values for every message.
        /// </summary>
        private static VelteVo.EwayAPI.SecurePayment.ResponsivePage.DirectPaymentMessageInput CreateDirectPaymentMessage(long? customerTokenId, Sales_Order salesOrder, decimal salesOrderTotalDiscount)
        {
            return SalesPaymentMessageCreator.CreateBasicPaymentMessage(customerTokenId, salesOrder, salesOrderTotalDiscount, "AUD", "AU", "Mr.");
        }

        
    }
}
