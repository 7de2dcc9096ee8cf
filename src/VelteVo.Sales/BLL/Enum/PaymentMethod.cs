/*
 * How an order is paid; Credit Card Upon Order adds a card-charge line to customer SMS
 * confirmations.
 */
using System.ComponentModel;

namespace VelteVo.Sales
{
    public enum PaymentMethod
    {
        [Description("Credit Card Upon Order")]
        Credit_Card_Upon_Order,
        [Description("Credit Card Upon Acceptance")]
        Credit_Card_Upon_Acceptance,
        [Description("Other Payment Method")]
        Other_Payment_Method
    }
}
