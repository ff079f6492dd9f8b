/*
 * Carries one media sync item's fields as settable properties with no logic; numbers stay zero and
 * strings null until assigned.
 */
using SELDELOR.ZALVELIX.MediaSync.Helpers;
using SELDELOR.Abby.SystemEventLogging;

namespace SELDELOR.ZALVELIX.MediaSync
{
    public class SyncModel
    {            
        public int ResidentId { get; set; }
        public string Container { get; set; }
        public string Filename { get; set; }
        public string Title { get; set; }
        public int ResponseTypeId { get; set; }
        /// <summary>
        /// Declared short, unlike the int identifiers above.
        /// </summary>
        public short MediaPathTypeId { get; set; }
        public bool IsLinked { get; set; }
        public string Category { get; set; }
        public string Destination { get; set; }
        public string MediaPath { get; set; }
        public string FullName { get; set; }
        public string BlobName { get; set; }
    }
}
