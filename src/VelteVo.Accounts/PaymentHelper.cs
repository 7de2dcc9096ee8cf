/*
 * Charges customers' credit cards through the eWAY gateway and records the results as Payment rows
 * against an account or invoice. Ad hoc charges use a stored customer token through the secure
 * payment service, and LogAccountPayment then records them. Overdue-account and invoice charges
 * send raw card details through ProcessSimplePayment, which wraps one EWayHelper call and turns
 * its result into a ProcessPaymentResponse. After saving a payment, the recording methods call
 * AccountHelper.ReconcileAccount so the account balance includes it. The pre-auth, complete and
 * void wrappers follow the same pattern: log, make one gateway call, then map the result. The only
 * shared state is the static logger.
 */
using System;
using System.Security.Cryptography;
using Componax.ExtensionMethods;
using NLog;
using System.Collections.Generic;
using VelteVo.EwayAPI;
using VelteVo.EwayAPI.SecurePayment;
using VelteVo.EwayAPI.SecurePayment.Helper;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.Accounts
{
    public static class PaymentHelper
    {
        /// <summary>
        /// Shared by every method in this static class, so all log lines for a charge end up in the
        /// same class logger.
        /// </summary>
        private static readonly Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Sent to the gateway as the transaction description by the card-based
        /// ProcessAccountPayment overload.
        /// </summary>
        private const string AccountPaymentDescription = "Account Payment";
        /// <summary>
        /// Prefixed to whatever exception message the ad hoc path catches, so callers see one
        /// combined message.
        /// </summary>
        private const string UnableToChargeCustomerAdhocPaymentMessage = "Unable to charge customer for adhoc payment. ";
        private const string CustomerTokenIdCannotBeNullMessage = "Customer token Id cannot be null.";
        private const string UsernameCannotBeNullMessage = "Username cannot be null.";

        #region ADHOC PAYMENT

        /// <summary>
        /// Charges a stored customer token rather than raw card details and throws
        /// ApplicationException on any failure instead of returning an unsuccessful response. Both
        /// argument checks sit outside the try block, so their messages reach the caller without
        /// the "Unable to charge" prefix.
        /// </summary>
        public static ProcessPaymentResponse ProcessAccountPayment
            (decimal amount, long? customerTokenId, string ipAddress, string userName)
        {
            if (!customerTokenId.HasValue)
                throw new ApplicationException(CustomerTokenIdCannotBeNullMessage);
            if(string.IsNullOrEmpty(userName))
                throw new ApplicationException(UsernameCannotBeNullMessage);

            try
            {
                // A new service is built for each call from the providers that PaymentFactory sets
                // up, so nothing about the gateway connection is kept between charges.
                var securePaymentManagerService = new SecurePaymentManagerService(PaymentFactory.SetupProviders());
                // The currency and country codes are fixed here, so every ad hoc charge goes out
                // in AUD whatever the account's billing currency is.
                var directPaymentMessageInput = VelteVo.Sales.SalesPaymentMessageCreator.CreateBasicPaymentMessage(customerTokenId, amount, "AUD", "AU", "Mr.");
                var directPaymentResponse = securePaymentManagerService.SendDirectPayment(directPaymentMessageInput);

                // Only an explicit Success state leads to recording the payment. Any other state
                // goes to the throw below, and nothing is written to the database.
                if (directPaymentResponse.PaymentStatus == ServerResponseState.Success)
                {
                    var account = AccountHelper.GetAccount(userName);
                    // Looks up the account only after the charge has gone through.
                    // LogAccountPayment checks its inputs and returns an unsuccessful response,
                    // rather than throwing, if the account is null or the IP address is empty.
                    return LogAccountPayment(account, amount, customerTokenId, directPaymentResponse.TransactionID, ipAddress, userName);
                }
                else
                {
                    // This throw is caught by the catch below and wrapped again. A gateway error
                    // "Declined" therefore reaches the caller as "Unable to charge customer for
                    // adhoc payment. Declined".
                    throw new ApplicationException(directPaymentResponse.DetailErrorMessage);
                }
            }
            catch (Exception ex)
            {
                // Every failure inside the try becomes an ApplicationException here, including
                // lookup or save errors after a successful charge. The original exception type and
                // stack trace are dropped; only its message is kept.
                throw new ApplicationException(UnableToChargeCustomerAdhocPaymentMessage + ex.Message);
            }
        }

        /// <summary>
        /// Records a token charge that has already been made. No gateway call happens here: the
        /// response is built locally from the amount and the gateway transaction ID passed in.
        /// </summary>
        private static ProcessPaymentResponse LogAccountPayment(Account account, decimal amount, long? customerTokenId, int? transactionId, string ipAddress, string userName)
        {
            log.Debug("---------------------------------------------------");
            log.Debug("Processing account payment for account: " + (account != null ? account.ID.ToString() : "null") + ", value: " + amount);
            // Requires a positive amount and a non-empty IP address. The ad hoc caller passes its
            // ipAddress argument straight through, so an empty IP means the charge is never
            // recorded.
            if (account == null || amount <= 0 || customerTokenId == null || string.IsNullOrEmpty(ipAddress))
            {
                log.Error("Required parameters missing, aborting transaction!");
                return new ProcessPaymentResponse(false, "Some data required to process this payment was missing");
            }
            // The token was charged through the Rapid API already: record that charge
            var paymentResponse = new ProcessPaymentResponse(true, null)
            {
                Status = true,
                ReturnAmount = amount,
                TransactionNumber = transactionId.HasValue ? transactionId.Value.ToString() : string.Empty
            };
            // ToPropertiesString comes from the Componax extension methods and dumps the
            // response's properties into the debug log.
            log.Debug("Account Payment response: " + paymentResponse.ToPropertiesString());
            var vendor = DataHelper.GetVendor(account.VendorID);

            log.Debug("Inserting a payment record against the account..");

            // The client IP is stored in Notes, and the transaction ID is used as the payment
            // reference. An empty string is stored when the gateway returned no ID.
            var payment = new Payment
            {
                AccountID = account.ID,
                CurrencyCode = account.BillingCurrencyCode,
                IsRefund = false,
                PaymentAmount = amount,
                PaymentDate = DateTime.Now,
                PaymentDescription = "Payment for account " + account.CustomerRef,
                PaymentMethodDescription = "Credit Card",
                PaymentDetailsType = "eWAY",
                PaymentDetailsVersion = 1,
                Notes = ipAddress,
                PaymentDetailsXml = paymentResponse.XmlData,
                PaymentMethod = PaymentMethod.CreditCard,
                PaymentReference = transactionId.HasValue ? transactionId.Value.ToString() : string.Empty,
                PaymentStatus = paymentResponse.Successful ? PaymentStatus.Approved : PaymentStatus.Error,
                NotificationStatus = NotificationStatus.Unsent,
                VendorID = account.VendorID,
                IsInvoicePayment = false,
                StatusDescription = paymentResponse.Successful ? "Successful" : "Failed"
            };
            // The log item is added before Save so it is saved together with the payment.
            payment.AddLogItem(userName, "Created", "The payment item was created");
            // Save returns the saved entity, and the local variable is replaced with it.
            payment = payment.Save();

            log.Debug("Reconciling the account...");
            // Reconciliation runs after the payment is saved so the new payment counts in the
            // account balance.
            AccountHelper.ReconcileAccount(account.ID);
            log.Debug("---------------------------------------------------");

            return paymentResponse;
        }
        #endregion

        #region AUTOMATIC PAYMENTS

        /// <summary>
        /// Thin pass-through to DataHelper; the rules for which invoices are due are set there.
        /// </summary>
        public static List<Invoice> GetInvoicesToPay()
        {
            return DataHelper.GetInvoicesToPay();
        }

        /// <summary>
        /// Records a payment without charging anything, then reconciles the account. It returns
        /// null instead of throwing on any failure, so callers must check for null.
        /// </summary>
        public static Payment InsertPayment(long accountID, long? vendorID, string currencyCode, decimal amount, PaymentStatus paymentStatus, PaymentMethod paymentMethod, DateTime paymentDate, string paymentMethodDescription, string paymentDescription, string paymentReference, string notes, bool markAsSent)
        {
            try
            {
                // The sign of the amount decides IsRefund: -20 is recorded as a refund, 20 as a
                // normal payment, and 0 counts as not a refund. markAsSent set to true stores the
                // notification as already sent.
                var payment = new Payment
                {
                    AccountID = accountID,
                    VendorID = vendorID,
                    CurrencyCode = currencyCode,
                    IsRefund = amount < 0,
                    Notes = notes,
                    NotificationStatus = markAsSent ? NotificationStatus.Sent : NotificationStatus.Unsent,
                    PaidInvoiceID = null,
                    PaymentAmount = amount,
                    PaymentDate = paymentDate,
                    PaymentMethod = paymentMethod,
                    PaymentMethodDescription = paymentMethodDescription,
                    PaymentDescription = paymentDescription,
                    PaymentReference = paymentReference,
                    PaymentStatus = paymentStatus
                };
                // Saved before reconciling, so ReconcileAccount sees the new row.
                payment = payment.Save();
                AccountHelper.ReconcileAccount(accountID);

                return payment;
            }
            catch (Exception ex)
            {
                // The whole exception, stack included, is logged because the caller only gets null
                // back.
                log.Error("Error inserting payment: " + ex);
                return null;
            }
        }

        /// <summary>
        /// Charges the overdue part of an account's balance and returns the amount actually
        /// charged. A return of 0 covers every case where nothing was charged: no debt, a debt
        /// under 5, no cards, all cards declined, or an exception.
        /// </summary>
        public static decimal ProcessOverdueAccount(long accountID, string userName, bool testMode)
        {
            try
            {
                // If no account is found, the log line below throws, and the catch turns that into
                // a return of 0.
                var account = AccountHelper.GetAccount(accountID);
                log.Debug(string.Format("======================================{0}https://billing.example/default.aspx?module=edit_account&item={1}{0}Account Balance:{2}", Environment.NewLine, account.ID, account.CurrentBalance));
                var accountBalance = account.CurrentBalance;

                // A negative balance means money is owed. A positive balance is credit and a zero
                // balance is settled, so both stop here.
                if (accountBalance > 0)
                {
                    log.Info("The account is in credit, aborting.");
                    return 0;
                }
                if (accountBalance == 0)
                {
                    log.Info("The account is in good standing, no payment to process.");
                    return 0;
                }
                // Skips small debts. A balance of -4.99 is greater than -5 and is skipped; -5.00
                // and -12.50 go on to be charged.
                if (accountBalance > -5)
                {
                    log.Info("The overdue amount is smaller than $5.00, aborting payment.");
                    return 0;
                }

                // Flips the sign to get a positive charge: a balance of -12.50 gives 12.50.
                var amountToCharge = -accountBalance;
                var primaryCc = account.HasPrimaryCreditCard() ? account.PrimaryCreditCard() : null;
                var alternateCc = account.HasAlternateCreditCard() ? account.AlternateCreditCard() : null;

                log.Info("Attempting credit card payment of " + amountToCharge);

                if (primaryCc == null && alternateCc == null)
                {
                    log.Warn("The account: " + account.ID + " does not have any credit cards on file - unable to process payment of: " + amountToCharge);
                    log.Debug("==========================================");
                    return 0;
                }

                // Test mode runs all the checks above but makes no charge and saves nothing. It
                // returns the amount that would have been charged so a dry run can report totals.
                if (testMode)
                {
                    log.Debug("Test mode - not processing payment of: " + amountToCharge);
                    log.Debug("==========================================");
                    return amountToCharge;
                }

                ProcessPaymentResponse response = null;

                // The primary card is always tried first. The alternate card is used only if the
                // primary is missing, or if its charge did not give a positive returned amount.
                if (primaryCc != null)
                {
                    log.Debug("Attempting payment of " + amountToCharge + " using primary credit card: " + primaryCc.PaymentMethodDescription);
                    // A loopback address is passed because the card overload rejects an empty IP
                    // address. Each attempt, whether it succeeds or fails, saves its own Payment
                    // row and reconciles the account.
                    response = ProcessAccountPayment(account, amountToCharge, primaryCc, "127.0.0.1", userName);
                    // Success needs both a true Status and a positive returned amount, the same
                    // test ProcessSimplePayment uses. The returned amount, not the requested one,
                    // is reported back.
                    if (response.Status && response.ReturnAmount > 0)
                    {
                        log.Info("Primary credit card charged: " + response.ReturnAmount);
                        log.Debug("==========================================");
                        return response.ReturnAmount;
                    }
                    log.Debug("Primary credit card charge failed");
                }

                // If the primary was charged, the method has already returned. Reaching this point
                // with a primary card means its charge failed, and the alternate card is tried for
                // the same full amount.
                if (alternateCc != null)
                {
                    log.Debug("Attempting payment of " + amountToCharge + " using secondary credit card: " + alternateCc.PaymentMethodDescription);
                    response = ProcessAccountPayment(account, amountToCharge, alternateCc, "127.0.0.1", userName);
                    if (response.Status && response.ReturnAmount > 0)
                    {
                        log.Info("Secondary credit card charged: " + response.ReturnAmount);
                        log.Debug("==========================================");
                        return response.ReturnAmount;
                    }
                    log.Debug("Secondary credit card charge failed");
                }

                log.Info("All account payment methods failed");
                log.Debug("==========================================");
                return 0;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown after a card was charged, ends up here and
                // gives 0.
                log.Error("Error processing overdue account: " + accountID + ": " + ex);
                return 0;
            }
        }

        /// <summary>
        /// Charges a stored card for an account and always saves a Payment row once the inputs pass
        /// the check. A failed charge is saved with Error status, so declines stay visible on the
        /// account.
        /// </summary>
        public static ProcessPaymentResponse ProcessAccountPayment(Account account, decimal amount, CreditCardInfo cc, string ipAddress, string userName)
        {
            log.Debug("---------------------------------------------------");
            log.Debug("Processing account payment for account: " + (account != null ? account.ID.ToString() : "null") + ", value: " + amount);
            // This check runs before any gateway call, so missing inputs produce no charge and no
            // saved row.
            if (account == null || amount <= 0 || cc == null || string.IsNullOrEmpty(ipAddress))
            {
                log.Error("Required parameters missing, aborting transaction!");
                return new ProcessPaymentResponse(false, "Some data required to process this payment was missing");
            }

            // The merchant account comes from account.Vendor, and the account's customer reference
            // is used as the gateway payment reference.
            var paymentResponse = ProcessSimplePayment(amount,
                                                      cc.CardNumber, cc.SecurityNumber,
                                                      cc.ExpiryMonth, cc.ExpiryYear, cc.CardHolderName,
                                                      account.CustomerRef,
                                                      account.FirstName,
                                                      account.LastName,
                                                      account.PrimaryEmail,
                                                      account.Address1,
                                                      account.PostalCode,
                                                      AccountPaymentDescription,
                                                      ipAddress,
                                                      account.Country,
                                                      account.Vendor);
            log.Debug("Account Payment response: " + paymentResponse.ToPropertiesString());
            var vendor = DataHelper.GetVendor(account.VendorID);
            log.Debug("Inserting a payment record against the account..");

            // On success the amount the gateway reports is stored; on failure the requested amount
            // is stored. The status fields tell the two cases apart.
            var payment = new Payment
            {
                AccountID = account.ID,
                CurrencyCode = account.BillingCurrencyCode,
                IsRefund = false,
                PaymentAmount = paymentResponse.Successful ? paymentResponse.ReturnAmount : amount,
                PaymentDate = DateTime.Now,
                PaymentDescription = "Payment for account " + account.CustomerRef,
                PaymentMethodDescription = FormatHelper.SafeCreditCardDescription(cc),
                PaymentDetailsType = "eWAY",
                PaymentDetailsVersion = 1,
                PaymentDetailsXml = paymentResponse.XmlData,
                PaymentMethod = PaymentMethod.CreditCard,
                PaymentReference = paymentResponse.TransactionNumber,
                PaymentStatus = paymentResponse.Successful ? PaymentStatus.Approved : PaymentStatus.Error,
                NotificationStatus = NotificationStatus.Unsent,
                VendorID = account.VendorID,
                IsInvoicePayment = false,
                StatusDescription = paymentResponse.Successful ? "Successful" : "Failed"
            };

            payment.AddLogItem(userName, "Created", "The payment item was created");
            payment = payment.Save();

            log.Debug("Reconciling the account...");
            // Reconciles even after a failed charge. The Error-status row is saved either way.
            AccountHelper.ReconcileAccount(account.ID);
            log.Debug("---------------------------------------------------");

            return paymentResponse;
        }

        /// <summary>
        /// Pays one invoice by card after account credit has been applied. The caller works out
        /// amountToCharge from the invoice total and the credit. On success the invoice is marked
        /// Paid; on failure another attempt is scheduled for the next day.
        /// </summary>
        internal static ProcessPaymentResponse ProcessInvoicePayment(Account account, Invoice invoice, decimal credit, decimal amountToCharge, CreditCardInfo cc, string userName)
        {
            try
            {
                log.Debug("=================================================");
                // A zero or negative amount means the credit covers the invoice. A successful
                // response is returned without charging, saving anything, or changing the
                // invoice's status.
                if (amountToCharge <= 0)
                {
                    log.Debug("Skipping payment processing for Invoice " + invoice.InvoiceNumber + " as the account credit is sufficient, reconciling account");
                    return new ProcessPaymentResponse { Message = "The invoice was paid from account credit", Status = true, Successful = true };
                }

                // Amounts between 0 and 5 are refused without saving a payment and without
                // scheduling a retry. An amount of 3.20 returns Status false and leaves the
                // invoice untouched.
                if (amountToCharge < 5)
                    return new ProcessPaymentResponse
                    {
                        Status = false,
                        Successful = false,
                        Error = "The Amount Due is too small to process",
                        Message = "The amount due: " + amountToCharge + " is below the CC payment threshold"
                    };

                log.Debug("Processing invoice payment - Invoice # " + invoice.InvoiceNumber + ", Invoice Total: " +
                          invoice.TotalAmount + ", Account Credit: " + credit + " Amount to charge: " + amountToCharge);
                log.Debug("=================================================");

                // Uses vendor ID 1 when the invoice has none. The same fallback is applied to the
                // payment's VendorID below, so the saved row names the merchant that was charged.
                var vendor = DataHelper.Vendors.SelectSingle(invoice.VendorID ?? 1);

                // The invoice number with "TP" added is the gateway payment reference. The IP is a
                // fixed loopback address because there is no client request on this path.
                var paymentResponse = ProcessSimplePayment(amountToCharge,
                    cc.CardNumber, cc.SecurityNumber,
                    cc.ExpiryMonth, cc.ExpiryYear, cc.CardHolderName,
                    invoice.InvoiceNumber + "TP",
                    invoice.Account.FirstName,
                    invoice.Account.LastName,
                    invoice.Account.PrimaryEmail,
                    invoice.Account.Address1,
                    invoice.Account.PostalCode,
                    "Payment for invoice number " + invoice.InvoiceNumber + "TP",
                    "127.0.0.1",
                    invoice.Account.Country,
                    vendor);

                // The Payment row is saved whether the charge succeeded or failed. A decline is
                // recorded with Error status and the requested amount.
                var payment = new Payment
                {
                    AccountID = invoice.AccountID,
                    CurrencyCode = invoice.Account.BillingCurrencyCode,
                    IsRefund = false,
                    PaymentAmount = paymentResponse.Successful ? paymentResponse.ReturnAmount : amountToCharge,
                    PaymentDate = DateTime.Now,
                    PaymentDescription = "Payment for invoice " + invoice.InvoiceNumber + "TP",
                    PaymentMethodDescription = FormatHelper.SafeCreditCardDescription(cc),
                    PaymentDetailsType = "eWAY",
                    PaymentDetailsVersion = 1,
                    PaymentDetailsXml = paymentResponse.XmlData,
                    PaymentMethod = PaymentMethod.CreditCard,
                    PaymentReference = paymentResponse.TransactionNumber,
                    PaymentStatus = paymentResponse.Successful ? PaymentStatus.Approved : PaymentStatus.Error,
                    NotificationStatus = NotificationStatus.Unsent,
                    VendorID = invoice.VendorID ?? 1,
                    IsInvoicePayment = false,
                    StatusDescription = paymentResponse.Successful ? "Successful" : "Failed"
                };
                payment.AddLogItem(userName, "Created", "The payment item was created");
                payment = payment.Save();

                // The link needs payment.ID, so it must come after payment.Save(). Failed attempts
                // are also linked to the invoice.
                var invoicePayment = new InvoicePayment
                {
                    InvoiceID = invoice.ID,
                    PaymentID = payment.ID
                };
                invoicePayment = invoicePayment.Save();

                log.Debug("Payment Response: " + paymentResponse.ToPropertiesString());
                log.Debug("=================================================");

                // Branches on Status alone. The response from ProcessSimplePayment has Status true
                // only when the gateway returned a positive amount.
                if (paymentResponse.Status)
                {
                    // The invoice is marked paid only if the gateway returned exactly the amount
                    // asked for. Charging 50.00 and getting 50.00 marks it Paid; getting 30.00
                    // leaves it unchanged and schedules no retry. Reconciliation also happens only
                    // in the exact-match case.
                    if (paymentResponse.ReturnAmount == amountToCharge)
                    {
                        invoice.Status = InvoiceStatus.Paid;
                        invoice.NextBillingAttempt = null;
                        invoice = invoice.Save();

                        log.Info("Payment successful, reconciling account..");
                        AccountHelper.ReconcileAccount(invoice.AccountID);
                    }
                }

                else //no payment - retry tomorrow & increment billing attempts
                {
                    // Sets the next attempt to tomorrow's date at midnight and adds one to the
                    // attempt count. The invoice status stays as it was.
                    invoice.NextBillingAttempt = DateTime.Today.AddDays(1);
                    invoice.BillingAttempts = invoice.BillingAttempts + 1;
                    invoice.Save();
                }

                log.Debug("=================================================");
                return paymentResponse;
            }
            catch (Exception ex)
            {
                // Exceptions become a generic failed response and nothing is rethrown. Rows saved
                // before the exception stay in the database.
                log.Error("Error processing invoice payment: " + ex);
                log.Debug("=================================================");
                return new ProcessPaymentResponse(false, "Payment Unsuccessful");
            }
        }

        #endregion

        /// <summary>
        /// Makes one live card charge through eWAY with the vendor's merchant account. Failures
        /// come back as an unsuccessful response instead of an exception, unless the logging or the
        /// gateway helper itself throws.
        /// </summary>
        public static ProcessPaymentResponse ProcessSimplePayment(decimal amount,
                                                                  string creditCardNumber, 
                                                                  string cvn,
                                                                  int expiryMonth, 
                                                                  int expiryYear, 
                                                                  string cardholderName,
                                                                  string paymentRef, 
                                                                  string firstName, 
                                                                  string lastName,
                                                                  string emailAddress, 
                                                                  string streetAddress, 
                                                                  string postCode,
                                                                  string description, 
                                                                  string ipAddress, 
                                                                  string billingCountry,
                                                                  Vendor vendor)
        {
            log.Debug("-----------------------------------------------------------");
            log.Debug("Processing simple CC payment for $" + amount);
            // Reading vendor.EwayAccountID here means a null vendor throws before any gateway call
            // is made.
            log.Debug("Processing payment using the merchant details: " + vendor.EwayAccountID);
            log.Info("cardholderName  ===> " + cardholderName);
            // Logs only the characters after the first twelve: a 16-digit number logs its last
            // four digits. A null card number throws here.
            log.Info("creditCardNumber  ===> " + (creditCardNumber.Length > 12 ? creditCardNumber.Substring(12) : "????"));
            log.Info("expiryMonth  ===> " + expiryMonth);
            log.Info("expiryYear  ===> " + expiryYear);
            log.Info("paymentRef  ===> " + paymentRef);

            // A new helper is created for each charge, tied to this vendor's eWAY account, so
            // different vendors charge through different merchant accounts.
            var eway = new EWayHelper(vendor.EwayAccountID);
            var ewayResponse = eway.ProcessLivePaymentWithCVN(amount, cardholderName, creditCardNumber, cvn, expiryMonth, expiryYear, paymentRef, firstName, lastName, emailAddress, streetAddress, postCode, description, ipAddress, billingCountry);
            log.Debug("Process payment response: " + ewayResponse.ToPropertiesString());
            log.Debug("Auth Code: " + ewayResponse.AuthorisationCode);
            log.Debug("Error: " + ewayResponse.Error);
            log.Debug("Option 1: " + ewayResponse.Option1);
            log.Debug("Option 2: " + ewayResponse.Option2);
            log.Debug("Option 3: " + ewayResponse.Option3);
            log.Debug("Processing Url: " + ewayResponse.ProcessingUrl);
            log.Debug("Request Data: " + ewayResponse.RequestData);
            log.Debug("Return Amount: " + ewayResponse.ReturnAmount);
            log.Debug("Status: " + ewayResponse.Status);
            log.Debug("Transaction Number: " + ewayResponse.TransactionNumber);
            log.Debug("Transaction Reference: " + ewayResponse.TransactionReference);
            log.Debug("XmlData: " + ewayResponse.XmlData);
            // Success needs both a true Status and a positive returned amount. A response with
            // Status true but a returned amount of 0 is treated as unsuccessful.
            if (ewayResponse.Status && ewayResponse.ReturnAmount > 0)
            {
                // Copies every gateway field across so callers can save the XML and transaction
                // number with the payment.
                var response = new ProcessPaymentResponse(true, ewayResponse.AuthorisationCode)
                                                     {
                                                         AuthorisationCode = ewayResponse.AuthorisationCode,
                                                         Error = ewayResponse.Error,
                                                         Option1 = ewayResponse.Option1,
                                                         Option2 = ewayResponse.Option2,
                                                         Option3 = ewayResponse.Option3,
                                                         ProcessingUrl = ewayResponse.ProcessingUrl,
                                                         ReturnAmount = ewayResponse.ReturnAmount,
                                                         Status = ewayResponse.Status,
                                                         TransactionNumber = ewayResponse.TransactionNumber,
                                                         TransactionReference = ewayResponse.TransactionReference,
                                                         XmlData = ewayResponse.XmlData
                                                     };
                log.Debug("Returning response: " + response.ToPropertiesString());
                log.Debug("-----------------------------------------------------------");
                return response;
            }
            else
            {
                log.Debug("Payment unsuccessful");
                log.Debug("-----------------------------------------------------------");
                // The failure response carries only the gateway error text, with no transaction
                // number, returned amount or XML data.
                return new ProcessPaymentResponse(false, ewayResponse.Error) { Error = ewayResponse.Error };
            }
        }

        /// <summary>
        /// Places an authorisation hold instead of a live charge. ProcessAuthComplete captures the
        /// hold, or ProcessAuthVoid releases it, using the transaction number returned here.
        /// </summary>
        public static ProcessPaymentResponse ProcessPreAuthPayment(decimal amount,
                                                         string creditCardNumber,
                                                         string cvn,
                                                         int expiryMonth,
                                                         int expiryYear,
                                                         string cardholderName,
                                                         string paymentRef,
                                                         string firstName,
                                                         string lastName,
                                                         string emailAddress,
                                                         string streetAddress,
                                                         string postCode,
                                                         string description,
                                                         string ipAddress,
                                                         string billingCountry,
                                                         Vendor vendor)
        {
            log.Debug("-----------------------------------------------------------");
            log.Debug("Processing Pre-Auth CC payment for $" + amount);
            log.Debug("Processing payment using the merchant details: " + vendor.EwayAccountID);
            log.Info("cardholderName  ===> " + cardholderName);
            log.Info("creditCardNumber  ===> " + (creditCardNumber.Length > 12 ? creditCardNumber.Substring(12) : "????"));
            log.Info("expiryMonth  ===> " + expiryMonth);
            log.Info("expiryYear  ===> " + expiryYear);
            log.Info("paymentRef  ===> " + paymentRef);

            var eway = new EWayHelper(vendor.EwayAccountID);
            // Only the amount, card details and payment reference go to the gateway. The name,
            // address, email, description, IP and country arguments appear nowhere else in this
            // method.
            var ewayResponse = eway.ProcessPreAuthWithCVN(amount, cardholderName, creditCardNumber, cvn, expiryMonth, expiryYear, paymentRef);
            log.Debug("Process pre-auth payment response: " + ewayResponse.ToPropertiesString());
            log.Debug("Auth Code: " + ewayResponse.AuthorisationCode);
            log.Debug("Error: " + ewayResponse.Error);
            log.Debug("Option 1: " + ewayResponse.Option1);
            log.Debug("Option 2: " + ewayResponse.Option2);
            log.Debug("Option 3: " + ewayResponse.Option3);
            log.Debug("Processing Url: " + ewayResponse.ProcessingUrl);
            log.Debug("Request Data: " + ewayResponse.RequestData);
            log.Debug("Return Amount: " + ewayResponse.ReturnAmount);
            log.Debug("Status: " + ewayResponse.Status);
            log.Debug("Transaction Number: " + ewayResponse.TransactionNumber);
            log.Debug("Transaction Reference: " + ewayResponse.TransactionReference);
            log.Debug("XmlData: " + ewayResponse.XmlData);
            // Uses the same success test as a live charge: a true Status together with a positive
            // returned amount.
            if (ewayResponse.Status && ewayResponse.ReturnAmount > 0)
            {
                var response = new ProcessPaymentResponse(true, ewayResponse.AuthorisationCode)
                {
                    AuthorisationCode = ewayResponse.AuthorisationCode,
                    Error = ewayResponse.Error,
                    Option1 = ewayResponse.Option1,
                    Option2 = ewayResponse.Option2,
                    Option3 = ewayResponse.Option3,
                    ProcessingUrl = ewayResponse.ProcessingUrl,
                    ReturnAmount = ewayResponse.ReturnAmount,
                    Status = ewayResponse.Status,
                    TransactionNumber = ewayResponse.TransactionNumber,
                    TransactionReference = ewayResponse.TransactionReference,
                    XmlData = ewayResponse.XmlData
                };
                log.Debug("Returning response: " + response.ToPropertiesString());
                log.Debug("-----------------------------------------------------------");
                return response;
            }
            else
            {
                log.Debug("Payment unsuccessful");
                log.Debug("-----------------------------------------------------------");

                return new ProcessPaymentResponse(false, ewayResponse.Error) { Error = ewayResponse.Error };
            }
        }

        /// <summary>
        /// Captures an earlier pre-authorisation. It needs the transaction number from
        /// ProcessPreAuthPayment and the vendor whose merchant account placed the hold.
        /// </summary>
        public static ProcessPaymentResponse ProcessAuthComplete(decimal amount,
                                                         string preAuthTransactionNumber, Vendor vendor)
        {
            
            log.Debug("-----------------------------------------------------------");
            log.Debug("Processing Pre-Auth Complete for $" + amount);
            log.Debug("Processing payment using the merchant details: " + vendor.EwayAccountID);
            log.Debug("Original transaction number: " + preAuthTransactionNumber);

            var eway = new EWayHelper(vendor.EwayAccountID);
            // Only the amount and the original transaction number are sent; no card details are
            // needed at this stage.
            var ewayResponse = eway.ProcessAuthComplete(amount, preAuthTransactionNumber);
            log.Debug("Process pre-auth complete response: " + ewayResponse.ToPropertiesString());
            log.Debug("Auth Code: " + ewayResponse.AuthorisationCode);
            log.Debug("Error: " + ewayResponse.Error);
            log.Debug("Option 1: " + ewayResponse.Option1);
            log.Debug("Option 2: " + ewayResponse.Option2);
            log.Debug("Option 3: " + ewayResponse.Option3);
            log.Debug("Processing Url: " + ewayResponse.ProcessingUrl);
            log.Debug("Request Data: " + ewayResponse.RequestData);
            log.Debug("Return Amount: " + ewayResponse.ReturnAmount);
            log.Debug("Status: " + ewayResponse.Status);
            log.Debug("Transaction Number: " + ewayResponse.TransactionNumber);
            log.Debug("Transaction Reference: " + ewayResponse.TransactionReference);
            log.Debug("XmlData: " + ewayResponse.XmlData);
            // Uses the same success test as the other gateway wrappers. A capture with a returned
            // amount of 0 is reported as a failure.
            if (ewayResponse.Status && ewayResponse.ReturnAmount > 0)
            {
                var response = new ProcessPaymentResponse(true, ewayResponse.AuthorisationCode)
                {
                    AuthorisationCode = ewayResponse.AuthorisationCode,
                    Error = ewayResponse.Error,
                    Option1 = ewayResponse.Option1,
                    Option2 = ewayResponse.Option2,
                    Option3 = ewayResponse.Option3,
                    ProcessingUrl = ewayResponse.ProcessingUrl,
                    ReturnAmount = ewayResponse.ReturnAmount,
                    Status = ewayResponse.Status,
                    TransactionNumber = ewayResponse.TransactionNumber,
                    TransactionReference = ewayResponse.TransactionReference,
                    XmlData = ewayResponse.XmlData
                };
                log.Debug("Returning response: " + response.ToPropertiesString());
                log.Debug("-----------------------------------------------------------");
                return response;
            }
            else
            {
                log.Debug("Complete Payment unsuccessful");
                log.Debug("-----------------------------------------------------------");

                return new ProcessPaymentResponse(false, ewayResponse.Error) { Error = ewayResponse.Error };
            }
        }

        /// <summary>
        /// Releases an earlier pre-authorisation through the same vendor's merchant account,
        /// identified by its original transaction number.
        /// </summary>
        public static ProcessPaymentResponse ProcessAuthVoid(decimal amount,
                                                         string preAuthTransactionNumber, Vendor vendor)
        {

            log.Debug("-----------------------------------------------------------");
            log.Debug("Processing Pre-Auth VOID for $" + amount);
            log.Debug("Processing payment using the merchant details: " + vendor.EwayAccountID);
            log.Debug("Original transaction number: " + preAuthTransactionNumber);

            var eway = new EWayHelper(vendor.EwayAccountID);
            var ewayResponse = eway.ProcessAuthVoid(amount, preAuthTransactionNumber);
            log.Debug("Process pre-auth VOID response: " + ewayResponse.ToPropertiesString());
            log.Debug("Auth Code: " + ewayResponse.AuthorisationCode);
            log.Debug("Error: " + ewayResponse.Error);
            log.Debug("Option 1: " + ewayResponse.Option1);
            log.Debug("Option 2: " + ewayResponse.Option2);
            log.Debug("Option 3: " + ewayResponse.Option3);
            log.Debug("Processing Url: " + ewayResponse.ProcessingUrl);
            log.Debug("Request Data: " + ewayResponse.RequestData);
            log.Debug("Return Amount: " + ewayResponse.ReturnAmount);
            log.Debug("Status: " + ewayResponse.Status);
            log.Debug("Transaction Number: " + ewayResponse.TransactionNumber);
            log.Debug("Transaction Reference: " + ewayResponse.TransactionReference);
            log.Debug("XmlData: " + ewayResponse.XmlData);
            // A void counts as successful only if the gateway also returns a positive amount. This
            // is the same test the other wrappers use.
            if (ewayResponse.Status && ewayResponse.ReturnAmount > 0)
            {
                var response = new ProcessPaymentResponse(true, ewayResponse.AuthorisationCode)
                {
                    AuthorisationCode = ewayResponse.AuthorisationCode,
                    Error = ewayResponse.Error,
                    Option1 = ewayResponse.Option1,
                    Option2 = ewayResponse.Option2,
                    Option3 = ewayResponse.Option3,
                    ProcessingUrl = ewayResponse.ProcessingUrl,
                    ReturnAmount = ewayResponse.ReturnAmount,
                    Status = ewayResponse.Status,
                    TransactionNumber = ewayResponse.TransactionNumber,
                    TransactionReference = ewayResponse.TransactionReference,
                    XmlData = ewayResponse.XmlData
                };
                log.Debug("Returning response: " + response.ToPropertiesString());
                log.Debug("-----------------------------------------------------------");
                return response;
            }
            else
            {
                log.Debug("VOID Payment unsuccessful");
                log.Debug("-----------------------------------------------------------");

                return new ProcessPaymentResponse(false, ewayResponse.Error) { Error = ewayResponse.Error };
            }
        }
    }
}
