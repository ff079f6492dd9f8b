/*
 * A described response type in a category, optionally tied to an interactive activity type, with
 * random and rotational flags.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class ResponseType
    {
        public int Id { get; set; }
        public int ResponseTypeCategoryId { get; set; }
        public int? InteractiveActivityTypeId { get; set; }
        public string Description { get; set; }
        public bool IsRandom { get; set; }
        public bool IsRotational { get; set; }
        public ResponseTypeCategory ResponseTypeCategory { get; set; }
        public InteractiveActivityType InteractiveActivityType { get; set; }
    }
}
