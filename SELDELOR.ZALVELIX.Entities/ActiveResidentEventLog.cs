/*
 * A dated text entry tied to a resident by ResidentId, with a Resident navigation property.
 */
using System;

namespace SELDELOR.ZALVELIX.Entities
{
    public class ActiveResidentEventLog
    {
        public int Id { get; set; }
        public int ResidentId { get; set; }
        public string Description { get; set; }
        public DateTime DateEntry { get; set; }
        public Resident Resident { get; set; }
    }
}
