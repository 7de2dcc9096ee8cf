/*
 * Shared eWay Rapid customer and result types, the channel and sending contracts, and the JSON
 * helper for the API's messages.
 */
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace VelteVo.EwayAPI.SecurePayment
{
    public class BaseCustomer
    {
        /// <summary>
        /// Nullable, so when written with Utility a customer without a token leaves this out of the
        /// JSON rather than sending 0.
        /// </summary>
        public long? TokenCustomerID { get; set; }
        public string Title { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string CompanyName { get; set; }
        public string JobDescription { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
    }

    /// <summary>
    /// Has no members, so Newtonsoft.Json drops any verification fields of an answer when reading
    /// into it.
    /// </summary>
    public class VerificationResult
    {
    }

    /// <summary>
    /// eWay Rapid payment methods.
    /// </summary>
    public enum Method
    {
        ProcessPayment,
        CreateTokenCustomer,
        UpdateTokenCustomer,
        TokenPayment,
        Authorise,
        DirectPayment
    }

    /// <summary>
    /// SendWebRequest takes the request that CreateWebRequest built, together with the JSON body,
    /// and returns the reply as a string.
    /// </summary>
    public interface IChannelPaymentProvider
    {
        HttpWebRequest CreateWebRequest(string targetUrl);
        string SendWebRequest(HttpWebRequest httpWebRequest, string jsonData);
    }

    public interface ISendPaymentService
    {
        /// <summary>
        /// T is the outgoing message type and K the answer type, e.g. DirectPaymentMessageInput and
        /// DirectPaymentResponse for a direct payment.
        /// </summary>
        K SendPayment<T, K>(string targetUrl, T page);
    }

    public interface IPaymentService
    {
    }

    /// <summary>
    /// JSON of the eWay Rapid API, enums written as their names.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// Used by both calls: null properties are left out when writing, and JSON nulls are
        /// skipped when reading, so the target keeps its default.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new StringEnumConverter() }
        };

        public static string SerializeObjectToJSON(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        public static T DeserializeJSONResponse<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
