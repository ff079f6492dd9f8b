/*
 * Holds an optional resident id; a null ResidentId means none is set.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class ActiveResident
    {
        public int Id { get; set; }
        public int? ResidentId { get; set; }
    }
}
