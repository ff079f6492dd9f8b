/*
 * Writes messages to, or clears, per-component Windows event logs chosen by an enum value. Each
 * public call opens a fresh EventLog and maps the enum to a log name through EventLogLiteral.
 * Initialize then derives a space-free source name, registers that source for the log if it is
 * missing, and binds both to the instance. Only after that binding does the public method write or
 * clear. The instance is disposed when the call ends, so calls share no state.
 */
using System;
using System.Diagnostics;

namespace SELDELOR.Abby.SystemEventLogging
{
    public static class SystemEventLogger
    {
        #region Private Constants

        /// <summary>
        /// Log names; Initialize strips their whitespace to form the event source name, so "Abby
        /// Kiosk" gets the source "AbbyKiosk".
        /// </summary>
        private const string EventLogKiosk = "Abby Kiosk";
        private const string EventLogStateMachineService = "Abby State Machine Service";
        private const string EventLogControllerService = "Abby Controller Service";
        private const string EventLogKeepIISAliveService = "Abby Keep IIS Alive Service";
        private const string EventLogEventLog = "Abby Event Log";
        private const string EventLogWebAdministrator = "Abby Web Administrator";
        private const string EventLogSyncService = "Abby Sync Service";
        private const string EventLogInstall = "Abby Install";
        private const string EventLogApiServices = "Abby API Services";
        private const string EventLogUpdateInstaller = "Abby Update Installer";
        private const string EventLogTokenGenerator = "Abby Token Generator";
        private const string EventLogAbby = "Abby";
        private const string EventLogUltraWideBandMonitor = "Abby Ultra Wide Band Monitor";
        private const string EventLogError = "Abby Error";
        private const string EventLogUpdates = "Abby Software Updates";
        private const string EventLogMediaSync = "Abby Media Sync";
        private const string EventLogOcr = "Abby OCR";
        private const string EventLogCreateDatabase = "Abby Create Database";
        private const string EventLogException = "Abby Exception";

        #endregion
        #region Public Methods
        /// <summary>
        /// Writes to the event log.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="systemEntryType"></param>
        /// <param name="type"></param>
        public static void WriteEntry(string message, SystemEventLogType systemEntryType, EventLogEntryType type = EventLogEntryType.Information)
        {
            // Each call builds and disposes its own EventLog, so the source and log set by
            // Initialize apply only to this write.
            using (var eventLog = new EventLog())
            {
                var eventId = Initialize(eventLog, EventLogLiteral(systemEntryType));
                // The event id comes from Initialize, which returns 1 on every path, so every
                // entry carries id 1; the entry type defaults to Information.
                eventLog.WriteEntry(message, type, eventId);
            }
        }

        /// <summary>
        /// Empties the whole log mapped from systemEntryType, not just the entries from its source,
        /// and still registers the source first if it is missing.
        /// </summary>
        public static void Clear(SystemEventLogType systemEntryType)
        {
            using (var eventLog = new EventLog())
            {
                Initialize(eventLog, EventLogLiteral(systemEntryType));
                // Clear acts on the log named in eventLog.Log, so it must follow Initialize, which
                // sets that property.
                eventLog.Clear();
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Maps each enum member to its log-name constant; a value with no case, such as 0 or an
        /// out-of-range cast, falls through and yields string.Empty.
        /// </summary>
        private static string EventLogLiteral(SystemEventLogType systemEntryType)
        {
            var logName = string.Empty;
            switch (systemEntryType)
            {
                case SystemEventLogType.Kiosk:
                    logName = EventLogKiosk;
                    break;
                case SystemEventLogType.StateMachineService:
                    logName = EventLogStateMachineService;
                    break;
                case SystemEventLogType.ControllerService:
                    logName = EventLogControllerService;
                    break;
                case SystemEventLogType.EventLog:
                    logName = EventLogEventLog;
                    break;
                case SystemEventLogType.WebAdministrator:
                    logName = EventLogWebAdministrator;
                    break;
                case SystemEventLogType.KeepIISAliveService:
                    logName = EventLogKeepIISAliveService;
                    break;
                case SystemEventLogType.SyncService:
                    logName = EventLogSyncService;
                    break;
                case SystemEventLogType.Install:
                    logName = EventLogInstall;
                    break;
                case SystemEventLogType.ApiServices:
                    logName = EventLogApiServices;
                    break;
                case SystemEventLogType.UpdateInstaller:
                    logName = EventLogUpdateInstaller;
                    break;
                case SystemEventLogType.TokenGenerator:
                    logName = EventLogTokenGenerator;
                    break;
                case SystemEventLogType.ABBY:
                    logName = EventLogAbby;
                    break;
                case SystemEventLogType.Ultra_Wide_Band_Monitor:
                    logName = EventLogUltraWideBandMonitor;
                    break;
                case SystemEventLogType.Error:
                    logName = EventLogError;
                    break;
                case SystemEventLogType.Updates:
                    logName = EventLogUpdates;
                    break;
                case SystemEventLogType.MediaSync:
                    logName = EventLogMediaSync;
                    break;
                case SystemEventLogType.Ocr:
                    logName = EventLogOcr;
                    break;
                case SystemEventLogType.Create_Database:
                    logName = EventLogCreateDatabase;
                    break;
                case SystemEventLogType.Exception:
                    logName = EventLogException;
                    break;
            }

            return logName;
        }

        /// <summary>
        /// Derives the source name, registers it on first use, binds the source and log to the
        /// given EventLog and returns the event id that callers write with.
        /// </summary>
        private static int Initialize(EventLog eventLog, string name)
        {
            // A null separator splits on whitespace, and RemoveEmptyEntries drops the empty
            // pieces; joining with "" then turns "Abby Software Updates" into
            // "AbbySoftwareUpdates".
            var sourceName = string.Join("", name.Split((string[])null, StringSplitOptions.RemoveEmptyEntries));
            if (!EventLog.SourceExists(sourceName))
            {
                // Registers the source under the log given by name and creates that log if it does
                // not exist yet; an existing source is left as it is.
                EventLog.CreateEventSource(sourceName, name);
            }
            
            // WriteEntry records entries under Source, and Log selects which log Clear empties.
            eventLog.Source = sourceName;
            eventLog.Log = name;

            return 1;
        }
        #endregion
    }
}
