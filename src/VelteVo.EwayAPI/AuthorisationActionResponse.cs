using System;

namespace VelteVo.EwayAPI {
    /// <summary>
    /// This is the result of an authorisation action. It is either parsed from gateway XML or built
    /// directly for a communication failure. Fields absent from the XML keep their defaults: empty
    /// strings, zero amount and false status.
    /// </summary>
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
            // This path never contacts the gateway, so XmlData and ProcessingUrl stay null.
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

            // A null resolver stops the reader from fetching any external resource the document
            // references.
            xmlReader.XmlResolver = null;
            // Whitespace between elements is dropped so that the Read after a start tag lands
            // directly on its text.
            xmlReader.WhitespaceHandling = System.Xml.WhitespaceHandling.None;
            // The first node must be the ewayResponse root. If it is anything else, including an
            // XML declaration, no field is read and all defaults remain.
            xmlReader.Read();


            if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.Name == "ewayResponse") {
                while (xmlReader.Read()) {
                    // Empty elements such as <ewayAuthCode/> are skipped and keep their defaults.
                    if (xmlReader.NodeType == System.Xml.XmlNodeType.Element && xmlReader.IsEmptyElement == false) {
                        currentElementName = xmlReader.Name;
                        // Advances to the element's content. If that is not text, for example a
                        // nested element, the element is ignored.
                        xmlReader.Read();
                        if (xmlReader.NodeType == System.Xml.XmlNodeType.Text) {
                            switch (currentElementName) {
                                case "ewayTrxnError":
                                    ewayTrxnError = xmlReader.Value;
                                    break;

                                case "ewayTrxnStatus":
                                    // This is a case-insensitive substring test, so "True" or
                                    // "TRUE" sets the status. Any other value leaves it false, and
                                    // it is never reset once true.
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
                                    // The amount is whole cents, so a value such as "12.50" throws
                                    // FormatException.
                                    ewayReturnAmount = int.Parse(xmlReader.Value);
                                    break;

                                case "ewayAuthCode":
                                    ewayAuthCode = xmlReader.Value;
                                    break;

                                case "ewayTrxnReference":
                                    ewayTrxnReference = xmlReader.Value;
                                    break;

                                default:
                                    // Any text-bearing element not listed here aborts
                                    // construction. A new gateway field needs a case here before a
                                    // response containing it can be parsed.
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
                // Converts cents to currency, e.g. 1250 becomes 12.50.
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
