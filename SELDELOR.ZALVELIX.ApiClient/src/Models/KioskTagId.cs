/*
 * Plain data holders that pair a tag with a kiosk, or with a key number and an optional resident.
 */
namespace SELDELOR.ZALVELIX.ApiClient.Models
{
    public class KioskTagId
    {
        public int KioskId { get; set; }
        public string TagId { get; set; }
    }


    public class SyncKioskKeyTag
    {
        public string TagId { get; set; }
        public short KeyNum { get; set; }
        /// <summary>
        /// Null when no resident is given.
        /// </summary>
        public int? ResidentId { get; set; }
    }
}
