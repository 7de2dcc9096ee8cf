/*
 * Builds the body text of order notifications, as HTML for email or plain text for SMS, chosen by
 * event, recipient and content type. GetNotificationContent loads the order and works out shared
 * figures first: the price period from the first item, the charge and sale totals, the paid amount
 * from the linked accounts payment, and the outstanding balance. For staff recipients it also
 * builds an internal order details block. It then appends the wording for the one matching event
 * and recipient, and pairs with no wording give an empty string.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using VelteVo.Sales.DAL;
using VelteVo.EwayAPI;
using VelteVo.Accounts;
using AccountsDBDataContext = VelteVo.Sales.DAL.AccountsDBDataContext;
using NLog;

namespace VelteVo.Sales.BLL
{
    public class NotificationHelper
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Does not throw on a lookup or build failure: any exception is logged and the text built
        /// so far is returned. Every figure is computed before anything is appended, so a failure
        /// at that stage returns an empty string. contentType only affects Customer wording,
        /// because staff wording is always HTML.
        /// </summary>
        public static string GetNotificationContent(AccountsDBDataContext context, Guid salesOrderId, RecipientType recipientType, NotificationType notificationType, ContentType contentType = ContentType.Email)
        {
            StringBuilder sb = new StringBuilder();
            Sales_Order order = null;

            try
            {
                // A missing order throws into the catch below, so the caller gets an empty string
                // rather than an error.
                order = context.Sales_Orders.Where(o => o.Id == salesOrderId).FirstOrDefault();

                if (order == null)
                {
                    throw new ApplicationException(string.Format("Sales Order: {0} not found.", salesOrderId));
                }
                
                // Defaults to "Yearly" when the order has no items; otherwise the first item's
                // PriceType string decides for the whole order.
                string priceType = PriceType.Yearly.ToString();

                if (order.Sales_OrderItems != null && order.Sales_OrderItems.Count > 0)
                {
                    priceType = order.Sales_OrderItems[0].PriceType;
                }

                StringBuilder sbOrderDetails = new StringBuilder();
                decimal totalChargePrice;
                decimal paymentAmount;
                string orderAmount = "";
                string balanceAmount = "";

                // ChargePrice is summed for the order total and SalePrice for the per-week figure;
                // items charged 300 and 200 give a totalChargePrice of 500.
                totalChargePrice = order.Sales_OrderItems.Sum(so => so.ChargePrice);
                decimal totalSalePrice = order.Sales_OrderItems.Sum(so => so.SalePrice);
                paymentAmount = 0;

                // paymentAmount stays at zero and orderAmount stays empty unless a linked payment
                // exists and is marked Paid; orderAmount then reads like "AUD 200.00", where N2
                // adds group separators.
                if (order.Payment != null)
                {
                    VelteVo.Accounts.Payment payment = VelteVo.Accounts.DataHelper.Payments.SelectSingle(order.Payment.ID);
                    // The accounts payment record is fetched separately by ID, and only its status
                    // decides whether anything counts as paid; the amount itself comes from the
                    // order's own Payment.
                    if (payment.PaymentStatus == VelteVo.Accounts.PaymentStatus.Paid)
                    {
                        paymentAmount = order.Payment.PaymentAmount;
                        orderAmount = string.Format("{0} {1}", "AUD", order.Payment.PaymentAmount.ToString("N2"));
                    }
                }

                // The balance is the charge total minus the paid amount unless the order's payment
                // status text is Payment Complete. A 500 total with 200 paid gives "AUD 300.00",
                // and with nothing paid it is the full total.
                if (order.PaymentStatus != PaymentStatus.Payment_Complete.GetDescription())
                {
                    balanceAmount = string.Format("{0} {1}", "AUD", (totalChargePrice - paymentAmount).ToString("N2"));
                }


                // Staff recipients get an HTML block with links to the order and account pages and
                // the raw status fields; it is appended at the end of the FinanceTeam, OpsTeam and
                // SalesRep wording.
                if (recipientType != RecipientType.Customer)
                {
                    string orderLink = "https://accounts.example/default.aspx?module=sales_manageorder&Id=" + order.Id.ToString();
                    string accountLink = "https://accounts.example/default.aspx?module=edit_account&item=" + order.AccountId.ToString();

                    sbOrderDetails.Append("<br /><br /><br />");
                    sbOrderDetails.Append("--Order Details--");
                    sbOrderDetails.Append("<br />");
                    sbOrderDetails.Append(string.Format("Company Name: {0}", WebUtility.HtmlEncode(order.CompanyName)));
                    sbOrderDetails.Append("<br />");
                    // Recomputes the charge total through FormatPrice, so 500 shows as 500 and
                    // 500.5 as 500.50, unlike the N2 amounts used elsewhere.
                    sbOrderDetails.Append(string.Format("Total Amount: AUD {0}", CommonHelper.FormatPrice(Convert.ToDouble(order.Sales_OrderItems.Sum(soi => soi.ChargePrice)))));
                    sbOrderDetails.Append("<br />");
                    sbOrderDetails.Append(string.Format("Order Link: {0}", string.Format("<a href=\"{0}\">here</a>", orderLink)));
                    sbOrderDetails.Append("<br />");
                    sbOrderDetails.Append(string.Format("Account Link: {0}", string.Format("<a href=\"{0}\">here</a>", accountLink)));
                    sbOrderDetails.Append("<br />");
                    sbOrderDetails.Append(string.Format("Order Status: {0}", order.OrderStatus));
                    sbOrderDetails.Append("<br />");
                    sbOrderDetails.Append(string.Format("Payment Method: {0}", order.PaymentMethod));
                    sbOrderDetails.Append("<br />");
                    sbOrderDetails.Append(string.Format("Payment Status: {0}", order.PaymentStatus));
                    sbOrderDetails.Append("<br />");
                }

                string salesRepName = "";
                // The sales rep's name comes from the single sign-on user lookup and is
                // HTML-encoded; an unknown rep leaves the greeting as "Hi " with no name.
                if (recipientType == RecipientType.SalesRep)
                {
                    var salesRep = Uniquemail.SingleSignOn.SSOHelper.GetUser(order.SalesRep);
                    
                    if (salesRep != null)
                    {
                        salesRepName = WebUtility.HtmlEncode(salesRep.FullName);
                    }
                }

                // Puts each order in exactly one of three cases: payment complete; awaiting other
                // payment with a paid payment recorded (orderAmount set); or everything else,
                // including awaiting other payment with nothing paid yet.
                if (notificationType == NotificationType.OrderAccepted)
                {
                    bool isFullyPaid = false;
                    bool isAwaitingPayment = false;
                    bool isStandardTermsSales = false;

                    if (order.PaymentStatus == PaymentStatus.Payment_Complete.GetDescription())
                    {
                        isFullyPaid = true;
                    }
                    else if (order.PaymentStatus == PaymentStatus.Awaiting_Other_Payment.GetDescription() && !string.IsNullOrEmpty(orderAmount))
                    {
                        isAwaitingPayment = true;
                    }
                    else
                    {
                        isStandardTermsSales = true;
                    }

                    // Recipients without a case here, such as OpsTeam, get no wording for this
                    // event.
                    switch (recipientType)
                    {
                        case RecipientType.Customer:

                            if (contentType == ContentType.Email)
                            {
                                // SMS Response orders are greeted by the contact's first name and
                                // other methods by the AcceptedBy name, and both are HTML-encoded.
                                if (order.AcceptanceMethod == AcceptanceMethod.SMS_Response.GetDescription())
                                {
                                    sb.Append(string.Format("Dear {0},", WebUtility.HtmlEncode(order.ContactFirstName)));
                                }
                                else
                                {
                                    sb.Append(string.Format("Dear {0},", WebUtility.HtmlEncode(order.AcceptedBy)));
                                }

                                sb.Append("<br /><br />");
                                sb.Append("Thank you for your order!");
                                sb.Append("<br /><br />");

                                // Fully paid orders confirm the paid amount, awaiting orders also
                                // quote the balance, and the rest only ask for payment.
                                if (isFullyPaid)
                                {
                                    sb.Append(string.Format("Your payment of {0} has been received and we have started fulfilling your order.", orderAmount));
                                    sb.Append("<br /><br />");

                                    sb.Append("Our customer service team will contact you within 2 business days to get you started.");
                                    sb.Append("<br /><br />");

                                    sb.Append("If you have any questions in the meantime, please feel free to contact us during business hours on 1800 000 000.");
                                    sb.Append("<br /><br />");

                                    sb.Append("The Customer Service Team");
                                    sb.Append("<br />");
                                    sb.Append("Harbour Classifieds");
                                }
                                else if (isAwaitingPayment)
                                {
                                    sb.Append(string.Format("Your payment of {0} has been received.", orderAmount));
                                    sb.Append("<br /><br />");

                                    sb.Append(string.Format("Please proceed with the payment for the outstanding balance of {0}, so we can provision your products as soon as possible.", balanceAmount));
                                    sb.Append("<br /><br />");

                                    sb.Append("If you have any questions in the meantime, please feel free to contact us during business hours on 1800 000 000.");
                                    sb.Append("<br /><br />");

                                    sb.Append("The Customer Service Team");
                                    sb.Append("<br />");
                                    sb.Append("Harbour Classifieds");
                                }
                                else if (isStandardTermsSales)
                                {
                                    sb.Append("Please proceed with the payment, so we can provision your products as soon as possible.");
                                    sb.Append("<br /><br />");

                                    sb.Append("If you have any questions in the meantime, please feel free to contact us during business hours on 1800 000 000.");
                                    sb.Append("<br /><br />");

                                    sb.Append("The Customer Service Team");
                                    sb.Append("<br />");
                                    sb.Append("Harbour Classifieds");
                                }
                            }
                            else if (contentType == ContentType.SMS)
                            {
                                // Weekly orders quote the summed sale price per week, and other
                                // periods quote the total charge price; both use "0.00" with a
                                // dollar sign, so 500 shows as $500.00.
                                if (priceType == PriceType.Weekly.ToString())
                                {
                                    sb.Append(string.Format("Your product order of ${0} per week has now been confirmed", totalSalePrice.ToString("0.00")));
                                }
                                else
                                {
                                    sb.Append(string.Format("Your product order of ${0} has now been confirmed", totalChargePrice.ToString("0.00")));
                                }

                                // Only Credit Card Upon Order orders mention the card charge,
                                // which quotes paymentAmount and reads 0.00 when no paid payment
                                // was found.
                                if (order.PaymentMethod == PaymentMethod.Credit_Card_Upon_Order.GetDescription())
                                {
                                    if (priceType == PriceType.Weekly.ToString())
                                    {
                                        sb.Append(string.Format(" and your credit card will be charged for the first month with the total of ${0}", paymentAmount.ToString("0.00")));
                                    }
                                    else
                                    {
                                        sb.Append(string.Format(" and your credit card will be charged for ${0}", paymentAmount.ToString("0.00")));
                                    }
                                }
                                sb.Append(". Thank you for your business!");
                            }
                            break;
                        // Finance is told the sale awaits payment and is given balanceAmount,
                        // which is empty when the payment status is Payment Complete.
                        case RecipientType.FinanceTeam:

                            sb.Append("Good news, another new sale!");
                            sb.Append("<br /><br />");

                            sb.Append(string.Format("This sale for {0} for the amount of {1} has not yet been paid and the sale is awaiting payment confirmation in the Sales System.", WebUtility.HtmlEncode(order.CompanyName), balanceAmount));
                            sb.Append("<br /><br />");

                            sb.Append("Please look out for this payment and confirm the order in the Sales System as Paid when it does.");
                            sb.Append("<br /><br />");

                            sb.Append("Thank you.");
                            sb.Append(sbOrderDetails.ToString());

                            break;
                        // For a fully paid order no clause follows "has been received, "; only the
                        // two unpaid cases append one.
                        case RecipientType.SalesRep:

                            sb.Append(string.Format("Hi {0}", salesRepName));
                            sb.Append("<br /><br />");

                            sb.Append(string.Format("The order that was placed for {0} has been received, ", WebUtility.HtmlEncode(order.CompanyName)));

                            if (isAwaitingPayment)
                            {
                                sb.Append("but not yet fully paid.");
                            }
                            else if (isStandardTermsSales)
                            {
                                sb.Append("but not yet paid.");
                            }

                            sb.Append("<br /><br />");

                            sb.Append("We will let you know as soon as payment has been received, at which stage we will commence fulfilling this order.");
                            sb.Append("<br /><br />");

                            sb.Append("For any questions, please contact Customer Service on 1800 000 000.");
                            sb.Append(sbOrderDetails.ToString());

                            break;
                    }
                }
                else if (notificationType == NotificationType.PaymentCompleted)
                {
                    // This event has no paid or unpaid split, so the customer email always states
                    // orderAmount as received, and that value is empty when the linked payment is
                    // not marked Paid.
                    switch (recipientType)
                    {
                        case RecipientType.Customer:
                            
                            if (contentType == ContentType.Email)
                            {
                                if (order.AcceptanceMethod == AcceptanceMethod.SMS_Response.GetDescription())
                                {
                                    sb.Append(string.Format("Dear {0},", WebUtility.HtmlEncode(order.ContactFirstName)));
                                }
                                else
                                {
                                    sb.Append(string.Format("Dear {0},", WebUtility.HtmlEncode(order.AcceptedBy)));
                                }

                                sb.Append("<br /><br />");
                                sb.Append("Thank you for your order!");
                                sb.Append("<br /><br />");

                                
                                sb.Append(string.Format("Your payment of {0} has been received and we have started fulfilling your order.", orderAmount));
                                sb.Append("<br /><br />");

                                sb.Append("Our customer service team will contact you within 2 business days to get you started.");
                                sb.Append("<br /><br />");

                                sb.Append("If you have any questions in the meantime, please feel free to contact us during business hours on 1800 000 000.");
                                sb.Append("<br /><br />");

                                sb.Append("The Customer Service Team");
                                sb.Append("<br />");
                                sb.Append("Harbour Classifieds");
                            }
                            else if (contentType == ContentType.SMS)
                            {
                                // Same SMS wording as the customer SMS for OrderAccepted.
                                if (priceType == PriceType.Weekly.ToString())
                                {
                                    sb.Append(string.Format("Your product order of ${0} per week has now been confirmed", totalSalePrice.ToString("0.00")));
                                }
                                else
                                {
                                    sb.Append(string.Format("Your product order of ${0} has now been confirmed", totalChargePrice.ToString("0.00")));
                                }

                                if (order.PaymentMethod == PaymentMethod.Credit_Card_Upon_Order.GetDescription())
                                {
                                    if (priceType == PriceType.Weekly.ToString())
                                    {
                                        sb.Append(string.Format(" and your credit card will be charged for the first month with the total of ${0}", paymentAmount.ToString("0.00")));
                                    }
                                    else
                                    {
                                        sb.Append(string.Format(" and your credit card will be charged for ${0}", paymentAmount.ToString("0.00")));
                                    }
                                }
                                sb.Append(". Thank you for your business!");
                            }
                            break;
                        // Only the ops team gets the provisioning steps, with the HTML-encoded
                        // contact email given as the search key.
                        case RecipientType.OpsTeam:

                            sb.Append("Good news, another new sale!");
                            sb.Append("<br /><br />");

                            sb.Append(string.Format("This sale for {0} has been paid and can now be provisioned. You can find the account for this customer by searching for {1}", WebUtility.HtmlEncode(order.CompanyName), WebUtility.HtmlEncode(order.ContactEmail)));
                            sb.Append("<br /><br />");

                            sb.Append("Please");
                            sb.Append("<br /><br />");
                            sb.Append("<ol><li>Check if the account was setup correctly</li><li>Enter the sale and its Order into SalesForce</li><li>Enter customer product holdings into the system</li><li>Assign provisioning tasks to the relevant people</li></ol>");

                            sb.Append("<br /><br />");
                            sb.Append("Lets get the products set up for this customer as soon as possible.");
                            sb.Append(sbOrderDetails.ToString());

                            break;
                        case RecipientType.SalesRep:

                            sb.Append(string.Format("Hi {0}", salesRepName));
                            sb.Append("<br /><br />");

                            sb.Append(string.Format("The order that was placed for {0} has been paid.", WebUtility.HtmlEncode(order.CompanyName)));
                            sb.Append("<br /><br />");

                            sb.Append("We will now commence fulfilment of this order.");
                            sb.Append("<br /><br />");

                            sb.Append("For any questions, please contact Customer Service on 1800 000 000.");
                            sb.Append(sbOrderDetails.ToString());

                            break;
                    }
                }
                else if (notificationType == NotificationType.Acceptance)
                {
                    // Only the Customer SMS case produces text, and this is the message
                    // AcceptanceHelper sends for SMS Response orders; customer email and every
                    // staff recipient get an empty string.
                    switch (recipientType)
                    {
                        case RecipientType.Customer:

                            if (contentType == ContentType.SMS)
                            {
                                if (priceType == PriceType.Weekly.ToString())
                                {
                                    sb.Append(string.Format("To confirm your order of ${0} per week and accept the Terms and Conditions at: http://terms.example/tc", totalSalePrice.ToString("0.00")));
                                }
                                else
                                {
                                    sb.Append(string.Format("To confirm your order of ${0} and accept the Terms and Conditions at: http://terms.example/tc", totalChargePrice.ToString("0.00")));
                                }
                                sb.Append(" please reply to this SMS with: \"I accept\"");
                            }

                            break;
                    }
                }
                else if (notificationType == NotificationType.AcceptanceFailed)
                {
                    // AcceptanceFailed, HasBeenAccepted and SMSAcceptableOrderNotFound each
                    // produce customer SMS text only, and empty output for any other pair.
                    switch (recipientType)
                    {
                        case RecipientType.Customer:

                            if (contentType == ContentType.SMS)
                            {
                                if (priceType == PriceType.Weekly.ToString())
                                {
                                    sb.Append(string.Format("Sorry, we were unable to process your order of ${0} per week. Please try again by replying to this message with the words: \"I accept\"", totalSalePrice.ToString("0.00")));
                                }
                                else
                                {
                                    sb.Append(string.Format("Sorry, we were unable to process your order of ${0}. Please try again by replying to this message with the words: \"I accept\"", totalChargePrice.ToString("0.00")));
                                }
                            }

                            break;
                    }
                }
                else if (notificationType == NotificationType.HasBeenAccepted)
                {
                    switch (recipientType)
                    {
                        case RecipientType.Customer:

                            if (contentType == ContentType.SMS)
                            {
                                if (priceType == PriceType.Weekly.ToString())
                                {
                                    sb.Append(string.Format("Your product order of ${0} per week has now been confirmed successfully", totalSalePrice.ToString("0.00")));
                                }
                                else
                                {
                                    sb.Append(string.Format("Your product order of ${0} has now been confirmed successfully", totalChargePrice.ToString("0.00")));
                                }
                                sb.Append(". Thank you for your business!");
                            }
                            break;
                    }
                }
                else if (notificationType == NotificationType.SMSAcceptableOrderNotFound)
                {
                    // Uses no order figures, but the order must still load, because a missing
                    // order fails before reaching this point.
                    switch (recipientType)
                    {
                        case RecipientType.Customer:

                            if (contentType == ContentType.SMS)
                            {
                                sb.Append("Sorry, we were unable to process your order.");
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the exception with the order Id and swallows it, so whatever was appended
                // before the failure is returned.
                log.Error(string.Format("VelteVo.Sales.BLL.NotificationHelper: Error getting notification content for sales order with Id {0}: ", salesOrderId.ToString()) + ex);
            }

            return sb.ToString();
        }
    }
}
