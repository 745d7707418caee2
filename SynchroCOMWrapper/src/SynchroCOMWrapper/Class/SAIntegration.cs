/*
 * Wraps a Synchro instance behind the COM interface so a native host can list buckets, subscribe,
 * upload timing files and pull them back as staging JSON. Init must run first, because it builds
 * the Synchro object that every other interface method calls through, and it can also keep a
 * native function pointer for IntermediaryCallBack to invoke. An upload goes from host JSON
 * through SynchroIntermediate validation and ring-and-barrier conversion, then to data-contract
 * JSON inside an IntegrationFile. A download reads a file's data, strips the BOM, parses the
 * pattern date and imports the data through SynchroIntermediate.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using IntegrationAPI.API;
using IntegrationAPI.Actions;
using IntegrationAPI.Model;

namespace SynchroCOMWrapper.Class
{
    [Guid("BC958210-0B19-46C6-BE0F-0B94C8BAAE4E"), ComVisible(true)]
    public class SAIntegration : ISAIntegration
    {
        /// <summary>
        /// Stays IntPtr.Zero when Init gets 0; in that case Synchro is built with a null callback.
        /// </summary>
        IntPtr CallbackPointer;
        TableActions tableActions;

        /// <summary>
        /// Null until Init succeeds; every ISAIntegration method other than Init dereferences it.
        /// </summary>
        private Synchro synchroAPI { get; set; }

        public void Init(int nativeCallback, string configFilePath)
        {
            // The check runs before Synchro is built, so a failed check throws and leaves
            // synchroAPI null.
            if (!CheckRegistryPermissions())
                throw new Exception(Common.ExceptionMessageRegistryPermissionsDenied);

            try
            {
                synchroAPI = nativeCallback == 0 ? new Synchro(null, configFilePath) : new Synchro(IntermediaryCallBack, configFilePath);

                if (nativeCallback != 0)
                {
                    // The int is widened into an IntPtr, so the callback address the host passes
                    // must fit in 32 bits.
                    CallbackPointer = new IntPtr(nativeCallback);
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Access is probed by reading DefaultName and discarding the value; any exception while
        /// constructing or reading counts as denied.
        /// </summary>
        public bool CheckRegistryPermissions()
        {
            try
            {
                RegistryActions registryActions = new RegistryActions();

                string value = registryActions.DefaultName;

                return true;
            }
            catch (Exception exception)
            {
                return false;
            }
        }

        private void IntermediaryCallBack(string message)
        {
            // The stored pointer is converted into a delegate again on every message.
            NativeCallback native = (NativeCallback)Marshal.GetDelegateForFunctionPointer(CallbackPointer, typeof(NativeCallback));
            native(0, message);
        }

        private string NullToEmptyString(string s)
        {
            return s ?? "";
        }

        public string GetBucketGUIDAgencyList()
        {
            var list = new List<string>();
            foreach (var bucket in synchroAPI.GetBuckets())
            {
                // Each bucket becomes Id|ATMSAgencyID|ATMSName|ExchangeFolderName. For example,
                // two buckets give "g1|a1|n1|f1`g2|a2|n2|f2".
                list.Add(bucket.Id.ToString() + "|" +
                    bucket.ATMSAgencyID + "|" +
                    bucket.ATMSName + "|" +
                    bucket.ExchangeFolderName);
            }
            // Buckets are separated by a backtick, and an empty bucket list yields an empty
            // string.
            return string.Join("`", list.ToArray());
        }

        public string GetAllFileGUIDsCSV()
        {
            var list = new List<string>();
            // Makes one GetFiles call per bucket and flattens every file Id into a comma-separated
            // list, which is empty when there are none.
            foreach (var bucket in synchroAPI.GetBuckets())
            {
                foreach (var file in synchroAPI.GetFiles(bucket))
                {
                    list.Add(file.Id.ToString());
                }
            }
            return string.Join(",", list);
        }

        /// <summary>
        /// This and the following getters and setters pass straight through to Synchro properties,
        /// with nothing cached here.
        /// </summary>
        public void SetNotificationsActive(bool aNotificationsActive)
        {
            this.synchroAPI.RegistryNotificationsActive = aNotificationsActive;
        }

        public bool GetNotificationsActive()
        {
            return this.synchroAPI.RegistryNotificationsActive;
        }

        public string GetFileDataForBucket(string bucketGuid)
        {
            return this.synchroAPI.GetFileDataForBucket(bucketGuid);
        }

        public string GetLastBucketGUID()
        {
            return this.synchroAPI.RegistryLastBucketGuid;
        }

        public void SetLastBucketGUID(string abucketGuid)
        {
            this.synchroAPI.RegistryLastBucketGuid = abucketGuid;
        }

        public string GetLastFileGUID()
        {
            return this.synchroAPI.RegistryLastFileGuid;
        }

        public void SetLastFileGUID(string aFileGuid)
        {
            this.synchroAPI.RegistryLastFileGuid = aFileGuid;
        }

        public bool SubscribeToBucket(string bucketGuid, string fullName)
        {
            // Null arguments from the COM caller become empty strings before reaching Synchro;
            // UnsubscribeFromBucket does not do this.
            fullName = NullToEmptyString(fullName);
            bucketGuid = NullToEmptyString(bucketGuid);
            return synchroAPI.SubscribeToBucket(bucketGuid, fullName);
        }

        public bool UnsubscribeFromBucket(string bucketGuid)
        {
            return synchroAPI.UnsubscribeFromBucket(bucketGuid);
        }

        public string GetFilesForBucket(string bucketGuid)
        {
            return synchroAPI.GetFilesForBucket(bucketGuid);
        }

        public string UploadFile(string Data, string IntersectionName, string SynchroNodeID, string SynchroPatternLabel, string SynchroNotes, string bucketGuid, string ATMSControllerId)
        {
            // Read data, perform operations on it, then export to JSON
            string returnString = ("");
            // Data is the host's JSON for a SynchroIntermediate. If either of the next two steps
            // returns a non-empty string, that error text goes straight back to the host and
            // nothing is uploaded.
            SynchroIntermediate integration_Data = JsonConvert.DeserializeObject<SynchroIntermediate>(Data);
            returnString = integration_Data.ExportValidate();
            if (returnString != "")
                return returnString;

            returnString = integration_Data.ConvertRingAndBarrier();
            if (returnString != "")
                return returnString;

            DataContractAccess dataContractAccess = integration_Data.ToDataContract();

            IntegrationFile file = new IntegrationFile();
            // Guid.Parse throws on a malformed bucketGuid, and nothing in this method catches the
            // exception, so it reaches the COM caller.
            file.BucketID = Guid.Parse(bucketGuid);
            file.SynchroNodeID = SynchroNodeID;
            file.IntersectionName = IntersectionName;
            file.NoteInfo = SynchroNotes;
            file.SynchroPatternLabel = SynchroPatternLabel;
            file.LastModified = DateTime.UtcNow;
            file.Active = true;
            // The uploader is recorded as Synchro's clientId.
            file.CreatedById = synchroAPI.clientId;
            file.ATMSControllerID = ATMSControllerId;
            file.Data = dataContractAccess.ToJson();

            // The bucket object is looked up separately, by the GUID string, for the upload call.
            IntegrationBucket bucket = synchroAPI.GetBucketByGuid(bucketGuid);
            bool success = synchroAPI.UploadFile(file, bucket);

            // An empty string signals success, matching the error-string convention of the earlier
            // steps.
            return success ? "" : "Upload failed.";
        }

        /// <summary>
        /// Not part of ISAIntegration; GetStagingData uses it. On success it returns the imported
        /// SynchroIntermediate serialized as JSON; otherwise it returns ImportATMSJSON's error
        /// text.
        /// </summary>
        public string ImportToStaging(string timingData, DateTime patternDateTime)
        {
            string returnString = "";
            SynchroIntermediate integration_Data = new SynchroIntermediate();

            returnString = integration_Data.ImportATMSJSON(timingData, patternDateTime);
            if (returnString.Length == 0)
            {
                return JsonConvert.SerializeObject(integration_Data);
            }
            else
            {
                return returnString;
            }
        }

        public string ValidateStagingData(string fileGuid, string bucketGuid, string dateTime)
        {
            try
            {
                // The file object is built from the two GUIDs rather than fetched. Bad GUIDs or a
                // failed GetFileData therefore land in the outer catch, which returns the bare
                // exception message.
                IntegrationFile file = new IntegrationFile(Guid.Parse(fileGuid), Guid.Parse(bucketGuid));
                if(file != null)
                {
                    string timingData = synchroAPI.GetFileData(file).Data;
                    // remove any BOM that has been included in the file
                    timingData = timingData.Trim('\uFEFF');
                    // dateTime must match MM/dd/yyyy HH:mm:ss exactly, with two-digit fields and a
                    // 24-hour clock; any other shape throws FormatException into the outer catch.
                    DateTime pDateTime = DateTime.ParseExact(dateTime, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    try
                    {
                        // The data is imported first as a check. Only when that import reports no
                        // error is it validated on a fresh instance, and the validation string is
                        // returned.
                        string returnString = new SynchroIntermediate().ImportATMSJSON(timingData, pDateTime);
                        if(returnString.Length == 0)
                        {
                            SynchroIntermediate sInterm = new SynchroIntermediate();
                            return sInterm.ValidateATMSJSON(timingData, pDateTime);
                        } else
                        {
                            return returnString;
                        }
                    } catch (Exception ie)
                    {
                        // Import and validation exceptions get this prefix, while lookup and date
                        // errors return the bare message.
                        return "File import encountered an error. Error message = " + ie.Message;
                    }
                }
                else
                {
                    return "Could not find the file requested.";
                }

            } catch (Exception e)
            {
                return e.Message;
            }
         }

        public string GetStagingData(string fileGuid, string bucketGuid, string dateTime)
        {
            try
            {
                IntegrationFile file = new IntegrationFile(Guid.Parse(fileGuid), Guid.Parse(bucketGuid));
                if (file != null)
                {
                    string timingData = synchroAPI.GetFileData(file).Data;
                    // remove any BOM that has been included in the file
                    timingData = timingData.Trim('\uFEFF');
                    DateTime pDateTime = DateTime.ParseExact(dateTime, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    string returnString = "";
                    try
                    {
                        // Uses the same lookup, BOM and date steps as ValidateStagingData, but on
                        // success it returns the staging JSON from ImportToStaging.
                        returnString = ImportToStaging(timingData, pDateTime);
                    }
                    catch (Exception ie)
                    {
                        returnString = "File import encountered an error. Error message = " + ie.Message;
                    }
                    return returnString;
                }
                else
                {
                    return "Could not find the file requested.";
                }

            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Retrieve the full name for the user associated with a bucket
        /// </summary>
        /// <param name="bucketGuid">GUID of the bucket to get the full name for</param>
        public string GetFullNameForBucket(string bucketGuid)
        {
            // new Guid throws on a malformed string, and the exception is not caught here.
            Guid guid = new Guid(bucketGuid);
            return synchroAPI.GetFullNameForBucketFromRegistry(guid);
        }


        public string GetDefaultFullName()
        {
            return synchroAPI.GetDefaultFullName();
        }

        public void SetDefaultFullName(string fullName)
        {
            synchroAPI.SetDefaultFullName(fullName);
        }
    }
}
