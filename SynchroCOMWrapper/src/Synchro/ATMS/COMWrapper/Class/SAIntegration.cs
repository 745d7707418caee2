using Newtonsoft.Json;
using Synchro.ATMS.Integration.Actions;
using Synchro.ATMS.Integration.API;
using Synchro.ATMS.Integration.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Synchro.ATMS.COMWrapper.Class
{
    /// <summary>
    /// COM clients find this class by this Guid.
    /// </summary>
    [Guid("BC958210-0B19-46C6-BE0F-0B94C8BAAE4E")]
    [ComVisible(true)]
    public class SAIntegration : ISAIntegration
    {
        private SynchroAPIHelper synchroAPISupport = new SynchroAPIHelper();
        private IntPtr CallbackPointer;

        #region basic integration support
        /// <summary>
        /// Initializes the API helper, optionally with a native callback
        /// </summary>
        public void Init(int nativeCallback, string configFilePath)
        {
            // The check runs before the helper is replaced, so a failure leaves the previous
            // helper in place.
            if (CheckRegistryPermissions() == false)
            {
                throw new Exception(AtmsMessages.ExceptionMessageRegistryPermissionsDenied);
            }

            // nativeCallback carries a function pointer as an int; 0 means no callback.
            if (nativeCallback == 0)
                synchroAPISupport = new SynchroAPIHelper(null);
            else
                synchroAPISupport = new SynchroAPIHelper(IntermediaryCallBack);

            // This is set only together with handing IntermediaryCallBack to the helper, so that
            // callback is only given out when a pointer exists.
            if (nativeCallback != 0)
                CallbackPointer = new IntPtr(nativeCallback);
        }

        /// <summary>
        /// Returns comma seperated bucket Guids
        /// </summary>
        public string GetBucketGUIDAgencyList()
        {
            List<string> bucketGuids = new List<string>();

            var buckets = synchroAPISupport.GetBucketsFromRegistry();
            foreach (var bucket in buckets)
            {
                if (!String.IsNullOrEmpty(bucket.BucketId))
                {
                    // Fields are joined by | and entries by a backtick, so these fields must not
                    // contain either character. Buckets without an id are skipped, and no buckets
                    // gives "".
                    bucketGuids.Add($"{bucket.BucketId}|{bucket.CreatedById}|{bucket.ATMSAgencyName}|{bucket.ExchangeFolderName}");
                }
            }

            return string.Join("`", bucketGuids.ToArray());
        }

        /// <summary>
        ///  Returns comma seperated file Guids from all Buckets
        /// </summary>
        public string GetAllFileGUIDsCSV()
        {
            List<string> list = new List<string>();

            List<BucketsDataModel> buckets = synchroAPISupport.GetBucketsFromRegistry();
            foreach (BucketsDataModel bucket in buckets)
            {
                List<string> values = synchroAPISupport.GetFileIds(bucket.BucketId);
                foreach (string fileId in values)
                {
                    list.Add(fileId);
                }
            }
            // Unlike GetBucketGUIDAgencyList, buckets with an empty id are not skipped, and
            // duplicate file ids are kept.
            return string.Join(",", list);
        }

        /// <summary>
        /// Returns the file metadata for a specified bucket Guid
        /// </summary>
        public List<TimingFileDataModel> GetAllFilesMetadataByBucketId(string aBucketGuid)
        {
            return synchroAPISupport.getFilesInBucket(aBucketGuid);
        }

        /// <summary>
        /// Returns a list of Sunbscriptions for a given CLientID
        /// </summary>
        public List<SubscriptionModel> GetsubscriptionsByClientId()
        {
            return synchroAPISupport.GetsubscriptionsByClientId();
        }

        /// <summary>
        /// Get the list of Buckets for a given CLientID
        /// </summary>
        public List<BucketsDataModel> GetbucketsByClientId()
        {
            return synchroAPISupport.GetBucketsByClientId();
        }

        /// <summary>
        /// Creates a bucket and subscription
        /// </summary>
        public bool CreateBucket(BucketsDataModel bucket)
        {
            string bucketId = synchroAPISupport.CreateBucket(bucket);
            // Returns true only when the helper returns a non-empty bucket id.
            if (!string.IsNullOrEmpty(bucketId))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Deletes a bucket and all subscriptions
        /// </summary>
        public bool DeleteBucket(string bucketId)
        {
            return synchroAPISupport.DeleteBucket(bucketId);
        }

        /// <summary>
        /// Sets the NotificationsActive property in the registry
        /// </summary>
        public void SetNotificationsActive(bool aNotificationsActive)
        {
            synchroAPISupport.RegistryNotificationsActive = aNotificationsActive;
        }

        /// <summary>
        /// Gets the NotificationsActive property in the registry
        /// </summary>
        public bool GetNotificationsActive()
        {
            return synchroAPISupport.RegistryNotificationsActive;
        }

        /// <summary>
        /// Get the string value of the bucketguid from teh registry
        /// </summary>
        public string GetLastBucketGUID()
        {
            return synchroAPISupport.RegistryLastBucketGuid;
        }

        /// <summary>
        /// Set the string value of the bucketguid from teh registry
        /// </summary>
        public void SetLastBucketGUID(string abucketGuid)
        {
            synchroAPISupport.RegistryLastBucketGuid = abucketGuid;
        }

        /// <summary>
        /// Get the last file guid used
        /// </summary>
        public string GetLastFileGUID()
        {
            return synchroAPISupport.RegistryLastFileGuid;
        }

        /// <summary>
        /// Set the last file guid used
        /// </summary>
        public void SetLastFileGUID(string aFileGuid)
        {
            synchroAPISupport.RegistryLastFileGuid = aFileGuid;
        }

        /// <summary>
        /// Subscribes to a bucket
        /// </summary>
        public bool SubscribeToBucket(string bucketGuid, string fullName)
        {
            // Nulls from COM callers become empty strings before reaching the helper.
            fullName = NullToEmptyString(fullName);
            bucketGuid = NullToEmptyString(bucketGuid);

            return synchroAPISupport.SubscribeToBucket(bucketGuid, fullName);
        }

        /// <summary>
        /// Unsubscribes from a bucket
        /// </summary>
        public bool UnsubscribeFromBucket(string bucketGuid)
        {
            return synchroAPISupport.UnsubscribeFromBucket(bucketGuid);
        }

        /// <summary>
        /// Returns comma seperated file Guids for a specified bucket Guid
        /// </summary>
        public string GetFilesForBucket(string bucketGuid)
        {
            return synchroAPISupport.GetCommaSeperatedFileIdsForBucket(bucketGuid);
        }
        #endregion

        /// <summary>
        /// Converts the exported data and uploads the file settings.
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="SynchroNotes"></param>
        /// <param name="bucketGuid"></param>
        /// <param name="ATMSControllerId"></param>
        /// <returns></returns>
        public string UploadFile(string Data, string IntersectionName, string SynchroNodeID, string SynchroPatternLabel, string SynchroNotes, string bucketGuid , string ATMSControllerId)
        {
            #region Convert to Data Contract then to Timing Data Model

            // Returns "" on success and an error message otherwise. Export validation, then
            // ring-and-barrier conversion, each return before anything is written.
            SynchroIntermediate intermediateModel;
            intermediateModel = JsonConvert.DeserializeObject<SynchroIntermediate>(Data);

            string exportValidationError = intermediateModel.ExportValidate();
            if (exportValidationError != "")
                return exportValidationError;

            string barrierRingConversionError = intermediateModel.ConvertRingAndBarrier();
            if (barrierRingConversionError != "")
                return barrierRingConversionError;

            DataContractAccess dc = intermediateModel.ToDataContract();

            // This value serves as the record Id and as the placeholder Data in the SQL record.
            // Data is replaced with the full JSON only for the S3 upload.
            string fileId = Guid.NewGuid().ToString(); 

            // Convert/Map to TimingFileDataModel
            TimingFileDataModel timingFile = new TimingFileDataModel()
            {
                Id = fileId, 
                BucketId = bucketGuid,
                SynchroNodeID = SynchroNodeID,
                IntersectionName = IntersectionName,
                NoteInfo = SynchroNotes,
                SynchroPatternLabel = SynchroPatternLabel,
                LastModified = DateTime.UtcNow,
                Data = fileId,
                Active = true,
                CreatedById = synchroAPISupport.RegistryClientGuid,
                ATMSControllerId = ATMSControllerId,
                CreatedByName = synchroAPISupport.GetFullNameForBucketFromRegistry(bucketGuid),
                CreatedByApp = "Synchro",
                DataType = "JSON"
            };
            #endregion

            #region Create timingfile record in SQL
            if (synchroAPISupport.DoesBucketExist(bucketGuid))
            {
                string AtmsFileId = synchroAPISupport.CreateTimingFile(timingFile);
                if (String.IsNullOrEmpty(AtmsFileId) == false)
                {
                    timingFile.Data = dc.ToJson();

                    // Save to S3
                    bool result = synchroAPISupport.UploadFileToS3(timingFile, bucketGuid);
                    if (result == false)
                    {
                        return "Upload failed.";
                    }
                    return "";
                }
            }
            else
            {
                return "Bucket doesn't exist";
            }
            #endregion

            // Reached when the bucket exists but CreateTimingFile returned no id.
            return "Timing file creation failed.";
        }

        /// <summary>
        /// Validates the ATMS JSON workoutput file that is in staging.
        /// </summary>
        /// <param name="fileGuid"></param>
        /// <param name="bucketGuid"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public string ValidateStagingData(string fileGuid, string bucketGuid, string dateTime)
        {
            string returnValidation;
            try
            {
                string fileData = synchroAPISupport.GetFileData(fileGuid);
                // Trim strips BOM characters from both ends so none reaches the JSON parser.
                fileData = fileData.Trim('\uFEFF');     //U+FEFF, Byte order mark (BOM).

                // The date must match this format exactly in invariant culture. Otherwise a
                // FormatException is returned by the outer catch as its bare message.
                DateTime patternDateTime = DateTime.ParseExact(dateTime, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                returnValidation = "";
                try
                {
                    SynchroIntermediate intermediate = new SynchroIntermediate();
                    string importError = intermediate.ImportATMSJSON(fileData, patternDateTime);

                    if (importError.Length == 0)
                    {
                        // Imported OK so perform full model validation before returning staging data model.
                        return new SynchroIntermediate().ValidateATMSJSON(fileData, patternDateTime);
                    }
                    else
                        return importError;
                }
                catch (Exception e)
                {
                    // Import and validation errors get this prefix; errors from fetching the file
                    // or parsing the date are returned without it.
                    returnValidation = "File import encountered an error. Error message = " + e.Message;
                }
            }
            catch (Exception e2)
            {
                return e2.Message;
            }
            return returnValidation;            
        }

        /// <summary>
        ///  Return a string containing the staging model in JSON format for specified file.
        /// </summary>
        /// <param name="fileGuid"></param>
        /// <param name="bucketGuid"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public string GetStagingData(string fileGuid, string bucketGuid, string dateTime)
        {
            string jsonStage;
            try
            {
                string fileData = synchroAPISupport.GetFileData(fileGuid);
                fileData = fileData.Trim('\uFEFF');     //U+FEFF, Byte order mark (BOM).                                            

                DateTime patternDateTime = DateTime.ParseExact(dateTime, "MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture);
               
                try
                {                    
                    // Both outcomes come back as a string: the serialized model or an error
                    // message.
                    jsonStage = ImportToStaging(fileData, patternDateTime);
                }
                catch (Exception be)
                {
                    jsonStage = "File import encountered an error. Error message = " + be.Message;
                }
            }
            catch (Exception e)
            {                
                return e.Message;
            }
            return jsonStage;
        }

        /// <summary>
        /// Gets the full name stored for the bucket.
        /// </summary>
        public string GetFullNameForBucket(string bucketGuid)
        {            
            // Parsing and reformatting gives the lowercase hyphenated form, so the registry lookup
            // matches regardless of braces or case. A null or malformed value throws.
            Guid aGuid = new Guid(bucketGuid);
            return this.synchroAPISupport.GetFullNameForBucketFromRegistry($"{aGuid}");
        }

        /// <summary>
        /// Gets the default full name of the computer running ATMS Integration DLL.
        /// </summary>
        public string GetDefaultFullName()
        {
            return this.synchroAPISupport.GetDefaultFullName();
        }

        /// <summary>
        /// Sets the default full name of the computer running ATMS Integration DLL.
        /// </summary>
        public void SetDefaultFullName(string fullName)
        {
            this.synchroAPISupport.SetDefaultFullName(fullName);
        }

        /// <summary>
        /// Get the file data associated with the bucketGuid
        /// </summary>
        /// <param name="bucketGuid"></param>
        /// <returns></returns>
        public string GetFileDataForBucket(string bucketGuid)
        {
            return this.synchroAPISupport.GetFileDataForBucket(bucketGuid);      
        }
        #region helper methods

        public bool CheckRegistryPermissions()
        {
            try
            {
                // Reading DefaultName serves as a probe; any exception gives false, not only a
                // permission error.
                var regX = new RegistryActions().DefaultName;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Intermediary callback that relegates the callback to the client with the message and data
        /// </summary>
        /// <param name="message"></param>
        private void IntermediaryCallBack(string message)
        {
            // The delegate is rebuilt from the stored pointer on every call, and the first
            // argument is always 0.
            NativeCallback callbackMethod = (NativeCallback)Marshal.GetDelegateForFunctionPointer(CallbackPointer, typeof(NativeCallback));
            callbackMethod(0, message);
        }

        /// <summary>
        /// Returns empty string if null
        /// </summary>
        private string NullToEmptyString(string s)
        {
            if (s == null) { return string.Empty; }
            return s;
        }
        #endregion helper methods

        #region CpputTest Methods

        /// <summary>
        /// Added to be compatible with new c++ Unit Test Project.
        /// </summary>
        /// <returns>A JSON string representing an instance of SynchroIntermediate
        /// </returns>
        public string ImportToStaging(string timingData, DateTime patternDateTime)
        {
            SynchroIntermediate intermediate = new SynchroIntermediate();
            string importError = intermediate.ImportATMSJSON(timingData, patternDateTime);

            // An empty error string means the import succeeded.
            if (importError.Length == 0)
            {
                return JsonConvert.SerializeObject(intermediate);
            }
            else
            {
                return importError;
            }
        }

        public string CreateTimingFile(TimingFileDataModel timingFile)
        {
            return this.synchroAPISupport.CreateTimingFile(timingFile);
        }

        public bool DeleteTimingFile(string fileId, string bucketId)
        {
            // Only Id and BucketId are set on the record passed for deletion.
            TimingFileDataModel timingFile = new TimingFileDataModel() { Id = fileId, BucketId = bucketId };
            return this.synchroAPISupport.DeleteFileFromTimingTable(timingFile);
        }

        public bool UploadFileToS3(TimingFileDataModel timingData, string bucket)
        {
            return this.synchroAPISupport.UploadFileToS3(timingData, bucket);
        }

        public bool GetFileFromS3(string fileId)
        {
            //  get data returns a blank string not null so just test on if data is returned
            string fileData = this.synchroAPISupport.GetFileData(fileId);
            if (fileData.Length > 0)
                return true;

            return false;
        }

        public bool DeleteFileFromS3(string fileId)
        {
            return this.synchroAPISupport.DeleteFileFromS3(fileId);
        }

        #endregion CppTest Methods
    }
}
