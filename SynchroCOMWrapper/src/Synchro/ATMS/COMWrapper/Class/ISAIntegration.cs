using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Synchro.ATMS.Integration.Model;

namespace Synchro.ATMS.COMWrapper.Class
{
    /// <summary>
    /// This GUID is the COM interface ID that clients bind to, so changing it breaks every client
    /// built against the current ID. COM clients also call members by their slot order in this
    /// interface, so reordering or inserting members shifts the slots of every member after them.
    /// </summary>
    [Guid("05460CBF-422D-46A3-9246-E9B04F059904")]
    [ComVisible(true)]
    public interface ISAIntegration
    {
        /// <summary>
        /// Gets a list of buckets in the form of a string array.
        /// </summary>
        /// <returns>Returns a string array of the GUIDs in CSV format</returns>
        string GetBucketGUIDAgencyList();

        /// <summary>
        /// Subscribes to a bucket with the passed bucket GUID
        /// </summary>
        /// <param name="bucketGuid"></param>
        /// <returns></returns>
        bool SubscribeToBucket(string bucketGuid, string fullName);

        void Init(int nativeCallback, string configFilePath);

        bool UnsubscribeFromBucket(string bucketGuid);

        string GetFilesForBucket(string bucketGuid);
        /// <summary>
        /// COM callers pass these arguments by position, so renaming them is harmless but
        /// reordering them is not.
        /// </summary>
        string UploadFile(string Data, string IntersectionName, string SynchroNodeID, string SynchroPatternLabel, string SynchroNotes, string bucketGuid, string ATMSControllerId);
        string GetStagingData(string fileGuid, string bucketGuid, string dateTime);
        string ValidateStagingData(string fileGuid, string bucketGuid, string dateTime);
        string GetFileDataForBucket(string bucketGuid);
        string GetFullNameForBucket(string bucketGuid);
        string GetDefaultFullName();
        void SetDefaultFullName(string fullName);
        /// <summary>
        /// Over COM, bool is marshalled as VARIANT_BOOL, so true arrives as -1 rather than 1.
        /// </summary>
        bool GetNotificationsActive();
        void SetNotificationsActive(bool aNotificationsActive);
        string GetLastBucketGUID();
        void SetLastBucketGUID(string abucketGuid);
        string GetLastFileGUID();
        void SetLastFileGUID(string aFileGuid);
        string GetAllFileGUIDsCSV();

        /// <summary>
        /// Gets list of all File Data
        /// </summary>
        /// <returns></returns>
        List<TimingFileDataModel> GetAllFilesMetadataByBucketId(string aBucketGuid);

         /// <summary>
         /// Gets list of Subscriptions by client ID
         /// </summary>
         /// <returns></returns>
         List<SubscriptionModel> GetsubscriptionsByClientId();

         /// <summary>
         /// Gets list all bucket by client ID
         /// </summary>
         /// <returns></returns>
         List<BucketsDataModel> GetbucketsByClientId();

        /// <summary>
        /// Create Bucket
        /// </summary>
        /// <returns></returns>
        bool CreateBucket(BucketsDataModel bucket);

        /// <summary>
        /// Delete a Bucket by BucketId 
        /// </summary>
        /// <returns></returns>
        bool DeleteBucket(string bucketBucketId);

        /// <summary>
        /// Create a Synchro file by adding the meta data for the file (TimingFile). This will also include
        /// the controllerId of the controller the file came from and the bucket Id of the bucket where the
        /// file will be stored.
        /// </summary>
        /// <returns></returns>
        string CreateTimingFile(TimingFileDataModel timingFile);

        /// <summary>
        /// Delete Synchro File Meta Data
        /// </summary>
        /// <returns></returns>
        bool DeleteTimingFile(string fileId, string bucketId);

        /// <summary>
        /// Uploads file to the bucket in use on S3
        /// </summary>
        /// <returns></returns>
        bool UploadFileToS3(TimingFileDataModel timingData, string bucket);


        /// <summary>
        /// Fetches file from s3
        /// </summary>
        /// <returns></returns>
        bool GetFileFromS3(string fileId);

        /// <summary>
        /// New members belong after this one so that the slots of existing members stay where
        /// current COM clients expect them.
        /// </summary>
        bool DeleteFileFromS3(string fileId);
    }
}
