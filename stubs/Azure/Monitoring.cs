// Stands in for the classic Azure monitoring library (Microsoft.WindowsAzure.Management.Monitoring):
// the resource ids, metric definitions and metric values that the program uses.
using Microsoft.Azure;
using Microsoft.WindowsAzure.Management.Monitoring.Metrics.Models;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Microsoft.WindowsAzure.Management.Monitoring.Utilities
{
    public static class ResourceIdBuilder
    {
        public static string BuildVirtualMachineResourceId(string cloudServiceName, string deploymentName, string virtualMachineName)
        {
            return "/hostedservices/" + cloudServiceName + "/deployments/" + deploymentName + "/roles/" + virtualMachineName;
        }

        public static string BuildWebSiteResourceId(string webSpaceName, string webSiteName)
        {
            return "/webspaces/" + webSpaceName + "/sites/" + webSiteName;
        }
    }
}

namespace Microsoft.WindowsAzure.Management.Monitoring.Metrics
{
    public class MetricsClient
    {
        public MetricsClient(CertificateCloudCredentials credentials, Uri baseUri)
        {
            var service = new ManagementService(credentials, baseUri);
            MetricDefinitions = new MetricDefinitionOperations { Service = service };
            MetricValues = new MetricValueOperations { Service = service };
        }

        public MetricDefinitionOperations MetricDefinitions { get; private set; }
        public MetricValueOperations MetricValues { get; private set; }
    }

    public class MetricDefinitionOperations
    {
        internal ManagementService Service;

        /// <summary>
        /// Definitions of the resource's metrics; null names or namespace ask for all of them.
        /// </summary>
        public MetricDefinitionListResponse List(string resourceId, IList<string> metricNames, string metricNamespace)
        {
            return new MetricDefinitionListResponse
            {
                MetricDefinitionCollection = Service.Get<MetricDefinitionCollection>("monitoring/metricdefinitions/query" + Query(resourceId, metricNames, metricNamespace))
            };
        }

        internal static string Query(string resourceId, IList<string> metricNames, string metricNamespace)
        {
            return "?resourceId=" + Uri.EscapeDataString(resourceId)
                + (metricNames == null ? "" : "&names=" + Uri.EscapeDataString(string.Join(",", metricNames)))
                + (metricNamespace == null ? "" : "&namespace=" + Uri.EscapeDataString(metricNamespace));
        }
    }

    public class MetricValueOperations
    {
        internal ManagementService Service;

        public MetricValueListResponse List(string resourceId, IList<string> metricNames, string metricNamespace, TimeSpan timeGrain, DateTime startTime, DateTime endTime)
        {
            string query = MetricDefinitionOperations.Query(resourceId, metricNames, metricNamespace)
                + "&timeGrain=" + XmlConvert.ToString(timeGrain)
                + "&startTime=" + Uri.EscapeDataString(startTime.ToUniversalTime().ToString("o"))
                + "&endTime=" + Uri.EscapeDataString(endTime.ToUniversalTime().ToString("o"));
            return new MetricValueListResponse { MetricValueSetCollection = Service.Get<MetricValueSetCollection>("monitoring/metricvalues/query" + query) };
        }
    }
}

namespace Microsoft.WindowsAzure.Management.Monitoring.Metrics.Models
{
    public class MetricDefinitionListResponse
    {
        public MetricDefinitionCollection MetricDefinitionCollection { get; set; }
    }

    public class MetricDefinitionCollection
    {
        public IList<MetricDefinition> Value { get; set; }
    }

    /// <summary>
    /// The library's metric definition carries more than a name and an alertable flag, such as its
    /// unit, primary aggregation and availabilities, which this stub drops.
    /// </summary>
    public class MetricDefinition
    {
        public string Name { get; set; }
        public bool IsAlertable { get; set; }
    }

    public class MetricValueListResponse
    {
        public MetricValueSetCollection MetricValueSetCollection { get; set; }
    }

    public class MetricValueSetCollection
    {
        public IList<MetricValueSet> Value { get; set; }
    }

    public class MetricValueSet
    {
        public string DisplayName { get; set; }
        public DateTime EndTime { get; set; }
        public IList<MetricValue> MetricValues { get; set; }
        public string Name { get; set; }
        public string Namespace { get; set; }
        public string PrimaryAggregation { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan TimeGrain { get; set; }
        public string Unit { get; set; }
    }

    public class MetricValue
    {
        public string Annotation { get; set; }
        public double? Average { get; set; }
        public int? Count { get; set; }
        public double? Maximum { get; set; }
        public double? Minimum { get; set; }
        public DateTime Timestamp { get; set; }
        public double? Total { get; set; }
    }
}
