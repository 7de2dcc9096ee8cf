/*
 * Payment schedules, full or half payment upon acceptance, with display text in Description.
 */
using System.ComponentModel;

namespace VelteVo.Sales
{
    public enum PaymentSchedule
    {
        [Description("100% Upon Acceptance")]
        OneHundredPercent_Upon_Acceptance,
        [Description("50% Upon Acceptance")]
        FiftyPercent_Upon_Acceptance
    }
}
