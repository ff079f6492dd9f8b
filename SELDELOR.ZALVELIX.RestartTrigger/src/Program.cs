/*
 * Asks a running Update Reporter process to restart. If no process by that name exists, it logs a
 * warning and stops. Otherwise it posts a restart-request message to the restart-trigger queue and
 * logs that it did. Any failure is logged rather than thrown.
 */
using System;
using System.Diagnostics;

using SELDELOR.ZALVELIX.MessageQueuing;
using SELDELOR.ZALVELIX.Shared;
using SELDELOR.Abby.SystemEventLogging;

namespace SELDELOR.ZALVELIX.RestartTrigger
{
    internal static class Program
    {
        private static void Main()
        {
            try {
                // Zero matching processes ends the run here, before any queue is created or
                // message sent.
                if (Process.GetProcessesByName("SELDELOR.ABBY.UpdateReporter").Length == 0) {
                    // The Update Reporter application is not running
                    SystemEventLogger.WriteEntry("The Update Reporter is not currently running.  Restart sequence has been aborted",
                                                 SystemEventLogType.ABBY,
                                                 EventLogEntryType.Warning);
                    return;
                }

                CustomMessageQueue customMessageQueue = new CustomMessageQueue(new CustomMessageQueueArgs { QueueName = MessageQueueType.RestartTrigger });
                // The message body is the enum member's name as text, "ReporterRequestRestart".
                customMessageQueue.Send(SystemRestartOperation.ReporterRequestRestart.ToString());

                SystemEventLogger.WriteEntry("Restart sequence has been triggered",
                                             SystemEventLogType.ABBY,
                                             EventLogEntryType.Information);
            }
            catch (Exception ex) {
                // Only the exception message is logged, without its stack trace.
                SystemEventLogger.WriteEntry("Error in Restart Trigger:" + Environment.NewLine + ex.Message,
                                             SystemEventLogType.ABBY,
                                             EventLogEntryType.Error);
            }
        }
    }
}
