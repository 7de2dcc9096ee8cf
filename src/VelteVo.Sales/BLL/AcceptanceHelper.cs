/*
 * Sends the customer acceptance request for a sales order through an HTTP messaging service, and
 * matches incoming mobile numbers back to orders awaiting acceptance. SendAcceptance loads the
 * order and then checks three acceptance channels in turn. For each channel that applies, it posts
 * an email or SMS request and writes an order history entry after the send succeeds. The SMS paths
 * pass the stored mobile through FormatMobileNumber, and the SMS reply path takes its message text
 * from NotificationHelper. GetPendingAcceptanceOrderByMobileNumber searches with the number as
 * given, then with other local and international spellings, until a search finds orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelteVo.Sales.DAL;
using EasyList.Data.DAL.Repository.Entity.Queue;
using System.Configuration;
using EasyList.Queue.MOService;

namespace VelteVo.Sales.BLL
{
    public class AcceptanceHelper
    {
        /// <summary>
        /// Shared NLog logger; SendAcceptance writes each failure here before rethrowing it.
        /// </summary>
        private static NLog.Logger log = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Throws when the order is missing, when a messaging call reports anything but success, or
        /// when any other step fails, and logs every failure first. The three channel checks are
        /// independent, so an order whose method text holds both web link descriptions gets both an
        /// email and an SMS. A failure in a later send does not undo an earlier send or its history
        /// entry.
        /// </summary>
        public static void SendAcceptance(AccountsDBDataContext context, Guid salesOrderId, string userName)
        {
            Sales_Order order = null;

            try
            {
                order = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (order == null)
                {
                    throw new System.ApplicationException(String.Format("Sales Order: {0} not found.", salesOrderId));
                }

                // Uses Contains, not equality, on the stored method text, so this matches whenever
                // the Email_With_WebLink description appears anywhere in it; an empty acceptance
                // email skips this channel without error.
                if (order.AcceptanceMethod.Contains(AcceptanceMethod.Email_With_WebLink.GetDescription())
                    && !String.IsNullOrEmpty(order.AcceptanceEmail))
                {
                    SendEmailRequest request = new SendEmailRequest();
                    request.TemplateName = "SalesOrderAcceptanceEmailWithWebLink";
                    request.Priority = MessagingPriority.Regular;
                    request.To = order.AcceptanceEmail;
                    request.UserRef = "Sales System";
                    request.NameValues.Add("Id", order.Id.ToString());
                    request.NameValues.Add("FirstName", order.ContactFirstName);

                    // The endpoint URL is built from the MessagingAPIProtocol and MessagingAPIHost
                    // app settings, and the MessagingAPISecret setting reaches the Authorization
                    // header through PostRequest; String.Format turns a missing setting into an
                    // empty string.
                    SendEmailResponse response = CommonHelper.HttpInvocation.PostRequest<SendEmailResponse>(
                        String.Format("{0}://{1}/MessagingImpl.svc/SendEmail",
                            ConfigurationManager.AppSettings["MessagingAPIProtocol"],
                            ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        request);
                    // Any non-success code becomes an ApplicationException that carries the
                    // service's description, which skips the history entry and every channel after
                    // this one.
                    if (response.ResponseCode != EasyList.Data.DAL.Repository.Entity.OTP.ResponseCodeType.Success)
                    {
                        throw new System.ApplicationException(response.ResponseDescription);
                    }

                    // History is written only after the service confirms the send, and it records
                    // the order's status unchanged.
                    Sales_OrderHistoryHelper.AddNew(salesOrderId, order.OrderStatus, "Acceptance Email With WebLink Sent", userName);
                }

                // Same Contains rule as the email check, but keyed on AcceptanceMobile.
                if (order.AcceptanceMethod.Contains(AcceptanceMethod.SMS_With_WebLink.GetDescription())
                    && !String.IsNullOrEmpty(order.AcceptanceMobile))
                {
                    SendSMSRequest request = new SendSMSRequest();
                    request.TemplateName = "SalesOrderAcceptanceSMSWithWebLink";
                    request.Priority = MessagingPriority.Regular;
                    // The stored mobile is normalised first; for example, 0412345678 becomes
                    // +61412345678.
                    request.ToNumber = AcceptanceHelper.FormatMobileNumber(order.AcceptanceMobile);
                    request.UserRef = "Sales System";
                    request.NameValues.Add("Id", order.Id.ToString());

                    SendSMSResponse response = CommonHelper.HttpInvocation.PostRequest<SendSMSResponse>(
                        String.Format("{0}://{1}/MessagingImpl.svc/SendSMS",
                            ConfigurationManager.AppSettings["MessagingAPIProtocol"],
                            ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        request);
                    if (response.ResponseCode != EasyList.Data.DAL.Repository.Entity.OTP.ResponseCodeType.Success)
                    {
                        throw new System.ApplicationException(response.ResponseDescription);
                    }

                    Sales_OrderHistoryHelper.AddNew(salesOrderId, order.OrderStatus, "Acceptance SMS With WebLink Sent", userName);
                }

                // SMS Acceptance Utilise MO
                if (order.AcceptanceMethod == AcceptanceMethod.SMS_Response.GetDescription()
                    && !String.IsNullOrEmpty(order.AcceptanceMobile))
                {
                    // Unlike the two web link checks, this branch needs the stored method text to
                    // equal the SMS_Response description exactly, so a combined method string
                    // never triggers it.
                    SendSMSRequest request = new SendSMSRequest();
                    request.TemplateName = "SalesOrderAcceptanceSMSWithResponse";
                    request.Priority = MessagingPriority.Regular;
                    request.ToNumber = AcceptanceHelper.FormatMobileNumber(order.AcceptanceMobile);
                    request.UserRef = "Sales System";
                    // The reply service number is looked up by this fixed service name; when the
                    // lookup returns nothing, SendViaNumber is left at its default.
                    String sendViaNumber = MOServiceHelper.GetServiceNumberByServiceName("Sales Order Acceptance SMS Response");
                    if (!String.IsNullOrEmpty(sendViaNumber))
                    {
                        request.SendViaNumber = sendViaNumber;
                    }
                    request.NameValues.Add("Message", NotificationHelper.GetNotificationContent(context, order.Id, RecipientType.Customer, NotificationType.Acceptance, ContentType.SMS));

                    SendSMSResponse response = CommonHelper.HttpInvocation.PostRequest<SendSMSResponse>(
                        String.Format("{0}://{1}/MessagingImpl.svc/SendSMS",
                            ConfigurationManager.AppSettings["MessagingAPIProtocol"],
                            ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        request);
                    if (response.ResponseCode != EasyList.Data.DAL.Repository.Entity.OTP.ResponseCodeType.Success)
                    {
                        throw new System.ApplicationException(response.ResponseDescription);
                    }

                    Sales_OrderHistoryHelper.AddNew(salesOrderId, order.OrderStatus, "Acceptance SMS With Response Sent", userName);
                }

            }
            catch (System.ApplicationException appEx)
            {
                // Application errors, including the not-found and non-success cases above, are
                // logged with the order Id and rethrown to the caller.
                log.Error(String.Format("VelteVo.Sales.BLL.AcceptanceHelper: Error sending acceptance email/sms for sales order with Id {0}: ", salesOrderId.ToString()) + appEx);
                throw appEx;
            }
            catch (Exception exception)
            {
                // Any other exception, such as a web or configuration failure, is logged the same
                // way and rethrown.
                log.Error(String.Format("VelteVo.Sales.BLL.AcceptanceHelper: Error sending acceptance email/sms for sales order with Id {0}: ", salesOrderId.ToString()) + exception);
                throw;
            }
        }

        /// <summary>
        /// Turns a stored mobile into international form: a leading 04 becomes +614, then a plus is
        /// added if it is missing. So 0412345678 gives +61412345678, and 61412345678 also gives
        /// +61412345678. Any exception, such as one from a null number, is caught, and the value as
        /// changed so far is returned, which for null is null.
        /// </summary>
        public static string FormatMobileNumber(string number)
        {
            string origNumber = number;
            try
            {
                if (number.StartsWith("04"))
                {
                    // Drops the two-character 04 prefix and prepends +614, which keeps the 4 that
                    // followed the 0.
                    number = number.Substring(2, number.Length-2);
                    number = "+614" + number;
                }

                // Runs after the 04 rewrite, so a rewritten number already starts with + and
                // passes through unchanged.
                if (!number.StartsWith("+"))
                {
                    number = "+" + number;
                }
            }
            catch (Exception exception)
            {

            }

            return number;
        }

        /// <summary>
        /// Finds orders awaiting acceptance whose AcceptanceMobile matches an incoming number,
        /// trying up to four spellings because stored numbers may be in local or international
        /// form. Returns the first non-empty result; otherwise it returns the result of the last
        /// search that ran.
        /// </summary>
        public static List<Sales_Order> GetPendingAcceptanceOrderByMobileNumber(AccountsDBDataContext context, string number)
        {
            int totalRecords = 0;
            // First tries the number exactly as received; totalRecords exists only to satisfy
            // Search's out parameter.
            List<Sales_Order> pending = Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters() { OrderStatus = OrderStatus.Awaiting_Acceptance.GetDescription(), AcceptanceMobile = number }, out totalRecords);

            if (pending != null && pending.Count > 0)
            {
                return pending;
            }
            else
            {
                string newNumber = "";
                // Maps international forms to local ones: +61412345678 becomes 0412345678,
                // +610412345678 becomes 0412345678, and +60 is replaced by 0.
                if (number.StartsWith("+614"))
                {
                    newNumber = number.Replace("+614","04");
                }
                else if (number.StartsWith("+6104"))
                {
                    newNumber = number.Replace("+6104", "04");
                }
                else if (number.StartsWith("+60"))
                {
                    newNumber = number.Replace("+60", "0");
                }

                // A number that matched none of the prefixes leaves newNumber empty and skips this
                // search.
                if (!String.IsNullOrEmpty(newNumber))
                {
                    pending = Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters() { OrderStatus = OrderStatus.Awaiting_Acceptance.GetDescription(), AcceptanceMobile = newNumber }, out totalRecords);
                    if (pending != null && pending.Count > 0)
                    {
                        return pending;
                    }
                }

                // Reset so that the local-to-international attempts below run only for a number
                // that begins with 04.
                newNumber = "";
                // Drops the leading 0 of the local form: 0412345678 is searched as +61412345678.
                if (number.StartsWith("04"))
                {
                    newNumber = number.Substring(2, number.Length - 2);
                    newNumber = "+614" + newNumber;
                }

                if (!String.IsNullOrEmpty(newNumber))
                {
                    pending = Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters() { OrderStatus = OrderStatus.Awaiting_Acceptance.GetDescription(), AcceptanceMobile = newNumber }, out totalRecords);
                    if (pending != null && pending.Count > 0)
                    {
                        return pending;
                    }
                }

                // Second international spelling, which keeps the 0: 0412345678 is searched as
                // +610412345678. newNumber is not reset before this step, but it is non-empty here
                // only when the 04 branch above also ran, and this branch overwrites it.
                if (number.StartsWith("04"))
                {
                    newNumber = number.Substring(2, number.Length - 2);
                    newNumber = "+6104" + newNumber;
                }

                if (!String.IsNullOrEmpty(newNumber))
                {
                    pending = Sales_OrderHelper.Search(context, new Sales_OrderSearchParameters() { OrderStatus = OrderStatus.Awaiting_Acceptance.GetDescription(), AcceptanceMobile = newNumber }, out totalRecords);
                    if (pending != null && pending.Count > 0)
                    {
                        return pending;
                    }
                }
                // Every search came up empty, so the last Search result is returned as is, and
                // callers see an empty or null list rather than a separate not-found signal.
                return pending;
            }
        }
    }
}
