/*
 * Holds one metric record: product, type, timestamp, name and data, plus license, host, build and
 * dialog details, all as plain fields.
 */
using System;

namespace SynchroStudioCore.Common.SupportClasses
{

    public struct TMetric
    {
        public string ProductName;
        public string MetricType;
        public DateTime MetricDate;
        public string MetricName;
        public string MetricData;
        public string LicenseInfo;
        public string Hostname;
        public string Build;
        public string DialogType; 
    }
}
