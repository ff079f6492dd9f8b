/*
 * A text with its TextResourceType, given as a short id and a navigation property.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class TextResource
    {
        public int Id { get; set; }
        public short TextResourceTypeId { get; set; }
        public string Text { get; set; }
        public TextResourceType TextResourceType { get; set; }
    }
}
