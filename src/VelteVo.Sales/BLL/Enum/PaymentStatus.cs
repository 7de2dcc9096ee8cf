/*
 * Order payment states; NotificationHelper compares their Description text with the stored status
 * to pick its wording.
 */
using System.ComponentModel;

namespace VelteVo.Sales
{
    public enum PaymentStatus
    {
        [Description("Not Paid")]
        Not_Paid,
        [Description("Pre-Authorised")]
        Pre_Authorised,
        [Description("Payment Complete")]
        Payment_Complete,
        [Description("Payment Failed")]
        Payment_Failed,
        [Description("Awaiting Other Payment")]
        Awaiting_Other_Payment
    }
}
