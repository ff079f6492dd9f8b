/*
 * The resident-file counterpart of PublicThumbnail: an id and image bytes.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class ResidentThumbnail
    {
        public int Id { get; set; }
        public byte[] Image { get; set; }
    }
}
