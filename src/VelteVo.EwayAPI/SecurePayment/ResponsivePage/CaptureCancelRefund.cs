/*
 * Request and response shapes for capturing, cancelling and refunding eWay Rapid transactions.
 * Requests carry the transaction to act on and, for capture and refund, an amount block (Payment
 * or Refund). The responses extend CoreMesageResponse, and only the refund response adds members
 * to it. Nothing here sends or checks a message: every member is a plain settable value, and only
 * CaptureRequest and CancellationRequest fill anything on construction.
 */
using System;
using System.Collections.Generic;

namespace VelteVo.EwayAPI.SecurePayment.ResponsivePage {

    public class CaptureRequest {
        private Payment _Payment;
        private Int32 _TransactionId;

        /// <summary>
        /// Creates an empty Payment so callers can set Payment.TotalAmount and the invoice fields
        /// at once without a null check; the amount stays 0 until set.
        /// </summary>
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

    /// <summary>
    /// Built on the response base class, so a cancellation request carries the same fields as a
    /// response. Only TransactionID is filled here; the rest stay null, and PaymentStatus stays at
    /// Fail.
    /// </summary>
    public class CancellationRequest : CoreMesageResponse {

        public CancellationRequest(Int32 transactionId) {
            this.TransactionID = transactionId;

        }
    }

    public class CancellationResponse : CoreMesageResponse {
    }

    /// <summary>
    /// Every member starts null, and nothing here requires Refund or any other part to be set
    /// before the request is used.
    /// </summary>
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

    /// <summary>
    /// A refund request with only the device, partner and client IP beside the Refund block,
    /// without RefundRequest's customer, shipping and item lists.
    /// </summary>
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

    /// <summary>
    /// TransactionID here is a string, while CaptureRequest and CoreMesageResponse hold the
    /// transaction ID as a number, so it has to be converted when copied between them, e.g. 123
    /// becomes "123".
    /// </summary>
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

    /// <summary>
    /// TotalAmount appears both here and inside Refund; they are separate fields, and nothing in
    /// this class keeps them equal.
    /// </summary>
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
