// Stand-in for the HtmlToPdf web service (a renderer): a SOAP endpoint on localhost answering HtmlToPdfAdvanced.
// It does not render the page: it writes a small valid PDF naming the page and orientation asked for to DestinationFile
// (making its folder), and answers true, or false when it cannot write that file.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace VelteVo.Stubs
{
    public class HtmlToPdfService : StandInServer
    {
        private static readonly XNamespace Ws = "http://ws.zalnorex.com/";

        public HtmlToPdfService(string prefix) : base(prefix)
        {
        }

        protected override void Handle(HttpListenerContext context, string body)
        {
            var options = XDocument.Parse(body).Descendants(Ws + "options").Single();
            bool written;
            try
            {
                string destination = (string)options.Element(Ws + "DestinationFile");
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(destination)));
                File.WriteAllBytes(destination,
                    Pdf((string)options.Element(Ws + "SourceUrl") + " (" + (string)options.Element(Ws + "Orientation") + ")"));
                written = true;
            }
            catch (Exception)
            {
                written = false;
            }
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            var answer = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", soap),
                new XElement(soap + "Body", new XElement(Ws + "HtmlToPdfAdvancedResponse",
                    new XElement(Ws + "HtmlToPdfAdvancedResult", written ? "true" : "false"))));
            Reply(context, 200, "text/xml; charset=utf-8", answer.ToString(SaveOptions.DisableFormatting));
        }

        /// <summary>A one-page PDF showing the text.</summary>
        public static byte[] Pdf(string text)
        {
            string content = "BT /F1 10 Tf 40 800 Td (" + text.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj ET";
            string[] objects =
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
                "<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream",
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new int[objects.Length];
            for (int i = 0; i < objects.Length; i++)
            {
                offsets[i] = pdf.Length;
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
                pdf.Append(offset.ToString("0000000000")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
