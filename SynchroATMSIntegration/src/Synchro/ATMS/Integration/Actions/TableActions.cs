using Azure;
using Azure.Data.Tables;
using Synchro.ATMS.Integration.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Synchro.ATMS.Integration.Actions
{
    /// <summary>
    /// Bucket and file records in the Syrolio cloud's tables. A bucket is a <see cref="BucketEntity"/> (row key = bucket guid);
    /// a file is a <see cref="FileEntityBlobData"/> in the bucket's partition (row key = file guid) whose data lies in a blob.
    /// </summary>
    public class TableActions
    {
        private static readonly string bucketsTableName = "SynchroATMSBuckets";
        private static readonly string filesTableName = "SynchroATMSFiles";

        private readonly TableClient bucketsTable;
        private readonly TableClient filesTable;

        public TableActions()
        {
            TableServiceClient tableServiceClient = new TableServiceClient(SecureParamsSingleton.Instance.CyveTro["Table"]);
            bucketsTable = tableServiceClient.GetTableClient(bucketsTableName);
            filesTable = tableServiceClient.GetTableClient(filesTableName);
        }

        /// <summary>The names of the tables, for the account's set-up.</summary>
        public static IEnumerable<string> TableNames => new[] { bucketsTableName, filesTableName };

        private BucketEntity FindBucket(string bucketGuid)
        {
            // Looks up by row key alone, which scans every partition. The first match is taken.
            return bucketsTable.Query<BucketEntity>(entity => entity.RowKey == bucketGuid).FirstOrDefault();
        }

        public bool DoesBucketExist(IntegrationBucket bucket)
        {
            return DoesBucketExist(bucket.RowKey);
        }

        public bool DoesBucketExist(string bucketGuid)
        {
            // A null or empty guid counts as absent, and no query is made.
            return !string.IsNullOrEmpty(bucketGuid) && FindBucket(bucketGuid) != null;
        }

        public IntegrationBucket GetBucketByGuid(string bucketGuid)
        {
            return FindBucket(bucketGuid)?.ToBucket();
        }

        public List<IntegrationBucket> GetBucketsByGuidList(List<string> bucketGuids)
        {
            // One query per guid, in input order. Guids with no bucket are dropped, so the list
            // can be shorter than the input.
            return bucketGuids.Select(FindBucket).Where(entity => entity != null).Select(entity => entity.ToBucket()).ToList();
        }

        /// <summary>Buckets created by the given agency or client (the bucket's partition key).</summary>
        public List<IntegrationBucket> GetBucketsByPartition(string partitionKey)
        {
            return bucketsTable.Query<BucketEntity>(entity => entity.PartitionKey == partitionKey).Select(entity => entity.ToBucket()).ToList();
        }

        public bool CreateBucket(IntegrationBucket bucket)
        {
            // Failures surface as RequestFailedException, for example 409 when the partition and
            // row key exist already.
            return !bucketsTable.AddEntity(new BucketEntity(bucket)).IsError;
        }

        public bool DeleteBucket(IntegrationBucket bucket)
        {
            // No ETag is passed, so the row is deleted whatever its current version.
            return !bucketsTable.DeleteEntity(bucket.PartitionKey, bucket.RowKey).IsError;
        }

        public List<IntegrationFile> GetFilesForBucket(IntegrationBucket bucket)
        {
            // Files are partitioned by the bucket guid, so this is a single-partition query. Data
            // is left out of the result.
            return filesTable.Query<FileEntityBlobData>(entity => entity.PartitionKey == bucket.RowKey).Select(entity => entity.ToFileHeaderOnly()).ToList();
        }

        /// <summary>The file with its data, or null when the bucket holds no such file.</summary>
        public IntegrationFile GetFileData(IntegrationFile file)
        {
            NullableResponse<FileEntityBlobData> response = filesTable.GetEntityIfExists<FileEntityBlobData>(file.BucketID.ToString(), file.Id.ToString());
            return response.HasValue ? response.Value.ToFileWithData() : null;
        }

        /// <summary>The file's information (without data) found by its guid in any bucket, or null.</summary>
        public IntegrationFile GetFileByGuid(string fileId)
        {
            // Filters on row key only, so every partition is scanned.
            return filesTable.Query<FileEntityBlobData>(entity => entity.RowKey == fileId).FirstOrDefault()?.ToFileHeaderOnly();
        }

        public bool DoesFileExist(string fileId)
        {
            return GetFileByGuid(fileId) != null;
        }

        public bool UploadFileEntity(FileEntity fileEntity)
        {
            // Replace mode overwrites the whole row, so properties left null on fileEntity are not
            // kept from the stored row.
            return !filesTable.UpsertEntity(fileEntity, TableUpdateMode.Replace).IsError;
        }

        public bool DeleteFile(IntegrationFile file)
        {
            return !filesTable.DeleteEntity(file.BucketID.ToString(), file.Id.ToString()).IsError;
        }
    }
}
