/*
 * Holds media file shapes at several levels of detail. MediaFileBase carries only ids for the
 * resident, path type, response type and thumbnail. MediaFileModel and MediaFileBaseThumbnail
 * carry the thumbnail object and the date added, and MediaFileModel also holds full related
 * entities. MediaFileItem carries a path string. AudioController reads IsLinked,
 * MediaPathType.Path and Filename from MediaFileModel to locate a file.
 */
using SELDELOR.ZALVELIX.Entities;
using System;

namespace SELDELOR.ZALVELIX.API.Models
{
    public class MediaFileBase
    {
        public int Id { get; set; }

        public int ResidentId { get; set; }

        public short MediaPathTypeId { get; set; }

        public int ResponseTypeId { get; set; }

        public string Filename { get; set; }

        public string Title { get; set; }

        public bool IsLinked { get; set; }

        /// <summary>
        /// The type is nullable, so a file record may carry no thumbnail id.
        /// </summary>
        public int? ThumbnailId { get; set; }
    }

    public class MediaFileModel
    {
        public int Id { get; set; }

        public Resident Resident { get; set; }

        public MediaPathType MediaPathType { get; set; }

        public ResponseType ResponseType { get; set; }

        public string Filename { get; set; }

        public string Title { get; set; }

        public bool IsLinked { get; set; }
        /// <summary>
        /// Thumbnail resolves to the class in this namespace, since enclosing-namespace types take
        /// precedence over types imported by using directives.
        /// </summary>
        public Thumbnail Thumbnail { get; set; }

        public DateTime DateAdded { get; set; }
    }

    public class MediaFileBaseThumbnail
    {
        public int Id { get; set; }

        public int ResidentId { get; set; }

        public short MediaPathTypeId { get; set; }

        public int ResponseTypeId { get; set; }

        public string Filename { get; set; }

        public string Title { get; set; }

        public bool IsLinked { get; set; }
        
        public Thumbnail Thumbnail { get; set; }

        public DateTime DateAdded { get; set; }
    }

    public class Thumbnail
    {
        public int Id { get; set; }
        
        public byte[] Image { get; set; }
    }

    public class MediaFileItem
    {
        public int Id { get; set; }

        public short MediaPathTypeId { get; set; }

        public string Path { get; set; }

        public string Filename { get; set; }

        public string Title { get; set; }

        public bool IsLinked { get; set; }

        public Thumbnail Thumbnail { get; set; }
        
        public DateTime DateAdded { get; set; }
    }
}
