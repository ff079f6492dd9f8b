/*
 * Applies staged updates to two fixed deployment folders on the drive this program runs from. For
 * each folder that has an Updates subfolder, it copies that subfolder's files up into the parent
 * one at a time through PowerShell, then deletes Updates. Before the Update Reporter's files are
 * copied, running processes named by appName are stopped and waited for. Progress builds up in one
 * string and is written as a single information event. Any exception ends the run, skipping any
 * section not yet done, and is logged as an error.
 */
using System;
using System.Diagnostics;
using System.IO;
using SELDELOR.Abby.SystemEventLogging;

namespace SELDELOR.ZALVELIX.UpdateInstallerUpdater
{
    static class Program
    {
        static void Main()
        {
            // For an app in C:\Tools\ this gives "C:\", so both deployment paths resolve on the
            // same drive.
            var sDrive = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
            // Used only as the process name to stop; GetProcessesByName takes the name without
            // ".exe".
            var appName = "SELDELOR.ZALVELIX.UpdateReporter";

            try
            {
                var logMessage = String.Empty;

                //Update Installer updates

                var srcDir = Path.Combine(sDrive, @"Deployments\ScheduledTasks\UpdateInstaller\1.0.0.0") + @"\";
                var updateDir = Path.Combine(srcDir, "Updates");

                // With no Updates folder the section is skipped and adds nothing to the log.
                if (Directory.Exists(updateDir))
                {
                    logMessage = "--- Update Installer Updates ---" + Environment.NewLine;

                    // Only files directly inside Updates are listed.
                    var updateFiles = Directory.GetFiles(updateDir);

                    logMessage += "Copying files...";
                    foreach (var updateFile in updateFiles)
                    {
                        CopyFile(updateFile, srcDir);
                    }
                    logMessage += "done." + Environment.NewLine;

                    logMessage += "Deleting " + updateDir + "...";
                    // Reached only if every CopyFile returned; a throw jumps to the catch and
                    // leaves Updates in place for a later run.
                    Directory.Delete(updateDir, true);
                    logMessage += "done." + Environment.NewLine;
                }

                //Update Reporter Updates

                srcDir = Path.Combine(sDrive, @"Deployments\UI\UpdateReporter\1.0.0.0") + @"\";
                updateDir = Path.Combine(srcDir, "Updates");

                if (Directory.Exists(updateDir))
                {
                    // A blank line separates the two sections when both ran.
                    if (logMessage.Length > 0)
                        logMessage += Environment.NewLine;

                    logMessage += "--- Update Reporter Updates ---" + Environment.NewLine;

                    // The reporter is killed, and waited for, before copying so its files are not
                    // locked.
                    foreach (var process in Process.GetProcessesByName(appName))
                    {
                        logMessage += "Stopping Update Reporter...";
                        process.Kill();
                        process.WaitForExit();
                        logMessage += "done." + Environment.NewLine;
                    }

                    var updateFiles = Directory.GetFiles(updateDir);

                    logMessage += "Copying files...";
                    foreach (var updateFile in updateFiles)
                    {
                        CopyFile(updateFile, srcDir);
                    }
                    logMessage += "done." + Environment.NewLine;

                    logMessage += "Deleting " + updateDir + "...";
                    Directory.Delete(updateDir, true);
                    logMessage += "done." + Environment.NewLine;
                }

                // When neither folder existed, no event is written.
                if (logMessage.Length > 0)
                    SystemEventLogger.WriteEntry(logMessage, SystemEventLogType.UpdateInstaller, EventLogEntryType.Information);
            }
            catch (Exception e)
            {
                // Only the exception message is logged; the progress text built so far is not
                // written.
                SystemEventLogger.WriteEntry("UpdateInstallerUpdater: " + e.Message, SystemEventLogType.UpdateInstaller, EventLogEntryType.Error);
            }
        }
        static void CopyFile(string sourceFile, string destDirectory)
        {
            try
            {
                // -Force lets Copy-Item overwrite files that already exist in the destination.
                var pInfo = new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    FileName = "powershell.exe",
                    WindowStyle = ProcessWindowStyle.Hidden,
                    Arguments = "-NoProfile -Command \"Copy-Item -LiteralPath " + QuoteLiteral(sourceFile) + " -Destination " + QuoteLiteral(destDirectory) + " -Force\""
                };

                // Waiting makes each copy finish before the next starts and before the Updates
                // folder is deleted. A failed Copy-Item is thrown on to the caller, which then
                // keeps the Updates folder.
                var process = Process.Start(pInfo);
                process?.WaitForExit();
                // A non-zero PowerShell exit code is turned into an exception.
                if (process != null && process.ExitCode != 0)
                    throw new ApplicationException("Copy-Item of " + sourceFile + " exited with code " + process.ExitCode);
            }
            catch (Exception e)
            {
                SystemEventLogger.WriteEntry("UpdateInstallerUpdater.CopyFile: " + e.Message, SystemEventLogType.UpdateInstaller, EventLogEntryType.Error);
                // The error is logged here, then again by Main's catch once the rethrow reaches
                // it.
                throw;
            }
        }
        /// <summary>
        /// Builds a PowerShell single-quoted literal, so nothing inside is expanded: C:\a'b becomes
        /// 'C:\a''b', and null becomes ''.
        /// </summary>
        static string QuoteLiteral(string value)
        {
            return "'" + (value ?? string.Empty).Replace("'", "''") + "'";
        }
    }
}
