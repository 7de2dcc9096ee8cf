/*
 * Builds the gateway addresses once, from the EwayGatewayURL app setting plus fixed paths for the
 * test, live, CVN, Beagle and pre-authorisation endpoints.
 */
using System.Configuration;

namespace VelteVo.EwayAPI
{
	/// <summary>
	/// Addresses of the eWay XML gateway, under the base address of the setting EwayGatewayURL.
	/// </summary>
	public static class ProcessingUri
	{
		/// <summary>
		/// Static initializers run in textual order, so BaseUri must stay above the fields that use
		/// it. A missing setting leaves it null, and the addresses become bare paths.
		/// </summary>
		private static readonly string BaseUri = ConfigurationManager.AppSettings["EwayGatewayURL"];

		public static readonly string TestGatewayWithoutCVN = BaseUri + "/gateway/xmltest/testpage.asp";
		public static readonly string TestGatewayWithCVN = BaseUri + "/gateway_cvn/xmltest/testpage.asp";
		public static readonly string LiveGatewayWithoutCVN = BaseUri + "/gateway/xmlpayment.asp";
		public static readonly string LiveGatewayWithCVN = BaseUri + "/gateway_cvn/xmlpayment.asp";
		public static readonly string LiveGatewayWithBeagleAndCVN = BaseUri + "/gateway_beagle/xmlbeagle.asp";
		public static readonly string AuthorisationRequestWithCVN = BaseUri + "/gateway_cvn/xmlauth.asp";
		public static readonly string AuthorisationCompletion = BaseUri + "/gateway/xmlauthcomplete.asp";
		public static readonly string AuthorisationVoid = BaseUri + "/gateway/xmlauthvoid.asp";
	}
}
