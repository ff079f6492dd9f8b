/*
 * The fields of PublicMediaFile plus a resident: each file belongs to one ResidentId, with media
 * path type, response type and optional ResidentThumbnail given as ids and navigation properties.
 */
using System;

namespace SELDELOR.ZALVELIX.Entities
{
    public class ResidentMediaFile
    {
        public int Id { get; set; }
        public int ResidentId { get; set; }
        public short MediaPathTypeId { get; set; }
        public int ResponseTypeId { get; set; }
        public string Filename { get; set; }
        public string Title { get; set; }
        public bool IsLinked { get; set; }
        public DateTime DateAdded { get; set; }
        public int? ResidentThumbnailId { get; set; }
        public Resident Resident { get; set; }
        public MediaPathType MediaPathType { get; set; }
        public ResponseType ResponseType { get; set; }
        public ResidentThumbnail ResidentThumbnail { get; set; }
    }
}
