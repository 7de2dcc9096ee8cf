/*
 * Channels through which an order can be accepted: a web page or an SMS reply.
 */
namespace VelteVo.Sales
{
    public enum AcceptanceChannel
    {
        Web,
        SMS
    }
}
