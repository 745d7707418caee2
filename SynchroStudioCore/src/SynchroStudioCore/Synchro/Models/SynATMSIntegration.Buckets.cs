namespace SynchroStudioCore.Synchro.Models
{
    // The developer panel's (SynDevPanelFrm) bucket (exchange folder) list, files, subscribing and unsubscribing,
    // over the COM wrapper; the new-file state follows.
    public partial class SynATMSIntegration
    {
        /// <summary>The subscribed buckets as the wrapper lists them: bucket|creator|agency|folder, separated by `.</summary>
        public string GetBuckets()
        {
            return Integration.GetBucketGUIDAgencyList();
        }

        /// <summary>The files of a bucket (comma separated).</summary>
        public string GetFilesForBucket(string aBucketGuid)
        {
            return Integration.GetFilesForBucket(aBucketGuid);
        }

        /// <summary>Subscribes to the bucket under the default full name; false when the key is refused.</summary>
        public bool SubscribeToBucket(string aBucketGuid)
        {
            // The new-file state is refreshed only when the wrapper accepts the subscription. A
            // refused key leaves BucketsThatContainNewFiles as it was.
            bool done = Integration.SubscribeToBucket(aBucketGuid, Integration.GetDefaultFullName());
            if (done)
            {
                FindNewFiles();
            }
            return done;
        }

        /// <summary>
        /// This works like SubscribeToBucket: the new-file state is refreshed only after a
        /// successful unsubscribe.
        /// </summary>
        public bool UnsubscribeFromBucket(string aBucketGuid)
        {
            bool done = Integration.UnsubscribeFromBucket(aBucketGuid);
            if (done)
            {
                FindNewFiles();
            }
            return done;
        }
    }
}
