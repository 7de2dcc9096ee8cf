// Stand-in for the outside EasyList messaging library: the request and response types of the Messaging API
// (DataContract XML) and the MO service lookup that VelteVo uses.
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace EasyList.Data.DAL.Repository.Entity.OTP
{
    public enum ResponseCodeType
    {
        Success,
        Failure
    }
}

namespace EasyList.Data.DAL.Repository.Entity.Queue
{
    using EasyList.Data.DAL.Repository.Entity.OTP;

    public enum MessagingPriority
    {
        Normal,
        Regular
    }

    [DataContract(Namespace = "http://schemas.easylist.example/messaging")]
    public class SendEmailRequest
    {
        [DataMember] public string TemplateName { get; set; }
        [DataMember] public MessagingPriority Priority { get; set; }
        [DataMember] public string To { get; set; }
        [DataMember] public string BCC { get; set; }
        [DataMember] public string UserRef { get; set; }
        [DataMember] public Dictionary<string, string> NameValues { get; set; } = new Dictionary<string, string>();
    }

    [DataContract(Namespace = "http://schemas.easylist.example/messaging")]
    public class SendSMSRequest
    {
        [DataMember] public string TemplateName { get; set; }
        [DataMember] public MessagingPriority Priority { get; set; }
        [DataMember] public string ToNumber { get; set; }
        [DataMember] public string SendViaNumber { get; set; }
        [DataMember] public string UserRef { get; set; }
        [DataMember] public Dictionary<string, string> NameValues { get; set; } = new Dictionary<string, string>();
    }

    [DataContract(Namespace = "http://schemas.easylist.example/messaging")]
    public class SendEmailResponse
    {
        [DataMember] public ResponseCodeType ResponseCode { get; set; }
        [DataMember] public string ResponseDescription { get; set; }
    }

    [DataContract(Namespace = "http://schemas.easylist.example/messaging")]
    public class SendSMSResponse
    {
        [DataMember] public ResponseCodeType ResponseCode { get; set; }
        [DataMember] public string ResponseDescription { get; set; }
    }
}

namespace EasyList.Queue.MOService
{
    public static class MOServiceHelper
    {
        /// <summary>The numbers that replies to each service come in on; none is registered unless the host adds one.</summary>
        public static readonly Dictionary<string, string> ServiceNumbers = new Dictionary<string, string>();

        public static string GetServiceNumberByServiceName(string serviceName)
        {
            string number;
            return ServiceNumbers.TryGetValue(serviceName, out number) ? number : null;
        }
    }
}
