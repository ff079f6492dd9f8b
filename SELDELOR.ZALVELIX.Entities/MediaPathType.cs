/*
 * A kind of media path: its path, descriptions at three lengths, singular and plural summary
 * labels, a sort order, system and sharable flags, and its category.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class MediaPathType
    {
        /// <summary>
        /// A short, matching the MediaPathTypeId of both media file entities.
        /// </summary>
        public short Id { get; set; }
        public int MediaPathTypeCategoryId { get; set; }
        public string Path { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public string SummaryLabel { get; set; }
        public string SummaryLabelPlural { get; set; }
        public short SortOrder { get; set; }
        public bool IsSystem { get; set; }
        public bool IsSharable { get; set; }
        public MediaPathTypeCategory MediaPathTypeCategory { get; set; }
    }
}
