/*
 * Order states; the Awaiting Acceptance text selects the orders matched to SMS replies.
 */
using System.ComponentModel;

namespace VelteVo.Sales
{
    public enum OrderStatus
    {
        [Description("Not Yet Submitted")]
        Not_Yet_Submitted,
        [Description("Awaiting Acceptance")]
        Awaiting_Acceptance,
        Accepted,
        Lost
    }
}
