/*
 * Selectors for GetNotificationContent: the event announced, email or SMS output, and the
 * recipient.
 */
using VelteVo.Sales.DAL;
using EasyList.Queue.MOService;
using EasyList.Data.DAL.Repository.Entity.Queue;

namespace VelteVo.Sales.BLL
{
    public enum NotificationType
    {
        OrderAccepted,
        PaymentCompleted,
        Acceptance,
        AcceptanceFailed,
        HasBeenAccepted,
        SMSAcceptableOrderNotFound
    }

    public enum ContentType
    {
        Email,
        SMS
    }

    public enum RecipientType
    {
        Customer,
        SalesRep,
        /// <summary>
        /// OpsTeam wording exists only for PaymentCompleted, and FinanceTeam wording only for
        /// OrderAccepted.
        /// </summary>
        OpsTeam,
        FinanceTeam
    }
}
