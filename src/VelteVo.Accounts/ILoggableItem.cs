/*
 * Requires implementers to expose a readable and writable XML string.
 */
namespace VelteVo.Accounts
{
    public interface ILoggableItem
    {
        string LogDataXml { get; set; }
    }
}
