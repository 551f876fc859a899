/*
 * Plain record of one cloud service: its name, its location and, for IaaS services, the name of
 * its virtual network.
 */
namespace MonitoringApplication.Models
{
    public class CloudService
    {
        public string ServiceName { get; set; }
        public string Location { get; set; }
        public string VNet { get; set; }
    }
}
