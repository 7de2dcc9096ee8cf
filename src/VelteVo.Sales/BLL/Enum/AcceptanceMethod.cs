/*
 * Acceptance methods whose Description text is stored on orders and matched by AcceptanceHelper.
 */
using System.ComponentModel;

namespace VelteVo.Sales
{
    public enum AcceptanceMethod
    {
        [Description("Email With Web Link")]
        Email_With_WebLink,
        [Description("SMS With Web Link")]
        SMS_With_WebLink,
        [Description("SMS Response")]
        SMS_Response
    }
}
