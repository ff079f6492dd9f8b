namespace SELDELOR.Zalvelix.MediaSync
{
    /// <summary>
    /// One media item to sync: which blob to fetch from which storage container, and where it
    /// belongs locally.
    /// </summary>
    public class SyncModel
    {
        public int ResidentId { get; set; }
        public string Container { get; set; }
        public string Filename { get; set; }
        public string Title { get; set; }
        public int ResponseTypeId { get; set; }
        public short MediaPathTypeId { get; set; }
        public bool IsLinked { get; set; }
        public string Category { get; set; }
        public string Destination {  get; set; }
        public string MediaPath { get; set; }
        public string FullName { get; set; }
        public string BlobName { get; set; }
    }
}
