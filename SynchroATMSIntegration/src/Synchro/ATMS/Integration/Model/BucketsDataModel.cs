namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// A bucket as the COM wrapper hands it over.
    /// </summary>
    public class BucketsDataModel
    {
        /// <summary>
        /// All values are plain strings. Nothing here parses or checks the guid.
        /// </summary>
        public string BucketId { get; set; }
        public string CreatedById { get; set; } // The agency or client that created the bucket
        public string ATMSAgencyName { get; set; }
        public string ExchangeFolderName { get; set; }
    }
}
