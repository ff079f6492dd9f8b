/*
 * A byte id and description, the item type of sync logs.
 */
namespace SELDELOR.ZALVELIX.Entities
{
    public class SyncEventLogItemType
    {
        public byte Id { get; set; }
        public string Description { get; set; }
    }
}
