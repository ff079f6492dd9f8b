/*
 * Runs the restart trigger program and checks both outcomes. When no process named
 * SELDELOR.ABBY.UpdateReporter is running, it logs that the restart was aborted and sends nothing.
 * When such a process is running, it sends ReporterRequestRestart on the restarttrigger queue and
 * logs that the restart was triggered.
 */
using System.Diagnostics;
using System.IO;
using SELDELOR.Tests.MessageQueuing;
using Xunit;

namespace SELDELOR.Tests.RestartTrigger
{
    public class RestartTriggerTests
    {
        private const string Queue = @"private$\restarttrigger";

        [Fact]
        public void Main_WithoutTheUpdateReporter_LogsTheWarningAndSendsNothing()
        {
            Broker.Purge(Queue);
            // The log's length before the run is kept so that only text written by this run is
            // searched.
            var logBefore = TestEnvironment.ReadEventLog("Abby").Length;

            TestEnvironment.RunProgram("SELDELOR.ZALVELIX.RestartTrigger.exe");

            Assert.Contains("Restart sequence has been aborted", TestEnvironment.ReadEventLog("Abby").Substring(logBefore));
            Assert.Null(Broker.Take(Queue));
        }

        [Fact]
        public void Main_WithTheUpdateReporterRunning_SendsTheRestartRequest()
        {
            Broker.Purge(Queue);
            var reporter = Path.Combine(Path.GetTempPath(), "SELDELOR.ABBY.UpdateReporter");
            // A copy of sleep under the reporter's name gives a process with that name; the
            // argument 30 keeps it alive for up to thirty seconds, enough to cover the program's
            // run.
            File.Copy("/bin/sleep", reporter, true);
            using (var process = Process.Start(reporter, "30"))
            {
                try
                {
                    TestEnvironment.RunProgram("SELDELOR.ZALVELIX.RestartTrigger.exe");
                }
                finally
                {
                    // Killing in finally ends the process even when RunProgram throws.
                    process.Kill();
                }
            }

            Assert.Equal("ReporterRequestRestart", Broker.Take(Queue));
            Assert.Contains("Restart sequence has been triggered", TestEnvironment.ReadEventLog("Abby"));
        }
    }
}
