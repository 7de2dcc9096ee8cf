using System;
using System.Configuration;
using VelteVo.Stubs;
using Xunit;

namespace VelteVo.Tests
{
    /// <summary>
    /// The stand-ins, started once on the addresses App.config names; tests share them, one at a time.
    /// </summary>
    public static class StandIns
    {
        public static readonly EwayGateway Eway = (EwayGateway)new EwayGateway(
            ConfigurationManager.AppSettings["EwayGatewayURL"],
            ConfigurationManager.AppSettings["EwayRapidAPIKey"],
            ConfigurationManager.AppSettings["EwayRapidAPIPassword"]).Start();
    }

    [CollectionDefinition("stand-ins", DisableParallelization = true)]
    public class StandInCollection
    {
    }
}
