using Synchro.ATMS.Integration.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Synchro.ATMS.Integration.Actions;

namespace Synchro.ATMS.Integration.API
{
    /// <summary>
    /// This is the base of the API. Construction checks the clock, then connects the table and blob
    /// services. Any failure throws, so no instance exists without both services.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Every exception message below starts with this prefix.
        /// </summary>
        public static readonly string ErrorPrefix = @"Error: ";
        public static readonly string ExceptionMessageSystemClockDriftExceedsThreshold = ErrorPrefix + @"The system clock has drifted more than 15 minutes. Please update the System clock to proceed.";
        public static readonly string ExceptionMessageCannotConnect = ErrorPrefix + @"Cannot connect to Syrolio cloud services.";
        public static readonly string ExceptionMessageRegistryPermissionsDenied = ErrorPrefix + @"User does not have permissions to access the registry.";
        public static readonly string ExceptionMessageUploadBucketDoesntExist = ErrorPrefix + "Bucket that you are trying to upload the file to does not exist.";
        public static readonly string ExceptionMessageMaxBucketsReached = ErrorPrefix + "You have reached the maximum number of buckets that can be subscribed to. Please delete existing buckets before proceeding.";
        public static readonly string ExceptionMessageNameLengthMax = ErrorPrefix + "The length of your name cannot exceed 40 characters total.";
        public static readonly string ExceptionMessageSubscribeBucketDoesntExist = ErrorPrefix + "The bucket that you are trying to subscribe to does not exist.";

        /// <summary>
        /// This field is static and writable, so a change applies to every instance.
        /// </summary>
        public static string uriRefreshSubscriptions = @"http://localhost:80/atmsIntegrationRefreshSubscriptions/";
        //--------------------------------------------Member Variables---------------------------------------------
        protected RegistryActions registryActions;
        protected TableActions tableActions;
        protected ServiceBusActions serviceBusActions;
        protected BlobActions blobActions;
        protected readonly int MAXIMUM_NUMBER_OF_BUCKETS = 2000;
        public DateTime start;
        public string clientId;
        public string subscriptionId;
        //----------------------------------------------------------------------------------------------------------

        /// <summary>
        /// Common API constructor.
        /// </summary>
        public Common()
        {
            // Logging is left however it was configured elsewhere.
            CreateServices();
        }
        public Common(string configFilePath) 
        {
            // Logging is configured before CreateServices so that its debug lines reach the
            // configured log.
            InitConfigFromFilepath(configFilePath);
            CreateServices();
        }

        /// <summary>
        /// Initializes the configuration for Log4Net
        /// </summary>
        /// <param name="configFilePath"></param>
        public void InitConfigFromFilepath(string configFilePath)
        {
            // Only the first configuration takes effect; a path whose file does not exist is
            // ignored without error.
            if (!log4net.LogManager.GetRepository().Configured)
            {
                System.IO.FileInfo configFile = new System.IO.FileInfo(configFilePath);
                if (configFile.Exists)
                {
                    log4net.Config.XmlConfigurator.Configure(configFile);
                }
            }
        }

        private void CreateServices()
        {
            Logger.LogDebug("Instance created for Common API class.");

            // This check runs first, so a clock that is off by more than 15 minutes fails with its
            // own message before any connection is tried.
            if (DoesSystemClockDriftExceedThreshold())
            {
                Logger.LogDebug(ExceptionMessageSystemClockDriftExceedsThreshold);
                throw new Exception(ExceptionMessageSystemClockDriftExceedsThreshold);
            }

            try
            {
                // Callers see only ExceptionMessageCannotConnect; the underlying exception is only
                // logged.
                tableActions = new TableActions();
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Could not connect to Syrolio cloud Table Actions service.", ex);
                throw new Exception(ExceptionMessageCannotConnect);
            }
            try
            {
                blobActions = BlobActions.GetInstance();
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Could not connect to Syrolio cloud Blob Actions service.", ex);
                throw new Exception(ExceptionMessageCannotConnect);
            }

            Logger.LogDebug("Instance of tableActions created.");
        }

        /// <summary>
        /// The difference counts in either direction, and exactly 15 minutes still passes. Example:
        /// server 12:00, local 12:16 gives 16 &gt; 15, so the check fails.
        /// </summary>
        private bool DoesSystemClockDriftExceedThreshold(double thresholdInMinutes = 15)
        {
            return Math.Abs(GetUTCTimeFromNIST().Subtract(DateTime.UtcNow).TotalMinutes) > thresholdInMinutes;
        }

        private DateTime GetUTCTimeFromNIST()
        {
            // If the request fails or the reply has no parsable time, the local clock is returned,
            // so the drift is 0 and the check passes.
            DateTime result = DateTime.UtcNow;
            try
            {
                // This setting is process-wide and applies to every later connection, not just
                // this request.
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(IntegrationSettings.TimeServerUrl);
                request.Method = "GET";
                // The timeout is in milliseconds, so constructing Common can wait up to about 4
                // seconds here.
                request.Timeout = 4000;
                request.Accept = "text/html, application/xhtml+xml, */*";
                request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
                request.ContentType = "application/x-www-form-urlencoded";
                request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    StreamReader stream = new StreamReader(response.GetResponseStream());
                    string html = stream.ReadToEnd();
                    // This takes the text of the first time="..." attribute in the reply. With no
                    // match it yields "", and Convert.ToInt64 then throws into the catch below.
                    string time = Regex.Match(html, @"(?<=\btime="")[^""]*").Value;
                    // The value is read as microseconds since 1970 and divided down to
                    // milliseconds. Example: time="1500000" gives 1500 ms, which is 1970-01-01
                    // 00:00:01.5.
                    double milliseconds = Convert.ToInt64(time) / 1000.0;
                    result = new DateTime(1970, 1, 1).AddMilliseconds(milliseconds);
                }
                else
                {
                    Logger.LogDebug($"Error in Getting UTC from NIST server. Response Status Code: {response.StatusCode}");
                }
            }
            catch (Exception ex)
            {
                Logger.LogDebug("Exception in Getting UTC from NIST server. Exception Message: " + ex.Message + ", Inner: " + ex.InnerException);
                result = DateTime.UtcNow;
            }
            return result;
        }

        /// <summary>
        /// Retrieves the list of all the files present in the given <paramref name="bucket"/>.
        /// </summary>
        /// <param name="bucket">The bucket for which the list of files need to be retrieved.</param>
        /// <returns>Returns the list of all the files present in the given bucket.</returns>
        public List<IntegrationFile> GetFiles(IntegrationBucket bucket)
        {
            Logger.LogDebug("Common.GetFiles called for Bucket Id = " + bucket.RowKey);
            return tableActions.GetFilesForBucket(bucket);
        }

        /// <summary>
        /// Gets the information about a <paramref name="file"/> from the cloud.
        /// </summary>
        /// <param name="file">The file whose information need to be retrieved. The <see cref="IntegrationFile.Id"/> uniquely identifies the file.</param>
        /// <returns>Returns the <paramref name="file"/>'s information</returns>
        public IntegrationFile GetFileData(IntegrationFile file)
        {
            Logger.LogDebug("Common.GetFileData called for File Id = " + file.Id.ToString());
            return tableActions.GetFileData(file);
        }

        /// <summary>
        /// Deletes the <paramref name="file"/> from the cloud.
        /// </summary>
        /// <param name="file">The file that needs to be deleted. The <see cref="IntegrationFile.Id"/> uniquely identifies the file.</param>
        /// <returns></returns>
        public bool DeleteFile(IntegrationFile file)
        {
            Logger.LogInfo("Common.DeleteFile called for File Id = " + file.Id.ToString());
            return tableActions.DeleteFile(file);
        }

        /// <summary>
        /// Uploads a <paramref name="file"/> to the given <paramref name="bucket"/>.
        /// </summary>
        /// <param name="file">The file that needs to be uploaded. The <see cref="IntegrationFile.Id"/> uniquely identifies the file.</param>
        /// <param name="bucket">The bucket to which the <paramref name="file"/> is being uploaded to. The <see cref="IntegrationBucket.RowKey"/> uniquely identifies the bucket.</param>
        /// <returns>Returns true if the <paramref name="file"/> is successfully uploaded to the <paramref name="bucket"/> in the cloud. Returns false otherwise.</returns>
        protected bool UploadFile(IntegrationFile file, IntegrationBucket bucket)
        {
            Logger.LogDebug("Common.UploadFile called for File Id = " + file.Id.ToString() + " to Bucket, Id = " + bucket.RowKey + " From Client Id = " + subscriptionId);

            // A missing bucket throws instead of returning false, so false only means the record
            // write failed.
            if (!tableActions.DoesBucketExist(bucket))
            {
                Logger.LogError(ExceptionMessageUploadBucketDoesntExist);
                throw new Exception(ExceptionMessageUploadBucketDoesntExist);
            }
   
            FileEntityBlobData customFileEntity = new FileEntityBlobData(file, bucket);
            bool success = tableActions.UploadFileEntity(customFileEntity);
            if (success)
            {
                // The notification is sent only after the record is stored, on the topic named by
                // the bucket's RowKey. UploadFileToS3 sends the same message format.
                serviceBusActions.SendMessage(bucket.RowKey, $"FileUploaded,{bucket.RowKey},{customFileEntity.RowKey},{subscriptionId}");
                Logger.LogInfo("Successfully uploaded file, Id = " + file.Id.ToString() + " to Bucket, Id " + bucket.RowKey);
            }
            else
            {
                Logger.LogError("Could not upload file, Id = " + file.Id.ToString() + " to Bucket, Id " + bucket.RowKey);
            }
            return success;
        }


        /// <summary>
        /// Gets the information about a <paramref name="fileId"/> from the cloud.
        /// </summary>
        /// <param name="fileId">The file id whose information need to be retrieved.</param>
        /// <returns>Returns the file's information</returns>
        public IntegrationFile GetFileByGuid(string fileId)
        {
            return tableActions.GetFileByGuid(fileId);
        }

        /// <summary>
        /// Checks whether the bucket exists in the cloud.
        /// </summary>
        /// <param name="bucketId">The bucket id that needs to be checked.</param>
        /// <returns>True if the given bucket exists, else false.</returns>
        public bool BucketExists(string bucketId)
        {
            return tableActions.DoesBucketExist(bucketId);
        }

        /// <summary>
        /// Checks whether the file exists in the cloud.
        /// </summary>
        /// <param name="fileId">The file id that needs to be checked.</param>
        /// <returns>True if the given file exists, else false.</returns>
        public bool FileExists(Guid fileId)
        {
            return tableActions.DoesFileExist(fileId.ToString());
        }

        /// <summary>
        /// Gets the file information present in the cloud.
        /// </summary>
        /// <param name="fileId">The file id whose information needs to be retrieved.</param>
        /// <param name="bucketId">The bucket id that the file belongs to.</param>
        /// <returns>Returns the fileInfo object for the given file.</returns>
        public Model.FileInfo GetFileInfo(Guid fileId, Guid bucketId)
        {
            // Only the key fields are set here; GetFileData supplies the rest.
            IntegrationFile file = new IntegrationFile(fileId)
            {
                BucketID = bucketId
            };
            return new Model.FileInfo(GetFileData(file));
        }
    }
}
