/*
 * Bundles a sensor reading with its config detail and resident, plus an event-log flag.
 */
namespace SELDELOR.Abby.Shared.Models
{
    public class ResponseMessage
    {
        public bool IsActiveEventLog { get; set; }
        public int SensorValue { get; set; }
        public ConfigDetailMessage ConfigDetail { get; set; }
        public ResidentMessage Resident { get; set; }
    }
}
