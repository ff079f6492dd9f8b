/*
 * An id and description grouping response types.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class ResponseTypeCategory
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
