namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// A bucket in the Syrolio cloud through which Synchro and an ATMS agency exchange timing files.
    /// </summary>
    public class IntegrationBucket
    {
        /// <summary>
        /// Parameterless, for object initialisers such as BucketEntity.ToBucket.
        /// </summary>
        public IntegrationBucket()
        {
        }

        /// <summary>
        /// Only the guid is set, and the other properties stay null.
        /// </summary>
        public IntegrationBucket(string bucketGuid)
        {
            this.RowKey = bucketGuid;
        }

        public string PartitionKey { get; set; } // The agency (or client) that created the bucket
        public string RowKey { get; set; } // The bucket guid
        public string ATMSName { get; set; } // The business name of the agency
        public string SynchroName { get; set; } // The user-friendly name shown on the ATMS UI
        public string ExchangeFolderName { get; set; } // The folder where the data is posted
        public string Emails { get; set; } // The e-mail addresses invited to the bucket, comma separated
    }
}
