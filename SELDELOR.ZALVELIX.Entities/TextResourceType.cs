/*
 * A short id and description classifying text resources.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class TextResourceType
    {
        public short Id { get; set; }
        public string Description { get; set; }
    }
}
