/*
 * Describes one metric row. Logger fills it by deserializing XML from cache files, and the table
 * client writes it as an entity. Each property is an XML element, and the keys are set separately.
 */
using System;

using Microsoft.WindowsAzure.Storage;
using Microsoft.WindowsAzure.Storage.Auth;
using Microsoft.WindowsAzure.Storage.Table;
using System.Xml.Serialization;

namespace MetricLogger
{
    public class MetricEntity : TableEntity
    {
        /// <summary>
        /// XmlSerializer and table entity reads both require a parameterless constructor.
        /// </summary>
        public MetricEntity()
        {

        }

        /// <summary>
        /// Callers set both keys after deserializing and before inserting, as Logger does.
        /// </summary>
        public void SetKeys(string aPartitionKey, string aRowKey)
        {
            this.PartitionKey = aPartitionKey;
            this.RowKey = aRowKey;
        }

        [XmlElement]
        public DateTime MetricDate { get; set; }
        [XmlElement]
        public string MetricType { get; set; }
        [XmlElement]
        public string MetricName { get; set; }
        [XmlElement]
        public string MetricData { get; set; }
        [XmlElement]
        public string LicenseInfo { get; set; }
        [XmlElement]
        public string HostName { get; set; }
        [XmlElement]
        public string Build { get; set; }
        [XmlElement]
        public string DialogType { get; set; }
        [XmlElement]
        public string ProductName {get; set; } 

    }
 }
