/*
 * Downloads a blob from an Azure Blob Storage container to a local file and checks whether a blob
 * exists. Each call builds fresh clients from the stored connection string, so calls share no
 * client state.
 */
using SELDELOR.ZALVELIX.Shared;
using Azure.Storage.Blobs;
using System;
using System.Threading.Tasks;

namespace SELDELOR.ZALVELIX.MediaSync.Helpers
{
    public class DownloadHelper
    {
        private readonly string _connectionString;
        public DownloadHelper(string connectionString)
        {
            _connectionString = connectionString;
        }

        public async Task<string> DownloadBlobAsync(string containerName, string blobName, string filePath)
        {            
            try
            {
                BlobContainerClient containerClient = new BlobContainerClient(_connectionString, containerName);
                
                var blobClient = containerClient.GetBlobClient(blobName);                
                
                await blobClient.DownloadToAsync(filePath);
                
                // Null means success; failures return the exception message instead of throwing,
                // so callers must test the result.
                return null;
            }
            catch (Exception ex) 
            {
                return ex.Message;
            }
        }

        public bool Exists(string containerName, string blobName)
        {
            // This check blocks, and any storage error reaches the caller uncaught.
            return new BlobContainerClient(_connectionString, containerName).GetBlobClient(blobName).Exists().Value;
        }
    }
}
