/*
 * Converts an IntegrationBucket to and from an Azure Table row. The bucket's partition key and row
 * key become the entity keys, and its ATMS name, Synchro name, exchange folder and emails are
 * copied into columns with matching meanings. Timestamp and ETag exist only for the table client
 * and are not carried into the bucket.
 */
using System;
using Azure;
using Azure.Data.Tables;

namespace Synchro.ATMS.Integration.Model
{

    public class BucketEntity : ITableEntity
    {
        public string ATMSAgencyName { get; set; }
        public string ExchangeFolderName { get; set; }
        public string SynchroConsultantName { get; set; }
        public string Emails { get; set; }


        /// <summary>
        /// The parameterless constructor lets the table client build entities when it reads rows.
        /// </summary>
        public BucketEntity() { }

        public BucketEntity(IntegrationBucket bucket)
        {
            this.PartitionKey = bucket.PartitionKey;
            this.RowKey = bucket.RowKey.ToString();
            this.ATMSAgencyName = bucket.ATMSName;
            this.SynchroConsultantName = bucket.SynchroName;
            this.ExchangeFolderName = bucket.ExchangeFolderName;
            this.Emails = bucket.Emails;
        }

        /// <summary>
        /// Prints only the agency name, the folder and the two keys, separated by tabs; the
        /// consultant name and the emails are left out.
        /// </summary>
        public override string ToString()
        {
            return $"ATMS Agency Name = {this.ATMSAgencyName }\t Exchange Folder Name = {this.ExchangeFolderName }\t Partition Key = {this.PartitionKey }\t Row Key = {this.RowKey }";
        }

        public IntegrationBucket ToBucket()
        {
            IntegrationBucket bucket = new IntegrationBucket()
            {
                PartitionKey = this.PartitionKey,
                ATMSName = this.ATMSAgencyName,
                SynchroName = this.SynchroConsultantName,
                ExchangeFolderName = this.ExchangeFolderName,
                Emails = this.Emails,
                RowKey = this.RowKey
            };

            return bucket;
        }

        public string PartitionKey { get; set; }
        public string RowKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }
    }
}
