/*
 * Holds the result of a direct payment: the common response fields plus authorisation code,
 * transaction type, total, beagle score, verification and the customer. DirectPaymentCustomer adds
 * card details to the base customer fields.
 */
namespace VelteVo.EwayAPI.SecurePayment
{
    public class DirectPaymentResponse : VelteVo.EwayAPI.SecurePayment.ResponsivePage.CoreMesageResponse
    {
        private VerificationResult _Verification;
        public string AuthorizationCode { get; set; }
        public VelteVo.EwayAPI.SecurePayment.ResponsivePage.TransactionType TransactionType { get; set; }
        public int TotalAmount { get; set; }
        public string BeagleScore { get; set; }
        public VerificationResult Verification
        {
            get { return _Verification; }
            set { _Verification = value; }
        }
        public DirectPaymentCustomer Customer { get; set; }
    }

    public class DirectPaymentCustomer : BaseCustomer
    {
        public CardDetail CardDetails { get; set; }
    }
}
