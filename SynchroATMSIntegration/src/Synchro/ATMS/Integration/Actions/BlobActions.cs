using Azure.Storage.Blobs;
using System;
using System.Linq;
using System.Text;
using System.IO;
using Synchro.ATMS.Integration.Model;

namespace Synchro.ATMS.Integration.Actions
{
    public partial class BlobActions
    {
        private readonly string _connectionString = SecureParamsSingleton.Instance.CyveTro["Blob"];
        private static string containerName = "synchroatmsintegration";

        private BlobContainerClient blobContainerClient;
        private BlobServiceClient blobServiceClient;

        private static BlobActions instance = null;
        /// <summary>
        /// Private, so instances are made only through GetInstance. The container client is bound
        /// to the one container name.
        /// </summary>
        private BlobActions()
        {
            blobServiceClient = new BlobServiceClient(_connectionString);
            blobContainerClient = blobServiceClient.GetBlobContainerClient(containerName);
        }

        /// <summary>
        /// Gets the Blob associated with the file Guid.
        /// </summary>
        /// <param name="FileGuid">Guid of file</param>
        /// <returns>Blob containing data</returns>
        public string GetBlobByGuid(Guid FileGuid)
        {
            BlobClient blobClientInner = blobContainerClient.GetBlobClient((FileGuid).ToString());
            using (MemoryStream ms = new MemoryStream())
            {
                blobClientInner.DownloadTo(ms);
                // Decoded as UTF-16 (Encoding.Unicode) to match CreateBlob. Reading with another
                // encoding would garble the text.
                return Encoding.Unicode.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// Creates Blob for a file in Azure blob storage.
        /// </summary>
        /// <param name="fileGuid">Guid of file.</param>
        /// <param name="blobData">Blob data to be stored.</param>
        /// <returns></returns>
        public bool CreateBlob(string blobData, Guid fileGuid)
        {
            BlobClient blobClientInner = blobContainerClient.GetBlobClient((fileGuid).ToString());
            // Encoded as UTF-16 with no byte order mark, so most text takes two bytes per
            // character. For example, 1,000 characters become 2,000 bytes.
            using (MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(blobData)))
            {
                // Upload(Stream) does not overwrite. An existing blob of this name makes the call
                // throw, so the method either returns true or throws.
                blobClientInner.Upload(ms);
            }
            return true;
        }

        /// <summary>
        /// Gets instance of BlobActions class, creates a new instance if one does not exist
        /// </summary>
        /// <returns>instance of BlobActions Class</returns>
        public static BlobActions GetInstance()
        {
            if (instance == null)
            {
                instance = new BlobActions();
            }

            return instance;
        }
    }
}
