using Azure;
using Synchro.ATMS.Integration.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Synchro.ATMS.Integration.API
{
    /// <summary>
    /// The COM wrapper's access to the Syrolio cloud: the Synchro API plus bucket management and the two steps of an
    /// upload, the file record in the bucket's table and the file's data in blob storage.
    /// </summary>
    public class SynchroAPIHelper : Synchro
    {
        /// <summary>
        /// With a null callback, no bucket messages are delivered.
        /// </summary>
        public SynchroAPIHelper() : this(null)
        {
        }

        /// <param name="aCallback">Called with the messages of the subscribed buckets; null for none.</param>
        public SynchroAPIHelper(Action<string> aCallback) : base(aCallback)
        {
        }

        /// <summary>This client's guid (kept in the registry).</summary>
        public string RegistryClientGuid
        {
            get { return clientId; }
        }

        /// <summary>
        /// A bucket's RowKey is its id and its PartitionKey is the id of its creator.
        /// </summary>
        private static BucketsDataModel ToBucketsDataModel(IntegrationBucket bucket)
        {
            return new BucketsDataModel()
            {
                BucketId = bucket.RowKey,
                CreatedById = bucket.PartitionKey,
                ATMSAgencyName = bucket.ATMSName,
                ExchangeFolderName = bucket.ExchangeFolderName
            };
        }

        /// <summary>
        /// DataType is always the blob pointer. For records written by CreateTimingFile, Data holds
        /// the file's own id, which is also the name of its blob.
        /// </summary>
        private static TimingFileDataModel ToTimingFileDataModel(IntegrationFile file)
        {
            return new TimingFileDataModel()
            {
                Id = file.Id.ToString(),
                BucketId = file.BucketID.ToString(),
                ATMSControllerId = file.ATMSControllerID,
                SynchroNodeID = file.SynchroNodeID,
                SynchroPatternLabel = file.SynchroPatternLabel,
                IntersectionName = file.IntersectionName,
                NoteInfo = file.NoteInfo,
                LastModified = file.LastModified,
                Active = file.Active,
                CreatedById = file.CreatedById,
                CreatedByName = file.CreatedByName,
                CreatedByApp = file.CreatedByApp,
                DataType = DataTypes.DataTypeBlobPointer,
                Data = file.Data
            };
        }

        /// <summary>The buckets this client subscribed to.</summary>
        public List<BucketsDataModel> GetBucketsFromRegistry()
        {
            return GetBuckets().Select(ToBucketsDataModel).ToList();
        }

        /// <summary>The buckets this client created.</summary>
        public List<BucketsDataModel> GetBucketsByClientId()
        {
            return tableActions.GetBucketsByPartition(clientId).Select(ToBucketsDataModel).ToList();
        }

        /// <summary>This client's subscriptions, as kept in the registry (BUCKET_GUID_FULLNAME entries).</summary>
        public List<SubscriptionModel> GetsubscriptionsByClientId()
        {
            // Registry entries are "bucket_fullname" separated by commas, and empty entries are
            // skipped. Example: "b1_Ann,b2" gives (b1, Ann) and (b2, "").
            return registryActions.RegistryGuidCSV
                .Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(entry => entry.Split('_'))
                .Select(parts => new SubscriptionModel() { ClientId = clientId, BucketId = parts[0], FullName = parts.Length > 1 ? parts[1] : "" })
                .ToList();
        }

        /// <summary>
        /// Creates a bucket (owned by the model's CreatedById, else by this client) and its notification topic.
        /// </summary>
        /// <returns>The new bucket's guid, or "" when the bucket could not be created.</returns>
        public string CreateBucket(BucketsDataModel bucket)
        {
            // Each call makes a new guid, so repeating a call creates another bucket.
            IntegrationBucket integrationBucket = new IntegrationBucket(Guid.NewGuid().ToString())
            {
                PartitionKey = string.IsNullOrEmpty(bucket.CreatedById) ? clientId : bucket.CreatedById,
                ATMSName = bucket.ATMSAgencyName,
                ExchangeFolderName = bucket.ExchangeFolderName
            };
            // The topic is created only after the table row is written. On failure nothing else is
            // created and the caller's model is left unchanged.
            if (!tableActions.CreateBucket(integrationBucket))
            {
                Logger.LogError("SynchroAPIHelper.CreateBucket: the bucket could not be created.");
                return "";
            }
            serviceBusActions.CreateTopic(integrationBucket.RowKey);
            // The new id and owner are written back into the caller's model.
            bucket.BucketId = integrationBucket.RowKey;
            bucket.CreatedById = integrationBucket.PartitionKey;
            return integrationBucket.RowKey;
        }

        /// <summary>Deletes a bucket with its files, this client's subscription and the bucket's topic.</summary>
        public bool DeleteBucket(string bucketId)
        {
            // An unknown id returns false and deletes nothing.
            IntegrationBucket bucket = GetBucketByGuid(bucketId);
            if (bucket == null)
            {
                return false;
            }
            // Each file's record and its blob are removed first, with the blob named by the file's
            // id, before the subscription, topic and bucket row.
            foreach (IntegrationFile file in GetFiles(bucket))
            {
                DeleteFile(file);
                blobActions.DeleteBlob(file.Id);
            }
            // This is a substring test on the comma-separated registry value.
            if (registryActions.RegistryGuidCSV.Contains(bucket.RowKey))
            {
                UnsubscribeFromBucket(bucket.RowKey);
            }
            // The topic is named by the bucket's RowKey, as in CreateBucket.
            serviceBusActions.DeleteTopic(bucket.RowKey);
            return tableActions.DeleteBucket(bucket);
        }

        public bool DoesBucketExist(string bucketId)
        {
            return BucketExists(bucketId);
        }

        public List<string> GetFileIds(string bucketId)
        {
            return GetFiles(new IntegrationBucket(bucketId)).Select(file => file.Id.ToString()).ToList();
        }

        public string GetCommaSeperatedFileIdsForBucket(string bucketId)
        {
            return GetFilesForBucket(bucketId);
        }

        /// <summary>The information of the files in a bucket (without their data).</summary>
        public List<TimingFileDataModel> getFilesInBucket(string bucketId)
        {
            return GetFiles(new IntegrationBucket(bucketId)).Select(ToTimingFileDataModel).ToList();
        }

        /// <summary>
        /// Records a timing file in its bucket; the record points at the blob that <see cref="UploadFileToS3"/> writes.
        /// </summary>
        /// <returns>The file's guid, or "" when it could not be recorded.</returns>
        public string CreateTimingFile(TimingFileDataModel timingFile)
        {
            // A missing bucket throws; "" is returned only when the record write fails.
            IntegrationBucket bucket = GetBucketByGuid(timingFile.BucketId);
            if (bucket == null)
            {
                Logger.LogError(ExceptionMessageUploadBucketDoesntExist);
                throw new Exception(ExceptionMessageUploadBucketDoesntExist);
            }
            // Guid.Parse throws a FormatException on an ill-formed Id or BucketId.
            IntegrationFile file = new IntegrationFile(Guid.Parse(timingFile.Id), Guid.Parse(timingFile.BucketId))
            {
                ATMSControllerID = timingFile.ATMSControllerId,
                SynchroNodeID = timingFile.SynchroNodeID,
                SynchroPatternLabel = timingFile.SynchroPatternLabel,
                IntersectionName = timingFile.IntersectionName,
                NoteInfo = timingFile.NoteInfo,
                LastModified = timingFile.LastModified,
                Active = timingFile.Active,
                CreatedById = timingFile.CreatedById,
                CreatedByName = timingFile.CreatedByName,
                CreatedByApp = timingFile.CreatedByApp,
                Data = timingFile.Id
            };
            FileEntity fileEntity = new FileEntity(file, bucket)
            {
                DataType = DataTypes.DataTypeBlobPointer
            };
            return tableActions.UploadFileEntity(fileEntity) ? file.Id.ToString() : "";
        }

        /// <summary>
        /// Stores the timing file's data in blob storage and tells the bucket's subscribers.
        /// </summary>
        public bool UploadFileToS3(TimingFileDataModel timingData, string bucket)
        {
            try
            {
                // The blob is stored under the file's guid. Only storage request failures return
                // false; an ill-formed Id throws.
                blobActions.CreateBlob(timingData.Data, Guid.Parse(timingData.Id));
            }
            catch (RequestFailedException ex)
            {
                Logger.LogError("Could not store the data of file, Id = " + timingData.Id, ex);
                return false;
            }
            // Subscribers are told only after the blob is stored; the format is the same as in
            // Common.UploadFile.
            serviceBusActions.SendMessage(bucket, $"FileUploaded,{bucket},{timingData.Id},{subscriptionId}");
            Logger.LogInfo("Successfully uploaded file, Id = " + timingData.Id + " to Bucket, Id " + bucket);
            return true;
        }

        /// <summary>The data of a file found by its guid, or "" when there is no such file.</summary>
        public string GetFileData(string fileId)
        {
            IntegrationFile file = GetFileByGuid(fileId);
            if (file == null)
            {
                return "";
            }
            // Both a missing record and a record without data give "".
            return GetFileData(file)?.Data ?? "";
        }

        public bool DeleteFileFromTimingTable(TimingFileDataModel timingFile)
        {
            return DeleteFile(new IntegrationFile(Guid.Parse(timingFile.Id), Guid.Parse(timingFile.BucketId)));
        }

        public bool DeleteFileFromS3(string fileId)
        {
            // Guid.Parse throws a FormatException on an ill-formed id.
            return blobActions.DeleteBlob(Guid.Parse(fileId));
        }
    }
}
