/*
 * Pairs an interactive activity type id with its description text.
 */
namespace SELDELOR.ZALVELIX.API.Models
{
    public class InteractiveActivityTypeDescription
    {
        public int Id { get; set; }
        
        public string Description { get; set; }
    }
}
