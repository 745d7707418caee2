/*
 * Maps an IntegrationFile to an Azure Table row and back. The bucket id becomes the partition key,
 * the file id becomes the row key, and the file's metadata fields become columns, with its data
 * text stored inline in Data. FileEntityBlobData instead writes the data to blob storage when it
 * is constructed and keeps the file id in Data as a pointer, then reads the blob back in
 * ToFileWithData. Both read paths parse the keys as GUIDs, so the keys must hold GUID text.
 */
using System;
using Azure;
using Azure.Data.Tables;

namespace Synchro.ATMS.Integration.Model
{

    public class FileEntity : ITableEntity
    {
        // The length limit may be changed later.
        private const int lengthLimit = 63999;

        // Although it is never returned from the database from a query, and is therefore a superfluous copy of data, RowKey is required by ITableEntity.
        public string RowKey { get; set; } = string.Empty;
        public FileEntity() { }

        public string PartitionKey { get; set; }
        public DateTimeOffset? Timestamp { get; set; }
        public ETag ETag { get; set; }

        /// <summary>
        /// Both constructors call this after they set the keys. Data is copied only when the file's
        /// text is non-empty, so an empty file leaves Data null.
        /// </summary>
        private void FromIntegrationFile(IntegrationFile file)
        {
            this.ATMSControllerID = file.ATMSControllerID;
            this.LastModified = file.LastModified;
            this.Active = file.Active;
            this.SynchroNodeID = file.SynchroNodeID;
            this.SynchroPatternLabel = file.SynchroPatternLabel;
            this.ATMSPatternLabel = file.ATMSPatternLabel;
            this.CreatedById = file.CreatedById;
            this.CreatedByName = file.CreatedByName;
            this.NoteInfo = file.NoteInfo;
            this.IntersectionName = file.IntersectionName;
            this.Latitude = file.Latitude;
            this.Longitude = file.Longitude;
            this.CreatedByApp = file.CreatedByApp;
            if (file.Data.Length > 0) 
                this.Data = file.Data;


        }
        /// <summary>
        /// Takes the partition key from the bucket's row key, so ToFileHeaderOnly later parses that
        /// value as the bucket GUID.
        /// </summary>
        public FileEntity(IntegrationFile file, IntegrationBucket bucket) {

            this.PartitionKey = bucket.RowKey;
            this.RowKey = file.Id.ToString();
            FromIntegrationFile(file);

        }

        public FileEntity(IntegrationFile file) {

            this.PartitionKey = file.BucketID.ToString(); 
            this.RowKey = file.Id.ToString();
            FromIntegrationFile(file);

        }

        // 64KB is the maximum size of an azure table entity, both the data and the header.
        public string Data { get; set; }
        public string DataType { get; set; }


        // property used for Azure Files
        public string ATMSControllerID { get; set; }
        public DateTime? LastModified { get; set; }
        public bool Active { get; set; }
        public string SynchroNodeID { get; set; }
        public string SynchroPatternLabel { get; set; }
        public string ATMSPatternLabel { get; set; }
        public string CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public string NoteInfo { get; set; }
        public string IntersectionName { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string CreatedByApp { get; set; }

        /// <summary>
        /// Builds the file from the keys and metadata only, with Data set to empty. Guid.Parse
        /// throws FormatException if either key is not GUID text.
        /// </summary>
        public IntegrationFile ToFileHeaderOnly()
        {
            IntegrationFile f = new IntegrationFile(Guid.Parse(this.RowKey))
            {
                Data = "",
                ATMSControllerID = this.ATMSControllerID,
                BucketID = Guid.Parse(this.PartitionKey),
                LastModified = this.LastModified,
                Active = this.Active,
                SynchroNodeID = this.SynchroNodeID,
                SynchroPatternLabel = this.SynchroPatternLabel,
                ATMSPatternLabel = this.ATMSPatternLabel,
                NoteInfo = this.NoteInfo,
                CreatedById = this.CreatedById,
                CreatedByName = this.CreatedByName,
                IntersectionName = this.IntersectionName,
                Latitude = this.Latitude,
                Longitude = this.Longitude,
                CreatedByApp = this.CreatedByApp
            };

                return f;

        }

        /// <summary>
        /// Returns the inline Data unchanged, and keeps the header's empty Data when Data is null
        /// or empty. On a FileEntityBlobData reached through a FileEntity reference, this version
        /// runs and returns the pointer GUID text rather than the blob contents, because the
        /// subclass method hides it instead of overriding it.
        /// </summary>
        public IntegrationFile ToFileWithData()
        {
            IntegrationFile f = this.ToFileHeaderOnly();
            if (!string.IsNullOrEmpty(this.Data))
                f.Data = this.Data;

                return f;

        }
    }

    /// <summary>
    /// String tags stored in DataType to say how Data is to be read.
    /// </summary>
    internal class DataTypes
    {
        public DataTypes() { }

        public static string DataTypeJson = "JSON";
        public static string DataTypeBlobPointer = "BlobPointer";
    }

    public class FileEntityBlobData : FileEntity
    {

        /// <summary>
        /// Runs after the base constructor has copied the file's text into Data, so that text is
        /// what goes to the blob. If CreateBlob returns true, Data becomes the file id and DataType
        /// becomes the pointer tag. Otherwise the text stays inline and DataType stays null.
        /// </summary>
        private void SetDataField(IntegrationFile file)
        {
            if (Actions.BlobActions.GetInstance().CreateBlob(Data, file.Id))
            {
                DataType = DataTypes.DataTypeBlobPointer;
                Data = file.Id.ToString();
            }
        }

        public FileEntityBlobData() : base() { }

        
        public FileEntityBlobData(IntegrationFile file, IntegrationBucket bucket) : base(file, bucket)
        {
            SetDataField(file);
        }

        public FileEntityBlobData(IntegrationFile file) : base(file)
        {
            SetDataField(file);

        }

        /// <summary>
        /// Only pointer-type entities can be read here. The stored GUID text is parsed, and a
        /// malformed value is logged and rethrown; the parsed id is then used to fetch the blob
        /// contents into Data. Any other DataType, including null after a failed blob write,
        /// throws.
        /// </summary>
        public new IntegrationFile ToFileWithData()
        {

            IntegrationFile f = this.ToFileHeaderOnly();
            if (DataType == DataTypes.DataTypeBlobPointer)
            {
                Guid fileId;
                try
                {
                    fileId = Guid.Parse(this.Data);

                }
                catch (Exception e)
                {
                    Logger.LogError("Invalid Blob GUID \"" + this.Data + "\" in integration file: guid:" + this.RowKey, e);
                    throw;
                }
                f.Data = Actions.BlobActions.GetInstance().GetBlobByGuid(fileId);
            }
            else
            {
                //Throw away the file if it is unsupported.
                throw new Exception("FileEntityBlobData , Unsupported DataType: " + DataType);
            }

            return f;
        }
    }

}
