/*
 * Nests media files for one resident: response types, each with media path types, each with its
 * files. A client can walk from resident to response type, then to path type, then to file.
 */
using System.Collections.Generic;

namespace SELDELOR.ZALVELIX.API.Models
{
    public class ResidentResponseTypesMediaFiles
    {
        public ResidentModel Resident { get; set; }

        public IEnumerable<ResponseTypeMediaFiles> MediaResponseTypes { get; set; }
    }

    public class ResponseTypeMediaFiles
    {
        public ResponseTypeModel ResponseType { get; set; }

        public IEnumerable<MediaPathTypeFiles> Paths { get; set; }
    }

    public class MediaPathTypeFiles
    {
        public MediaPathTypeModel MediaPathType { get; set; }

        public IEnumerable<MediaFileItem> Files { get; set; }
    }
}
