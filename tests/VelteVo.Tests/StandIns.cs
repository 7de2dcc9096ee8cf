using System;
using System.Configuration;
using System.IO;
using VelteVo.Stubs;
using Xunit;

namespace VelteVo.Tests
{
    /// <summary>
    /// The stand-ins, started once on the addresses App.config names, and a fresh database; tests share them, one at a time.
    /// </summary>
    public static class StandIns
    {
        static StandIns()
        {
            LoadSettings(VelteVo.Accounts.Properties.Settings.Default);
            LoadSettings(VelteVo.Sales.Properties.Settings.Default);
            // Removes the database file and any files that share its name, so every run starts
            // with a fresh database.
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "AccountsDB.sdf*"))
                File.Delete(file);
            var pdf = new Uri(VelteVo.Accounts.Properties.Settings.Default.VelteVo_Accounts_PdfWebService_Service);
            HtmlToPdf = new HtmlToPdfService(pdf.GetLeftPart(UriPartial.Authority) + "/").Start();
        }

        /// <summary>
        /// Started on first use of StandIns, at the gateway URL and credentials from appSettings.
        /// </summary>
        public static readonly EwayGateway Eway = (EwayGateway)new EwayGateway(
            ConfigurationManager.AppSettings["EwayGatewayURL"],
            ConfigurationManager.AppSettings["EwayRapidAPIKey"],
            ConfigurationManager.AppSettings["EwayRapidAPIPassword"]).Start();

        public static readonly MessagingApi Messaging = (MessagingApi)new MessagingApi(
            "http://" + ConfigurationManager.AppSettings["MessagingAPIHost"] + "/",
            ConfigurationManager.AppSettings["MessagingAPISecret"]).Start();

        public static readonly StandInServer HtmlToPdf;

        /// <summary>
        /// The web request a site would be serving, from the given client address. Mono's System.Web puts its web.config
        /// system in place of the application's configuration on first use; this host has no web.config, so App.config is put back.
        /// </summary>
        public static void WebRequestFrom(string address)
        {
            // The current configuration system is taken before System.Web is touched, so it can be
            // put back.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            object appConfig = configSystem.GetValue(null);
            System.Web.HttpContext.Current = new System.Web.HttpContext(new ClientRequest(address));
            // Reading a server variable forces System.Web's first use now, so its configuration
            // swap happens before the restore below.
            System.Web.HttpContext.Current.Request.ServerVariables.Get("REMOTE_ADDR");
            configSystem.SetValue(null, appConfig);
        }

        private class ClientRequest : System.Web.Hosting.SimpleWorkerRequest
        {
            private readonly string address;

            public ClientRequest(string address) : base("/", AppDomain.CurrentDomain.BaseDirectory, "accept.aspx", "", new StringWriter())
            {
                this.address = address;
            }

            /// <summary>
            /// Requests report the given address as the client's.
            /// </summary>
            public override string GetRemoteAddress()
            {
                return address;
            }
        }

        /// <summary>
        /// Does the host's part for the generated settings classes: under the test host there is no entry assembly,
        /// so Mono's settings provider does not find App.config; its connection strings and application settings are copied in.
        /// </summary>
        private static void LoadSettings(ApplicationSettingsBase settings)
        {
            string group = settings.GetType().FullName;
            var section = ConfigurationManager.GetSection("applicationSettings/" + group) as ClientSettingsSection;
            foreach (SettingsProperty property in settings.Properties)
            {
                // A connection string named after the settings class and property wins over an
                // applicationSettings entry. With neither, the generated default stays.
                var connection = ConfigurationManager.ConnectionStrings[group + "." + property.Name];
                var element = section == null ? null : section.Settings.Get(property.Name);
                if (connection != null)
                    settings[property.Name] = connection.ConnectionString;
                else if (element != null)
                    settings[property.Name] = element.Value.ValueXml.InnerText;
            }
        }
    }

    [CollectionDefinition("stand-ins", DisableParallelization = true)]
    public class StandInCollection
    {
    }
}
