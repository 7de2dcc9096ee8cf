// Stand-in for the Messaging API (MessagingImpl.svc SendEmail and SendSMS) on localhost: it refuses a wrong secret,
// checks the recipient's address or number, keeps every message it accepts in Messages, and answers Success.
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using EasyList.Data.DAL.Repository.Entity.OTP;
using EasyList.Data.DAL.Repository.Entity.Queue;

namespace VelteVo.Stubs
{
    public class MessagingApi : StandInServer
    {
        private readonly string secret;

        /// <summary>The SendEmailRequest and SendSMSRequest messages received, in order.</summary>
        public readonly List<object> Messages = new List<object>();

        public MessagingApi(string prefix, string secret) : base(prefix)
        {
            this.secret = secret;
        }

        protected override void Handle(HttpListenerContext context, string body)
        {
            if (context.Request.Headers["Authorization"] != "secret " + secret)
            {
                Reply(context, 401, "text/plain", "Unauthorized");
                return;
            }
            bool email = context.Request.Url.AbsolutePath.EndsWith("/SendEmail");
            if (!email && !context.Request.Url.AbsolutePath.EndsWith("/SendSMS"))
            {
                Reply(context, 404, "text/plain", "Not Found");
                return;
            }
            object message = Read(email ? typeof(SendEmailRequest) : typeof(SendSMSRequest), body);
            string refusal = email
                ? (((SendEmailRequest)message).To ?? "").Contains("@") ? null : "Invalid address"
                : Regex.IsMatch(((SendSMSRequest)message).ToNumber ?? "", @"^\+?\d{8,15}$") ? null : "Invalid number";
            if (refusal == null)
                Messages.Add(message);
            var code = refusal == null ? ResponseCodeType.Success : ResponseCodeType.Failure;
            object response = email
                ? (object)new SendEmailResponse { ResponseCode = code, ResponseDescription = refusal ?? "Queued" }
                : new SendSMSResponse { ResponseCode = code, ResponseDescription = refusal ?? "Queued" };
            using (var stream = new MemoryStream())
            {
                new DataContractSerializer(response.GetType()).WriteObject(stream, response);
                Reply(context, 200, "application/xml", Encoding.UTF8.GetString(stream.ToArray()));
            }
        }

        private static object Read(System.Type type, string body)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(body)))
                return new DataContractSerializer(type).ReadObject(stream);
        }
    }
}
