// Stands in for the classic Azure web sites management library (Microsoft.WindowsAzure.Management.WebSites):
// only the operations and models that the program uses.
using Microsoft.Azure;
using Microsoft.WindowsAzure.Management.WebSites.Models;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.WindowsAzure.Management.WebSites
{
    public class WebSiteManagementClient
    {
        public WebSiteManagementClient(CertificateCloudCredentials credentials, Uri baseUri)
        {
            WebSpaces = new WebSpaceOperations { Service = new ManagementService(credentials, baseUri) };
        }

        public WebSpaceOperations WebSpaces { get; private set; }
    }

    public class WebSpaceOperations
    {
        internal ManagementService Service;

        public WebSpacesListResponse List()
        {
            return new WebSpacesListResponse { WebSpaces = Service.Get<List<WebSpacesListResponse.WebSpace>>("webspaces") };
        }

        /// <summary>
        /// The parameters are ignored here, so every site comes back with all of its listed fields;
        /// in the classic library they choose which site properties the answer carries.
        /// </summary>
        public IList<WebSite> ListWebSites(string webSpaceName, WebSiteListParameters parameters)
        {
            return Service.Get<List<WebSite>>("webspaces/" + Uri.EscapeDataString(webSpaceName) + "/sites");
        }
    }
}

namespace Microsoft.WindowsAzure.Management.WebSites.Models
{
    public enum SkuOptions { Free, Shared, Basic, Standard, Premium }

    public class WebSiteListParameters
    {
    }

    public class WebSpacesListResponse : IEnumerable<WebSpacesListResponse.WebSpace>
    {
        public IList<WebSpace> WebSpaces { get; set; }

        public IEnumerator<WebSpace> GetEnumerator() { return WebSpaces.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public class WebSpace
        {
            public string Name { get; set; }
        }
    }

    public class WebSite
    {
        public IList<string> HostNames { get; set; }
        public string Name { get; set; }
        public string ServerFarm { get; set; }
        public SkuOptions Sku { get; set; }
        public string WebSpace { get; set; }
    }
}
