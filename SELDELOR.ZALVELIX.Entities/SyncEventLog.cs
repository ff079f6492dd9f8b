/*
 * A dated sync entry for an item; of its two byte type ids, only the item type has a navigation
 * property.
 */
using System;

namespace SELDELOR.ZALVELIX.Entities
{
    public class SyncEventLog
    {
        public int Id { get; set; }
        public byte SyncEventLogTypeId { get; set; }
        public byte SyncEventLogItemTypeId { get; set; }
        public string Item { get; set; }
        public DateTime DateEntry { get; set; }
        public SyncEventLogItemType SyncEventLogItemType { get; set; }
    }
}
