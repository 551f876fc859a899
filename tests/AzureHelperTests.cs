using MonitoringApplication.Models;
using MonitoringApplication.Utility;
using System.Linq;
using Xunit;

namespace MonitoringApplication.Tests
{
    public class AzureHelperTests : StandIn
    {
        private readonly AzureHelper helper = new AzureHelper();

        [Fact]
        public void JudgeCloudServiceTellsEachKindOfService()
        {
            // The four names are chosen so that each of the four kinds of answer appears once.
            Assert.Equal("IaaSCloudServices", helper.JudgeCloudService("iaas-east"));
            Assert.Equal("PaaSCloudServices", helper.JudgeCloudService("paas-shop"));
            Assert.Equal("PaaSCloudServicesOnlyProduction", helper.JudgeCloudService("paas-api"));
            Assert.Equal("EmptyCloudServices", helper.JudgeCloudService("empty-east"));
        }

        [Fact]
        public void GetIaaSOrEmptyCloudServicesGivesTheVNetOfIaaSServicesOnly()
        {
            var services = helper.GetIaaSOrEmptyCloudServices();
            // Name, location and VNet are joined with spaces, so a service without a VNet ends in
            // a trailing space, as the empty service does.
            Assert.Equal(new[] { "iaas-east China East vnet-east", "empty-east China East " },
                services.Select(s => s.ServiceName + " " + s.Location + " " + s.VNet));
        }

        [Fact]
        public void GetVMsListsIaaSVMsWithTheirStatusAndSkipsEmptyServices()
        {
            // The double space marks db-vm's empty availability set; the status is Chinese text,
            // "running" for web-vm and "stopped (deallocated)" for db-vm.
            Assert.Equal(new[] { "iaas-east iaas-east web-vm 10.0.0.4 web-set 正在运行", "iaas-east iaas-east db-vm 10.0.0.5  已停止(已取消分配)" },
                helper.GetVMs().Select(vm => string.Join(" ", vm.ServiceName, vm.DeploymentName, vm.VMName, vm.IPAddress, vm.AvailabilitySetName, vm.Status)));
        }

        [Fact]
        public void GetVmMonitoringDataAsksForAlertableMetricsAndScalesThem()
        {
            var data = helper.GetVmMonitoringData("iaas-east", "iaas-east", "web-vm");
            // Only these two names may come back, so any other metric that the data holds for this
            // VM must be left out.
            Assert.Equal(new[] { "Percentage CPU", "Network In" }, data.Select(d => d.Name));
            MetricValue cpu = data[0].MetricValues[0], network = data[1].MetricValues[0];
            // These are the values after the helper has rescaled them, so they depend on the
            // readings stored for this VM in subscription.json.
            Assert.Equal(new double?[] { 25, 10, 50 }, new[] { cpu.Average, cpu.Minimum, cpu.Maximum });
            Assert.Equal(new double?[] { 2, 1, 3 }, new[] { network.Average, network.Minimum, network.Maximum });
            Assert.Equal(data[0].StartTime.AddMinutes(5).AddHours(8).ToString("MM/dd HH:mm"), data[0].MetricValues[1].Timestamp);
        }

        [Fact]
        public void GetWebAppMonitoringDataScalesTheSiteMetricsByTheMinute()
        {
            var data = helper.GetWebAppMonitoringData("chinaeastwebspace", "blog").Single();
            Assert.Equal(new double?[] { 4, 3, 6, 4000 }, new[] { data.MetricValues[0].Average, data.MetricValues[0].Minimum, data.MetricValues[0].Maximum, data.MetricValues[0].Total });
            // The site readings are one minute apart, so a start of 01/01 00:00 gives "01/01
            // 08:01" for the second reading.
            Assert.Equal(data.StartTime.AddMinutes(1).AddHours(8).ToString("MM/dd HH:mm"), data.MetricValues[1].Timestamp);
        }
    }
}
