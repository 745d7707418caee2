using System;
using Newtonsoft.Json;

namespace Synchro.ATMS.Integration.Model
{
   
    /// <summary>
    /// This class contains all the data that will be stored in the table.
    /// Makes it clear what can and cannot be changed.
    /// </summary>
    public class FileInfo
    {
        /// <summary>
        /// Copies metadata only. BucketID and Data are not kept here; ToIntegrationFile takes them
        /// back as arguments.
        /// </summary>
        public FileInfo(IntegrationFile file)
        {
            this.Id = file.Id;
            this.ATMSControllerID = file.ATMSControllerID;
            this.LastModified = file.LastModified;
            this.Active = file.Active;
            this.SynchroNodeID = file.SynchroNodeID;
            this.SynchroPatternLabel = file.SynchroPatternLabel;
            this.ATMSPatternLabel = file.ATMSPatternLabel;
            this.NoteInfo = file.NoteInfo;
            this.CreatedById = file.CreatedById;
            this.CreatedByName = file.CreatedByName;
            this.IntersectionName = file.IntersectionName;
            this.Latitude = file.Latitude;
            this.Longitude = file.Longitude;
            this.CreatedByApp = file.CreatedByApp;
        }

        /// <summary>
        /// New records get the current UTC time as LastModified. When JSON fills this object, a
        /// LastModified value in the JSON overwrites the stamp.
        /// </summary>
        public FileInfo()
        {
            this.LastModified = DateTime.UtcNow;
        }
        public Guid Id { get; set; } // The guid for the file on the server, used to reference it
        public string ATMSControllerID { get; set; } // Found on each instance of the ATMS UI,  Used as an ID on the controller
        public DateTime? LastModified { get; set; } // The last time the file was modified. Changed when data is stored in the system
        public bool Active { get; set; } // If the file is active //Keep this, it may be useful
        public string SynchroNodeID { get; set; } // Just for tracking purposes, stored with the file
        public string SynchroPatternLabel { get; set; } // Just for tracking purposes, stored with the file
        public string ATMSPatternLabel { get; set; } // Just for tracking purposes, stored with the file
        public string NoteInfo { get; set; } // For developer notes //Keep this, it may be useful
        public string CreatedById { get; set; } // Who created the file. This is string in case we wish to have multiple kinds of users (human as well as system) later
        public string CreatedByName { get; set; }
        public string IntersectionName { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public string CreatedByApp { get; set; }

        /// <summary>
        /// Convert to IFE.
        /// </summary>
        /// <param name="bucketId">The bucket identifier.</param>
        /// <returns>the IFE version of FileInfo.</returns>
        internal IntegrationFile ToIntegrationFile(Guid bucketId)
        {
            // Id is not copied onto the result; only the fields listed here are set.
            IntegrationFile i = new IntegrationFile()
            {
                ATMSControllerID = this.ATMSControllerID,
                BucketID = bucketId,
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
            return i;
        }

        /// <summary>
        /// Convert to IFE.
        /// </summary>
        /// <param name="bucketId">The bucket identifier.</param>
        /// <returns>the IFE version of FileInfo.</returns>
        public IntegrationFile ToIntegrationFile(string bucketId, string Data = "")
        {
            // Guid.Parse throws FormatException for a malformed bucketId and ArgumentNullException
            // for null.
            IntegrationFile i = this.ToIntegrationFile(Guid.Parse(bucketId));

            // Data defaults to "", so it is null only when null is passed in.
            i.Data = Data;

            return i;
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this); // makes this a little easier to output, maybe not really needed but makes for a useful debug operation
        }
    }
}
