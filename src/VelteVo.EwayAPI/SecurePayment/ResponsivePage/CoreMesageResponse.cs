/*
 * Shared response fields, the server result states, the transaction kinds and the payment amount
 * block used across the eWay Rapid messages.
 */
namespace VelteVo.EwayAPI.SecurePayment.ResponsivePage
{
    /// <summary>
    /// Fields common to every eWay Rapid response, with the state and text this client derives from them.
    /// </summary>
    public class CoreMesageResponse
    {
        public string Errors { get; set; }
        public string ResponseCode { get; set; }
        public string ResponseMessage { get; set; }
        /// <summary>
        /// Nullable, so an answer without a transaction ID or status can be told apart from 0 or
        /// false.
        /// </summary>
        public int? TransactionID { get; set; }
        public bool? TransactionStatus { get; set; }
        public string DetailErrorMessage { get; set; }
        /// <summary>
        /// A new response starts at Fail, the enum's zero value, until this is set.
        /// </summary>
        public ServerResponseState PaymentStatus { get; set; }
    }

    public enum ServerResponseState
    {
        Fail = 0,
        Success = 1,
        /// <summary>
        /// Aliases: Server_Failed equals Fail and Server_Success equals Success, so comparisons and
        /// switches cannot tell the paired names apart.
        /// </summary>
        Server_Failed = Fail,
        Server_Success = Success
    }

    public enum TransactionType
    {
        Purchase,
        MOTO,
        Recurring
    }

    public class SendPaymentResponsiveResponse : CoreMesageResponse
    {
        public string AccessCode { get; set; }
        public string SharedPaymentUrl { get; set; }
    }

    public class Payment
    {
        public int TotalAmount { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceDescription { get; set; }
        public string InvoiceReference { get; set; }
        public string CurrencyCode { get; set; }
    }

    public class ShippingAddress
    {
    }
}
