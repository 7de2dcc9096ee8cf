/*
 * Translates gateway result codes into readable text and a Success or Fail state. Two lookup
 * tables do the work: GetResponseCode maps two-digit bank response codes, and GetMessageCode maps
 * five-character codes grouped by an A, D, S or V prefix. Each table reports Success through its
 * out parameter for only a handful of approval codes and Fail for everything else, unknown input
 * included. GetServerResponse combines the tables for a whole reply, appending texts to
 * DetailErrorMessage and setting PaymentStatus, while the extension methods in
 * CoreMessageExtensions call both tables directly. The private helpers apply the same tables to
 * single parts of a reply.
 */
using System;
using System.Linq;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.EwayAPI.SecurePayment.Helper
{
    public class EwayServerResponseMessageHandler
    {
        /// <summary>
        /// Shared by the response-code table and the private reply helper as the one code both
        /// treat as a plain approval.
        /// </summary>
        private const string PaymentResponseMessageOk = "00";
        #region Main Public Method

        /// <summary>
        /// Resolve payment status and detail message of a server response
        /// </summary>
        /// <param name="responseMessage"></param>
        /// <returns></returns>
        public static CoreMesageResponse GetServerResponse(CoreMesageResponse responseMessage)
        {
            // A null reply is rejected; every other path changes and returns the same instance.
            if (responseMessage == null) throw new ArgumentException("Unable to process null response message");

            var serverResponseStatus = ServerResponseState.Fail;

            // Appends the text for ResponseCode to whatever DetailErrorMessage already holds; a
            // null or unknown code adds "Unknown Response Code" and leaves the status at Fail.
            responseMessage.DetailErrorMessage += GetResponseCode(responseMessage.ResponseCode, out serverResponseStatus);

            // An approving response code such as "00" or "08" ends processing here, so codes in
            // Errors are neither described nor allowed to change the status.
            if (serverResponseStatus == ServerResponseState.Success)
            {
                responseMessage.PaymentStatus = serverResponseStatus;
                return responseMessage;
            }

            // Starts at Fail so that a reply with no error codes stays failed.
            var errorStatus = ServerResponseState.Fail;
            bool failed = false;
            // Null Errors becomes an empty string and empty entries are dropped, unlike the comma
            // split in CoreMessageExtensions, so blank entries never reach the lookup. Texts are
            // appended one after another with no separator.
            foreach (var errorCode in (responseMessage.Errors ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                responseMessage.DetailErrorMessage += GetMessageCode(errorCode, out errorStatus);
                // Once any code fails the flag stays set, whatever codes follow it.
                failed |= errorStatus == ServerResponseState.Fail;
            }
            // With no error codes errorStatus keeps its initial Fail; it becomes Success only when
            // every listed code is an approval code. Example: ResponseCode "05" with Errors
            // "D4405" gives "Do Not HonourDo Not Honour" and Fail, while Errors "A2000" alone
            // gives Success.
            responseMessage.PaymentStatus = failed ? ServerResponseState.Fail : errorStatus;
            return responseMessage;
        }

        #endregion

        #region Helper Private Method


        /// <summary>
        /// Throws a plain Exception carrying the given text when the status is Fail and does
        /// nothing for Success.
        /// </summary>
        private static void EvalServerResponse(ServerResponseState serverResponseStatus, string errors)
        {
            if (serverResponseStatus == ServerResponseState.Fail)
            {
                throw new Exception(errors);
            }
        }


        /// <summary>
        /// Get Response Code. For example 00
        /// </summary>
        /// <param name="paymentResponseMessage"></param>
        /// <returns></returns>
        private static CoreMesageResponse GetResponseCode(CoreMesageResponse paymentResponseMessage)
        {
            // Looks ResponseCode up with GetMessageCode, appends that text and stores that
            // lookup's status in PaymentStatus; an empty ResponseCode leaves the reply untouched.
            ServerResponseState serverStatus = ServerResponseState.Fail;
            if (!string.IsNullOrEmpty(paymentResponseMessage.ResponseCode))
            {
                var responseMessageCode = paymentResponseMessage.ResponseCode;
                paymentResponseMessage.DetailErrorMessage += GetMessageCode(responseMessageCode, out serverStatus);
                paymentResponseMessage.PaymentStatus = serverStatus;


                // For "00" the ResponseMessage text is appended as well, but the status that
                // second lookup reports is not written back, so PaymentStatus keeps the value set
                // above. Any other code forces Fail.
                if (responseMessageCode.Equals(PaymentResponseMessageOk))
                {
                    // Get Response Message
                    paymentResponseMessage.DetailErrorMessage += GetMessageCode(paymentResponseMessage.ResponseMessage, out serverStatus);
                }
                else
                {
                    paymentResponseMessage.PaymentStatus = ServerResponseState.Fail;
                }


            }
            return paymentResponseMessage;
        }

        /// <summary>
        /// Get response message code. For example A2000
        /// </summary>
        /// <param name="paymentResponseMessage"></param>
        /// <returns></returns>
        private static CoreMesageResponse GetResponseMessage(CoreMesageResponse paymentResponseMessage)
        {
            // Appends the ResponseMessage text when one is present; the lookup status is not used,
            // so PaymentStatus keeps its value.
            ServerResponseState serverStatus = ServerResponseState.Fail;
            if (!string.IsNullOrEmpty(paymentResponseMessage.ResponseMessage))
            {
                paymentResponseMessage.DetailErrorMessage += GetMessageCode(paymentResponseMessage.ResponseMessage, out serverStatus);
            }
            return paymentResponseMessage;
        }


        /// <summary>
        /// Get errors during validation
        /// </summary>
        /// <param name="paymentResponseMessage"></param>
        /// <returns></returns>
        private static CoreMesageResponse GetValidationMessage(CoreMesageResponse paymentResponseMessage)
        {
            ServerResponseState serverResponseStatus = ServerResponseState.Fail;

            // Errors is a string, so Count() counts its characters and this branch runs for any
            // non-empty Errors. It sets Fail whichever codes are listed, and null or empty Errors
            // gives Success.
            if (paymentResponseMessage != null && paymentResponseMessage.Errors != null && paymentResponseMessage.Errors.Count() > 0)
            {
                paymentResponseMessage.PaymentStatus = ServerResponseState.Fail;
                var listOfValidationCodes = paymentResponseMessage.Errors.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var validationCode in listOfValidationCodes)
                {
                    var codeError = GetMessageCode(validationCode, out serverResponseStatus);
                }

                paymentResponseMessage.DetailErrorMessage += listOfValidationCodes;
            }
            else
            {
                paymentResponseMessage.PaymentStatus = ServerResponseState.Success;
            }
            return paymentResponseMessage;
        }


        /// <summary>
        /// Get eway response code
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetResponseCode(string message, out ServerResponseState Status)
        {
            // Fail is the default; only the cases that reassign it report Success.
            Status = ServerResponseState.Fail;
            // Matching is exact, and a null code falls to the default.
            switch (message)
                {
                    // A customer cancellation is reported as Fail, the same as a decline.
                    case "CX" : return "Customer Cancelled Transaction";
                    // The plain approval; callers such as GetServerResponse stop at this Success
                    // without looking at Errors.
                    case PaymentResponseMessageOk :
                        {
                            Status = ServerResponseState.Success;
                            return "Transaction Approved";
                        }
                    // From here each case without braces returns its text and keeps Fail.
                    case "01" : return "Refer to Issuer";
                    case "02" : return "Refer to Issuer, special";
                    case "03" : return "No Merchant";
                    case "04" : return "Pick Up Card";
                    case "05" : return "Do Not Honour";
                    case "06" : return "Error";
                    case "07" : return "Pick Up Card, special";
                    // One of four approval variants besides "00" that report Success; the
                    // message-code table holds the same texts under A2008, A2010, A2011 and A2016.
                    case "08" :
                        {
                            Status = ServerResponseState.Success;
                            return "Honour With Identification";
                        }
                    case "09" : return "Request In Progress";
                    // A partial approval still counts as Success, so callers handle it the same
                    // way as a full approval.
                    case "10" :
                        {
                            Status = ServerResponseState.Success;
                            return "Approve for Partial Amount";
                        }
                    // Also reported as Success, with no separate state to mark it apart from a
                    // plain approval.
                    case "11" :
                        {
                            Status = ServerResponseState.Success;
                            return "Approved VIP";
                        }
                    case "12" : return "Invalid Transaction";
                    case "13" : return "Invalid Amount";
                    case "14" : return "Invalid Card Number";
                    case "15" : return "No Issuer";
                    // The last approval case in this table; every case after it reports Fail.
                    case "16" :
                        {
                            Status = ServerResponseState.Success;
                            return "Approved, Update Track3";
                        }
                    // The numbers are not contiguous, so codes with no case, such as "17" or "20",
                    // fall to the default.
                    case "19" : return "Re-enter Last Transaction";
                    case "21" : return "No Action Taken";
                    case "22" : return "Suspected Malfunction";
                    case "23" : return "Unacceptable Transaction Fee";
                    case "25" : return "Unable to Locate On File";
                    case "30" : return "Format Error";
                    case "31" : return "Bank Not Supported By Switch";
                    // Texts that mention retaining or capturing the card still map only to Fail;
                    // the table has no further state for them.
                    case "33" : return "Expired Card, Capture";
                    case "34" : return "Suspected Fraud, Retain Card";
                    case "35" : return "Card Acceptor, Contact Acquirer, Retain Card";
                    case "36" : return "Restricted Card, Retain Card";
                    case "37" : return "Contact Acquirer Security Department, Retain Card";
                    case "38" : return "PIN tries Exceeded, Capture";
                    case "39" : return "No Credit Account";
                    case "40" : return "Function Not Supported";
                    case "41" : return "Lost Card";
                    case "42" : return "No Universal Account";
                    case "43" : return "Stolen Card";
                    case "44" : return "No Investment Account";
                    case "51" : return "Insufficient Funds";
                    case "52" : return "No Cheque Account";
                    case "53" : return "No Savings Account";
                    case "54" : return "Expired Card";
                    case "55" : return "Incorrect PIN";
                    case "56" : return "No Card Record";
                    case "57" : return "Function Not Permitted To Cardholder";
                    case "58" : return "Function Not Permitted To Terminal";
                    case "59" : return "Suspected Fraud";
                    case "60" : return "Acceptor Contact Acquirer";
                    case "61" : return "Exceeds Withdawal Limit";
                    case "62" : return "Restricted Card";
                    case "63" : return "Security Violation";
                    case "64" : return "Originial Amount Incorrect";
                    case "66" : return "Acceptor Contact Acquirer, Security";
                    case "67" : return "Capture Card";
                    case "75" : return "PIN Tries Exceeeded";
                    case "82" : return "CVV Validation Error";
                    case "90" : return "Cutoff In Progress";
                    case "91" : return "Card Issuer Unavailable";
                    case "92" : return "Unable to Route Transaction";
                    case "93" : return "Cannot Complete, Violation Of The Law";
                    case "94" : return "Duplicate Transaction";
                    case "96" : return "System Error";
                    // Any unmatched code, null included, returns this text with Fail, so an
                    // unknown code is never taken as an approval.
                    default : return "Unknown Response Code";

                }
        }

        /// <summary>
        /// Get eway message code
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public static string GetMessageCode(string message, out ServerResponseState Status)
        {
            // Fail is the default and only the five A-codes below change it.
            Status = ServerResponseState.Fail;
            // Null or empty input returns an empty string, so callers that append the result add
            // nothing, but the status stays Fail; that is how an empty entry in an unfiltered
            // comma list forces a failed outcome.
            if (string.IsNullOrEmpty(message)) return string.Empty;
            // Matching is exact, so lowercase codes or codes with surrounding spaces fall to the
            // default.
            switch (message)
            {
                // The A-codes are the only approvals in this table, and their texts match the
                // response codes "00", "08", "10", "11" and "16".
                case "A2000":
                    {
                        Status = ServerResponseState.Success;
                        return "Transaction Approved";
                    }
                    
                case "A2008":
                    {
                        Status = ServerResponseState.Success;
                        return "Honour With Identification";
                    }
                case "A2010":
                    {
                        Status = ServerResponseState.Success;
                        return "Approved For Partial Amount";
                    }
                case "A2011":
                    {
                        Status = ServerResponseState.Success;
                        return "Approved, VIP";
                    }
                case "A2016":
                    {
                        Status = ServerResponseState.Success;
                        return "Approved, Update Track 3";
                    }
                    
                // D44 codes describe declines and all keep Fail; most reuse the text of the
                // response code with the same last two digits, for example D4405 and "05".
                case "D4401": return "Refer to Issuer";
                case "D4402": return "Refer to Issuer, special";
                case "D4403": return "No Merchant";
                case "D4404": return "Pick Up Card";
                case "D4405": return "Do Not Honour";
                case "D4406": return "Error";
                case "D4407": return "Pick Up Card, Special";
                case "D4409": return "Request In Progress";
                case "D4412": return "Invalid Transaction";
                case "D4413": return "Invalid Amount";
                case "D4414": return "Invalid Card Number";
                case "D4415": return "No Issuer";
                case "D4419": return "Re-enter Last Transaction";
                case "D4421": return "No Action Taken";
                case "D4422": return "Suspected Malfunction";
                case "D4423": return "Unacceptable Transaction Fee";
                case "D4425": return "Unable to Locate Record On File";
                case "D4430": return "Format Error";
                case "D4431": return "Bank Not Supported By Switch";
                case "D4433": return "Expired Card, Capture";
                case "D4434": return "Suspected Fraud, Retain Card";
                case "D4435": return "Card Acceptor, Contact Acquirer, Retain Card";
                case "D4436": return "Restricted Card, Retain Card";
                case "D4437": return "Contact Acquirer Security Department, Retain Card";
                case "D4438": return "PIN Tries Exceeded, Capture";
                case "D4439": return "No Credit Account";
                case "D4440": return "Function Not Supported";
                case "D4441": return "Lost Card";
                case "D4442": return "No Universal Account";
                case "D4443": return "Stolen Card";
                case "D4444": return "No Investment Account";
                // Some D-codes, such as D4450, D4495 and D4497 to D4499, have no two-digit
                // counterpart in the response-code table.
                case "D4450": return "Visa Checkout Transaction Error";
                case "D4451": return "Insufficient Funds";
                case "D4452": return "No Cheque Account";
                case "D4453": return "No Savings Account";
                case "D4454": return "Expired Card";
                case "D4455": return "Incorrect PIN";
                case "D4456": return "No Card Record";
                case "D4457": return "Function Not Permitted to Cardholder";
                case "D4458": return "Function Not Permitted to Terminal";
                case "D4459": return "Suspected Fraud";
                case "D4460": return "Acceptor Contact Acquirer";
                case "D4461": return "Exceeds Withdrawal Limit";
                case "D4462": return "Restricted Card";
                case "D4463": return "Security Violation";
                case "D4464": return "Original Amount Incorrect";
                case "D4466": return "Acceptor Contact Acquirer, Security";
                case "D4467": return "Capture Card";
                case "D4475": return "PIN Tries Exceeded";
                case "D4482": return "VV Validation Error";
                case "D4490": return "Cut off In Progress";
                case "D4491": return "Card Issuer Unavailable";
                case "D4492": return "Unable To Route Transaction";
                case "D4493": return "Cannot Complete, Violation Of The Law";
                case "D4494": return "Duplicate Transaction";
                case "D4495": return "Amex Declined";
                case "D4496": return "System Error";
                case "D4497": return "MasterPass Error";
                case "D4498": return "PayPal Create Transaction Error";
                case "D4499": return "Invalid Transaction for Auth/Void";
                // S-codes cover system and payment-provider states and all keep Fail, including
                // progress states such as the 3dSecure steps and S5099, so a reply that carries
                // one of them in Errors is reported as failed.
                case "S5000": return "System Error";
                case "S5011": return "PayPal Connection Error";
                case "S5012": return "PayPal Settings Error";
                case "S5085": return "Started 3dSecure";
                case "S5086": return "Routed 3dSecure";
                case "S5087": return "Completed 3dSecure";
                case "S5088": return "PayPal Transaction Created";
                case "S5099": return "Incomplete (Access Code in progress/incomplete)";
                case "S5010": return "Unknown error returned by gateway";
                // V-codes describe problems with the submitted request and all report Fail.
                case "V6000": return "Validation error";
                case "V6001": return "Invalid CustomerIP";
                case "V6002": return "Invalid DeviceID";
                case "V6003": return "Invalid Request PartnerID";
                case "V6004": return "Invalid Request Method";
                case "V6010":
                    return "Invalid TransactionType, account not certified for eCome only MOTO or Recurring available";
                case "V6011": return "Invalid Payment TotalAmount";
                case "V6012": return "Invalid Payment InvoiceDescription";
                case "V6013": return "Invalid Payment InvoiceNumber";
                case "V6014": return "Invalid Payment InvoiceReference";
                case "V6015": return "Invalid Payment CurrencyCode";
                case "V6016": return "Payment Required";
                case "V6017": return "Payment CurrencyCode Required ";
                case "V6018": return "Unknown Payment CurrencyCode";
                // These texts use the gateway's own card field names, such as EWAY_CARDNUMBER.
                case "V6021": return "EWAY_CARDHOLDERNAME Required";
                case "V6022": return "EWAY_CARDNUMBER Required";
                case "V6023": return "EWAY_CARDCVN Required";
                case "V6033": return "Invalid Expiry Date";
                case "V6034": return "Invalid Issue Number ";
                case "V6035": return "Invalid Valid From Date";
                case "V6040": return "Invalid TokenCustomerID";
                case "V6041": return "Customer Required";
                case "V6042": return "Customer FirstName Required ";
                case "V6043": return "Customer LastName Required";
                case "V6044": return "Customer CountryCode Required";
                case "V6045": return "Customer Title Required ";
                case "V6046": return "TokenCustomerID Required";
                case "V6047": return "RedirectURL Required";
                case "V6048": return "CheckoutURL Required when CheckoutPayment specified";
                case "V6049": return "Invalid Checkout URL";
                case "V6051": return "Invalid Customer FirstName";
                case "V6052": return "Invalid Customer LastName";
                case "V6053": return "Invalid Customer CountryCode";
                case "V6058": return "Invalid Customer Title ";
                case "V6059": return "Invalid RedirectURL";
                case "V6060": return "Invalid TokenCustomerID";
                case "V6061": return "Invalid Customer Reference";
                case "V6062": return "Invalid Customer CompanyName";
                case "V6063": return "Invalid Customer JobDescription";
                case "V6064": return "Invalid Customer Street1";
                case "V6065": return "Invalid Customer Street2";
                case "V6066": return "Invalid Customer City";
                case "V6067": return "Invalid Customer State";
                case "V6068": return "Invalid Customer PostalCode";
                case "V6069": return "Invalid Customer Email ";
                case "V6070": return "Invalid Customer Phone";
                case "V6071": return "Invalid Customer Mobile";
                case "V6072": return "Invalid Customer Comments";
                case "V6073": return "Invalid Customer Fax";
                case "V6074": return "Invalid Customer URL";
                case "V6075": return "Invalid ShippingAddress FirstName";
                case "V6076": return "Invalid ShippingAddress LastName";
                case "V6077": return "Invalid ShippingAddress Street1";
                case "V6078": return "Invalid ShippingAddress Street2";
                case "V6079": return "Invalid ShippingAddress City";
                case "V6080": return "Invalid ShippingAddress State";
                case "V6081": return "Invalid ShippingAddress PostalCode";
                case "V6082": return "Invalid ShippingAddress Email";
                case "V6083": return "Invalid ShippingAddress Phone";
                case "V6084": return "Invalid ShippingAddress Country";
                case "V6085": return "Invalid ShippingAddress ShippingMethod";
                case "V6086": return "Invalid ShippingAddress Fax";
                case "V6091": return "Unknown Customer CountryCode";
                case "V6092": return "Unknown ShippingAddress CountryCode";
                case "V6100": return "Invalid EWAY_CARDNAME";
                case "V6101": return "Invalid EWAY_CARDEXPIRYMONTH";
                case "V6102": return "Invalid EWAY_CARDEXPIRYYEAR";
                case "V6103": return "Invalid EWAY_CARDSTARTMONTH";
                case "V6104": return "Invalid EWAY_CARDSTARTYEAR";
                case "V6105": return "Invalid EWAY_CARDISSUENUMBER ";
                case "V6106": return "Invalid EWAY_CARDCVN";
                case "V6107": return "Invalid EWAY_ACCESSCODE";
                case "V6108": return "Invalid CustomerHostAddress";
                case "V6109": return "Invalid UserAgent";
                case "V6110": return "Invalid EWAY_CARDNUMBER";
                case "V6111": return "Unauthorised API Access, Account Not PCI Certified";
                case "V6112": return "Redundant card details other than expiry year and month";
                // Refund, capture and void problems in this range and the V615x range are also
                // plain Fail.
                case "V6113": return "Invalid transaction for refund";
                case "V6114": return "Gateway validation error";
                case "V6115": return "Invalid DirectRefundRequest, Transaction ID";
                case "V6116": return "Invalid card data on original TransactionID";
                case "V6117": return "Invalid CreateAccessCodeSharedRequest, FooterText";
                case "V6118": return "Invalid CreateAccessCodeSharedRequest, HeaderText";
                case "V6119": return "Invalid CreateAccessCodeSharedRequest, Language";
                case "V6120": return "Invalid CreateAccessCodeSharedRequest, LogoUrl";
                case "V6121": return "Invalid TransactionSearch, Filter Match Type";
                case "V6122": return "Invalid TransactionSearch, Non numeric Transaction ID";
                case "V6123": return "Invalid TransactionSearch,no TransactionID or AccessCode specified";
                case "V6124":
                    return
                        "Invalid Line Items. The line items have been provided however the totals do not match the TotalAmount field";
                case "V6125": return "Selected Payment Type not enabled";
                case "V6126": return "Invalid encrypted card number, decryption failed";
                case "V6127": return "Invalid encrypted cvn, decryption failed";
                case "V6128": return "Invalid Method for Payment Type";
                case "V6129": return "Transaction has not been authorised for Capture/Cancellation";
                case "V6130": return "Generic customer information error";
                case "V6131": return "Generic shipping information error";
                case "V6132": return "Transaction has already been completed or voided, operation not permitted";
                case "V6133": return "Checkout not available for Payment Type";
                case "V6134": return "Invalid Auth Transaction ID for Capture/Void";
                case "V6135": return "PayPal Error Processing Refund";
                case "V6140": return "Merchant account is suspended";
                case "V6141": return "Invalid PayPal account details or API signature";
                case "V6142": return "Authorise not available for Bank/Brand";
                case "V6150": return "Invalid Refund Amount";
                case "V6151": return "Refund amount greater than original transaction";
                case "V6152": return "Original transaction already refunded for total amount";
                case "V6153": return "Card type not support by merchant";
                case "V6160": return "Encryption Method Not Supported";
                case "V6165": return "nvalid Visa Checkout data or decryption failed";
                // Any code not listed, including A-codes other than the five above, returns this
                // text with Fail.
                default: return "Unsupported error code";
            }
        }

        #endregion

    }
}
