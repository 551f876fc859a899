using Microsoft.Azure;
using MonitoringApplication.Models;
using MonitoringApplication.Utility;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace MonitoringApplication.Controllers
{
    /// <summary>
    /// Each action creates its own AzureHelper; no state is kept between requests.
    /// </summary>
    public class MonitorController : Controller
    {
        /// <summary>
        /// Index action.
        /// </summary>
        /// <returns>
        /// Monitor view to be rendered.
        /// </returns>
        public ActionResult Index()
        {
            // The lists must be in ViewData before the view renders, since the view reads them by
            // these keys.
            this.GetVMs();
            return View();
        }

        /// <summary>
        /// Used to get the web sites and Vms by default on index.
        /// </summary>
        public void GetVMs()
        {
            AzureHelper helper = new AzureHelper();
            List<WebSite> webSitesList = helper.GetWebApps();
            List<VirtualMachine> virtualMachinesList = helper.GetVMs();
            ViewData["WebSites"] = webSitesList;
            ViewData["VMs"] = virtualMachinesList;
        }

        /// <summary>
        /// Returns the monitoring data of a virtual machine.
        /// </summary>
        /// <param name="data">
        /// Three comma-separated values identifying the virtual machine.
        /// </param>
        /// <returns>
        /// The monitoring data serialized as JSON, or an empty string.
        /// </returns>
        [HttpGet]
        public string GetVMMonitoring(string data)
        {
            string indicatorsJoined = string.Empty; 
            AzureHelper helper = new AzureHelper();

            // A missing or empty query value skips the lookup and returns an empty string, never
            // null.
            if (!string.IsNullOrEmpty(data))
            {
                // Splitting the comma-separated parameters
                string[] parameters = data.Split(',');
                // Any other count, such as a value containing its own comma, leaves the result
                // empty rather than shifting the arguments.
                if (parameters.Length == 3)
                {
                    indicatorsJoined = JsonConvert.SerializeObject(helper.GetVmMonitoringData(parameters[0], parameters[1], parameters[2]));                   
                }
            }

            return indicatorsJoined;
        }

        [HttpGet]
        public string GetWebSiteMonitoring(string data)
        {
            string indicatorsJoined = string.Empty;
            AzureHelper helper = new AzureHelper();

            if (!string.IsNullOrEmpty(data))
            {
                // Splitting the comma-separated parameters
                string[] parameters = data.Split(',');
                // Exactly two values are required; a third would otherwise be dropped without
                // notice, so any other count returns an empty string.
                if (parameters.Length == 2)
                {
                    indicatorsJoined = JsonConvert.SerializeObject(helper.GetWebAppMonitoringData(parameters[0], parameters[1]));
                }
            }

            return indicatorsJoined;
        }
    }
}
