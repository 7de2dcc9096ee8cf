using System;

namespace VelteVo.EwayAPI {
    /// <summary>
    /// Fields shared by payment requests. Every string starts empty rather than null, so unset
    /// values serialize as empty text. Expiry defaults to month "01" and year "00".
    /// </summary>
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
                // Raw cents, bypassing the decimal conversion in TotalAmount.
                ewayTotalAmount = value;
            }
        }

        /// <summary>
        /// The total amount of the transaction.
        /// </summary>
        public decimal TotalAmount {
            get {
                // Dividing by 100M restores two decimal places, e.g. 1234 -> 12.34.
                return ((decimal)ewayTotalAmount / 100M);
            }
            set {
                // Fractions of a cent are truncated toward zero: 12.345 and 12.349 both become
                // 1234. Amounts beyond int range (above 21,474,836.47) throw OverflowException.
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
                // There is no format check here. PaymentRequest's constructor always stores two
                // digits.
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
                // ProcessPayment replaces '@' with "[at]" in this value before sending.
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
}
