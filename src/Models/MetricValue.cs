/*
 * Holds one metric sample with a string timestamp and nullable statistics.
 */
using System.Web;

namespace MonitoringApplication.Models
{
    public class MetricValue
    {
        public string Annotation { get; set; }
        /// <summary>
        /// Null means absent, not zero.
        /// </summary>
        public double? Average { get; set; }
        public double? Count { get; set; }
        public double? Maximum { get; set; }
        public double? Minimum { get; set; }
        public string Timestamp { get; set; }
        public double? Total { get; set; }
    }
}
