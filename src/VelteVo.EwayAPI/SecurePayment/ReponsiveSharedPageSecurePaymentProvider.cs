/*
 * Calls the payment gateway's REST endpoints over HTTP, with JSON bodies, for the responsive
 * shared-page flow. It reads a payment by access code, reads a customer by token, and cancels,
 * captures and refunds; generic sends go to the base provider. Every request is built by
 * ConfigureGetRequest or ConfigurePaymentRequest, which take a web request from the injected
 * channel and add Basic authentication from the inherited key and password. Most calls turn a
 * WebException into error text on the object they return and parse any non-empty body into the
 * result. SendPostContent, which Refund uses, rethrows the exception instead.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using VelteVo.EwayAPI.SecurePayment.Helper;
using VelteVo.EwayAPI.SecurePayment.ResponsivePage;

namespace VelteVo.EwayAPI.SecurePayment
{
    public class ReponsiveSharedPageSecurePaymentProvider : BasePaymentProvider, IPaymentService, 
        ISendPaymentService
    {
        public ReponsiveSharedPageSecurePaymentProvider(IChannelPaymentProvider securePayment, string keyAPI, string password)
            : base(securePayment, keyAPI, password)
        {
        }

        /// <summary>
        /// Exposes the base class's generic send through the ISendPaymentService contract without
        /// adding any behaviour.
        /// </summary>
        public K SendPayment<T, K>(string targetUrl, T page)
        {
            return base.SendPayment<T, K>(targetUrl, page);
        }

        /// <summary>
        /// The lookup URL takes the access code as a path segment, e.g. "base" and "abc" give
        /// "base/abc". Only a null code is rejected; an empty code still sends a request.
        /// </summary>
        public GetPaymentResponsiveResponse GetPayment(string paymentUrl, string accessCode)
        {
            if (accessCode == null)
                throw new ArgumentException("Accesscode from server cannot be null.");

            GetPaymentResponsiveResponse response = new GetPaymentResponsiveResponse();

            string targetUrlForPaymentInfo = string.Format("{0}/{1}", paymentUrl, accessCode);

            string jsonResult = string.Empty;
            HttpWebRequest webRequest = ConfigureGetRequest(targetUrlForPaymentInfo);
            try
            {
                using (StreamReader sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    jsonResult = sr.ReadToEnd();
                }
            }
            catch (WebException webException) when (webException.Response == null)
            {
                response.Error = webException.Message;
            }
            catch (WebException webException)
            {
                using (StreamReader sr = new StreamReader(webException.Response.GetResponseStream()))
                {
                    response.Error = sr.ReadToEnd();
                }
            }

            // jsonResult stays empty on either error path, so Request is set only when a body was
            // read without error.
            if (!string.IsNullOrEmpty(jsonResult))
            {
                response.Request = Utility.DeserializeJSONResponse<GetAccessCodeResultResponse>(jsonResult);
            }

            return response;
        }

        public GetCustomerResponse GetCustomer(string viewCustomerUrl, long? customerToken)
        {
            if (!customerToken.HasValue)
                throw new ArgumentException("CustomerToken cannot be null.");

            GetCustomerResponse response = new GetCustomerResponse();

            string targetUrlForCustomer = string.Format("{0}/Customer/{1}", viewCustomerUrl, customerToken.Value);

            string jsonResult = string.Empty;
            HttpWebRequest webRequest = ConfigureGetRequest(targetUrlForCustomer);
            try
            {
                using (StreamReader sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    jsonResult = sr.ReadToEnd();
                }
            }
            catch (WebException webException) when (webException.Response == null)
            {
                response.Error = webException.Message;
            }
            catch (WebException webException)
            {
                using (StreamReader sr = new StreamReader(webException.Response.GetResponseStream()))
                {
                    response.Error = sr.ReadToEnd();
                }
            }

            // Unlike GetPayment, the parsed body replaces the whole response object, so the object
            // returned after a good read carries no Error set by this method.
            if (!string.IsNullOrEmpty(jsonResult))
            {
                response = Utility.DeserializeJSONResponse<GetCustomerResponse>(jsonResult);
            }

            return response;
        }

        public CancellationResponse Cancel(string cancellationUrl, CancellationRequest request)
        {
            string jsonResult = string.Empty;
            string json = Utility.SerializeObjectToJSON(request);

            HttpWebRequest webRequest = ConfigurePaymentRequest(cancellationUrl, json.Length);

            CancellationResponse response = new CancellationResponse();

            // The body is written before GetResponse is called. A failure while opening the
            // request stream happens outside the try below and goes on to the caller.
            using (StreamWriter sw = new StreamWriter(webRequest.GetRequestStream(), Encoding.ASCII))
            {
                sw.Write(json);
            }

            try
            {
                using (StreamReader sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    jsonResult = sr.ReadToEnd();
                }
            }
            catch (WebException webException) when (webException.Response == null)
            {
                response.Errors = webException.Message;
            }
            catch (WebException webException)
            {
                using (StreamReader sr = new StreamReader(webException.Response.GetResponseStream()))
                {
                    response.Errors = sr.ReadToEnd();
                }
            }

            if (!string.IsNullOrEmpty(jsonResult))
            {
                response = Utility.DeserializeJSONResponse<CancellationResponse>(jsonResult);
            }

            return response;
        }

        public RefundResponse Refund(string restURL, int transactionId, RefundRequest request)
        {
            string json = Utility.SerializeObjectToJSON(request);

            // e.g. restURL "base" with transactionId 42 gives "base/Transaction/42/Refund".
            string targetUrlForPayment = string.Format("{0}/Transaction/{1}/Refund", restURL, transactionId);

            RefundResponse refundResponse = SendPostContent<RefundResponse>(targetUrlForPayment, json);

            // The parsed response goes to the server response handler before it is returned.
            // SendPostContent has already rethrown any WebException, so this line runs only when
            // the gateway answered without an HTTP error.
            EwayServerResponseMessageHandler.GetServerResponse(refundResponse);

            return refundResponse;
        }

        public T SendPostContent<T>(string targetUrl, string json)
        {
            string jsonResult = string.Empty;
            // The length is counted in UTF-8 bytes, not characters. The writer below uses
            // UTF8Encoding(false), so no byte-order mark is written; a mark would add three bytes
            // beyond the declared ContentLength.
            HttpWebRequest webRequest = ConfigurePaymentRequest(targetUrl, Encoding.UTF8.GetByteCount(json));

            using (StreamWriter sw = new StreamWriter(webRequest.GetRequestStream(), new UTF8Encoding(false)))
            {
                sw.Write(json);
            }

            // This stays default (null for reference types) when the gateway returns an empty
            // body.
            T response = default(T);

            try
            {
                using (StreamReader sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    jsonResult = sr.ReadToEnd();
                }
            }
            catch (WebException webException)
            {
                throw webException;
            }

            if (!string.IsNullOrEmpty(jsonResult))
            {
                response = Utility.DeserializeJSONResponse<T>(jsonResult);
            }

            return response;
        }

        public CaptureResponse Capture(string captureUrl, CaptureRequest captureRequest)
        {
            string jsonResult = string.Empty;
            string json = Utility.SerializeObjectToJSON(captureRequest);

            // The body is sized as in SendPostContent: a UTF-8 byte count that matches the
            // BOM-free writer.
            HttpWebRequest webRequest = ConfigurePaymentRequest(captureUrl, Encoding.UTF8.GetByteCount(json));
            using (StreamWriter sw = new StreamWriter(webRequest.GetRequestStream(), new UTF8Encoding(false)))
            {
                sw.Write(json);
            }

            CaptureResponse response = new CaptureResponse();

            try
            {
                using (StreamReader sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                {
                    jsonResult = sr.ReadToEnd();
                }
            }
            catch (WebException webException) when (webException.Response == null)
            {
                response.Errors = webException.Message;
            }
            catch (WebException webException)
            {
                using (StreamReader sr = new StreamReader(webException.Response.GetResponseStream()))
                {
                    response.Errors = sr.ReadToEnd();
                }
            }

            // After an error the pre-built response holds only Errors; a readable body replaces it
            // entirely.
            if (!string.IsNullOrEmpty(jsonResult))
            {
                response = Utility.DeserializeJSONResponse<CaptureResponse>(jsonResult);
            }

            return response;
        }

        private HttpWebRequest ConfigureGetRequest(string targetUrl)
        {
            // -1 tells the overload below to leave ContentLength unset, since a GET sends no body.
            return ConfigureGetRequest(targetUrl, -1);
        }

        private HttpWebRequest ConfigureGetRequest(string targetUrl, int jsonLength)
        {
            HttpWebRequest webRequest = _securePayment.CreateWebRequest(targetUrl);
            // The Basic credentials are the Base64 of "key:password" in ASCII, e.g. key "k" and
            // password "p" give "k:p", which is sent as "Basic azpw".
            webRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(_keyAPI + ":" + _password)));
            webRequest.Method = "GET";
            webRequest.ContentType = "application/json";
            if (jsonLength != -1)
                webRequest.ContentLength = jsonLength;

            return webRequest;
        }

        /// <summary>
        /// Every POST is built here. The caller must pass the exact byte length of what it then
        /// writes, because ContentLength is fixed before the stream is opened.
        /// </summary>
        private HttpWebRequest ConfigurePaymentRequest(string targetUrl, int jsonLength)
        {
            HttpWebRequest webRequest = _securePayment.CreateWebRequest(targetUrl);
            webRequest.Headers.Add("Authorization", "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(_keyAPI + ":" + _password)));
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json";
            webRequest.ContentLength = jsonLength;

            return webRequest;
        }
    }
}
