/*
 * A described phidget record with its PhidgetType as both id and navigation property.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class Phidget
    {
        public int Id { get; set; }
        public int PhidgetTypeId { get; set; }
        public string Description { get; set; }
        public PhidgetType PhidgetType { get; set; }
    }
}
