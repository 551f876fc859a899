/*
 * Carries one virtual machine's details: size and price, its service, deployment and
 * availability-set names, login credentials, IP address and status, all as strings.
 */
using System.Web;

namespace MonitoringApplication.Models
{
    public class VirtualMachine
    {
        public string Tier { get; set; }
        /// <summary>
        /// Numeric-looking fields stay strings, so no parsing or units are applied here.
        /// </summary>
        public string Core { get; set; }
        public string RAM { get; set; }
        public string DiskSize { get; set; }
        public string Price { get; set; }
        public string ServiceName { get; set; }
        public string DeploymentName { get; set; }
        public string VMName { get; set; }
        public string Locatin { get; set; }
        public string Label { get; set; }
        public string AvailabilitySetName { get; set; }
        public string UserName { get; set; }
        public string UserPassword { get; set; }
        public string IPAddress { get; set; }
        public string Status { get; set; }
    }
}
