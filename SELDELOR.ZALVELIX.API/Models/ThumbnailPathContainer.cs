/*
 * Groups a resident flag with container and blob name strings for a thumbnail.
 */
namespace SELDELOR.ZALVELIX.API.Models
{
    public class ThumbnailPathContainer
    {
        public bool IsResident { get; set; }

        public string Container { get; set; }

        public string BlobName { get; set; }
    }
}
