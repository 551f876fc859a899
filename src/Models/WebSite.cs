/*
 * Holds one web site's name, web space, server farm, SkuOptions value and host names.
 */
using Microsoft.WindowsAzure.Management.WebSites.Models;
using System.Collections.Generic;
using System.Web;

namespace MonitoringApplication.Models
{
    public class WebSite
    {
        public string WebSpace { get; set; }
        public SkuOptions Sku { get; set; }
        public string ServerFarm { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Not created here, so it stays null until assigned.
        /// </summary>
        public IList<string> HostNames { get; set; }
    }
}
