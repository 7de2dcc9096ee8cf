/*
 * Builds the eWay Rapid providers from application settings and sends messages through them.
 * PaymentFactory.SetupProviders reads the key, password and base URL, derives the endpoint URLs
 * and gives both providers one shared channel. SecurePaymentManagerService takes that factory,
 * picks the endpoint for each call and has each answer set its own status before returning it.
 */
using System.Configuration;
using VelteVo.EwayAPI.SecurePayment.DirectConnection;
using VelteVo.EwayAPI.SecurePayment.Helper;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.EwayAPI.SecurePayment
{
    /// <summary>
    /// The eWay Rapid settings and providers, read from the settings EwayRapidAPIKey, EwayRapidAPIPassword and EwayRapidAPIURL.
    /// </summary>
    public class PaymentFactory
    {
        public SecurePaymentSettings Settings { get; private set; }
        public ReponsiveSharedPageSecurePaymentProvider SharedPageProvider { get; private set; }
        public DirectConnectionSecurePaymentProvider DirectProvider { get; private set; }

        public static PaymentFactory SetupProviders()
        {
            // AppSettings gives null for a missing key. A null base URL still formats, so the
            // endpoints come out as bare paths such as "/Transaction".
            var settings = new SecurePaymentSettings(ConfigurationManager.AppSettings["EwayRapidAPIKey"],
                ConfigurationManager.AppSettings["EwayRapidAPIPassword"], ConfigurationManager.AppSettings["EwayRapidAPIURL"]);
            // Both providers get this one channel instance.
            var channel = new WebTransportPaymentProvider();
            return new PaymentFactory
            {
                Settings = settings,
                SharedPageProvider = new ReponsiveSharedPageSecurePaymentProvider(channel, settings.KeyAPI, settings.Password),
                DirectProvider = new DirectConnectionSecurePaymentProvider(channel, settings.KeyAPI, settings.Password)
            };
        }
    }

    /// <summary>
    /// Sends checked messages to the eWay Rapid API and resolves the payment status of its answers.
    /// </summary>
    public class SecurePaymentManagerService
    {
        private readonly PaymentFactory _providers;

        /// <summary>
        /// The factory must already be built, e.g. by SetupProviders; a null factory fails with a
        /// NullReferenceException at the first call.
        /// </summary>
        public SecurePaymentManagerService(PaymentFactory providers)
        {
            _providers = providers;
        }

        public GetPaymentResponsiveResponse GetPayment(string accessCode)
        {
            // When Request is null, the response goes back as received, with no status resolved.
            GetPaymentResponsiveResponse response = _providers.SharedPageProvider.GetPayment(_providers.Settings.GetAccessCodeURL, accessCode);
            if (response.Request != null)
                response.Request.SetServerResponseToMessage();
            return response;
        }

        public DirectPaymentResponse SendDirectPayment(DirectPaymentMessageInput message)
        {
            // Validation runs ahead of the network call. The status is resolved on the answer only
            // after the provider returns it.
            DirectPaymentMessageValidator.ValidateMessage(message);
            DirectPaymentResponse response = _providers.DirectProvider.SendPayment<DirectPaymentMessageInput, DirectPaymentResponse>(_providers.Settings.DirectPaymentTransactionURL, message);
            response.SetServerResponseToMessage();
            return response;
        }
    }
}
