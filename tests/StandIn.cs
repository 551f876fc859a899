using System;
using System.Configuration;
using System.IO;

namespace MonitoringApplication.Tests
{
    /// <summary>
    /// Starts the service management stand-in once, with the sample subscription, on the port of
    /// the ServiceManagementUrl setting that AzureHelper reads.
    /// </summary>
    public abstract class StandIn
    {
        static StandIn()
        {
            ManagementEndpoint.Program.Start(new Uri(ConfigurationManager.AppSettings["ServiceManagementUrl"]).Port,
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "subscription.json"));
        }
    }
}
