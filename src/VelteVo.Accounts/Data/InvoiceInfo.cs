namespace VelteVo.Accounts.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Componax.ExtensionMethods;
    using EasyList.Data.DAL.Repository;
    using System.Xml.Serialization;
    using System.ComponentModel;

    /// <summary>
    /// A representation of a Invoice
    /// </summary>
    [Serializable]
    public class InvoiceInfo
    {
        /// <summary>
        /// Gets or sets the account number.
        /// </summary>
        /// <value>
        /// The account number.
        /// </value>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Gets or sets the customer ref.
        /// </summary>
        /// <value>
        /// The customer ref.
        /// </value>
        public string CustomerRef { get; set; }

        /// <summary>
        /// Gets or sets the name of the company.
        /// </summary>
        /// <value>
        /// The name of the company.
        /// </value>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets or sets the invoice number.
        /// </summary>
        /// <value>
        /// The invoice number.
        /// </value>
        public string InvoiceNumber { get; set; }

        /// <summary>
        /// Gets or sets the invoice date.
        /// </summary>
        /// <value>
        /// The invoice date.
        /// </value>
        public string InvoiceDate { get; set; }

        /// <summary>
        /// Gets or sets the due date.
        /// </summary>
        /// <value>
        /// The due date.
        /// </value>
        public string DueDate { get; set; }

        /// <summary>
        /// Gets or sets the auto pay date.
        /// </summary>
        /// <value>
        /// The auto pay date.
        /// </value>
        public string AutoPayDate { get; set; }

        /// <summary>
        /// Gets or sets the company address.
        /// </summary>
        /// <value>
        /// The company address.
        /// </value>
        public string CompanyAddress { get; set; }

        /// <summary>
        /// Gets or sets the account manager.
        /// </summary>
        /// <value>
        /// The account manager.
        /// </value>
        public string AccountManager { get; set; }

        /// <summary>
        /// Gets or sets the previous balance.
        /// </summary>
        /// <value>
        /// The previous balance.
        /// </value>
        public string PreviousBalance { get; set; }

        /// <summary>
        /// Gets or sets the payments received.
        /// </summary>
        /// <value>
        /// The payments received.
        /// </value>
        public string PaymentsReceived { get; set; }

        /// <summary>
        /// Gets or sets the adjustments.
        /// </summary>
        /// <value>
        /// The adjustments.
        /// </value>
        public string Adjustments { get; set; }

        /// <summary>
        /// Gets or sets the account balance.
        /// </summary>
        /// <value>
        /// The account balance.
        /// </value>
        public string AccountBalance { get; set; }

        /// <summary>
        /// Gets or sets the new charges.
        /// </summary>
        /// <value>
        /// The new charges.
        /// </value>
        public string NewCharges { get; set; }

        /// <summary>
        /// Gets or sets the new GST.
        /// </summary>
        /// <value>
        /// The new GST.
        /// </value>
        public string NewGST { get; set; }

        /// <summary>
        /// Gets or sets the sub total.
        /// </summary>
        /// <value>
        /// The sub total.
        /// </value>
        public string SubTotal { get; set; }

        /// <summary>
        /// Gets or sets the sub total ex GST.
        /// </summary>
        /// <value>
        /// The sub total ex GST.
        /// </value>
        public string SubTotalExGST { get; set; }

        /// <summary>
        /// Gets or sets the discount.
        /// </summary>
        /// <value>
        /// The discount.
        /// </value>
        public string Discount { get; set; }

        /// <summary>
        /// Gets or sets the discount percent.
        /// </summary>
        /// <value>
        /// The discount percent.
        /// </value>
        public string DiscountPercent { get; set; }

        /// <summary>
        /// Gets or sets the total due.
        /// </summary>
        /// <value>
        /// The total due.
        /// </value>
        public string TotalDue { get; set; }

        /// <summary>
        /// Gets or sets the billing period.
        /// </summary>
        /// <value>
        /// The billing period.
        /// </value>
        public string BillingPeriod { get; set; }

        /// <summary>
        /// Gets or sets the type of the user.
        /// </summary>
        /// <value>
        /// The type of the user.
        /// </value>
        public string UserType { get; set; }

        /// <summary>
        /// Gets or sets the payment method.
        /// </summary>
        /// <value>
        /// The payment method.
        /// </value>
        public string PaymentMethod { get; set; }

        /// <summary>
        /// Gets or sets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public List<BookingInfo> Items { get; set; }

        /// <summary>
        /// Gets or sets the payments.
        /// </summary>
        /// <value>
        /// The payments.
        /// </value>
        public List<PaymentInfo> Payments { get; set; }

        /// <summary>
        /// Creates an invoice item from an invoice.
        /// </summary>
        /// <param name="id">The invoice's id.</param>
        /// <returns>The <see cref="InvoiceInfo"/> created from the invoice.</returns>
        public static InvoiceInfo FromInvoice(long id)
        {
            // Returns null when no invoice has this ID.
            Invoice invoice = DataHelper.Invoices.SelectSingle(id);
            if (invoice == null)
                return null;

            // The address is HTML-encoded and joined with <br /> tags, so it is meant for HTML
            // output. Address2 adds a line only when it is non-empty. For example, "1 Main St",
            // empty, "Town", "ST", "1234" gives "1 Main St<br />Town ST 1234".
            string strAddress = string.Format("{0}<br />{1} {2} {3}", invoice.Account.Address1.HtmlEncode() + (string.IsNullOrEmpty(invoice.Account.Address2) ? null : "<br/>" + invoice.Account.Address2.HtmlEncode()), invoice.Account.CityTown.HtmlEncode(), invoice.Account.StateProvince.HtmlEncode(), invoice.Account.PostalCode.HtmlEncode());
            string userType = invoice.Account.GetUserType();
            // Only a business account with no stored payment method shows "Bpay". Every other case
            // shows "Credit Card".
            string paymentMethod = userType == "Business" ? (string.IsNullOrEmpty(invoice.Account.PaymentMethod)) ? "Bpay" : "Credit Card" : "Credit Card";
            // The display name falls back from company name, to first and last name, to MemberID.
            string companyname = !string.IsNullOrEmpty(invoice.Account.CompanyName) ? invoice.Account.CompanyName : !string.IsNullOrEmpty(invoice.Account.FirstName) ? invoice.Account.FirstName + " " + invoice.Account.LastName : invoice.Account.MemberID;

            // AccountBalance is the account's outstanding balance minus this invoice's total, so
            // 150.00 outstanding with a 50.00 invoice gives 100.00. It alone uses the current
            // culture's "C" format, and the other amounts use the fixed "$ ##,###,##0.00" pattern,
            // so 0 prints as "$ 0.00". TotalDue is the whole outstanding balance, not just this
            // invoice. Discount and DiscountPercent are null when zero, and DiscountPercent is a
            // fraction multiplied by 100, rounded to two places, with " %" appended. Dates print
            // day first with no leading zeros. Hyphens are stripped from CustomerRef.
            InvoiceInfo invoiceInfo = new InvoiceInfo
            {
                AccountNumber = invoice.Account.AccountNumber,
                AccountBalance = (invoice.Account.CurrentOutstandingBalance - invoice.TotalAmount).ToString("C"),
                AccountManager = "",
                Adjustments = 0.ToString("$ ##,###,##0.00"),
                BillingPeriod = invoice.ServicePeriod,
                AutoPayDate = invoice.AutoPayDate == null ? null : invoice.AutoPayDate.Value.ToString("d/M/yyyy"),
                CompanyAddress = strAddress,
                CompanyName = companyname,
                CustomerRef = invoice.Account.CustomerRef.Replace("-", ""),
                DueDate = invoice.DueDate.ToString("d/M/yyyy"),
                InvoiceDate = invoice.IssueDate.ToString("d/M/yyyy"),
                InvoiceNumber = invoice.InvoiceNumber,
                NewCharges = invoice.TotalAmount.ToString("$ ##,###,##0.00"),
                SubTotal = invoice.SubTotal.ToString("$ ##,###,##0.00"),
                SubTotalExGST = invoice.SubTotalExGST.ToString("$ ##,###,##0.00"),
                Discount = invoice.Discount == 0.0M ? null : invoice.Discount.ToString("$ ##,###,##0.00"),
                DiscountPercent = invoice.DiscountPercent == 0.0M ? null : Math.Round(invoice.DiscountPercent * 100, 2) + " %",
                NewGST = invoice.TaxAmount.ToString("$ ##,###,##0.00"),
                PaymentsReceived = 0.ToString("$ ##,###,##0.00"),
                PreviousBalance = 0.ToString("$ ##,###,##0.00"),
                TotalDue = invoice.Account.CurrentOutstandingBalance.ToString("$ ##,###,##0.00"),
                PaymentMethod = paymentMethod,
                UserType = userType
            };
            invoiceInfo.Items = new List<BookingInfo>();

            // Lines are grouped by BookingNumber in order of first appearance, and each booking's
            // header fields come from its first line.
            foreach (var bookingNumber in invoice.InvoiceBillableItems.Select(i => i.BookingNumber).Distinct())
            {
                // Never null here, because the booking number was just taken from this same set.
                var firstItem = invoice.InvoiceBillableItems.Where(i => i.BookingNumber == bookingNumber).FirstOrDefault();
                BookingInfo booking = new BookingInfo
                {
                    BookingNumber = firstItem.BookingNumber,
                    Description = firstItem.BookingDescription,
                    ClientAccountName = firstItem.AgencyClientName,
                    ClientAccountNumber = firstItem.AgencyClientAccountNumber,
                    Items = new List<BillableItemInfo>()
                };

                foreach (var item in invoice.InvoiceBillableItems.Where(i => i.BookingNumber == bookingNumber))
                {
                    // The normal price is shown only when it exists and is above the charged
                    // price.
                    decimal? normalprice = item.NormalPrice > item.ItemPrice && item.NormalPrice != null ? item.NormalPrice : null;
                    // Item dates that match the invoice's period are blanked, so only a differing
                    // period is printed.
                    DateTime? toDate = invoice.ToDate == item.ToDate ? null : item.ToDate;
                    DateTime? fromDate = invoice.FromDate == item.FromDate ? null : item.FromDate;

                    booking.Items.Add(new BillableItemInfo
                    {
                        Days = item.Days.ToString(),
                        Description = item.ItemDescription,
                        FromDate = fromDate == null ? null : fromDate.Value.ToString("d/M/yyyy"),
                        ToDate = toDate == null ? null : toDate.Value.ToString("d/M/yyyy"),
                        NormalPrice = normalprice == null ? null : normalprice.Value.ToString("$ ##,###,##0.00"),
                        Price = item.ItemPrice.ToString("$ ##,###,##0.00"),
                        Total = item.TotalPrice.ToString("$ ##,###,##0.00"),
                        BillingFrequency = item.BillableItem.BillingFrequencyDescription
                    });
                }

                invoiceInfo.Items.Add(booking);
            } 

            return invoiceInfo;
        }
    }
}
