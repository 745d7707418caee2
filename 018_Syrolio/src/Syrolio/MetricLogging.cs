using Syrolio.Properties;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using Licensing;

namespace MetricLogging
{
    public enum TMetricType { mtUsage, mtException }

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
