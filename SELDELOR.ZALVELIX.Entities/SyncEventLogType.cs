/*
 * A byte id and description for SyncEventLog.SyncEventLogTypeId values.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class SyncEventLogType
    {
        public byte Id { get; set; }
        public string Description { get; set; }
    }
}
