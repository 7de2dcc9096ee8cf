/*
 * Builds the list of attachments to send with an invoice. The invoice's own PDF comes first. Then
 * one entry is added for each of its billable items that has an attachment, with PdfHelper
 * producing the PDFs for the invoice and for any website quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Componax.ExtensionMethods;
using System.IO;

namespace VelteVo.Accounts
{
    public static class AttachmentHelper
    {
        #region Get all attachments for an invoice

        /// <summary>
        /// Retrieves all attachments for an invoice
        /// </summary>
        /// <param name="invoice">Invoice whose attachments will be looked up</param>
        /// <returns>Array of Attachment Names</returns>
        public static string[] GetInvoiceAttachments(Invoice invoice)
        {
            var list = new List<string>();

            // The invoice PDF is added before any item attachments, so it is always element 0 of
            // the result, even when no item has an attachment.
            list.Add(GetInvoicePdfFilePath(invoice.ID));

            foreach (var item in (from i in invoice.InvoiceBillableItems
                                  where i.BillableItem.HasAttachment
                                  select i.BillableItem))
            {
                // Only the "File" and "Website Quote" types add an entry; any other type is
                // skipped without notice. Repeated entries are not removed.
                switch (item.AttachmentType)
                {
                    case "File":
                        list.Add(item.AttachmentFileName);
                        break;

                    case "Website Quote":
                        // The Guid constructor throws a FormatException if AttachmentValue is not
                        // a GUID string.
                        Guid qid = new Guid(item.AttachmentValue);
                        list.Add(PdfHelper.GetPdfWebsiteQuote(qid, false, false));
                        break;
                }
            }

            return list.ToArray();
        }

        private static string GetInvoicePdfFilePath(long invoiceID)
        {
            return PdfHelper.GetPdfInvoice(invoiceID, false);
        }

        #endregion
    }
}
