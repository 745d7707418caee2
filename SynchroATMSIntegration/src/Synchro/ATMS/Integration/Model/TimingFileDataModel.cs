using System;

namespace Synchro.ATMS.Integration.Model
{
    /// <summary>
    /// A timing file as the COM wrapper hands it over: the file record of a bucket and, when uploading, its data.
    /// </summary>
    public class TimingFileDataModel
    {
        /// <summary>
        /// Ids are plain strings; no format is enforced here.
        /// </summary>
        public string Id { get; set; }
        public string BucketId { get; set; }
        public string ATMSControllerId { get; set; }
        public string SynchroNodeID { get; set; }
        public string SynchroPatternLabel { get; set; }
        public string IntersectionName { get; set; }
        public string NoteInfo { get; set; }
        /// <summary>
        /// Nullable, so a record may carry no modification time.
        /// </summary>
        public DateTime? LastModified { get; set; }
        public bool Active { get; set; }
        public string CreatedById { get; set; }
        public string CreatedByName { get; set; }
        public string CreatedByApp { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// The payload itself; the other members describe the record.
        /// </summary>
        public string Data { get; set; }
    }
}
