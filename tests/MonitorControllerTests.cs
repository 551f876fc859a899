using MonitoringApplication.Controllers;
using MonitoringApplication.Models;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Xunit;

namespace MonitoringApplication.Tests
{
    public class MonitorControllerTests : StandIn
    {
        private readonly MonitorController controller = new MonitorController();

        [Fact]
        public void IndexPutsTheWebSitesAndVMsIntoViewData()
        {
            var result = (ViewResult)controller.Index();
            // The casts must match the list types that Index stores; any other type fails at the
            // cast rather than at the assertion.
            Assert.Equal(new[] { "blog", "wiki" }, ((List<WebSite>)result.ViewData["WebSites"]).Select(s => s.Name));
            Assert.Equal(new[] { "web-vm", "db-vm" }, ((List<VirtualMachine>)result.ViewData["VMs"]).Select(vm => vm.VMName));
        }

        [Fact]
        public void GetVMMonitoringAnswersJsonForThreeValuesOnly()
        {
            Assert.Equal("Percentage CPU", (string)JArray.Parse(controller.GetVMMonitoring("iaas-east,iaas-east,web-vm"))[0]["Name"]);
            // Two parts where three are expected, and a null argument, both give an empty string
            // rather than an exception.
            Assert.Equal("", controller.GetVMMonitoring("iaas-east,web-vm"));
            Assert.Equal("", controller.GetVMMonitoring(null));
        }

        [Fact]
        public void GetWebSiteMonitoringAnswersJsonForTwoValuesOnly()
        {
            Assert.Equal("BytesReceived", (string)JArray.Parse(controller.GetWebSiteMonitoring("chinaeastwebspace,blog"))[0]["Name"]);
            // Too many parts and an empty argument both give an empty string.
            Assert.Equal("", controller.GetWebSiteMonitoring("chinaeastwebspace,blog,wiki"));
            Assert.Equal("", controller.GetWebSiteMonitoring(""));
        }
    }
}
