using System;
using System.Linq;
using System.Collections.Generic;
using Synchro.ATMS.Integration.Model;
using Synchro.ATMS.Integration.Actions;
using System.Net.Mail;

namespace Synchro.ATMS.Integration.API
{
    public class Synchro : Common
    {
        private Action<string> _callback;

        /// <summary>
        /// Registry access is created first because the client id it supplies is needed to build
        /// the service bus connection. The subscription id is the same value as the client id.
        /// </summary>
        private void CreateServices(Action<string> aCallback)
        {
            Logger.LogDebug("Creating Synchro Instance with Callback = " + (aCallback != null ? aCallback.Method.Name : " not assigned."));
            this._callback = aCallback;
            try
            {
                registryActions = new RegistryActions();
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Could not create Registry Actions.", ex);
                throw;
            }
            clientId = registryActions.GetClientId();
            subscriptionId = clientId;

            try
            {
                serviceBusActions = new ServiceBusActions(clientId, aCallback, true);
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Could not connect to Syrolio cloud Service Bus Actions service.", ex);
                // The caller sees only the generic cannot-connect message; the underlying
                // exception is logged at debug level.
                throw new Exception(ExceptionMessageCannotConnect);
            }
            Logger.LogDebug("RegistryActions and ServiceBusActions objects created within Synchro instance");
            // Without a callback no subscriptions are created at startup, and SubscribeToBucket
            // also skips the service bus in that case.
            if (aCallback != null)
            {
                CreateSubscriptions();
            }
        }

        /// <summary>
        /// Initializes the Synchro API that manages all the communication functions between Synchro and ATMS Now.
        /// </summary>
        /// <param name="configFilePath">Path to the Log4Net configuration file.</param>
        /// <param name="aCallback">The callback function that needs to be called when a subscribed bucket has a new message.</param>
        public Synchro(Action<string> aCallback, string configFilePath) : base (configFilePath)
        {
            CreateServices(aCallback);
        }

        public Synchro(Action<string> aCallback)
        {
            CreateServices(aCallback);
        }
        /// <summary>
        /// Each bucket's RowKey is the topic, and its PartitionKey is passed as the second
        /// argument.
        /// </summary>
        public void CreateSubscriptions()
        {
            Logger.LogDebug("Creating subscriptions for each bucket");

            List<IntegrationBucket> buckets = registryActions.GetBuckets();
            foreach (var bucket in buckets)
            {
                serviceBusActions.CreateSubscription(bucket.RowKey, bucket.PartitionKey);
            }
        }

        /// <summary>
        /// Gets the most recently used bucket. This is used after synchro restarts so that it remembers the bucket that was last opened.
        /// </summary>
        public string RegistryLastBucketGuid 
        { 
            get { return registryActions.LastBucketGuid; } 
            set { registryActions.LastBucketGuid = value; } 
        }
        /// <summary>
        /// Gets the most recently used file. This is used after synchro restarts so that it remembers the file that was last opened.
        /// </summary>
        public string RegistryLastFileGuid 
        { 
            get { return registryActions.LastFileGuid; } 
            set { registryActions.LastFileGuid = value; } 
        }

        public bool RegistryNotificationsActive
        {
            get { return registryActions.RegistryNotificationsActive; } 
            set { registryActions.RegistryNotificationsActive = value; } 
        }

        //--------------------------------------------Bucket Operations--------------------------------------------
        /// <summary>
        /// Get full (user) name for bucket Id from CSV registry.
        /// </summary>
        /// <param name="bucketId"></param>
        /// <returns></returns>
        public string GetFullNameForBucketFromRegistry(string bucketId)
        {
            // The registry CSV holds entries of the form BUCKETGUID_FULLNAME. For "b1_Site
            // A,b2_Site B" and bucketId "b2", the result is "Site B". Because of Split('_')[1], a
            // name containing '_' is cut at its first underscore. Returns "" when no entry
            // matches.
            string[] registryFullNameResults = registryActions.RegistryGuidCSV.Split(',');
            if (registryFullNameResults.Length > 0)
            {
                foreach (string result in registryFullNameResults)
                {
                    if (result.Contains(bucketId))
                    {
                        //String format should be BUCKET_GUID_FULLNAME
                        return result.Split('_')[1];
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Provides list of buckets to which current instance of Synchro is subscribed.
        /// </summary>
        public List<IntegrationBucket> GetBuckets()
        {
            return registryActions.GetBuckets();
        }

        /// <summary>
        /// Uploads a <paramref name="file"/> to the given <paramref name="bucket"/>.
        /// </summary>
        /// <param name="file">The file that needs to be uploaded.</param>
        /// <param name="bucket">The bucket to which the <paramref name="file"/> is being uploaded to.</param>
        /// <returns>Returns true if the <paramref name="file"/> is successfully uploaded to the <paramref name="bucket"/> in the cloud. Returns false otherwise.</returns>
        public bool UploadFile(IntegrationFile file, IntegrationBucket bucket)
        {
            // The creator id and name are filled only when empty, so a file keeps its original
            // creator. CreatedByApp is always overwritten. The caller's file object is modified.
            if (file.CreatedById == null || file.CreatedById == "")
            {
                file.CreatedById = clientId;
            }

            if (file.CreatedByName == null || file.CreatedByName == "")
            {
                file.CreatedByName = GetFullNameForBucketFromRegistry(bucket.RowKey);
            }

            file.CreatedByApp = "Synchro";

            return base.UploadFile(file, bucket);
        }

        /// <summary>
        /// Gets the information of the bucket with given <paramref name="bucketGuid"/>.
        /// </summary>
        /// <param name="bucketGuid">The bucket id whose information need to be retrieved.</param>
        /// <returns>Bucket information.</returns>
        public IntegrationBucket GetBucketByGuid(String bucketGuid)
        {
            // A null bucketGuid throws here before any lookup.
            bucketGuid = bucketGuid.Trim();
            return tableActions.GetBucketByGuid(bucketGuid);
        }

        /// <summary>
        /// Subscribes to the given bucket.
        /// </summary>
        /// <param name="bucketGuid">The id of the bucket that needs to be subscribed to.</param>
        /// <returns>True if successfuly subscribed, else false.</returns>
        public bool SubscribeToBucket(string bucketGuid, string fullName)
        {
            //Sanitize the string received from UI
            bucketGuid = bucketGuid.Trim();

            //Check if the maximum number of buckets has been reached.
            if (registryActions.GetBuckets().Count >= MAXIMUM_NUMBER_OF_BUCKETS - 1)
            {
                throw new Exception(ExceptionMessageMaxBucketsReached);
            }

            // The 40-character limit applies to the name as passed in; the default name
            // substituted below is not checked.
            CustomContract.Requires<Exception>(fullName.Length <= 40, ExceptionMessageNameLengthMax);
            //Use Default name if not provided
            if (fullName == "")
            {
                fullName = registryActions.DefaultName;
            }

            // When the bucket is not found in table storage, the registry stays unchanged and
            // false is returned.
            if (tableActions.DoesBucketExist(bucketGuid))
            {
                //Check to see if subs CSV string empty - if so just write the 
                //bucketGuid, otherwise put a comma after the existing and add the Guid.
                //Get registry subscriptions so we can check to see if the bucket already exists.
                string registrySubscriptions = registryActions.RegistryGuidCSV;
                //If length > 0 then we know there are results so we can start comparing substrings
                if (registrySubscriptions.Length > 0)
                {
                    string[] guids = registrySubscriptions.Split(',');
                    HashSet<string> existsGuidHashSet = new HashSet<string>();

                    //Transform all of the guids into items in a hashtable
                    foreach (string guidItem in guids)
                    {
                        // The HashSet drops duplicate guid_name entries. Its enumeration order is
                        // not guaranteed, so the saved CSV order may change.
                        existsGuidHashSet.Add(guidItem);
                    }

                    existsGuidHashSet.Add(bucketGuid + "_" + fullName);

                    HashSet<string> finalBucketGuidList = existsGuidHashSet;
                    //Save the combined registry string (CSV).
                    registryActions.RegistryGuidCSV = string.Join(",", finalBucketGuidList.AsEnumerable());
                }
                else
                {
                    //No registry results so we can just set the guid and continue
                    registryActions.RegistryGuidCSV = bucketGuid + "_" + fullName;
                }
                // Set before the callback so the change is recorded even if the subscription call
                // throws.
                registryActions.BucketsChangedFlag = true; //Flag the bucket change event so we know to update if app reloads.
                if (_callback != null)
                {
                    // Here the subscriber's full name is passed as the second argument to the
                    // service bus.
                    serviceBusActions.CreateSubscription(bucketGuid, fullName);
                    _callback("RefreshSubscriptions");
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        //GetFilesForBucket Updated to use internal GetFiles using an IntegrationBucket input.
        public string GetFilesForBucket(string bucketGuid)
        {
            IntegrationBucket bucket = new IntegrationBucket(bucketGuid);
            List<IntegrationFile> files = GetFiles(bucket);
            // Returns the file ids as one comma-separated string, or "" when the bucket has no
            // files.
            return String.Join(",", files.Select(file => file.Id.ToString()).ToArray());
        }

        public string GetFileDataForBucket(String bucketGuid)
        {
            IntegrationBucket bucket = new IntegrationBucket()
            {
                RowKey = bucketGuid
            };
            List<IntegrationFile> files = GetFiles(bucket);
            List<string> filesToReturn = new List<string>();
            // Each file is wrapped with this installation's client id so that UploadedByMe
            // reflects the current client.
            foreach (IntegrationFileClient file in files.Select(file => new IntegrationFileClient(file)))
            {
                file.SetMyClientID(registryActions.GetClientId());
                filesToReturn.Add(file.ToString());
            }

            // Entries are joined with a backtick, so callers must split on '`' rather than ','.
            return String.Join("`", filesToReturn.ToArray());
        }

        /// <summary>
        /// Returns the first registry entry that contains bucketGuid as a substring, or "" when
        /// there is none.
        /// </summary>
        internal string GetRegistryItemForBucketId(string bucketGuid, string[] bucketGuids)
        {
            foreach (var guid in bucketGuids)
            {
                if (guid.Contains(bucketGuid))
                {
                    return guid;
                }
            }
            Logger.LogError("UnsubscribeFromBucket: Unable to unsubscribe from bucket, bucket not found in local cache.");

            return "";
        }

        public bool UnsubscribeFromBucket(string bucketGuid)
        {
            bucketGuid = bucketGuid.Trim();
            List<IntegrationBucket> buckets = registryActions.GetBuckets();
            bool bucketFound = false;
            foreach (var bucket in buckets)
            {
                if (bucket.RowKey == bucketGuid)
                {
                    bucketFound = true;

                    //Delete the Subscription on Servicebus
                    serviceBusActions.DeleteSubscription(bucket.RowKey, clientId);

                    //Delete the bucket from local cache
                    buckets.Remove(bucket);

                    //Edit the registry string.
                    string registrySubscriptions = registryActions.RegistryGuidCSV;
                    string[] guids = registrySubscriptions.Split(',');
                    HashSet<string> bucketGuidHashSet = new HashSet<string>();

                    foreach (string guidItem in guids)
                    {
                        bucketGuidHashSet.Add(guidItem);
                    }

                    HashSet<string> finalBucketGuidList = bucketGuidHashSet;
                    // A "" result is not in the set, so the registry is rewritten unchanged when
                    // no entry matches.
                    var registryItem = GetRegistryItemForBucketId(bucketGuid, guids);
                    if (finalBucketGuidList.Contains(registryItem))
                    {
                        finalBucketGuidList.Remove(registryItem);
                    }

                    //Save the entire guid list with the intended guid removed.
                    registryActions.RegistryGuidCSV = string.Join(",", finalBucketGuidList.AsEnumerable());

                    break;
                }
            }
            if (!bucketFound)
            {
                Logger.LogError("UnsubscribeFromBucket: Unable to unsubscribe from bucket, bucket not found in local cache.");
            }
            return true;
        }

        /// <summary>
        /// This method saves the default user name (fullname) in the registry.
        /// </summary>
        /// <param name="fullName"></param>
        public void SetDefaultFullName(String fullName)
        {
            registryActions.SetDefaultFullNameToRegistry(fullName);
        }

        /// <summary>
        /// This method returns the default user name (full name) from the registry.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultFullName()
        {
            return registryActions.GetDefaultFullNameFromRegistry();
        }

        /// <summary>
        /// Retrieves the list of files that are present in all the buckets that have been subscribed to by Synchro.
        /// </summary>
        /// <returns></returns>
        public List<IntegrationFile> GetAllFiles()
        {
            List<IntegrationFile> fileListForAllBuckets = new List<IntegrationFile>();
            //Get list of all Buckets.
            List<IntegrationBucket> buckets = GetBuckets();

            //Itterate all buckets(GetFiles(bucketId))
            foreach (IntegrationBucket bucket in buckets)
            {
                fileListForAllBuckets.AddRange(GetFiles(bucket));
            }

            return fileListForAllBuckets;
        }

        /// <summary>
        /// Creates a topic on the service bus.
        /// </summary>
        /// <param name="topicId"></param>
        public void CreateTopic(String topicId)
        {
            serviceBusActions.CreateTopic(topicId);
        }

        /// <summary>
        /// Creates a subscription to the given topic on the service bus.
        /// </summary>
        /// <param name="topicId"></param>
        public void CreateSubscription(String topicId)
        {
            serviceBusActions.CreateSubscription(topicId, null);
        }
    }
}
