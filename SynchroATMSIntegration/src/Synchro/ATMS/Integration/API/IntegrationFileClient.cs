using Synchro.ATMS.Integration.Model;
using System;

namespace Synchro.ATMS.Integration.API
{
    /// <summary>
    /// Client side copy of IntegrationFile.
    /// </summary>
    public class IntegrationFileClient : IntegrationFile
    {
        /// <summary>
        /// Kept as a field rather than a property, so CopyPropertiesFrom never overwrites it; it is
        /// set only through SetMyClientID.
        /// </summary>
        private string ClientID;

        /// <summary>
        /// The Id is passed to the base constructor; every other public writable property with the
        /// same name and type is then copied from file.
        /// </summary>
        public IntegrationFileClient(IntegrationFile file) : base(file.Id)
        {
            this.CopyPropertiesFrom(file);
        }
        /// <summary>
        /// Sets the client GUID.
        /// </summary>
        /// <param name="aClientId"></param>
        public void SetMyClientID(String aClientId)
        {
            this.ClientID = aClientId;
        }
        /// <summary>
        /// Determines if this was the source or destination of the file
        /// </summary>
        public bool UploadedByMe
        {
            get
            {
                return this.ClientID == this.CreatedById;
            }
        }
    }
}
