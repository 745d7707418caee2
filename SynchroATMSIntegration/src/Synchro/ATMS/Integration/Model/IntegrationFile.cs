using System;

namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// A timing file exchanged through a bucket: the file's information, the bucket it belongs to and its data.
    /// </summary>
    public class IntegrationFile : FileInfo
    {
        /// <summary>
        /// Each new file gets a fresh random guid.
        /// </summary>
        public IntegrationFile() : this(Guid.NewGuid())
        {
        }

        public IntegrationFile(Guid id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Without this constructor BucketID stays Guid.Empty until it is set.
        /// </summary>
        public IntegrationFile(Guid id, Guid bucketId) : this(id)
        {
            this.BucketID = bucketId;
        }

        public Guid BucketID { get; set; } // The bucket (row key of the bucket) the file is stored in
        public string Data { get; set; } = ""; // The timing plan JSON; empty when only the file's information was read
    }
}
