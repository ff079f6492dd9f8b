using Azure.Storage.Blobs;
using System;
using System.Threading.Tasks;

namespace SELDELOR.Zalvelix.MediaSync.Helpers
{
    public class DownloadHelper
    {
        private readonly string _connectionString;

        public DownloadHelper(string connectionString)
        {
            _connectionString = connectionString;
        }

        /// <summary>
        /// Returns null on success and the exception message on any failure, so callers must test
        /// the result rather than catch.
        /// </summary>
        public async Task<string> DownloadBlobAsync(string containerName, string blobName, string filePath)
        {
            try
            {
                // A new container client is built per call from the stored connection string.
                BlobContainerClient containerClient = new BlobContainerClient(_connectionString, containerName);
                BlobClient blobClient = containerClient.GetBlobClient(blobName);
                // The blob is written to filePath on the local disk.
                await blobClient.DownloadToAsync(filePath);
                return null;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
