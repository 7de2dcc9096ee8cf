/*
 * Produces PDFs of invoices, account statements and website quotes by having a PDF web service
 * render an internal page to a file on disk. Each public method builds three locations from an id:
 * the local destination path, the public URL for that file, and the source page URL. Statements
 * and quotes reuse an existing file unless regenerate is set, while invoices are rendered on every
 * call. On success the caller gets the public URL or the local path, chosen by returnUrl;
 * otherwise null.
 */
using System;
using Componax.ExtensionMethods;
using VelteVo.Accounts.PdfWebService;

namespace VelteVo.Accounts
{
    public static class PdfHelper
    {
        #region Constants

        /// <summary>
        /// The returned URL points at the written file only because each method uses the same
        /// relative name under baseDir and basePdfUrl.
        /// </summary>
        private const string baseUrl = "https://www.portal.example/internal/";
        private const string baseDir = @"C:\Hosting\team.portal.example\files\";
        private const string basePdfUrl = "https://www.portal.example/files/";

        #endregion
        #region Methods

        /// <summary>
        /// Has no existence check, so every call renders again; for invoice 42 the result is
        /// invoices/42.pdf under either basePdfUrl or baseDir.
        /// </summary>
        public static string GetPdfInvoice(long invoiceID, bool returnUrl)
        {
            var destinationFile = System.IO.Path.Combine(baseDir, string.Format(@"invoices\{0}.pdf", invoiceID));
            var url = string.Format("{0}invoices/{1}.pdf", basePdfUrl, invoiceID);

            var sourceUrl = string.Format("{0}invoice.aspx?id={1}", baseUrl, invoiceID);

            if (CreatePdf(sourceUrl, destinationFile))
            {
                return returnUrl ? url : destinationFile;
            }
            return null;
        }

        public static string GetPdfStatement(Account account, bool regenerate, bool returnUrl)
        {
            // The file is named by CustomerRef, but the source page is queried by account.ID.
            var destinationFile = System.IO.Path.Combine(baseDir, string.Format(@"statements\Statement for account {0}.pdf", account.CustomerRef));
            var url = string.Format("{0}statements/Statement for account {1}.pdf", basePdfUrl, account.CustomerRef);

            // An existing file is returned as it is, with no check of its age.
            if (System.IO.File.Exists(destinationFile) && !regenerate)
                return returnUrl ? url : destinationFile;

            var sourceUrl = string.Format("{0}statement.aspx?ID={1}", baseUrl, account.ID);

            if (CreatePdf(sourceUrl, destinationFile))
                return returnUrl ? url : destinationFile;

            return null;
        }

        public static string GetPdfWebsiteQuote(Guid opportunityID, bool regenerate, bool returnUrl)
        {
            // Path and URL both use the Guid's default hyphenated form, so they name the same
            // file.
            var destinationFile = System.IO.Path.Combine(baseDir, @"websitequotes\" + opportunityID + ".pdf");
            var url = string.Format("{0}websitequotes/{1}.pdf", basePdfUrl, opportunityID);

            if (System.IO.File.Exists(destinationFile) && !regenerate)
                return returnUrl ? url : destinationFile;

            var sourceUrl = string.Format("{0}websitequote.aspx?opp={1}", baseUrl, opportunityID);

            if (CreatePdf(sourceUrl, destinationFile))
                return returnUrl ? url : destinationFile;

            return null;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Renders with no cover page, no table of contents and portrait orientation, leaving all
        /// margins null.
        /// </summary>
        private static bool CreatePdf(string sourceUrl, string destinationFile)
        {
            return CreatePdf(sourceUrl, destinationFile, null, false, false, null, null, null, null);
        }

        private static bool CreatePdf(string sourceUrl, string destinationFile, string coverPageUrl, bool generateTOC,
            bool landscape, int? marginBottom, int? marginTop, int? marginleft, int? marginRight)
        {
            // The using block disposes the service client once the call returns.
            using (var service = new Service())
            {
                var opts = new HtmlToPdfOptions
                {
                    SourceUrl = sourceUrl,
                    DestinationFile = destinationFile,
                    CoverPageUrl = coverPageUrl.IfNullOrEmpty(null),
                    GenerateTOC = generateTOC,
                    Orientation = landscape ? HtmlToPdfOrientation.Landscape : HtmlToPdfOrientation.Portrait,
                    MarginBottom = marginBottom,
                    MarginLeft = marginleft,
                    MarginRight = marginRight,
                    MarginTop = marginTop
                };

                // The service's boolean result is passed up as the success flag that decides
                // between a path and null.
                return service.HtmlToPdfAdvanced(opts);
            }
        }

        #endregion
    }
}
