// Stands in for the classic Azure compute management library (Microsoft.WindowsAzure.Management.Compute):
// only the operations and models that the program uses.
using Microsoft.Azure;
using Microsoft.WindowsAzure.Management.Compute.Models;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.WindowsAzure.Management.Compute
{
    public class ComputeManagementClient
    {
        /// <summary>
        /// Both operation groups share one ManagementService, which reads JSON answers, while the
        /// classic library's clients exchange XML with the service management API.
        /// </summary>
        public ComputeManagementClient(CertificateCloudCredentials credentials, Uri baseUri)
        {
            var service = new ManagementService(credentials, baseUri);
            HostedServices = new HostedServiceOperations { Service = service };
            VirtualMachines = new VirtualMachineOperations { Service = service };
        }

        public HostedServiceOperations HostedServices { get; private set; }
        public VirtualMachineOperations VirtualMachines { get; private set; }
    }

    public class HostedServiceOperations
    {
        internal ManagementService Service;

        public HostedServiceListResponse List()
        {
            return new HostedServiceListResponse { HostedServices = Service.Get<List<HostedServiceListResponse.HostedService>>("hostedservices") };
        }

        public HostedServiceGetDetailedResponse GetDetailed(string serviceName)
        {
            return Service.Get<HostedServiceGetDetailedResponse>("hostedservices/" + Uri.EscapeDataString(serviceName) + "?embed-detail=true");
        }
    }

    public class VirtualMachineOperations
    {
        internal ManagementService Service;

        public VirtualMachineGetResponse Get(string serviceName, string deploymentName, string virtualMachineName)
        {
            return Service.Get<VirtualMachineGetResponse>("hostedservices/" + Uri.EscapeDataString(serviceName) + "/deployments/"
                + Uri.EscapeDataString(deploymentName) + "/roles/" + Uri.EscapeDataString(virtualMachineName));
        }
    }
}

namespace Microsoft.WindowsAzure.Management.Compute.Models
{
    public enum DeploymentSlot { Staging, Production }

    /// <summary>
    /// The library's power states also include Stopping and Unknown, so an answer with either of
    /// them fails to deserialize in this stub.
    /// </summary>
    public enum RoleInstancePowerState { Starting, Started, Stopped }

    public class HostedServiceProperties
    {
        public string Location { get; set; }
    }

    public class HostedServiceListResponse : IEnumerable<HostedServiceListResponse.HostedService>
    {
        public IList<HostedService> HostedServices { get; set; }

        public IEnumerator<HostedService> GetEnumerator() { return HostedServices.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public class HostedService
        {
            public string ServiceName { get; set; }
            public HostedServiceProperties Properties { get; set; }
        }
    }

    public class HostedServiceGetDetailedResponse
    {
        public IList<Deployment> Deployments { get; set; }
        public HostedServiceProperties Properties { get; set; }

        public class Deployment
        {
            public string Name { get; set; }
            public DeploymentSlot DeploymentSlot { get; set; }
            public string VirtualNetworkName { get; set; }
            public IList<RoleInstance> RoleInstances { get; set; }
        }
    }

    public class RoleInstance
    {
        public string InstanceName { get; set; }
        public string RoleName { get; set; }
        public string IPAddress { get; set; }
        public RoleInstancePowerState PowerState { get; set; }
        public string InstanceStatus { get; set; }
    }

    public class VirtualMachineGetResponse
    {
        public string RoleName { get; set; }
        public string AvailabilitySetName { get; set; }
    }
}
