/*
 * A thumbnail image held as a raw byte array.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class PublicThumbnail
    {
        public int Id { get; set; }
        public byte[] Image { get; set; }
    }
}
