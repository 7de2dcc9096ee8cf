/*
 * Sends a request object to the gateway as a JSON HTTP POST with basic authentication and turns
 * the JSON reply into a typed result. The channel provider given at construction creates each
 * HttpWebRequest, and the stored key and password are combined into the Authorization header of
 * every call. SendPayment serializes the object, has ConfigurePaymentRequest set the headers and
 * length, writes the body, then deserializes the response text as K.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace VelteVo.EwayAPI.SecurePayment
{
    public class BasePaymentProvider
    {
        protected IChannelPaymentProvider _securePayment;
        protected string _keyAPI;
        protected string _password;


        public BasePaymentProvider(IChannelPaymentProvider securePayment, string keyAPI, string password)
        {
            _securePayment = securePayment;
            _keyAPI = keyAPI;
            _password = password;
        }
        protected K SendPayment<T, K>(string targetUrl, T page)
        {
            string json = Utility.SerializeObjectToJSON(page);
            // ContentLength is the UTF-8 byte count, not the character count, and matches the
            // writer below only because UTF8Encoding(false) writes no byte order mark; a mark
            // would add 3 bytes beyond the declared length.
            HttpWebRequest request = ConfigurePaymentRequest(targetUrl, Encoding.UTF8.GetByteCount(json));
            using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream(), new UTF8Encoding(false)))
            {
                streamWriter.Write(json);
            }
            try
            {
                using (StreamReader streamReader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    return Utility.DeserializeJSONResponse<K>(streamReader.ReadToEnd());
                }
            }
            catch (WebException ex)
            {
                // This text survives only when the gateway sent no response at all; if a response
                // body exists it replaces this message, and an empty body leaves msg empty so the
                // original exception is rethrown.
                string msg = "Unable to create access code in payment gateway. Please check your target url.";
                if (ex.Response != null)
                {
                    using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                    {
                        msg = reader.ReadToEnd();
                    }
                }
                if (!string.IsNullOrEmpty(msg))
                    throw new Exception(msg);
                throw ex;
            }
        }
        private HttpWebRequest ConfigurePaymentRequest(string targetUrl, int jsonLength)
        {
            HttpWebRequest request = _securePayment.CreateWebRequest(targetUrl);
            // The header value is "Basic " followed by the Base64 of the ASCII bytes of key,
            // colon, password.
            request.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(_keyAPI + ":" + _password)));
            request.Method = "POST";
            request.ContentType = "application/json";
            request.ContentLength = jsonLength;
            return request;
        }
    }
}
