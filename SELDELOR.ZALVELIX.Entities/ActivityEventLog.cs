/*
 * A dated text entry for a resident and a config detail, each given both as an id and as a
 * navigation property.
 */
using System;

namespace SELDELOR.ZALVELIX.Entities
{
    public class ActivityEventLog
    {
        public int Id { get; set; }
        public int ResidentId { get; set; }
        public int ConfigDetailId { get; set; }
        public string Description { get; set; }
        public DateTime DateEntry { get; set; }
        public Resident Resident { get; set; }
        public ConfigDetail ConfigDetail { get; set; }
    }
}
