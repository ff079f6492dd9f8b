/*
 * Carries only an id, with no other data.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class PhidgetOutput
    {
        public int Id { get; set; }
    }
}
