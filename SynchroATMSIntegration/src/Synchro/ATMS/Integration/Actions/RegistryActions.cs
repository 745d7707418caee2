/*
 * Keeps this client's per-user state in a single key under HKEY_CURRENT_USER: its generated client
 * id, the subscribed-bucket list, the last bucket and file opened, the default name and two flags.
 * The bucket list is a comma-separated string of "bucketGuid_name" entries, which Synchro edits
 * through RegistryGuidCSV. GetBuckets turns that list into bucket records through TableActions.
 * Every getter falls back to a default when its value is absent.
 */
using Microsoft.Win32;
using Synchro.ATMS.Integration.Model;
using System;
using System.Collections.Generic;

namespace Synchro.ATMS.Integration.Actions
{
    public class RegistryActions
    {
        private String REGISTRY_KEY_SYNCHRO_BUCKETS = "SynchroSubscribedBuckets";
        private String REGISTRY_KEY_CLIENT_GUID = "ClientGUID";
        private String REGISTRY_KEY_DEFAULT_NAME = "Name";
        private String REGISTRY_KEY_NOTIFICATIONS_ACTIVE = "NotificationsActive";
        private String REGISTRY_KEY_BUCKETS_CHANGED = "BucketsChanged";
        private String REGISTRY_KEY_LAST_BUCKETGUID = "LastBucket";
        private String REGISTRY_KEY_LAST_FILEGUID = "LastFile";
        private RegistryKey registryKey;

        public RegistryActions()
        {
            // The key is opened writable because every setter writes through it. It is created on
            // first run when it does not exist yet.
            registryKey = Registry.CurrentUser.OpenSubKey(@"Software\Syrolio\SynchroATMSIntegration", true);
            if (registryKey == null)
            {
                registryKey = Registry.CurrentUser.CreateSubKey(@"Software\Syrolio\SynchroATMSIntegration");
            }
        }

        public List<IntegrationBucket> GetBuckets()
        {
            List<string> registryBucketGuidList;
            try
            {
                // A value of any type other than string fails this cast; the exception is logged
                // and rethrown to the caller.
                string guidsCSV = (String)registryKey.GetValue(REGISTRY_KEY_SYNCHRO_BUCKETS, "");
                if (guidsCSV.Length > 0)
                {
                    registryBucketGuidList = new List<string>(guidsCSV.Split(','));
                }
                else
                {
                    registryBucketGuidList = new List<string>();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError("Error in reading registry for buckets ", ex);
                throw;
            }

            List<string> cloudBucketGuidList = new List<string>();
            foreach (String bucket in registryBucketGuidList)
            {
                // Keeps only the text before the first underscore. For "a1b2_Jane,c3d4_Bob" the
                // list becomes ["a1b2", "c3d4"]. An absent or empty value gives an empty list.
                string[] bucketGuidItem = bucket.Split('_');
                cloudBucketGuidList.Add(bucketGuidItem[0]);
            }

            // A new TableActions is built on every call rather than reusing the caller's.
            TableActions tableActions = new TableActions();
            return tableActions.GetBucketsByGuidList(cloudBucketGuidList);
        }

        public string GetClientId()
        {
            String clientId = (String)registryKey.GetValue(REGISTRY_KEY_CLIENT_GUID, "");
            // The id is generated once and stored, so later runs reuse it. Synchro uses it as both
            // the client id and the subscription id.
            if (clientId == "")
            {
                try
                {
                    clientId = Guid.NewGuid().ToString();
                    registryKey.SetValue(REGISTRY_KEY_CLIENT_GUID, clientId);
                }
                catch (Exception ex)
                {
                    Logger.LogError("Exception while setting client GUID registry key", ex);
                    // When the write fails the id is not stored, so the next call generates a
                    // different one.
                    return "";
                }
            }
            return clientId;
        }

        public string LastBucketGuid
        {
            get
            {
                return (String)registryKey.GetValue(REGISTRY_KEY_LAST_BUCKETGUID, "");
            }

            set
            {
                registryKey.SetValue(REGISTRY_KEY_LAST_BUCKETGUID, value);
            }
        }

        public string LastFileGuid
        {
            get
            {
                return (String)registryKey.GetValue(REGISTRY_KEY_LAST_FILEGUID, "");
            }

            set
            {
                registryKey.SetValue(REGISTRY_KEY_LAST_FILEGUID, value);
            }
        }

        public string RegistryGuidCSV
        {
            get
            {
                return (String)registryKey.GetValue(REGISTRY_KEY_SYNCHRO_BUCKETS, "");
            }
            set
            {
                // Joining a one-element array adds no comma, so this stores value as given, or an
                // empty string when value is null.
                registryKey.SetValue(REGISTRY_KEY_SYNCHRO_BUCKETS, String.Join(",", new string[] { value }));
            }
        }

        public bool RegistryNotificationsActive
        {
            get
            {
                // Defaults to true when unset. SetValue stores a bool as its text "True" or
                // "False", which Convert.ToBoolean parses back.
                return Convert.ToBoolean(registryKey.GetValue(REGISTRY_KEY_NOTIFICATIONS_ACTIVE, true));
            }
            set
            {
                registryKey.SetValue(REGISTRY_KEY_NOTIFICATIONS_ACTIVE, value);
            }
        }

        public bool BucketsChangedFlag
        {
            get 
            {
                // Also defaults to true, so a key that was never written reads as changed.
                return Convert.ToBoolean(registryKey.GetValue(REGISTRY_KEY_BUCKETS_CHANGED, true));
            }
            set
            {
                registryKey.SetValue(REGISTRY_KEY_BUCKETS_CHANGED, value);
            }
        }

        /// <summary>
        /// Gets or sets the default user name stored in the registry.
        /// </summary>
        public string DefaultName
        {
            get 
            {
                // Returns an empty string when no name was saved. Synchro.SubscribeToBucket falls
                // back to this value when it is given an empty name.
                return GetDefaultFullNameFromRegistry();
            }

            set 
            {
                SetDefaultFullNameToRegistry(value);
            }
        }

        /// <summary>
        /// This method gets the user name (full name) from the registry.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultFullNameFromRegistry()
        {
            return (String)registryKey.GetValue(REGISTRY_KEY_DEFAULT_NAME, "");
        }

        /// <summary>
        /// This method saved the default user name (fullname) in the registry.
        /// </summary>
        /// <param name="fullName"></param>
        public void SetDefaultFullNameToRegistry(String fullName)
        {
            registryKey.SetValue(REGISTRY_KEY_DEFAULT_NAME, fullName);
        }
    }
}
