/*
 * Byte codes for sync event-log entries: the action taken (add, soft or hard delete) and the item
 * kind (file or folder).
 */
namespace SELDELOR.Abby.Shared
{
    public static class SyncEventLogTypeId
    {
        public static byte Add = 1;
        public static byte SoftDelete = 2;
        public static byte HardDelete = 3;
    }

    public static class SyncEventLogItemTypeId
    {
        public static byte File = 1;
        public static byte Folder = 2;
    }
}
