using System;

namespace Synchro.ATMS.Integration.Actions
{
    public partial class BlobActions
    {
        /// <summary>
        /// Deletes the Blob of a file from Azure blob storage.
        /// </summary>
        /// <param name="fileGuid">Guid of file.</param>
        /// <returns>True if the blob existed and was deleted.</returns>
        public bool DeleteBlob(Guid fileGuid)
        {
            // The blob name is the file guid's default string form, the same name CreateBlob
            // uploads under.
            return blobContainerClient.GetBlobClient(fileGuid.ToString()).DeleteIfExists().Value;
        }
    }
}
