// Stands in for the common part of the classic Azure management client libraries (Microsoft.Azure):
// the subscription's credentials, and the request that every client here sends to the service
// management endpoint.
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography.X509Certificates;

namespace Microsoft.Azure
{
    public class CertificateCloudCredentials
    {
        public CertificateCloudCredentials(string subscriptionId, X509Certificate2 managementCertificate)
        {
            SubscriptionId = subscriptionId;
            ManagementCertificate = managementCertificate;
        }

        public string SubscriptionId { get; private set; }
        public X509Certificate2 ManagementCertificate { get; private set; }
    }

    /// <summary>
    /// One service management endpoint, reached with one subscription's credentials.
    /// </summary>
    internal class ManagementService
    {
        private readonly CertificateCloudCredentials credentials;
        private readonly Uri baseUri;

        public ManagementService(CertificateCloudCredentials credentials, Uri baseUri)
        {
            this.credentials = credentials;
            this.baseUri = baseUri;
        }

        /// <summary>
        /// GETs &lt;baseUri&gt;/&lt;subscription id&gt;/services/&lt;path&gt; and reads the JSON answer into T;
        /// an error status throws a WebException.
        /// </summary>
        public T Get<T>(string path)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(baseUri, credentials.SubscriptionId + "/services/" + path));
            if (request.RequestUri.Scheme == Uri.UriSchemeHttps)
                request.ClientCertificates.Add(credentials.ManagementCertificate);
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
        }
    }
}
