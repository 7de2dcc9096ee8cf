// Starts the server stand-ins on the addresses that a host's config file (its appSettings and the HtmlToPdf setting) names,
// until the process is stopped: mono VelteVo.Stubs.exe path/to/Host.exe.config
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace VelteVo.Stubs
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var config = XDocument.Load(args[0]);
            var settings = config.Descendants("add").Where(a => a.Attribute("key") != null)
                .ToDictionary(a => (string)a.Attribute("key"), a => (string)a.Attribute("value"));
            var pdf = new Uri(config.Descendants("setting").Single(s => (string)s.Attribute("name") == "VelteVo_Accounts_PdfWebService_Service").Value.Trim());
            using (new EwayGateway(settings["EwayGatewayURL"], settings["EwayRapidAPIKey"], settings["EwayRapidAPIPassword"]).Start())
            using (new MessagingApi("http://" + settings["MessagingAPIHost"] + "/", settings["MessagingAPISecret"]).Start())
            using (new HtmlToPdfService(pdf.GetLeftPart(UriPartial.Authority) + "/").Start())
            {
                Console.WriteLine("Stand-ins listening: eWAY {0}, Messaging API {1}, HtmlToPdf {2}", settings["EwayGatewayURL"], settings["MessagingAPIHost"], pdf);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
