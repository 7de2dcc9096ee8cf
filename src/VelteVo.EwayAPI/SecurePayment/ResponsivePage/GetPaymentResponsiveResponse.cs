/*
 * Wraps an access-code lookup, holding either the Request result or an Error text; GetPayment
 * resolves a status only when Request is set.
 */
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
