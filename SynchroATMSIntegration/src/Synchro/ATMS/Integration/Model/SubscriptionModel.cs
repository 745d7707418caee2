namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// A client's subscription to a bucket, under the name the client gave when subscribing.
    /// </summary>
    public class SubscriptionModel
    {
        /// <summary>
        /// Plain strings with no checks here; any of them may be null.
        /// </summary>
        public string ClientId { get; set; }
        public string BucketId { get; set; }
        public string FullName { get; set; }
    }
}
