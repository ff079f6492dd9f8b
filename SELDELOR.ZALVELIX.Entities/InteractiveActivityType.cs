/*
 * An id and description, referenced by activity logs and response types.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class InteractiveActivityType
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
