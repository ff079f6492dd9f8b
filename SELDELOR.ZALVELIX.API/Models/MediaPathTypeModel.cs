/*
 * Holds two views of a media path type: MediaPathTypeModel with its Path and its system and
 * sharing flags, and MediaPathTypeDescription with display texts and a sort position.
 */
namespace SELDELOR.ZALVELIX.API.Models
{
    public class MediaPathTypeModel
    {
        public int Id { get; set; }

        public string Category { get; set; }

        public string Path { get; set; }

        public string Description { get; set; }

        public string ShortDescription { get; set; }

        public bool IsSystem { get; set; }

        public bool IsSharable { get; set; }
    }

    public class MediaPathTypeDescription
    {
        public int Id { get; set; }
        
        public string Description { get; set; }

        public string ShortDescription { get; set; }

        public string LongDescription { get; set; }

        public string SummaryLabel { get; set; }

        public string SummaryLabelPlural { get; set; }

        /// <summary>
        /// SortOrder is a short, so the largest position is 32767.
        /// </summary>
        public short SortOrder { get; set; }
    }
}
