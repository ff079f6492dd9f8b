namespace SELDELOR.ZALVELIX.MediaSync
{
    /// <summary>
    /// One media file of the cloud's sync data, with the name of the blob container it is stored in.
    /// </summary>
    public class MediaFileItem
    {
        public int Id { get; set; }
        public string Container { get; set; }
        public short MediaPathTypeId { get; set; }
        public int ResponseTypeId { get; set; }
        public string Filename { get; set; }
        public string Title { get; set; }
    }
}
