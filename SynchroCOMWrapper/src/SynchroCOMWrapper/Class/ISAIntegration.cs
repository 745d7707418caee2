/*
 * Declares the COM-visible contract through which a native host subscribes to buckets, uploads and
 * downloads timing files, and reads or sets stored preferences, using only string, bool and int
 * parameters. Init takes the host's callback as an int function pointer, and NativeCallback is the
 * signature that pointer is turned back into.
 */
using System;
using System.Runtime.InteropServices;

namespace SynchroCOMWrapper.Class
{
    [Guid("05460CBF-422D-46A3-9246-E9B04F059904"), ComVisible(true)]
    public interface ISAIntegration
    {
        string GetBucketGUIDAgencyList();
        bool SubscribeToBucket(string bucketGuid, string fullName);
        void Init(int nativeCallback, string configFilePath);
        bool UnsubscribeFromBucket(string bucketGuid);
        string GetFilesForBucket(string bucketGuid);
        string UploadFile(string Data, string IntersectionName, string SynchroNodeID, string SynchroPatternLabel, string SynchroNotes, string bucketGuid, string ATMSControllerId);
        string GetStagingData(string fileGuid, string bucketGuid, string dateTime);
        string ValidateStagingData(string fileGuid, string bucketGuid, string dateTime);
        string GetFileDataForBucket(string bucketGuid);
        string GetFullNameForBucket(string bucketGuid);
        string GetDefaultFullName();
        void SetDefaultFullName(string fullName);
        bool GetNotificationsActive();
        void SetNotificationsActive(bool aNotificationsActive);
        string GetLastBucketGUID();
        void SetLastBucketGUID(string abucketGuid);
        string GetLastFileGUID();
        void SetLastFileGUID(string aFileGuid);
        string GetAllFileGUIDsCSV();
    }

    /// <summary>
    /// The only call shown passes 0 as intParam and the message text as strParam, marshalled as a
    /// UTF-16 LPWStr.
    /// </summary>
    public delegate void NativeCallback(int intParam, [MarshalAs(UnmanagedType.LPWStr)]string strParam);
}
