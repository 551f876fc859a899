/*
 * Reads Azure Service Management data for a monitoring app. A static constructor builds compute,
 * web site and metrics clients once from app settings, and the instance methods make their calls
 * through them. GetVMs calls GetIaaSOrEmptyCloudServices, which calls JudgeCloudService to
 * classify each hosted service by its deployments, while GetWebApps walks the web spaces. The two
 * monitoring methods list a resource's alertable metric definitions, fetch the values for the last
 * seventy minutes, and reshape them into MonitoringData with scaled numbers and formatted
 * timestamps. The only state is the set of static clients, which every instance shares.
 */
using Microsoft.Azure;
using Microsoft.WindowsAzure.Management.Compute;
using Microsoft.WindowsAzure.Management.Compute.Models;
using MonitoringApplication.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Microsoft.WindowsAzure.Management.Monitoring.Utilities;
using Microsoft.WindowsAzure.Management.Monitoring.Metrics;
using Microsoft.WindowsAzure.Management.Monitoring.Metrics.Models;
using Microsoft.WindowsAzure.Management.WebSites;
using Microsoft.WindowsAzure.Management.WebSites.Models;

namespace MonitoringApplication.Utility
{
    /// <summary>
    /// Instances hold no state of their own. Each instance uses the static clients, which are
    /// created once per application domain.
    /// </summary>
    public class AzureHelper
    {
        /// <summary>
        /// Base64 text of the management certificate, read from the ManagementCertificate app
        /// setting.
        /// </summary>
        private static string SubscriptionCertificate;
        private static string SubscriptionID;
        private static string ServiceManagementUrl;
        private static ComputeManagementClient _computeClient;
        private static WebSiteManagementClient _webSiteClient;
        private static MetricsClient _metricsClient;

        /// <summary>
        /// Runs once, before the type is first used. A missing or malformed setting makes Convert,
        /// X509Certificate2 or Uri throw here. The runtime then raises a
        /// TypeInitializationException on that use and on every later use of AzureHelper.
        /// </summary>
        static AzureHelper()
        {
            SubscriptionCertificate = ConfigurationManager.AppSettings["ManagementCertificate"];
            SubscriptionID = ConfigurationManager.AppSettings["SubscriptionID"];
            ServiceManagementUrl = ConfigurationManager.AppSettings["ServiceManagementUrl"];
            _computeClient = null;
            _webSiteClient = null;
            _metricsClient = null;
            // The setting holds the certificate bytes as Base64. The certificate and the
            // subscription ID together form the credentials that all three clients below share.
            X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(SubscriptionCertificate));
            var credentials = new CertificateCloudCredentials(SubscriptionID, cert);
            try
            {
                // All three clients target the same management endpoint and use the same
                // credentials.
                _computeClient = new ComputeManagementClient(credentials, new Uri(ServiceManagementUrl));
                _webSiteClient=new WebSiteManagementClient(credentials,new Uri(ServiceManagementUrl));
                _metricsClient=new MetricsClient(credentials,new Uri(ServiceManagementUrl)); 
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 获取所有的IaaS云服务和空的云服务（没有任何服务）
        /// </summary>
        public List<CloudService> GetIaaSOrEmptyCloudServices()
        {
            // Keeps only the services that JudgeCloudService labels empty or IaaS; PaaS and
            // unclassified services are dropped. Each service needs one detailed lookup to
            // classify it and, if it is IaaS, a second one to read its network.
            if (_computeClient == null) throw new System.NullReferenceException("the computerClient object is null");
            List<CloudService> services = new List<CloudService>();
            HostedServiceListResponse result = null;
            try
            {
                result = _computeClient.HostedServices.List();
            }
            catch (Exception)
            {
                throw;
            }
            if (result != null)
            {
                foreach (HostedServiceListResponse.HostedService item in result)
                {
                    // Entries without a name are skipped, because JudgeCloudService throws on an
                    // empty name.
                    if (item != null && !string.IsNullOrEmpty(item.ServiceName))
                    {
                        string status = JudgeCloudService(item.ServiceName);
                        // An empty service has no deployment, so its VNet stays null.
                        if (status == "EmptyCloudServices")
                        {
                            CloudService cs = new CloudService()
                            {
                                ServiceName = item.ServiceName,
                                Location = item.Properties.Location
                            };
                            services.Add(cs);
                        }
                        if (status == "IaaSCloudServices")
                        {
                            // By the classification rule an IaaS service has exactly one
                            // deployment, so index 0 is that deployment and its virtual network
                            // name becomes the service's VNet.
                            HostedServiceGetDetailedResponse detailed = _computeClient.HostedServices.GetDetailed(item.ServiceName);
                            CloudService cs = new CloudService()
                            {
                                ServiceName = item.ServiceName,
                                Location = item.Properties.Location,
                                VNet = detailed.Deployments[0].VirtualNetworkName
                            };
                            services.Add(cs);
                        }
                    }
                }
            }
            return services;
        }

        /// <summary>
        /// 判断是PaaS还是IaaS还是空的云服务
        /// </summary>
        public string JudgeCloudService(string serviceName)
        {
            // Classifies a hosted service by its number of deployments. Zero gives
            // "EmptyCloudServices", two gives "PaaSCloudServices", and one is inspected further;
            // any other count returns the empty string. Callers compare these strings literally,
            // so the texts must stay in step with them.
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new System.NullReferenceException("serviceName is null");
            }
            if (_computeClient == null)
            {
                throw new System.NullReferenceException("the computerClient object is null");
            }
            HostedServiceGetDetailedResponse response = _computeClient.HostedServices.GetDetailed(serviceName);
            if (response == null)
            {
                throw new System.Exception("未找到指定云服务");
            }
            string status = string.Empty;
            // Matches instance names that contain _IN_ followed by digits, such as "Worker_IN_0".
            // A single deployment whose first instance matches is treated as PaaS; otherwise it is
            // treated as IaaS.
            Regex regex = new Regex(".+_IN_\\d+");
            if (response.Deployments.Count == 0)
            {
                // 空的云服务
                status = "EmptyCloudServices";
            }
            else if (response.Deployments.Count == 2)
            {
                // 是PaaS
                status = "PaaSCloudServices";
            }
            else if (response.Deployments.Count == 1)
            {

                // With one deployment, only its first role instance is checked. A deployment with
                // no instances leaves status empty.
                HostedServiceGetDetailedResponse.Deployment deployment = response.Deployments[0];
                if (deployment.RoleInstances != null && deployment.RoleInstances.Count > 0)
                {
                    RoleInstance instance = deployment.RoleInstances[0];
                    if (regex.IsMatch(instance.InstanceName))
                    {
                        // A matching deployment in a slot other than production or staging also
                        // leaves status empty.
                        if (deployment.DeploymentSlot == DeploymentSlot.Production)
                        {
                            // Paas，但是只有生产环境
                            status = "PaaSCloudServicesOnlyProduction";
                        }
                        else if (deployment.DeploymentSlot == DeploymentSlot.Staging)
                        {
                            // PaaS，但是只有暂存环境
                            status = "PaaSCloudServicesOnlyStaging";
                        }
                    }
                    else
                    {
                        // IaaS
                        status = "IaaSCloudServices";
                    }
                }
            }
            // Example: one deployment whose first instance is named "myvm" fails the pattern, so
            // the method returns "IaaSCloudServices".
            return status;
        }

        /// <summary>
        /// 获取所有的IaaS VM
        /// </summary>
        public List<Models.VirtualMachine> GetVMs()
        {

            // Returns one entry per role instance across all IaaS services, ordered by service and
            // then by instance.
            if (_computeClient == null) throw new System.NullReferenceException();
            List<CloudService> services = GetIaaSOrEmptyCloudServices();
            List<Models.VirtualMachine> vms = new List<Models.VirtualMachine>();
            foreach (CloudService item in services)
            {
                HostedServiceGetDetailedResponse serviceVMs = null;
                try
                {
                    serviceVMs = _computeClient.HostedServices.GetDetailed(item.ServiceName);
                }
                catch (Exception)
                {
                    throw;
                }
                if (serviceVMs == null)
                    throw new System.Exception("the cloud service(vm container) is not exist");
                IList<HostedServiceGetDetailedResponse.Deployment> deployments = serviceVMs.Deployments;
                // Empty cloud services come back from GetIaaSOrEmptyCloudServices too; they hold no
                // VM, so they are skipped.
                if (deployments == null || deployments.Count == 0)
                    continue;
                // Only the first deployment is read, which fits the one-deployment rule for IaaS
                // services.
                HostedServiceGetDetailedResponse.Deployment deploy = deployments[0];
                foreach (RoleInstance r in deploy.RoleInstances)
                {
                    // The VM is fetched by the instance's name. Its RoleName is then used to find
                    // the matching instance, which supplies the IP address and power state.
                    VirtualMachineGetResponse response = _computeClient.VirtualMachines.Get(item.ServiceName,deploy.Name,r.InstanceName);
                    RoleInstance roleInstance = null;
                    if (deploy.RoleInstances.Count > 0)
                    {
                        // Scans every instance; if several share the role name, the last one wins.
                        foreach (RoleInstance role in deploy.RoleInstances)
                        {
                            if (role.RoleName == response.RoleName)
                            {
                                roleInstance = role;
                            }
                        }
                    }
                    // Location is taken from the cloud service, so all VMs of one service share
                    // the same location.
                    Models.VirtualMachine vm = new Models.VirtualMachine()
                    {
                        IPAddress = roleInstance.IPAddress,
                        AvailabilitySetName = response.AvailabilitySetName,
                        Locatin = serviceVMs.Properties.Location,
                        ServiceName = item.ServiceName,
                        DeploymentName = deploy.Name,
                        VMName = response.RoleName
                    };
                    if (roleInstance != null)
                    {
                        // The status text comes from the pair of power state and instance status.
                        // A pair not listed here leaves Status unset. Example: Started with
                        // ReadyRole gives the running label, and Stopped with StoppedDeallocated
                        // gives the stopped-and-deallocated label.
                        if (roleInstance.PowerState == RoleInstancePowerState.Starting && roleInstance.InstanceStatus == "CreatingVM")
                        {
                            vm.Status = "正在创建";
                        }
                        else if (roleInstance.PowerState == RoleInstancePowerState.Starting && roleInstance.InstanceStatus == "RoleStateUnknown")
                        {
                            vm.Status = "正在启动";
                        }
                        else if (roleInstance.PowerState == RoleInstancePowerState.Started && roleInstance.InstanceStatus == "Provisioning")
                        {
                            vm.Status = "正在启动 (正在预配)";
                        }
                        else if (roleInstance.PowerState == RoleInstancePowerState.Started && roleInstance.InstanceStatus == "ReadyRole")
                        {
                            vm.Status = "正在运行";
                        }
                        else if (roleInstance.PowerState == RoleInstancePowerState.Stopped && roleInstance.InstanceStatus == "StoppedDeallocated")
                        {
                            vm.Status = "已停止(已取消分配)";
                        }
                        else if (roleInstance.PowerState == RoleInstancePowerState.Stopped && roleInstance.InstanceStatus == "StoppedVM")
                        {
                            vm.Status = "已停止";
                        }
                    }

                    vms.Add(vm);
                }
            }
            return vms;
        }

        /// <summary>
        /// 获取Web app
        /// </summary>
        public List<Models.WebSite> GetWebApps()
        {
            // Produces one flat list of the sites from all web spaces. Each entry keeps its
            // WebSpace, which GetWebAppMonitoringData needs later.
            List<Models.WebSite> webApps = new List<Models.WebSite>();
            var webSpaceList = _webSiteClient.WebSpaces.List();
            foreach (WebSpacesListResponse.WebSpace webSpaceItem in webSpaceList)
            {
                // An empty parameter object is passed, so no extra listing options are set.
                WebSiteListParameters webSiteParameters = new WebSiteListParameters();
                var siteList = _webSiteClient.WebSpaces.ListWebSites(webSpaceItem.Name, webSiteParameters);
                foreach (Microsoft.WindowsAzure.Management.WebSites.Models.WebSite item in siteList)
                {
                    Models.WebSite site = new Models.WebSite()
                    {
                        HostNames=item.HostNames,
                        Name=item.Name,
                        ServerFarm=item.ServerFarm,
                        Sku=item.Sku,
                        WebSpace=item.WebSpace
                    };
                    webApps.Add(site);
                }
            }
            return webApps;
        }

        /// <summary>
        /// 获取指定Iaas vm的监控数据
        /// </summary>
        public List<MonitoringData> GetVmMonitoringData(string serviceName,string deploymentName,string vmName)
        {
            // Builds the metrics resource ID from the three names. These correspond to the
            // ServiceName, DeploymentName and VMName that GetVMs fills in.
            string resourceId = ResourceIdBuilder.BuildVirtualMachineResourceId(serviceName, deploymentName, vmName);
            MetricDefinitionListResponse responseMetric = _metricsClient.MetricDefinitions.List(resourceId, null, null);
            List<string> metricNames = new List<string>();
            // Only alertable metrics are requested, and each name is added once.
            foreach (MetricDefinition metric in responseMetric.MetricDefinitionCollection.Value)
            {
                if (metric.IsAlertable && !metricNames.Contains(metric.Name))
                    metricNames.Add(metric.Name);
            }
            metricNames = metricNames.Distinct().ToList();
            // The window runs from 70 minutes before now up to now, in UTC, at a 5-minute grain,
            // so each series holds about 14 points. Any error from this call propagates to the
            // caller.
            var result = _metricsClient.MetricValues.List(resourceId, metricNames,null, TimeSpan.FromMinutes(5), DateTime.UtcNow.AddHours(-1).AddMinutes(-10), DateTime.UtcNow);
            List<MonitoringData> responseData = new List<MonitoringData>();
            foreach (var metricValueSet in result.MetricValueSetCollection.Value)
            {
                MonitoringData md = new MonitoringData()
                {
                    DisplayName = metricValueSet.DisplayName,
                    EndTime = metricValueSet.EndTime,
                    Name = metricValueSet.Name,
                    Namespace = metricValueSet.Namespace,
                    PrimaryAggregation = metricValueSet.PrimaryAggregation,
                    StartTime = metricValueSet.StartTime,
                    TimeGrain = metricValueSet.TimeGrain,
                    Unit = metricValueSet.Unit
                };
                List<Models.MetricValue> values = new List<Models.MetricValue>();
                // Each timestamp is shifted forward eight hours and formatted as month/day
                // hour:minute, so a value stamped 14:05 prints as 22:05 after its month and day.
                // The year and seconds are dropped.
                foreach (var val in metricValueSet.MetricValues)
                {
                    // Values of the "Percentage CPU" metric are multiplied by 100, and values of
                    // every other metric are divided by 1000. For example, an average of 0.25
                    // becomes 25, and an average of 5000 becomes 5. Count and Total are copied
                    // without scaling.
                    Models.MetricValue value = new Models.MetricValue()
                    {
                        Annotation = val.Annotation,
                        Average = metricValueSet.DisplayName == "Percentage CPU"?val.Average*100:val.Average/1000,
                        Count = val.Count,
                        Maximum = metricValueSet.DisplayName == "Percentage CPU"?val.Maximum*100:val.Maximum/1000,
                        Minimum = metricValueSet.DisplayName == "Percentage CPU"?val.Minimum*100:val.Minimum/1000,
                        Timestamp = val.Timestamp.AddHours(8).ToString("MM/dd HH:mm"),
                        Total = val.Total
                    };
                    values.Add(value);
                }
                md.MetricValues = values;
                responseData.Add(md);
            }
            return responseData;
        }

        /// <summary>
        /// 获取指定web app 监控值
        /// </summary>
        public List<MonitoringData> GetWebAppMonitoringData(string webSpaceName, string webSiteName)
        {
            // Shapes data the same way as GetVmMonitoringData, with three differences: a 1-minute
            // grain, a window read from the local clock (about 70 points per series), and a failed
            // value query that returns an empty list instead of throwing.
            List<MonitoringData> websiteMetricData = new List<MonitoringData>();
            // The web space and site names correspond to the WebSpace and Name fields that
            // GetWebApps returns.
            string webSiteResourceId = ResourceIdBuilder.BuildWebSiteResourceId(webSpaceName, webSiteName);
            MetricDefinitionListResponse responseMetric = _metricsClient.MetricDefinitions.List(webSiteResourceId, null, null);
            List<string> metricNames = new List<string>();
            foreach (MetricDefinition metric in responseMetric.MetricDefinitionCollection.Value)
            {
                if (metric.IsAlertable && !metricNames.Contains(metric.Name))
                    metricNames.Add(metric.Name);
            }
            metricNames = metricNames.Distinct().ToList();
            MetricValueListResponse webSiteMetrics = null;
            try
            {
                webSiteMetrics = _metricsClient.MetricValues.List(webSiteResourceId, metricNames, null, TimeSpan.FromMinutes(1), DateTime.Now.AddHours(-1).AddMinutes(-10), DateTime.Now);
            }
            catch (Exception)
            {
                // Any error from the value query is caught here and yields an empty list. An error
                // while listing definitions above still propagates to the caller.
                return websiteMetricData;
            }
            foreach (var metricValueSet in webSiteMetrics.MetricValueSetCollection.Value)
            {
                MonitoringData md = new MonitoringData()
                {
                    DisplayName = metricValueSet.DisplayName,
                    EndTime = metricValueSet.EndTime,
                    Name = metricValueSet.Name,
                    Namespace = metricValueSet.Namespace,
                    PrimaryAggregation = metricValueSet.PrimaryAggregation,
                    StartTime = metricValueSet.StartTime,
                    TimeGrain = metricValueSet.TimeGrain,
                    Unit = metricValueSet.Unit
                };
                List<Models.MetricValue> values = new List<Models.MetricValue>();
                foreach (var val in metricValueSet.MetricValues)
                {
                    // Scaling and timestamp formatting match the VM method: "Percentage CPU"
                    // values are multiplied by 100, all others are divided by 1000, and times are
                    // shifted eight hours.
                    Models.MetricValue value = new Models.MetricValue()
                    {
                        Annotation = val.Annotation,
                        Average = metricValueSet.DisplayName == "Percentage CPU" ? val.Average * 100 : val.Average / 1000,
                        Count = val.Count,
                        Maximum = metricValueSet.DisplayName == "Percentage CPU" ? val.Maximum * 100 : val.Maximum / 1000,
                        Minimum = metricValueSet.DisplayName == "Percentage CPU" ? val.Minimum * 100 : val.Minimum / 1000,
                        Timestamp = val.Timestamp.AddHours(8).ToString("MM/dd HH:mm"),
                        Total = val.Total
                    };
                    values.Add(value);
                }
                md.MetricValues = values;
                websiteMetricData.Add(md);
            }
            return websiteMetricData;
        }

    }
}
