/*
 * Creates HTTP requests for a url and sends JSON over them, returning the response text.
 * BasePaymentProvider uses CreateWebRequest to obtain each request before adding its own headers.
 */
using System.IO;
using System.Net;
using System.Text;

namespace VelteVo.EwayAPI.SecurePayment
{
    public class WebTransportPaymentProvider : IChannelPaymentProvider
    {
        public HttpWebRequest CreateWebRequest(string targetUrl)
        {
            // The as cast yields null when the url scheme creates a request that is not HTTP, such
            // as a file url.
            return WebRequest.Create(targetUrl) as HttpWebRequest;
        }

        public string SendWebRequest(HttpWebRequest httpWebRequest, string jsonData)
        {
            string result = null;
            using (var sw = new StreamWriter(httpWebRequest.GetRequestStream(), new UTF8Encoding(false)))
            {
                sw.Write(jsonData);
            }
            HttpWebResponse response = httpWebRequest.GetResponse() as HttpWebResponse;
            // Only status 200 returns text; a success status such as 201 returns null, while error
            // statuses make GetResponse throw a WebException instead.
            if (response != null && response.StatusCode == HttpStatusCode.OK)
            {
                using (var sr = new StreamReader(response.GetResponseStream()))
                {
                    result = sr.ReadToEnd();
                }
            }
            return result;
        }
    }
}
