/*
 * Checks that an entry written with SystemEventLogType.MediaSync goes to the Abby Media Sync log
 * and not to the Abby Update Installer log.
 */
using System;
using System.Diagnostics;
using System.IO;
using SELDELOR.Abby.SystemEventLogging;
using Xunit;

namespace SELDELOR.Tests.SystemEventLogging
{
    public class SystemEventLoggerTests
    {
        [Fact]
        public void WriteEntry_CreatesTheComponentsLogOnFirstUseAndWritesTheEntry()
        {
            var logDir = Path.Combine(TestEnvironment.EventLogDirectory, "Abby Media Sync");
            // Deleting the log's folder makes WriteEntry create the log again, which is the
            // first-use case under test.
            if (Directory.Exists(logDir)) Directory.Delete(logDir, true);
            var message = "sync entry " + Guid.NewGuid();

            SystemEventLogger.WriteEntry(message, SystemEventLogType.MediaSync, EventLogEntryType.Warning);

            Assert.Contains(message, TestEnvironment.ReadEventLog("Abby Media Sync"));
            Assert.DoesNotContain(message, TestEnvironment.ReadEventLog("Abby Update Installer"));
        }
    }
}
