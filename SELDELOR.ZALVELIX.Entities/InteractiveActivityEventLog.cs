/*
 * A dated record of a resident's interactive activity: its type, difficulty level and success,
 * with ids plus navigation properties for resident and type.
 */
using System;

namespace SELDELOR.ZALVELIX.Entities
{
    public class InteractiveActivityEventLog
    {
        public int Id { get; set; }
        public int ResidentId { get; set; }
        public int InteractiveActivityTypeId { get; set; }
        public string Description { get; set; }
        public int DifficultyLevel { get; set; }
        public bool IsSuccess { get; set; }
        public DateTime DateEntry { get; set; }
        public Resident Resident { get; set; }
        public InteractiveActivityType InteractiveActivityType { get; set; }
    }
}
