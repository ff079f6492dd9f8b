/*
 * An id and description, referenced by Phidget.PhidgetTypeId.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class PhidgetType
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
