using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using VelteVo.EwayAPI.SecurePayment;
using Newtonsoft.Json;
using VelteVo.EwayAPI.SecurePayment.DirectConnection;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;
using VelteVo.EwayAPI;

namespace VelteVo.EwayAPI.SecurePayment.ResponsivePage {
    public class GetPaymentResponsiveResponse {
        private GetAccessCodeResultResponse _Request;
        private string _Error;

        public GetAccessCodeResultResponse Request {
            get { return _Request; }
            set { _Request = value; }
        }

        public string Error {
            get { return _Error; }
            set { _Error = value; }
        }
    }

}
namespace VelteVo.EwayAPI.SecurePayment {

    public class SecurePaymentSettings {
        private string _KeyAPI;
        private string _Password;
        private string _URL;
        private string _SharedPaymentGetAccessCodeURL;
        private string _DirectPaymentTransactionURL;
        private string _GetAccessCodeURL;
        private string _CancellationURL;
        private string _CaptureURL;

        public string KeyAPI {
            get { return _KeyAPI; }
            set { _KeyAPI = value; }
        }

        public string Password {
            get { return _Password; }
            set { _Password = value; }
        }

        public string URL {
            get { return _URL; }
            set { _URL = value; }
        }

        public string SharedPaymentGetAccessCodeURL {
            get { return _SharedPaymentGetAccessCodeURL; }
            private set { _SharedPaymentGetAccessCodeURL = value; }
        }

        public string DirectPaymentTransactionURL {
            get { return _DirectPaymentTransactionURL; }
            set { _DirectPaymentTransactionURL = value; }
        }

        public string GetAccessCodeURL {
            get { return _GetAccessCodeURL; }
            set { _GetAccessCodeURL = value; }
        }

        public string CancellationURL {
            get { return _CancellationURL; }
            set { _CancellationURL = value; }
        }

        public string CaptureURL {
            get { return _CaptureURL; }
            set { _CaptureURL = value; }
        }

        public SecurePaymentSettings(string keyapi, string password, string url) {
            this.KeyAPI = keyapi;
            this.Password = password;
            this.URL = url;
            this.SharedPaymentGetAccessCodeURL = string.Format("{0}/AccessCodesShared", url);
            this.DirectPaymentTransactionURL = string.Format("{0}/Transaction", url);
            this.GetAccessCodeURL = string.Format("{0}/AccessCode", url);
            this.CancellationURL = string.Format("{0}/CancelAuthorisation", url);
            this.CaptureURL = string.Format("{0}/CapturePayment", url);
        }
    }

}
namespace VelteVo.EwayAPI.SecurePayment.ResponsivePage {

    public class CaptureRequest {
        private Payment _Payment;
        private Int32 _TransactionId;

        public CaptureRequest(Int32 transactionId) {

            this.TransactionId = transactionId;
            this.Payment = new Payment();
        }

        public Int32 TransactionId {
            get { return _TransactionId; }
            set { _TransactionId = value; }
        }

        public Payment Payment {
            get { return _Payment; }
            set { _Payment = value; }
        }
    }

    public class CaptureResponse : CoreMesageResponse {
    }

    public class CancellationRequest : CoreMesageResponse {

        public CancellationRequest(Int32 transactionId) {
            this.TransactionID = transactionId;

        }
    }

    public class CancellationResponse : CoreMesageResponse {
    }

    public class RefundRequest {
        private Refund _Refund;

        private DirectPaymentCustomer _Customer;

        private ShippingAddress _ShippingAddress;

        private List<LineItem> _Items;

        private List<Option> _Options;

        public Refund Refund {
            get { return _Refund; }
            set { _Refund = value; }
        }

        public DirectPaymentCustomer Customer {
            get { return _Customer; }
            set { _Customer = value; }
        }

        public ShippingAddress ShippingAddress {
            get { return _ShippingAddress; }
            set { _ShippingAddress = value; }
        }

        public List<LineItem> Items {
            get { return _Items; }
            set { _Items = value; }
        }

        public List<Option> Options {
            get { return _Options; }
            set { _Options = value; }
        }
    }

    public class BasicRefundRequest {
        private string _CustomerIP;
        private string _DeviceID;
        private string _PartnerID;
        private Refund _Refund;

        public string CustomerIP {
            get { return _CustomerIP; }
            set { _CustomerIP = value; }
        }

        public string DeviceID {
            get { return _DeviceID; }
            set { _DeviceID = value; }
        }

        public string PartnerID {
            get { return _PartnerID; }
            set { _PartnerID = value; }
        }

        public Refund Refund {
            get { return _Refund; }
            set { _Refund = value; }
        }
    }

    public class Refund {
        private Int32 _TotalAmount;
        private string _InvoiceNumber;
        private string _InvoiceDescription;
        private string _InvoiceReference;
        private string _CurrencyCode;

        private string _TransactionID;

        public Int32 TotalAmount {
            get { return _TotalAmount; }
            set { _TotalAmount = value; }
        }

        public string InvoiceNumber {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value; }
        }

        public string InvoiceDescription {
            get { return _InvoiceDescription; }
            set { _InvoiceDescription = value; }
        }

        public string InvoiceReference {
            get { return _InvoiceReference; }
            set { _InvoiceReference = value; }
        }

        public string CurrencyCode {
            get { return _CurrencyCode; }
            set { _CurrencyCode = value; }
        }

        public string TransactionID {
            get { return _TransactionID; }
            set { _TransactionID = value; }
        }

    }

    public class RefundResponse : CoreMesageResponse {
        private VerificationResult _Verification;
        private string _AuthorizationCode;

        private Int32 _TotalAmount;
        private DirectPaymentCustomer _Customer;
        private Refund _Refund;

        public string AuthorizationCode {
            get { return _AuthorizationCode; }
            set { _AuthorizationCode = value; }
        }

        public Int32 TotalAmount {
            get { return _TotalAmount; }
            set { _TotalAmount = value; }
        }

        public VerificationResult Verification {
            get { return _Verification; }
            set { _Verification = value; }
        }

        public DirectPaymentCustomer Customer {
            get { return _Customer; }
            set { _Customer = value; }
        }

        public Refund Refund {
            get { return _Refund; }
            set { _Refund = value; }
        }
    }
}
namespace VelteVo.EwayAPI.SecurePayment {

    public class GetCustomerResponse {
        private string _Error;
        private List<DirectPaymentCustomer> _Customers;

        [JsonProperty("Errors")]
        public string Error {
            get { return _Error; }
            set { _Error = value; }
        }

        public List<DirectPaymentCustomer> Customers {
            get { return _Customers; }
            set { _Customers = value; }
        }
    }

}
namespace VelteVo.EwayAPI {
    [Serializable]
    public class PaymentRequestBase {
        private string ewayCustomerID = string.Empty;
        private int ewayTotalAmount = 0;
        private string ewayCardHoldersName = string.Empty;
        private string ewayCardNumber = string.Empty;
        private string ewayCardExpiryMonth = "01";
        private string ewayCardExpiryYear = "00";
        private string ewayTrxnNumber = string.Empty;
        private string ewayCustomerFirstName = string.Empty;
        private string ewayCustomerLastName = string.Empty;
        private string ewayCustomerEmail = string.Empty;
        private string ewayCustomerAddress = string.Empty;
        private string ewayCustomerPostcode = string.Empty;
        private string ewayCustomerInvoiceRef = string.Empty;
        private string ewayCustomerInvoiceDescription = string.Empty;
        private string ewayCVN = string.Empty;
        private string ewayOption1 = string.Empty;
        private string ewayOption2 = string.Empty;
        private string ewayOption3 = string.Empty;


        /// <summary>
        /// Constructor.
        /// </summary>
        public PaymentRequestBase() {
        }


        /// <summary>
        /// Customer ID for payment processing (test or live).
        /// </summary>
        public string EwayCustomerID {
            get {
                return ewayCustomerID;
            }
            set {
                ewayCustomerID = value;
            }
        }

        /// <summary>
        /// The total amount of the transaction in cents.
        /// </summary>
        internal int TotalAmountCents {
            get {
                return ewayTotalAmount;
            }
            set {
                ewayTotalAmount = value;
            }
        }

        /// <summary>
        /// The total amount of the transaction.
        /// </summary>
        public decimal TotalAmount {
            get {
                return ((decimal)ewayTotalAmount / 100M);
            }
            set {
                this.ewayTotalAmount = (int)(value * 100M);
            }
        }


        /// <summary>
        /// The card holder's name.
        /// </summary>
        public string CardHoldersName {
            get {
                return ewayCardHoldersName;
            }
            set {
                ewayCardHoldersName = value;
            }
        }

        /// <summary>
        /// The month the credit card expires (i.e. 01, 02, ..., 12).
        /// </summary>
        public string CardExpiryMonth {
            get {
                return ewayCardExpiryMonth;
            }
            set {
                ewayCardExpiryMonth = value;
            }
        }

        /// <summary>
        /// The year the credit card expires.
        /// It is recommended that all four digits are provided.
        /// If only two digits are supplied they are used to
        /// calculate the four digit year starting in the year
        /// range 2000-2099.
        /// </summary>
        public string CardExpiryYear {
            get {
                return ewayCardExpiryYear;
            }
            set {
                ewayCardExpiryYear = value;
            }
        }

        /// <summary>
        /// The unique reference number for the transaction.
        /// </summary>
        public string TransactionNumber {
            get {
                return ewayTrxnNumber;
            }
            set {
                ewayTrxnNumber = value;
            }
        }

        /// <summary>
        /// The customer's first name.
        /// </summary>
        public string CustomerFirstName {
            get {
                return ewayCustomerFirstName;
            }
            set {
                ewayCustomerFirstName = value;
            }
        }

        /// <summary>
        /// The customer's last name.
        /// </summary>
        public string CustomerLastName {
            get {
                return ewayCustomerLastName;
            }
            set {
                ewayCustomerLastName = value;
            }
        }

        /// <summary>
        /// The customer's credit card number.
        /// </summary>
        public string CardNumber {
            get {
                return ewayCardNumber;
            }
            set {
                ewayCardNumber = value;
            }
        }


        /// <summary>
        /// The customer's address.
        /// </summary>
        public string CustomerAddress {
            get {
                return ewayCustomerAddress;
            }
            set {
                ewayCustomerAddress = value;
            }
        }

        /// <summary>
        /// The customer suburb/state/postcode.
        /// </summary>
        public string CustomerPostalCode {
            get {
                return ewayCustomerPostcode;
            }
            set {
                ewayCustomerPostcode = value;
            }
        }

        /// <summary>
        /// The customer's email address.
        /// </summary>
        public string CustomerEmail {
            get {
                return ewayCustomerEmail;
            }
            set {
                ewayCustomerEmail = value;
            }
        }


        /// <summary>
        /// The merchant's invoice reference.
        /// </summary>
        public string InvoiceReference {
            get {
                return ewayCustomerInvoiceRef;
            }
            set {
                ewayCustomerInvoiceRef = value;
            }
        }

        /// <summary>
        /// Description of the reason for the transaction.
        /// </summary>
        public string InvoiceDescription {
            get {
                return ewayCustomerInvoiceDescription;
            }
            set {
                ewayCustomerInvoiceDescription = value;
            }
        }


        /// <summary>
        /// Credit card verification number.
        /// Used for extra fraud prevention only if enabled for your account at the bank.
        /// </summary>
        public string CVN {
            get {
                return ewayCVN;
            }
            set {
                ewayCVN = value;
            }
        }

        /// <summary>
        /// Option 1 for custom use.
        /// </summary>
        public string EwayOption1 {
            get {
                return ewayOption1;
            }
            set {
                ewayOption1 = value;
            }
        }

        /// <summary>
        /// Option 2 for custom use.
        /// </summary>
        public string EwayOption2 {
            get {
                return ewayOption2;
            }
            set {
                ewayOption2 = value;
            }
        }

        /// <summary>
        /// Option 3 for custom use.
        /// </summary>
        public string EwayOption3 {
            get {
                return ewayOption3;
            }
            set {
                ewayOption3 = value;
            }
        }

    }

    [Serializable]
    public class AuthorisationActionResponse {
        private string ewayTrxnError = string.Empty;
        private bool ewayTrxnStatus = false;
        private string ewayTrxnNumber = string.Empty;
        private string ewayTrxnOption1 = string.Empty;
        private string ewayTrxnOption2 = string.Empty;
        private string ewayTrxnOption3 = string.Empty;
        private int ewayReturnAmount = 0;
        private string ewayAuthCode = string.Empty;

        private string ewayTrxnReference = string.Empty;

        private AuthorisationActionRequest requestData;
        private string xmlData;
        private string processingUrl;

        /// <summary>
        /// Constructor.
        /// </summary>
        public AuthorisationActionResponse() {
        }

        /// <summary>
        /// Constructor for communication error response.
        /// </summary>
        /// <param name="successful">
        /// This should be false if there is communication error (i.e. not use this method).
        /// </param>
        /// <param name="message">
        /// The description of the error.
        /// </param>
        /// <param name="request">
        /// The parent request that this response is created in response to.
        /// </param>
        public AuthorisationActionResponse(bool successful, string message, AuthorisationActionRequest request) {
            requestData = request;

            ewayTrxnStatus = successful;
            ewayTrxnError = message;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="Xml">
        /// The eway response XML.
        /// </param>
        /// <param name="request">
        /// The parent request that this response is created in response to.
        /// </param>
        /// <param name="url">
        /// The eway processing url used for this response.
        /// </param>
        public AuthorisationActionResponse(string Xml, AuthorisationActionRequest request, string url) {
            requestData = request;
            xmlData = Xml;
            processingUrl = url;

            string currentElementName = string.Empty;

            System.IO.StringReader sr = new System.IO.StringReader(Xml);
            System.Xml.XmlTextReader xmlReader = new System.Xml.XmlTextReader(sr);

            xmlReader.XmlResolver = null;
            xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            xmlReader.Read();


            if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.Name == "ewayResponse") {
                while (xmlReader.Read()) {
                    if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.IsEmptyElement == false) {
                        currentElementName = xmlReader.Name;
                        xmlReader.Read();
                        if (xmlReader.NodeType == System.Xml.XmlNodeType.Text) {
                            switch (currentElementName) {
                                case "ewayTrxnError":
                                    ewayTrxnError = xmlReader.Value;
                                    break;

                                case "ewayTrxnStatus":
                                    if (xmlReader.Value.ToLower().IndexOf("true") != -1)
                                        ewayTrxnStatus = true;
                                    break;

                                case "ewayTrxnNumber":
                                    ewayTrxnNumber = xmlReader.Value;
                                    break;

                                case "ewayTrxnOption1":
                                    ewayTrxnOption1 = xmlReader.Value;
                                    break;

                                case "ewayTrxnOption2":
                                    ewayTrxnOption2 = xmlReader.Value;
                                    break;

                                case "ewayTrxnOption3":
                                    ewayTrxnOption3 = xmlReader.Value;
                                    break;

                                case "ewayReturnAmount":
                                    ewayReturnAmount = int.Parse(xmlReader.Value);
                                    break;

                                case "ewayAuthCode":
                                    ewayAuthCode = xmlReader.Value;
                                    break;

                                case "ewayTrxnReference":
                                    ewayTrxnReference = xmlReader.Value;
                                    break;

                                default:
                                    throw (new Exception("Unknown field in response."));
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The request object which created this response.
        /// </summary>
        public AuthorisationActionRequest RequestData {
            get {
                return requestData;
            }
        }

        /// <summary>
        /// The unique identifier for the transaction.
        /// </summary>
        public string TransactionNumber {
            get {
                return ewayTrxnNumber;
            }
        }

        /// <summary>
        /// A unique reference passed back with the transaction.
        /// </summary>
        public string TransactionReference {
            get {
                return ewayTrxnReference;
            }
        }

        /// <summary>
        /// The first option that was provided in the request.
        /// </summary>
        public string Option1 {
            get {
                return ewayTrxnOption1;
            }
        }

        /// <summary>
        /// The second option that was provided in request.
        /// </summary>
        public string Option2 {
            get {
                return ewayTrxnOption2;
            }
        }

        /// <summary>
        /// The third option that was provided in request.
        /// </summary>
        public string Option3 {
            get {
                return ewayTrxnOption3;
            }
        }


        /// <summary>
        /// The unique authorisation code for this transaction.
        /// </summary>
        public string AuthorisationCode {
            get {
                return ewayAuthCode;
            }
        }


        /// <summary>
        /// The error description if the transaction was not successful.
        /// The first two characters represent the error code, the
        /// third is the severity.
        /// For example: 03D
        /// Is an error with code 03 and severity D
        /// See documentation for full translation guide.
        /// </summary>
        public string Error {
            get {
                return ewayTrxnError;
            }
        }

        /// <summary>
        /// The total amount to be returned in cents.
        /// </summary>
        internal int ReturnAmountCents {
            get {
                return ewayReturnAmount;
            }
        }

        /// <summary>
        /// The total amount to be returned.
        /// </summary>
        public decimal ReturnAmount {
            get {
                return ((decimal)ewayReturnAmount / 100M);
            }
        }


        /// <summary>
        /// The result of the transaction.
        /// True value indicates the transaction was successful.
        /// False value indicates an error occurred in request processing.
        /// </summary>
        public bool Status {
            get {
                return ewayTrxnStatus;
            }
        }

        /// <summary>
        /// The xml response sent back from eway if available
        /// Will be null if eway was never called.
        /// </summary>
        public string XmlData {
            get {
                return xmlData;
            }
        }

        /// <summary>
        /// The url used to process the payment.
        /// Will be null if eway was never called.
        /// </summary>
        public string ProcessingUrl {
            get {
                return processingUrl;
            }
        }
    }
}
namespace VelteVo.EwayAPI.SecurePayment.DirectConnection {

    internal class ProtocolDefinitionConst {
        public const string _headersAuthorization = "Authorization";
        public const string _stringSpacer = " ";
        public const string _headerBasicAuthorization = "Basic ";
        public const string _getRequest = "GET";
        public const string _applicationJsonContent = "application/json";
        public const string _postRequest = "POST";
    }

    public sealed class DirectConnectionSecurePaymentProvider : BasePaymentProvider, ISendPaymentService {
        public DirectConnectionSecurePaymentProvider(IChannelPaymentProvider securePayment,string keyAPI, string password) 
            : base(securePayment,keyAPI, password) {
        }

        public K SendPayment<T, K>(string targetUrl, T page) {
            return base.SendPayment<T, K>(targetUrl, page);
        }
    }
}
