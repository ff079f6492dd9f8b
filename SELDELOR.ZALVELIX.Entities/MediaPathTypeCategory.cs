/*
 * An id and description grouping media path types.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class MediaPathTypeCategory
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
