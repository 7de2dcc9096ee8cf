/*
 * Holds protocol string constants and a sealed payment provider. The provider passes its channel,
 * API key and password to BasePaymentProvider and forwards SendPayment to the base implementation
 * to satisfy ISendPaymentService.
 */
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
            // The base prefix makes the inherited implementation run instead of this method
            // calling itself.
            return base.SendPayment<T, K>(targetUrl, page);
        }
    }
}
