/*
 * Lists the event logs callers can pick from; the logger maps each member to its own log name.
 */
namespace SELDELOR.Abby.SystemEventLogging
{
    /// <summary>
    /// No member has value 0, so default(SystemEventLogType) matches no case in the logger's
    /// mapping.
    /// </summary>
    public enum SystemEventLogType
    {
        Kiosk = 1,
        StateMachineService = 2,
        ControllerService = 3,
        KeepIISAliveService = 4,
        SyncService = 5,
        EventLog = 6,
        WebAdministrator = 7,
        Install = 8,
        ApiServices = 9,
        UpdateInstaller = 10,
        TokenGenerator = 11,
        ABBY = 12,
        Ultra_Wide_Band_Monitor = 13,
        Error = 14,
        Updates = 15,
        MediaSync = 16,
        Ocr = 17,
        Create_Database = 18,
        Exception = 19
    }
}
