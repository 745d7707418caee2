/*
 * Represents one metric record as an Azure Table Storage entity, with its metric fields marked for
 * XML serialization and its table keys settable together through SetKeys.
 */
namespace MetricLogger.Model
{
    using System;
    using System.Xml.Serialization;
    using Azure;
    using Azure.Data.Tables;

    public class MetricEntity : ITableEntity
    {
        /// <summary>
        /// Assigns both table keys in one call, storing the values exactly as given.
        /// </summary>
        public void SetKeys(string aPartitionKey, string aRowKey)
        {
            PartitionKey = aPartitionKey;
            RowKey = aRowKey;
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
        public string ProductName { get; set; }

        /// <summary>
        /// The two key properties together identify the entity within its table.
        /// </summary>
        public string PartitionKey { get; set; }

        public string RowKey { get; set; }

        /// <summary>
        /// Timestamp and ETag come from the table service when an entity is read.
        /// </summary>
        public DateTimeOffset? Timestamp { get; set; }

        public ETag ETag { get; set; }
    }
}
