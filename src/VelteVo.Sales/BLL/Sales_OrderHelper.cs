/*
 * Manages sales orders stored through a LINQ to SQL data context: searching, saving drafts,
 * submitting them for customer acceptance, recording acceptance together with any payment, linking
 * manual payments, and sending notices afterwards. Status and method fields are strings that hold
 * enum descriptions from GetDescription, and every transition compares against those descriptions:
 * a new order is saved as Not Yet Submitted, submission moves it to Awaiting Acceptance, and
 * acceptance moves it to Accepted. Submit and accept each have two overloads, one working with
 * CreditCardInfo and one without it or with an access code. State changes are committed with
 * SubmitChanges and then logged through Sales_OrderHistoryHelper.AddNew. ApplicationException
 * reaches the caller unlogged, other exceptions are logged and rethrown, and the two
 * post-processing methods only log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using System.Linq.Expressions;
using VelteVo.Accounts;
using EasyList.Queue.MOService;
using EasyList.Data.DAL.Repository.Entity.Queue;
using System.Configuration;
using Uniquemail.SingleSignOn;
using VelteVo.Sales.DAL;
using AccountsDBDataContext = VelteVo.Sales.DAL.AccountsDBDataContext;
using System.Data.Linq.SqlClient;

namespace VelteVo.Sales.BLL
{
    /// <summary>
    /// Stateless static helper whose only shared state is the static logger and validator below.
    /// Every public method takes the caller's data context, and entities loaded through that
    /// context are tracked by it. Changes made in one step are therefore written by whichever later
    /// SubmitChanges runs on the same context.
    /// </summary>
    public class Sales_OrderHelper : BaseHelper
    {
        /// <summary>
        /// Used in the catch blocks to record unexpected failures together with the order Id before
        /// rethrowing or swallowing them.
        /// </summary>
        private static Logger log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One validator instance shared by every SaveOrder call across threads, because the field
        /// is static.
        /// </summary>
        private static ISalesOrderValidation _salesOrderValidation = new SalesOrderValidator();

        private const string creditCardInformationEmptyMessage = "Credit Card information is empty.";
        /// <summary>
        /// {0} is filled with the Guid of the order that could not be loaded.
        /// </summary>
        private const string salesOrderNotFoundMessage = "Sales Order: {0} not found.";
        /// <summary>
        /// {0} is the Id of the other pending order and {1} is the mobile number the two orders
        /// share.
        /// </summary>
        private const string pendingOrderIdAlreadyTiedToSameMobileNumber = "There is already a pending order with ID: {0} awaiting for acceptance with this mobile number: {1}. Please use another mobile number or another acceptance method.";
        private const string salesOrderAlreadyAttachedToAnAccountExceptionMessage = "This sales order already attached to an account.";
        private const string salesOrderEmptyMessageConst = "Sales Order is empty.";
        /// <summary>
        /// Action text written to order history by RecordHistorySalesOrder, chosen by whether the
        /// save inserted a row.
        /// </summary>
        private const string OrderCreatedActionConst = "Order Created";
        private const string OrderUpdatedActionConst = "Order Updated";
        /// <summary>
        /// Used instead of the submitted text when the order was already Awaiting Acceptance at
        /// submission time.
        /// </summary>
        private const string orderResubmittedMessage = "Order Re-Submitted";
        private const string orderSubmittedMessage = "Order Submitted";

        /// <summary>
        /// Builds a deferred query and narrows it one optional filter at a time, so nothing reaches
        /// the database until Count and ToList run. That makes two round trips. A value in Id
        /// overrides every other parameter. With no Id, empty string filters and null AccountId are
        /// skipped, so a parameter object with nothing set returns all orders, newest first.
        /// </summary>
        public static List<Sales_Order> Search(AccountsDBDataContext context, Sales_OrderSearchParameters searchParameters, out int TotalRecords)
        {
            List<Sales_Order> resultList = null;
            TotalRecords = 0;

            var salesOrders = from o in context.Sales_Orders
                              select o;

            // Lookup by Id ignores keywords, status filters, ordering and paging. TotalRecords is
            // the number of rows with that Id.
            if (searchParameters.Id.HasValue)
            {
                salesOrders = from o in salesOrders
                              where o.Id == searchParameters.Id
                              select o;

                // Count executes its own SQL COUNT against the filtered query. It does not load
                // the rows.
                TotalRecords = salesOrders.Count();
            }
            else
            {
                if (!string.IsNullOrEmpty(searchParameters.Keywords))
                {
                    // "acme, 0412" splits into "acme" and "0412", because commas, spaces and the
                    // empty pieces between them are dropped. Each keyword adds its own where
                    // clause, so an order must match every keyword, though each keyword may match
                    // any one of the six contact fields.
                    string[] keywords = searchParameters.Keywords.Split(new string[] { ",", " " }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (string key in keywords)
                    {
                        // Wrapping the keyword in % makes LIKE a substring match. A % or _ typed
                        // by the user keeps its wildcard meaning.
                        string likestr = string.Format("%{0}%", key);
                        // likestr is declared inside the loop, so each where clause captures its
                        // own keyword rather than the last one.
                        salesOrders = from o in salesOrders
                                      where SqlMethods.Like(o.CompanyName, likestr) ||
                                            SqlMethods.Like(o.ContactFirstName, likestr) ||
                                            SqlMethods.Like(o.ContactLastName, likestr) ||
                                            SqlMethods.Like(o.ContactEmail, likestr) ||
                                            SqlMethods.Like(o.ContactMobile, likestr) ||
                                            SqlMethods.Like(o.ContactPhone, likestr)
                                      select o;
                    }
                }

                if (searchParameters.AccountId.HasValue)
                {
                    // The comparison runs in SQL, where a null AccountId never equals the
                    // parameter, so orders without an account are excluded.
                    salesOrders = from o in salesOrders
                                  where o.AccountId.Value == searchParameters.AccountId
                                  select o;
                }

                if (!string.IsNullOrEmpty(searchParameters.OrderStatus))
                {
                    salesOrders = from o in salesOrders
                                  where o.OrderStatus == searchParameters.OrderStatus
                                  select o;
                }

                if (!string.IsNullOrEmpty(searchParameters.PaymentStatus))
                {
                    salesOrders = from o in salesOrders
                                  where o.PaymentStatus == searchParameters.PaymentStatus
                                  select o;
                }

                if (!string.IsNullOrEmpty(searchParameters.AcceptanceMethod))
                {
                    salesOrders = from o in salesOrders
                                  where o.AcceptanceMethod == searchParameters.AcceptanceMethod
                                  select o;
                }

                if (!string.IsNullOrEmpty(searchParameters.AcceptanceMobile))
                {
                    salesOrders = from o in salesOrders
                                  where o.AcceptanceMobile == searchParameters.AcceptanceMobile
                                  select o;
                }

                // Ordering is applied before Skip/Take so that pages follow creation date, newest
                // first.
                salesOrders = from o in salesOrders
                              orderby o.CreatedDate descending
                              select o;

                // Counted before paging, so callers get the full match count. With 53 matches,
                // Skip 20 and Take 20, rows 21 to 40 are returned and TotalRecords is 53.
                TotalRecords = salesOrders.Count();

                // Take of zero or less disables paging and returns every match, and Skip is then
                // ignored too.
                if (searchParameters.Take > 0)
                    salesOrders = salesOrders.Skip(searchParameters.Skip).Take(searchParameters.Take);
            }


            // ToList is where the main query finally executes.
            resultList = salesOrders.ToList();

            return resultList;
        }

        /// <summary>
        /// Inserts the order when its Id is Guid.Empty and otherwise commits changes to an order
        /// already tracked by this context. It then writes a Created or Updated history entry.
        /// Validation runs on the caller's values before defaults overwrite statuses and clear
        /// comments.
        /// </summary>
        public static Sales_Order SaveOrder(AccountsDBDataContext context, Sales_Order salesOrder, string userName, bool checkUserDuplication = false)
        {
            bool isNew = false;
            try
            {
                // A null order is reported as an ApplicationException, so the catch below passes
                // it on without logging.
                if (salesOrder == null)
                {
                    throw new ApplicationException(salesOrderEmptyMessageConst);
                }

                // Guid.Empty is the only marker of a new order, and it decides both the insert and
                // the history text.
                if (salesOrder.Id == Guid.Empty)
                {
                    isNew = true;
                }

                // Runs before SetSalesOrderDefaultValues, so the validator sees the values as the
                // caller supplied them.
                _salesOrderValidation.Validate(context, salesOrder);

                // Defaults must be applied before InsertOnSubmit/SubmitChanges so the stored row
                // already carries the initial statuses.
                SetSalesOrderDefaultValues(salesOrder, isNew);

                if (isNew)
                {
                    // An existing order is not attached here. Its edits are written only if this
                    // context already tracks the entity.
                    context.Sales_Orders.InsertOnSubmit(salesOrder);
                }

                context.SubmitChanges();

                // History is written after the commit, so a failed save leaves no history entry.
                // If the history call fails, the order is already saved and the exception goes to
                // the generic catch.
                RecordHistorySalesOrder(salesOrder, userName, isNew);
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                // A new order that failed before an Id was assigned is logged without one.
                if (salesOrder != null && salesOrder.Id != Guid.Empty)
                {
                    log.Error(string.Format("{0}: Error saving sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrder.Id.ToString()) + ex);
                }
                else
                {
                    log.Error(string.Format("{0}: Error saving sales order: ", typeof(Sales_OrderHelper).FullName) + ex);
                }
                // Bare throw keeps the original stack trace for the caller.
                throw;
            }

            return salesOrder;
        }

        /// <summary>
        /// Writes one history entry with the order's current status, which is Not Yet Submitted
        /// right after a create.
        /// </summary>
        private static void RecordHistorySalesOrder(Sales_Order salesOrder, string userName, bool isNew)
        {
            string orderSaveAction = string.Empty;
            if (isNew)
            {
                orderSaveAction = OrderCreatedActionConst;
            }
            else
            {
                orderSaveAction = OrderUpdatedActionConst;
            }

            Sales_OrderHistoryHelper.AddNew(salesOrder.Id, salesOrder.OrderStatus, orderSaveAction, userName);
        }

        /// <summary>
        /// For new orders, fills CreatedBy from SalesRep when it is empty and stamps local time. It
        /// also forces the order to Not Yet Submitted and Not Paid, whatever the caller set. On
        /// every save it clears comment fields that do not belong to the chosen method or schedule.
        /// </summary>
        private static void SetSalesOrderDefaultValues(Sales_Order salesOrder, bool isNew)
        {

            if (isNew)
            {
                if (string.IsNullOrEmpty(salesOrder.CreatedBy))
                {
                    salesOrder.CreatedBy = salesOrder.SalesRep;
                }
                salesOrder.CreatedDate = DateTime.Now;
                salesOrder.OrderStatus = OrderStatus.Not_Yet_Submitted.GetDescription();
                salesOrder.PaymentStatus = PaymentStatus.Not_Paid.GetDescription();
            }

            // An order switched from Other Payment Method to a card method loses its
            // PaymentMethodComments on the next save.
            if (salesOrder.PaymentMethod != PaymentMethod.Other_Payment_Method.GetDescription())
            {
                salesOrder.PaymentMethodComments = string.Empty;
            }

            // Schedule comments survive only for the fifty percent schedule. Every other schedule
            // stores an empty string.
            if (salesOrder.PaymentSchedule != PaymentSchedule.FiftyPercent_Upon_Acceptance.GetDescription())
            {
                salesOrder.PaymentScheduleComments = string.Empty;
            }

        }

        /// <summary>
        /// Submits an order for acceptance and pre-authorises the card when the order is paid by
        /// card upon order. The steps run in order: load, validate, provision the account, take
        /// payment, send the acceptance request, and set Awaiting Acceptance. A failure in
        /// validation, provisioning or payment stops the submission before the status changes. A
        /// failure sending the acceptance request is only logged.
        /// </summary>
        public static Sales_Order SubmitOrder(AccountsDBDataContext context, Guid salesOrderId, CreditCardInfo creditCardInfo, string userName, long existingAccountId = 0)
        {
            Sales_Order salesOrder = null;
            bool isResubmit = false;
            try
            {
                // FirstOrDefault yields null for an unknown Id, and ValidateSalesOrder turns that
                // into an ApplicationException.
                salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                // Besides returning the resubmit flag, validation may attach the order to
                // existingAccountId. Those entity edits are written by the next SubmitChanges on
                // this context.
                isResubmit = ValidateSalesOrder(context, creditCardInfo, existingAccountId, salesOrder, salesOrderId);
                // Provisioning comes before payment, so a card is never pre-authorised for an
                // order whose account could not be created or updated.
                CreateUserAccountAndProvisioning(context, salesOrderId, userName, salesOrder);
                HandleSalesOrderPayment(context, salesOrderId, creditCardInfo, userName, salesOrder);
                // Exceptions are swallowed inside, so the order still becomes Awaiting Acceptance
                // even if no request reached the customer.
                SendCustomerAcceptance(context, salesOrderId, userName);

                salesOrder.OrderStatus = OrderStatus.Awaiting_Acceptance.GetDescription();
                // A resubmission keeps the original SubmittedBy/SubmittedDate and stamps the
                // Resubmitted fields instead.
                if (isResubmit)
                {
                    salesOrder.ResubmittedBy = userName;
                    salesOrder.ResubmittedDate = DateTime.Now;
                }
                else
                {
                    salesOrder.SubmittedBy = userName;
                    salesOrder.SubmittedDate = DateTime.Now;
                }
                // Commits the new status together with any account attachment made during
                // validation that was not saved earlier.
                context.SubmitChanges();

                string message = (isResubmit ? orderResubmittedMessage : orderSubmittedMessage);
                // History records the status after the change, so it reads Awaiting Acceptance.
                Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, message, userName);
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}: Error submitting sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + ex);
                throw;
            }

            return salesOrder;
        }

        /// <summary>
        /// Only orders paid by card upon order are charged here. The card is pre-authorised when
        /// there is no PaymentId yet or the status is Not Paid or Payment Failed. An order with a
        /// PaymentId whose status is already Pre Authorised is skipped, which pairs with
        /// ValidateSalesOrder allowing a null card on such resubmissions.
        /// </summary>
        private static void HandleSalesOrderPayment(AccountsDBDataContext context, Guid salesOrderId,
            CreditCardInfo creditCardInfo, string userName, Sales_Order salesOrder)
        {
            if (salesOrder.PaymentMethod == PaymentMethod.Credit_Card_Upon_Order.GetDescription())
            {

                if (!salesOrder.PaymentId.HasValue || salesOrder.PaymentStatus == PaymentStatus.Not_Paid.GetDescription() ||
                     salesOrder.PaymentStatus == PaymentStatus.Payment_Failed.GetDescription())
                {
                    // PreAuthOrder writes the out value directly into this local. A non-zero value
                    // seen in the catch blocks therefore means a payment record existed before the
                    // failure.
                    long paymentId = 0;
                    try
                    {
                        PaymentHelper.PreAuthOrder(context, salesOrderId, creditCardInfo, CommonHelper.GetIPAddress(), out paymentId);
                        // A normal return with paymentId 0 leaves the status unchanged and stores
                        // nothing.
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentStatus = PaymentStatus.Pre_Authorised.GetDescription();
                        }
                    }
                    catch (ApplicationException ex)
                    {
                        // Failure is marked only when a payment record exists. Without one, the
                        // previous status stays.
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentStatus = PaymentStatus.Payment_Failed.GetDescription();
                        }
                        throw ex;
                    }
                    catch (Exception)
                    {
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentStatus = PaymentStatus.Payment_Failed.GetDescription();
                        }
                        throw;
                    }
                    finally
                    {
                        // The finally block runs on both success and failure. It stores the
                        // PaymentId and commits either Pre Authorised or Payment Failed before any
                        // exception continues up to SubmitOrder and aborts the submission.
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentId = paymentId;
                            context.SubmitChanges();
                            // The action text is the payment status description itself, for
                            // example the Pre Authorised or Payment Failed text.
                            Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, salesOrder.PaymentStatus, userName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends the acceptance request and logs any exception instead of rethrowing, so callers
        /// cannot tell whether the request went out.
        /// </summary>
        private static void SendCustomerAcceptance(AccountsDBDataContext context, Guid salesOrderId, string userName)
        {
            try
            {
                AcceptanceHelper.SendAcceptance(context, salesOrderId, userName);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}: Error sending the acceptance request of sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + ex);
            }
        }

        /// <summary>
        /// An order without an account is provisioned and receives the new AccountId. An order that
        /// already has one, from an earlier submission or from existingAccountId, is updated
        /// instead. A false result from the update becomes an ApplicationException.
        /// </summary>
        private static void CreateUserAccountAndProvisioning(AccountsDBDataContext context, Guid salesOrderId, string userName, Sales_Order salesOrder)
        {

            if (!salesOrder.AccountId.HasValue)
            {
                long accountId = 0;
                try
                {
                    // The out accountId lets the finally block keep an account created before a
                    // later failure.
                    ProvisionHelper.UserAccountsProvision(context, salesOrderId, userName, out accountId);

                }
                catch (ApplicationException ex)
                {
                    throw ex;
                }
                catch (Exception)
                {
                    throw;
                }
                finally
                {
                    // The AccountId is stored even when provisioning threw after creating the
                    // account. A later resubmission then takes the update path rather than
                    // provisioning again.
                    if (accountId != 0)
                    {
                        salesOrder.AccountId = accountId;
                        context.SubmitChanges();
                    }
                }
            }
            else
            {
                if (!ProvisionHelper.UpdateExistingAccount(salesOrder))
                    throw new ApplicationException("Account Update Fail");
            }
        }

        /// <summary>
        /// Throws when the order is missing. Returns true when the order is already Awaiting
        /// Acceptance, which callers treat as a resubmission. Enforces the card and SMS number
        /// rules, and may attach the order to an existing account in memory without committing.
        /// </summary>
        private static bool ValidateSalesOrder(AccountsDBDataContext context, CreditCardInfo creditCardInfo,
            long existingAccountId, Sales_Order salesOrder, Guid salesOrderId)
        {
            bool isResubmit = false;
            if (salesOrder == null)
            {
                throw new ApplicationException(string.Format(salesOrderNotFoundMessage, salesOrderId));
            }

            if (salesOrder.OrderStatus == OrderStatus.Awaiting_Acceptance.GetDescription())
            {
                isResubmit = true;
            }

            if (salesOrder.PaymentMethod == PaymentMethod.Credit_Card_Upon_Order.GetDescription())
            {
                if (creditCardInfo == null)
                {
                    // A null card is accepted only on a resubmission whose payment is already Pre
                    // Authorised. Every other card-upon-order submission needs card details.
                    if (isResubmit && salesOrder.PaymentStatus == PaymentStatus.Pre_Authorised.GetDescription())
                    {

                    }
                    else
                    {
                        throw new ApplicationException(creditCardInformationEmptyMessage);
                    }
                }
            }

            // Each mobile number may have one pending SMS acceptance. The order itself appearing
            // in the pending list is allowed, so a resubmission passes, but any other pending
            // order throws, and the message names the first one found.
            if (salesOrder.AcceptanceMethod == AcceptanceMethod.SMS_Response.GetDescription())
            {
                var duplicateOrderIds = AcceptanceHelper.GetPendingAcceptanceOrderByMobileNumber(context, salesOrder.AcceptanceMobile);
                // A null or empty list means no other pending order uses this number.
                if (duplicateOrderIds != null && duplicateOrderIds.Count > 0)
                {
                    foreach (var id in duplicateOrderIds)
                    {
                        if (id.Id != salesOrder.Id)
                        {
                            throw new ApplicationException(string.Format(pendingOrderIdAlreadyTiedToSameMobileNumber,
                                id.Id.ToString(),
                                salesOrder.AcceptanceMobile));
                        }
                    }
                }
            }

            // Non-zero existingAccountId links the order to that account and clears UserName. An
            // order that already has an AccountId, including one provisioned by an earlier
            // submission, is rejected.
            if (existingAccountId != 0)
            {
                if (salesOrder.AccountId.HasValue)
                {
                    throw new ApplicationException(salesOrderAlreadyAttachedToAnAccountExceptionMessage);
                }

                salesOrder.AccountId = existingAccountId;
                // Setting AccountId here makes CreateUserAccountAndProvisioning take the
                // update-existing-account path instead of provisioning.
                salesOrder.IsExistingAccount = true;
                salesOrder.UserName = null;
            }
            return isResubmit;
        }

        /// <summary>
        /// Records customer acceptance for an order in Awaiting Acceptance and takes payment by the
        /// order's method. It then stamps the acceptance details and sends either payment-completed
        /// or order-accepted notices. Checks run in order: the order exists, acceptedBy is set, a
        /// card is present for card-upon-acceptance, then the status. As a result, a non-pending
        /// order without a card reports the card message first.
        /// </summary>
        public static Sales_Order AcceptOrder(AccountsDBDataContext context, Guid salesOrderId, CreditCardInfo creditCardInfo, string acceptedBy, AcceptanceChannel acceptanceChannel = AcceptanceChannel.Web)
        {
            Sales_Order salesOrder = null;
            try
            {
                salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (salesOrder == null)
                {
                    throw new ApplicationException("Sales Order not found.");
                }

                if (string.IsNullOrEmpty(acceptedBy))
                {
                    throw new ApplicationException("Accepted By is empty.");
                }

                if (salesOrder.PaymentMethod == PaymentMethod.Credit_Card_Upon_Acceptance.GetDescription())
                {
                    if (creditCardInfo == null)
                    {
                        throw new ApplicationException(creditCardInformationEmptyMessage);
                    }
                }

                // Only Awaiting Acceptance passes. Accepted or any other unlisted status yields
                // the already-accepted message.
                if (salesOrder.OrderStatus == OrderStatus.Not_Yet_Submitted.GetDescription())
                {
                    throw new ApplicationException("This order is not ready for acceptance.");
                }
                else if (salesOrder.OrderStatus == OrderStatus.Lost.GetDescription())
                {
                    throw new ApplicationException("This order has already been marked as lost.");
                }
                else if (salesOrder.OrderStatus != OrderStatus.Awaiting_Acceptance.GetDescription())
                {
                    throw new ApplicationException("This order has already been accepted.");
                }

                // Card-upon-order orders were pre-authorised at submission, so acceptance only
                // captures that authorisation.
                if (salesOrder.PaymentMethod == PaymentMethod.Credit_Card_Upon_Order.GetDescription())
                {
                    try
                    {
                        // process pre auth credit card payment.
                        PaymentHelper.ProcessPreAuthOrder(context, salesOrderId, "Sales Order Acceptance Page");

                        // set payment status to completed if the order is paid 100% upon acceptance
                        if (salesOrder.PaymentSchedule == PaymentSchedule.OneHundredPercent_Upon_Acceptance.GetDescription())
                        {
                            salesOrder.PaymentStatus = PaymentStatus.Payment_Complete.GetDescription();
                        }
                        else if (salesOrder.PaymentSchedule == PaymentSchedule.FiftyPercent_Upon_Acceptance.GetDescription())
                        {
                            salesOrder.PaymentStatus = PaymentStatus.Awaiting_Other_Payment.GetDescription();
                        }
                        // record payment history
                        Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Payment Successful", "Sales Order Acceptance Page");

                        salesOrder.OrderStatus = OrderStatus.Accepted.GetDescription();
                    }
                    catch (Exception pre_Ex)
                    {
                        log.Error(string.Format("{0}: Error capturing the pre-authorised payment of sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + pre_Ex);
                        salesOrder.PaymentStatus = PaymentStatus.Awaiting_Other_Payment.GetDescription();
                        Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Pre-Auth Payment Failed", "Sales Order Acceptance Page");
                        salesOrder.OrderStatus = OrderStatus.Accepted.GetDescription();
                    }
                }
                else if (salesOrder.PaymentMethod == PaymentMethod.Credit_Card_Upon_Acceptance.GetDescription())
                {
                    // handle credit card upon acceptance

                    long paymentId = 0;
                    try
                    {
                        // A normal return with paymentId 0 changes nothing. The order stays
                        // Awaiting Acceptance, the acceptance fields are still saved below, and no
                        // notices are sent because the Accepted check fails.
                        PaymentHelper.DirectPayOrder(context, salesOrderId, creditCardInfo, CommonHelper.GetIPAddress(), out paymentId);
                        // set the payment status
                        // set payment status to completed if the order is paid 100% upon acceptance
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentId = paymentId;
                            // Schedules other than the two listed keep their previous
                            // PaymentStatus even though the order becomes Accepted.
                            if (salesOrder.PaymentSchedule == PaymentSchedule.OneHundredPercent_Upon_Acceptance.GetDescription())
                            {
                                salesOrder.PaymentStatus = PaymentStatus.Payment_Complete.GetDescription();
                            }
                            else if (salesOrder.PaymentSchedule == PaymentSchedule.FiftyPercent_Upon_Acceptance.GetDescription())
                            {
                                salesOrder.PaymentStatus = PaymentStatus.Awaiting_Other_Payment.GetDescription();
                            }
                            // record payment history
                            Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Payment Successful", "Sales Order Acceptance Page");

                            salesOrder.OrderStatus = OrderStatus.Accepted.GetDescription();
                        }
                    }
                    catch (ApplicationException appEx)
                    {
                        // The failure is committed here because rethrowing skips the later
                        // SubmitChanges. The status remains Awaiting Acceptance, so a later call
                        // passes the status check again.
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentId = paymentId;
                            salesOrder.PaymentStatus = PaymentStatus.Payment_Failed.GetDescription();
                            Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Payment Failed", "Sales Order Acceptance Page");
                            context.SubmitChanges();
                        }
                        throw appEx;
                    }
                    catch (Exception)
                    {
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentId = paymentId;
                            salesOrder.PaymentStatus = PaymentStatus.Payment_Failed.GetDescription();
                            Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Payment Failed", "Sales Order Acceptance Page");
                            context.SubmitChanges();
                        }
                        throw;
                    }
                }
                else if (salesOrder.PaymentMethod == PaymentMethod.Other_Payment_Method.GetDescription())
                {
                    // handle other payment method
                    salesOrder.PaymentStatus = PaymentStatus.Awaiting_Other_Payment.GetDescription();
                    salesOrder.OrderStatus = OrderStatus.Accepted.GetDescription();
                }

                // Reached by every branch that did not throw, including the ones that left the
                // order Awaiting Acceptance. A PaymentMethod matching none of the three
                // descriptions likewise gets accepted fields without changing status.
                salesOrder.AcceptedBy = acceptedBy;
                salesOrder.AcceptedDate = DateTime.Now;
                salesOrder.AcceptedByIP = CommonHelper.GetIPAddress();
                context.SubmitChanges();

                Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Client Accepted", "Sales Order Acceptance Page");

                // Payment Complete leads to payment-completed notices. Any other payment status on
                // an Accepted order, such as Awaiting Other Payment, leads to acceptance notices.
                if (salesOrder.OrderStatus == OrderStatus.Accepted.GetDescription())
                {
                    if (salesOrder.PaymentStatus == PaymentStatus.Payment_Complete.GetDescription())
                    {
                        // Both post-processing methods reload the order from the same context and
                        // only log their own failures, so notification problems never undo the
                        // acceptance.
                        ProcessPostPaymentCompletion(context, salesOrderId, "Sales Order Acceptance Page", acceptanceChannel);
                    }
                    else
                    {
                        ProcessPostAcceptance(context, salesOrderId, "Sales Order Acceptance Page", acceptanceChannel);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}: Error accepting sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + ex);
                throw;
            }

            return salesOrder;
        }

        /// <summary>
        /// Settles an accepted order that is waiting for another payment. It records the given
        /// paymentId, marks payment complete, commits, and then sends payment-completed notices.
        /// Any other combination of statuses is rejected before anything changes.
        /// </summary>
        public static Sales_Order LinkManualPayment(AccountsDBDataContext context, Guid salesOrderId, long paymentId, string userName)
        {
            Sales_Order salesOrder = null;
            try
            {
                salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (salesOrder == null)
                {
                    throw new ApplicationException("Sales Order not found.");
                }

                if (salesOrder.OrderStatus != OrderStatus.Accepted.GetDescription() || salesOrder.PaymentStatus != PaymentStatus.Awaiting_Other_Payment.GetDescription())
                {
                    throw new ApplicationException("Sales Order is not pending for payment.");
                }

                // The paymentId is stored as given and is not checked here.
                salesOrder.PaymentId = paymentId;
                salesOrder.OrderStatus = OrderStatus.Accepted.GetDescription();
                salesOrder.PaymentStatus = PaymentStatus.Payment_Complete.GetDescription();
                context.SubmitChanges();

                // record history
                Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Manual Payment Received", userName);

                // call post payment completion
                ProcessPostPaymentCompletion(context, salesOrderId, userName);

            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}: Error linking payment to sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + ex);
                throw;
            }

            return salesOrder;
        }

        /// <summary>
        /// Sends payment-completed notices for an order that is Accepted with Payment Complete.
        /// These go to the ops team when configured, to the sales rep when SSO returns an email,
        /// always to the customer, and by SMS for the SMS channel. A history entry follows each
        /// send. Any exception, including the status checks, is logged and swallowed, the remaining
        /// notices are skipped, and the order, or null if it was not found, is returned.
        /// </summary>
        public static Sales_Order ProcessPostPaymentCompletion(AccountsDBDataContext context, Guid salesOrderId, string userName, AcceptanceChannel acceptanceChannel = AcceptanceChannel.Web)
        {
            Sales_Order salesOrder = null;
            try
            {
                salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (salesOrder == null)
                {
                    throw new ApplicationException("Sales Order not found.");
                }

                // Guards direct callers. AcceptOrder and LinkManualPayment call this only after
                // setting both statuses.
                if (salesOrder.OrderStatus != OrderStatus.Accepted.GetDescription() || salesOrder.PaymentStatus != PaymentStatus.Payment_Complete.GetDescription())
                {
                    throw new ApplicationException("Sales Order payment is not completed.");
                }

                SendEmailRequest sendEmailRequest = null;
                SendEmailResponse sendEmailResponse = null;
                string Message = "";


                string emailTo = "";
                // A missing SalesOpsTeamEmail key leaves emailTo empty, and the ops email is
                // skipped.
                if (ConfigurationManager.AppSettings["SalesOpsTeamEmail"] != null)
                {
                    emailTo = ConfigurationManager.AppSettings["SalesOpsTeamEmail"].ToString();
                }

                if (!string.IsNullOrEmpty(emailTo))
                {
                    sendEmailRequest = new SendEmailRequest();
                    sendEmailRequest.TemplateName = "SalesOrderGeneric";
                    sendEmailRequest.Priority = MessagingPriority.Normal;
                    sendEmailRequest.To = emailTo;
                    sendEmailRequest.UserRef = "Sales System";
                    // Content is generated per recipient type, so the ops, rep and customer emails
                    // can differ while sharing one template.
                    Message = NotificationHelper.GetNotificationContent(context, salesOrderId, RecipientType.OpsTeam, NotificationType.PaymentCompleted, ContentType.Email);

                    sendEmailRequest.NameValues.Add("Message", Message);
                    sendEmailRequest.NameValues.Add("Subject", "Order Payment Completed");
                    // The endpoint is "{protocol}://{host}/MessagingImpl.svc/SendEmail" from two
                    // settings, and the secret setting is passed alongside. The response is not
                    // inspected, so the history entry is written whenever the call returns without
                    // throwing.
                    sendEmailResponse = CommonHelper.HttpInvocation.PostRequest<SendEmailResponse>(
                        string.Format("{0}://{1}/MessagingImpl.svc/SendEmail", ConfigurationManager.AppSettings["MessagingAPIProtocol"], ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        sendEmailRequest);
                    Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Sales Ops Team Notification Sent", userName);
                }

                string emailToSalesRep = "";
                // SalesRep is used as the SSO user name. No user, or an empty address, skips the
                // rep email.
                User u = SSOHelper.GetUser(salesOrder.SalesRep);
                if (u != null)
                {
                    emailToSalesRep = u.EmailAddress;
                }

                if (!string.IsNullOrEmpty(emailToSalesRep))
                {
                    sendEmailRequest = new SendEmailRequest();
                    sendEmailRequest.TemplateName = "SalesOrderGeneric";
                    sendEmailRequest.Priority = MessagingPriority.Normal;
                    sendEmailRequest.To = emailToSalesRep;
                    sendEmailRequest.UserRef = "Sales System";
                    Message = NotificationHelper.GetNotificationContent(context, salesOrderId, RecipientType.SalesRep, NotificationType.PaymentCompleted, ContentType.Email);
                    sendEmailRequest.NameValues.Add("Message", Message);
                    sendEmailRequest.NameValues.Add("Subject", "Order Payment Completed");
                    sendEmailResponse = CommonHelper.HttpInvocation.PostRequest<SendEmailResponse>(
                        string.Format("{0}://{1}/MessagingImpl.svc/SendEmail", ConfigurationManager.AppSettings["MessagingAPIProtocol"], ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        sendEmailRequest);
                    Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Sales Rep Notification Sent", userName);
                }

                sendEmailRequest = new SendEmailRequest();
                sendEmailRequest.TemplateName = "SalesOrderGeneric";
                sendEmailRequest.Priority = MessagingPriority.Normal;
                sendEmailRequest.To = salesOrder.ContactEmail;
                // The customer email requires the SalesCustomerCC key. A missing key throws in
                // ToString, and the outer catch logs it, so neither the customer email nor the SMS
                // is sent.
                sendEmailRequest.BCC = ConfigurationManager.AppSettings["SalesCustomerCC"].ToString();
                sendEmailRequest.UserRef = "Sales System";
                Message = NotificationHelper.GetNotificationContent(context, salesOrderId, RecipientType.Customer, NotificationType.PaymentCompleted, ContentType.Email);
                sendEmailRequest.NameValues.Add("Message", Message);
                sendEmailRequest.NameValues.Add("Subject", "Thank you for your payment");
                sendEmailResponse = CommonHelper.HttpInvocation.PostRequest<SendEmailResponse>(
                    string.Format("{0}://{1}/MessagingImpl.svc/SendEmail", ConfigurationManager.AppSettings["MessagingAPIProtocol"], ConfigurationManager.AppSettings["MessagingAPIHost"]),
                    ConfigurationManager.AppSettings["MessagingAPISecret"],
                    sendEmailRequest);

                Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Customer Notification Sent", userName);

                // The SMS goes out only when acceptance came by SMS and the order still has an
                // acceptance mobile.
                if (acceptanceChannel == AcceptanceChannel.SMS && !string.IsNullOrEmpty(salesOrder.AcceptanceMobile))
                {
                    SendSMSRequest sendSMSRequest = new SendSMSRequest();
                    sendSMSRequest.TemplateName = "SalesOrderAcceptanceSMSWithResponse";
                    sendSMSRequest.Priority = MessagingPriority.Normal;
                    // The number is normalised by AcceptanceHelper before sending.
                    sendSMSRequest.ToNumber = AcceptanceHelper.FormatMobileNumber(salesOrder.AcceptanceMobile);
                    sendSMSRequest.UserRef = "Sales System";

                    // With no service number found, SendViaNumber stays unset and the messaging
                    // service chooses the sender.
                    string servicenumber = MOServiceHelper.GetServiceNumberByServiceName("Sales Order Acceptance SMS Response");
                    if (!string.IsNullOrEmpty(servicenumber))
                    {
                        sendSMSRequest.SendViaNumber = servicenumber;
                    }

                    // Same notification type as the emails, but with SMS content for the customer.
                    Message = NotificationHelper.GetNotificationContent(context, salesOrderId, RecipientType.Customer, NotificationType.PaymentCompleted, ContentType.SMS);
                    sendSMSRequest.NameValues.Add("Message", Message);
                    SendSMSResponse sendSMSResponse = CommonHelper.HttpInvocation.PostRequest<SendSMSResponse>(
                        string.Format("{0}://{1}/MessagingImpl.svc/SendSMS", ConfigurationManager.AppSettings["MessagingAPIProtocol"], ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        sendSMSRequest);

                    Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Customer SMS Replied", userName);
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}: Error processing post completion for sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + ex);
                // just log the error.
            }

            return salesOrder;
        }

        /// <summary>
        /// Sends order-accepted notices for an Accepted order regardless of payment status. These
        /// go to the finance team when SalesFinanceTeamEmail is set, to the sales rep, always to
        /// the customer, and by SMS for the SMS channel. Like the payment variant, it logs any
        /// failure, stops at the first one, and returns the order or null.
        /// </summary>
        public static Sales_Order ProcessPostAcceptance(AccountsDBDataContext context, Guid salesOrderId, string userName, AcceptanceChannel acceptanceChannel = AcceptanceChannel.Web)
        {
            Sales_Order salesOrder = null;
            try
            {
                salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);

                if (salesOrder == null)
                {
                    throw new ApplicationException("Sales Order not found.");
                }

                // Only the order status is checked, so an order that is already fully paid can
                // also receive these notices if called directly.
                if (salesOrder.OrderStatus != OrderStatus.Accepted.GetDescription())
                {
                    throw new ApplicationException("Sales Order is not accepted.");
                }

                SendEmailRequest sendEmailRequest = null;
                SendEmailResponse sendEmailResponse = null;
                string Message = "";


                string emailTo = "";
                if (ConfigurationManager.AppSettings["SalesFinanceTeamEmail"] != null)
                {
                    emailTo = ConfigurationManager.AppSettings["SalesFinanceTeamEmail"].ToString();
                }

                if (!string.IsNullOrEmpty(emailTo))
                {
                    sendEmailRequest = new SendEmailRequest();
                    sendEmailRequest.TemplateName = "SalesOrderGeneric";
                    sendEmailRequest.Priority = MessagingPriority.Normal;
                    sendEmailRequest.To = emailTo;
                    sendEmailRequest.UserRef = "Sales System";
                    // Finance receives the OrderAccepted content, which may differ from the ops
                    // team's payment-completed content.
                    Message = NotificationHelper.GetNotificationContent(context, salesOrderId, RecipientType.FinanceTeam, NotificationType.OrderAccepted, ContentType.Email);

                    sendEmailRequest.NameValues.Add("Message", Message);
                    sendEmailRequest.NameValues.Add("Subject", "Order Accepted");
                    sendEmailResponse = CommonHelper.HttpInvocation.PostRequest<SendEmailResponse>(
                        string.Format("{0}://{1}/MessagingImpl.svc/SendEmail", ConfigurationManager.AppSettings["MessagingAPIProtocol"], ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        sendEmailRequest);
                    Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Finance Team Notification Sent", userName);
                }

                string emailToSalesRep = "";
                User u = SSOHelper.GetUser(salesOrder.SalesRep);
                if (u != null)
                {
                    emailToSalesRep = u.EmailAddress;
                }

                if (!string.IsNullOrEmpty(emailToSalesRep))
                {
                    sendEmailRequest = new SendEmailRequest();
                    sendEmailRequest.TemplateName = "SalesOrderGeneric";
                    sendEmailRequest.Priority = MessagingPriority.Normal;
                    sendEmailRequest.To = emailToSalesRep;
                    sendEmailRequest.UserRef = "Sales System";
                    Message = NotificationHelper.GetNotificationContent(context, salesOrderId, RecipientType.SalesRep, NotificationType.OrderAccepted, ContentType.Email);
                    sendEmailRequest.NameValues.Add("Message", Message);
                    sendEmailRequest.NameValues.Add("Subject", "Order Accepted");
                    sendEmailResponse = CommonHelper.HttpInvocation.PostRequest<SendEmailResponse>(
                        string.Format("{0}://{1}/MessagingImpl.svc/SendEmail", ConfigurationManager.AppSettings["MessagingAPIProtocol"], ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        sendEmailRequest);
                    Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Sales Rep Notification Sent", userName);
                }

                sendEmailRequest = new SendEmailRequest();
                sendEmailRequest.TemplateName = "SalesOrderGeneric";
                sendEmailRequest.Priority = MessagingPriority.Normal;
                sendEmailRequest.To = salesOrder.ContactEmail;
                // The same SalesCustomerCC requirement applies. A missing key stops the customer
                // email and the SMS.
                sendEmailRequest.BCC = ConfigurationManager.AppSettings["SalesCustomerCC"].ToString();
                sendEmailRequest.UserRef = "Sales System";
                Message = NotificationHelper.GetNotificationContent(context, salesOrderId, RecipientType.Customer, NotificationType.OrderAccepted, ContentType.Email);
                sendEmailRequest.NameValues.Add("Message", Message);
                sendEmailRequest.NameValues.Add("Subject", "Thank you for your order");
                sendEmailResponse = CommonHelper.HttpInvocation.PostRequest<SendEmailResponse>(
                    string.Format("{0}://{1}/MessagingImpl.svc/SendEmail", ConfigurationManager.AppSettings["MessagingAPIProtocol"], ConfigurationManager.AppSettings["MessagingAPIHost"]),
                    ConfigurationManager.AppSettings["MessagingAPISecret"],
                    sendEmailRequest);

                Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Customer Notification Sent", userName);

                // SMS follow-up mirrors the payment variant but carries OrderAccepted content.
                if (acceptanceChannel == AcceptanceChannel.SMS && !string.IsNullOrEmpty(salesOrder.AcceptanceMobile))
                {
                    SendSMSRequest sendSMSRequest = new SendSMSRequest();
                    sendSMSRequest.TemplateName = "SalesOrderAcceptanceSMSWithResponse";
                    sendSMSRequest.Priority = MessagingPriority.Normal;
                    sendSMSRequest.ToNumber = AcceptanceHelper.FormatMobileNumber(salesOrder.AcceptanceMobile);
                    sendSMSRequest.UserRef = "Sales System";

                    string servicenumber = MOServiceHelper.GetServiceNumberByServiceName("Sales Order Acceptance SMS Response");
                    if (!string.IsNullOrEmpty(servicenumber))
                    {
                        sendSMSRequest.SendViaNumber = servicenumber;
                    }

                    Message = NotificationHelper.GetNotificationContent(context, salesOrderId, RecipientType.Customer, NotificationType.OrderAccepted, ContentType.SMS);
                    sendSMSRequest.NameValues.Add("Message", Message);
                    SendSMSResponse sendSMSResponse = CommonHelper.HttpInvocation.PostRequest<SendSMSResponse>(
                        string.Format("{0}://{1}/MessagingImpl.svc/SendSMS", ConfigurationManager.AppSettings["MessagingAPIProtocol"], ConfigurationManager.AppSettings["MessagingAPIHost"]),
                        ConfigurationManager.AppSettings["MessagingAPISecret"],
                        sendSMSRequest);

                    Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Customer SMS Replied", userName);
                }
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}: Error processing post completion for sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + ex);
                // just log the error.
            }

            return salesOrder;
        }

        /// <summary>
        /// Submits an order without any card step. It validates, provisions the account, sends the
        /// acceptance request, and sets Awaiting Acceptance. A card-upon-order order submitted
        /// through this overload is not pre-authorised here.
        /// </summary>
        public static Sales_Order SubmitOrder(AccountsDBDataContext context, Guid salesOrderId, string userName, long existingAccountId = 0)
        {
            Sales_Order salesOrder = null;
            
            bool isResubmit = false;
            try
            {
                salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                // The four-argument validator skips the card rule but keeps the SMS number and
                // existing account rules.
                isResubmit = ValidateSalesOrder(context, existingAccountId, salesOrder, salesOrderId);
                // As in the card overload, provisioning failures abort the submission before the
                // status changes.
                CreateUserAccountAndProvisioning(context, salesOrderId, userName, salesOrder);
                // Any failure here is only logged, and the status still moves to Awaiting
                // Acceptance.
                SendCustomerAcceptance(context, salesOrderId, userName);

                salesOrder.OrderStatus = OrderStatus.Awaiting_Acceptance.GetDescription();
                if (isResubmit)
                {
                    salesOrder.ResubmittedBy = userName;
                    salesOrder.ResubmittedDate = DateTime.Now;
                }
                else
                {
                    salesOrder.SubmittedBy = userName;
                    salesOrder.SubmittedDate = DateTime.Now;
                }
                // Writes the status, the submission stamps and any account attachment made during
                // validation.
                context.SubmitChanges();

                string message = (isResubmit ? orderResubmittedMessage : orderSubmittedMessage);
                Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, message, userName);
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}: Error submitting sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + ex);
                throw;
            }

            return salesOrder;
        }

        /// <summary>
        /// Same rules as the card variant minus the card requirement: missing order throws,
        /// Awaiting Acceptance means resubmission, one pending SMS order per mobile, and
        /// existingAccountId only for orders without an account.
        /// </summary>
        private static bool ValidateSalesOrder(AccountsDBDataContext context,
            long existingAccountId, Sales_Order salesOrder, Guid salesOrderId)
        {
            bool isResubmit = false;
            if (salesOrder == null)
            {
                throw new ApplicationException(string.Format(salesOrderNotFoundMessage, salesOrderId));
            }

            if (salesOrder.OrderStatus == OrderStatus.Awaiting_Acceptance.GetDescription())
            {
                isResubmit = true;
            }

            if (salesOrder.AcceptanceMethod == AcceptanceMethod.SMS_Response.GetDescription())
            {
                var duplicateOrderIds = AcceptanceHelper.GetPendingAcceptanceOrderByMobileNumber(context, salesOrder.AcceptanceMobile);
                if (duplicateOrderIds != null && duplicateOrderIds.Count > 0)
                {
                    foreach (var id in duplicateOrderIds)
                    {
                        if (id.Id != salesOrder.Id)
                        {
                            throw new ApplicationException(string.Format(pendingOrderIdAlreadyTiedToSameMobileNumber,
                                id.Id.ToString(),
                                salesOrder.AcceptanceMobile));
                        }
                    }
                }
            }

            // The attachment is made in memory only and is saved by the caller's later
            // SubmitChanges.
            if (existingAccountId != 0)
            {
                if (salesOrder.AccountId.HasValue)
                {
                    throw new ApplicationException(salesOrderAlreadyAttachedToAnAccountExceptionMessage);
                }

                salesOrder.AccountId = existingAccountId;
                salesOrder.IsExistingAccount = true;
                salesOrder.UserName = null;
            }
            return isResubmit;
        }

        /// <summary>
        /// Acceptance variant that pays through DirectPayOrder with an access code instead of card
        /// details. Only card-upon-acceptance and other payment methods change status here. A
        /// card-upon-order order keeps Awaiting Acceptance, gets its acceptance fields saved, and
        /// receives no notices.
        /// </summary>
        public static Sales_Order AcceptOrder(AccountsDBDataContext context, Guid salesOrderId, string accessCode, string acceptedBy, AcceptanceChannel acceptanceChannel = AcceptanceChannel.Web)
        {
            Sales_Order salesOrder = null;
            try
            {
                salesOrder = context.Sales_Orders.FirstOrDefault(so => so.Id == salesOrderId);
                if (salesOrder == null)
                {
                    throw new ApplicationException("Sales Order not found.");
                }

                if (string.IsNullOrEmpty(acceptedBy))
                {
                    throw new ApplicationException("Accepted By is empty.");
                }

                // Only Awaiting Acceptance passes. Not Yet Submitted and Lost have their own
                // messages, and every other status reports already accepted.
                if (salesOrder.OrderStatus == OrderStatus.Not_Yet_Submitted.GetDescription())
                {
                    throw new ApplicationException("This order is not ready for acceptance.");
                }
                else if (salesOrder.OrderStatus == OrderStatus.Lost.GetDescription())
                {
                    throw new ApplicationException("This order has already been marked as lost.");
                }
                else if (salesOrder.OrderStatus != OrderStatus.Awaiting_Acceptance.GetDescription())
                {
                    throw new ApplicationException("This order has already been accepted.");
                }

                if (salesOrder.PaymentMethod == PaymentMethod.Credit_Card_Upon_Acceptance.GetDescription())
                {
                    // handle credit card upon acceptance

                    long paymentId = 0;
                    try
                    {
                        // The whole entity and the access code are handed to the payment helper.
                        // No check on accessCode is made here.
                        PaymentHelper.DirectPayOrder(context, salesOrder, accessCode, CommonHelper.GetIPAddress(), out paymentId);
                        // set the payment status
                        // set payment status to completed if the order is paid 100% upon acceptance
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentId = paymentId;
                            if (salesOrder.PaymentSchedule == PaymentSchedule.OneHundredPercent_Upon_Acceptance.GetDescription())
                            {
                                salesOrder.PaymentStatus = PaymentStatus.Payment_Complete.GetDescription();
                            }
                            else if (salesOrder.PaymentSchedule == PaymentSchedule.FiftyPercent_Upon_Acceptance.GetDescription())
                            {
                                salesOrder.PaymentStatus = PaymentStatus.Awaiting_Other_Payment.GetDescription();
                            }
                            // record payment history
                            Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Payment Successful", "Sales Order Acceptance Page");

                            salesOrder.OrderStatus = OrderStatus.Accepted.GetDescription();
                            // After a successful payment the stored PaymentMethod is overwritten
                            // with the literal text "Credit Card". Later comparisons against the
                            // method descriptions, such as those in SetSalesOrderDefaultValues,
                            // see that text.
                            salesOrder.PaymentMethod = "Credit Card";
                        }
                    }
                    catch (ApplicationException appEx)
                    {
                        // The failure is saved before rethrowing, since the SubmitChanges below is
                        // skipped. The order stays Awaiting Acceptance so the customer can try
                        // again.
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentId = paymentId;
                            salesOrder.PaymentStatus = PaymentStatus.Payment_Failed.GetDescription();
                            Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Payment Failed", "Sales Order Acceptance Page");
                            context.SubmitChanges();
                        }
                        throw appEx;
                    }
                    catch (Exception)
                    {
                        if (paymentId != 0)
                        {
                            salesOrder.PaymentId = paymentId;
                            salesOrder.PaymentStatus = PaymentStatus.Payment_Failed.GetDescription();
                            Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Payment Failed", "Sales Order Acceptance Page");
                            context.SubmitChanges();
                        }
                        throw;
                    }
                }
                else if (salesOrder.PaymentMethod == PaymentMethod.Other_Payment_Method.GetDescription())
                {
                    // handle other payment method
                    salesOrder.PaymentStatus = PaymentStatus.Awaiting_Other_Payment.GetDescription();
                    // Accepted with Awaiting Other Payment, which routes to ProcessPostAcceptance
                    // below.
                    salesOrder.OrderStatus = OrderStatus.Accepted.GetDescription();
                }

                salesOrder.AcceptedBy = acceptedBy;
                salesOrder.AcceptedDate = DateTime.Now;
                salesOrder.AcceptedByIP = CommonHelper.GetIPAddress();
                // Commits the payment outcome and the acceptance stamps in one write.
                context.SubmitChanges();

                Sales_OrderHistoryHelper.AddNew(salesOrderId, salesOrder.OrderStatus, "Client Accepted", "Sales Order Acceptance Page");

                // Orders whose status did not become Accepted, such as a zero paymentId or an
                // unhandled method, get the Client Accepted history entry but no notices.
                if (salesOrder.OrderStatus == OrderStatus.Accepted.GetDescription())
                {
                    if (salesOrder.PaymentStatus == PaymentStatus.Payment_Complete.GetDescription())
                    {
                        ProcessPostPaymentCompletion(context, salesOrderId, "Sales Order Acceptance Page", acceptanceChannel);
                    }
                    else
                    {
                        ProcessPostAcceptance(context, salesOrderId, "Sales Order Acceptance Page", acceptanceChannel);
                    }
                }
            }
            catch (ApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("{0}: Error accepting sales order with Id {1}: ", typeof(Sales_OrderHelper).FullName, salesOrderId.ToString()) + ex);
                throw;
            }

            return salesOrder;
        }

        
    }
}
