/*
 * Groups one metric's identity, unit and primary aggregation with a start and end window, a time
 * grain and its list of MetricValue samples.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace MonitoringApplication.Models
{
    public class MonitoringData
    {
        public string DisplayName { get; set; }
        public DateTime EndTime { get; set; }
        /// <summary>
        /// Not created here, so it stays null until assigned.
        /// </summary>
        public List<MetricValue> MetricValues { get; set; }
        public string Name { get; set; }
        public string Namespace { get; set; }
        public string PrimaryAggregation { get; set; }
        public DateTime StartTime { get; set; }
        public TimeSpan TimeGrain { get; set; }
        public string Unit { get; set; }
    }
}
