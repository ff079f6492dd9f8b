/*
 * Holds a text string tagged with its short text resource type id.
 */
namespace SELDELOR.ZALVELIX.API.Models
{
    public class TextResourceText
    {
        public short TextResourceTypeId { get; set; }

        public string Text { get; set; }
    }
}
