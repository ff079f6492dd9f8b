/*
 * An id, a description and a flag for incremental style.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class PhidgetStyleType
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public bool IsIncremental { get; set; }
    }
}
