/*
 * Checks that PdfHelper renders invoices, statements and website quotes to files, and that it
 * reuses a file already on disk unless told to regenerate. The tests read each file as text and
 * look for the rendered page's address with its query string, so they check which page was
 * rendered, not the layout. The constructor only asserts that StandIns.HtmlToPdf is set.
 */
using System;
using System.IO;
using VelteVo.Accounts;
using Xunit;

namespace VelteVo.Tests.Accounts
{
    [Collection("stand-ins")]
    public class PdfTests
    {
        public PdfTests()
        {
            Assert.NotNull(StandIns.HtmlToPdf);
        }

        [Fact]
        public void InvoiceStatementAndQuoteAreRenderedToTheirFiles()
        {
            var account = TestData.NewAccount();
            var invoice = TestData.NewInvoice(account, 10, DateTime.Today);

            string invoicePdf = PdfHelper.GetPdfInvoice(invoice.ID, false);
            Assert.StartsWith("%PDF-", File.ReadAllText(invoicePdf));
            Assert.Contains("invoice.aspx?id=" + invoice.ID, File.ReadAllText(invoicePdf));
            // With the second argument true, the call returns a URL built from the invoice ID
            // instead of a local path.
            Assert.Equal("https://www.portal.example/files/invoices/" + invoice.ID + ".pdf", PdfHelper.GetPdfInvoice(invoice.ID, true));

            string statement = PdfHelper.GetPdfStatement(account, false, false);
            // Parentheses inside a PDF string literal are escaped with a backslash, hence the
            // escaped "(Portrait)".
            Assert.Contains("statement.aspx?ID=" + account.ID + " \\(Portrait\\)", File.ReadAllText(statement));

            var quote = Guid.NewGuid();
            Assert.Contains("websitequote.aspx?opp=" + quote, File.ReadAllText(PdfHelper.GetPdfWebsiteQuote(quote, false, false)));
            Assert.Equal(new[] { invoicePdf }, AttachmentHelper.GetInvoiceAttachments(AccountHelper.GetInvoice(invoice.ID)));
        }

        [Fact]
        public void ExistingFilesAreReusedUnlessRegeneratedAndRefusalsGiveNull()
        {
            var quote = Guid.NewGuid();
            string path = PdfHelper.GetPdfWebsiteQuote(quote, false, false);
            // Overwriting the file shows that a second call without regeneration returns the path
            // and leaves the content alone.
            File.WriteAllText(path, "kept");
            Assert.Equal(path, PdfHelper.GetPdfWebsiteQuote(quote, false, false));
            Assert.Equal("kept", File.ReadAllText(path));
            Assert.Equal(path, PdfHelper.GetPdfWebsiteQuote(quote, true, false));
            Assert.StartsWith("%PDF-", File.ReadAllText(path));

            var blocked = Guid.NewGuid();
            string blockedPath = PdfHelper.GetPdfWebsiteQuote(blocked, false, false);
            File.Delete(blockedPath);
            // A directory in place of the file makes the regenerate write fail, and the helper
            // returns null instead of throwing.
            Directory.CreateDirectory(blockedPath);
            Assert.Null(PdfHelper.GetPdfWebsiteQuote(blocked, true, false));
        }
    }
}
