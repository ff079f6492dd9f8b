/*
 * Shapes event log rows for API output, keeping date and time as separate strings.
 * ActivityEventLogModel adds activity and response details to the base fields, while
 * SyncEventLogModel stands apart with its own item and type names.
 */
namespace SELDELOR.ZALVELIX.API.Models
{
    public class EventLogModel
    {
        public int Id { get; set; }

        public int ResidentId { get; set; }

        public string Resident { get; set; }

        public string Description { get; set; }

        public string Date { get; set; }

        public string Time { get; set; }
    }

    public class ActivityEventLogModel : EventLogModel
    {
        public int ConfigDetailId { get; set; }
        public string PhidgetType { get; set; }
        public string ActivityType { get; set; }
        public string ResponseType { get; set; }
        public string ResponseTypeCategory { get; set; }
    }

    public class SyncEventLogModel
    {
        public int Id { get; set; }
        public string Item { get; set; }
        public string EventLogType { get; set; }
        public string EventLogItemType { get; set; }
        public string Date { get; set; }
        public string Time { get; set; }
    }
}
