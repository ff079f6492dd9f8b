/*
 * One tag id string, tied to a kiosk by KioskId.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class KioskTagId
    {
        public int Id { get; set; }
        public int KioskId { get; set; }
        public string TagId { get; set; }
    }
}
