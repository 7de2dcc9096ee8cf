/*
 * Holds shared web helpers: reading the client IP of the current ASP.NET request, formatting
 * prices for display, and posting an object as XML over HTTP and reading back an XML reply.
 * PostRequest serialises the request with DataContractSerializer through ToXmlBytes and sends it
 * with a secret Authorization header. It then turns the response body back into the requested type
 * through ToObject.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Web;

namespace VelteVo.Sales.BLL
{
    public class CommonHelper
    {
        /// <summary>
        /// Prefers the first entry of the X-Forwarded-For header, so a value of "a, b" yields "a".
        /// Falls back to REMOTE_ADDR when that header is absent or empty, and needs a current
        /// HttpContext.
        /// </summary>
        public static string GetIPAddress()
        {
            HttpContext context = HttpContext.Current;
            string ipAddress = context.Request.ServerVariables["HTTP_X_FORWARDED_FOR"];

            if (!string.IsNullOrEmpty(ipAddress))
            {
                string[] addresses = ipAddress.Split(',');
                if (addresses.Length != 0)
                {
                    return addresses[0];
                }
            }

            return context.Request.ServerVariables["REMOTE_ADDR"];
        }
        
        public static string FormatPrice(double price)
        {
            // Whole values drop the decimals: 1234 formats as 1,234 and 1234.5 as 1,234.50, with
            // group and decimal separators from the current culture.
            if (price == (int)price)
            {
                return price.ToString("###,###,##0");
            }
            else
            {
                return price.ToString("###,###,##0.00");
            }
        }

        public class HttpInvocation
        {
            /// <summary>
            /// Sends without a proxy by passing null to the full overload.
            /// </summary>
            public static T PostRequest<T>(string url, string key, object requestData)
            {
                return PostRequest<T>(url, key, requestData, null);
            }
            
            /// <summary>
            /// GetResponse raises WebException when the server answers with an error status, so the
            /// caller gets an exception and no T.
            /// </summary>
            public static T PostRequest<T>(string url, string key, object requestData, string proxyUrl)
            {
                HttpWebRequest webRequest = WebRequest.Create(url) as HttpWebRequest;
                webRequest.Method = "POST";
                // The key is sent as "secret <key>" in the Authorization header.
                webRequest.Headers.Add("Authorization", String.Format("secret {0}", key));
                if (proxyUrl != null)
                {
                    webRequest.Proxy = new WebProxy(proxyUrl);
                }

                webRequest.ContentType = "application/xml";
                webRequest.Accept = "application/xml";

                byte[] dataBytes = ToXmlBytes(requestData);
                webRequest.ContentLength = dataBytes.Length;

                using (Stream requestStream = webRequest.GetRequestStream())
                {
                    requestStream.Write(dataBytes, 0, dataBytes.Length);
                }

                HttpWebResponse webResponse = webRequest.GetResponse() as HttpWebResponse;

                using (StreamReader readStream = new StreamReader(webResponse.GetResponseStream()))
                {
                    string result = readStream.ReadToEnd();
                    // The whole body is read into a string before it is deserialised, so T must be
                    // a data contract that matches the response XML.
                    return ToObject<T>(result);
                }
            }
            static T ToObject<T>(string xmlString)
            {
                using (MemoryStream memStream = new MemoryStream())
                {
                    byte[] xmlBytes = Encoding.UTF8.GetBytes(xmlString);
                    memStream.Write(xmlBytes, 0, xmlBytes.Length);

                    DataContractSerializer deserializer = new DataContractSerializer(typeof(T));
                    memStream.Position = 0;
                    return (T)deserializer.ReadObject(memStream);
                }
            }

            static byte[] ToXmlBytes(Object obj)
            {
                byte[] xmlBytes;

                using (MemoryStream memStream = new MemoryStream())
                {
                    DataContractSerializer serializer = new DataContractSerializer(obj.GetType());
                    serializer.WriteObject(memStream, obj);
                    // After WriteObject, the stream position equals the number of bytes written,
                    // so this copies exactly the serialised XML.
                    xmlBytes = new byte[memStream.Position];
                    Array.Copy(memStream.ToArray(), xmlBytes, memStream.Position);
                }

                return xmlBytes;
            }

            /// <summary>
            /// Decodes the same serialised bytes as UTF-8 text.
            /// </summary>
            static string ToXmlString(Object obj)
            {
                byte[] xmlBytes = ToXmlBytes(obj);
                return Encoding.UTF8.GetString(xmlBytes);
            }
        }
    }
}
