/*
 * A described configuration with two on/off flags and the collection of its ConfigDetail rows.
 */
using System.Collections.Generic;

namespace SELDELOR.ZALVELIX.Entities
{
    public class Config
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public bool IsActive { get; set; }
        public bool IsActiveEventLog { get; set; }
        public ICollection<ConfigDetail> ConfigDetails { get; set; }
    }
}
