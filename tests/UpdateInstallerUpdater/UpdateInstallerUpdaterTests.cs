/*
 * Runs the UpdateInstallerUpdater program as a separate mono process against deployment folders
 * whose Updates subfolders hold staged files, then checks the files on disk and the entries added
 * to its event log. Staged files are copied up into their deployment folder, overwriting older
 * ones, and the Updates folders are removed afterwards. When a copy fails, the staged file is
 * kept.
 */
using System.IO;
using Xunit;

namespace SELDELOR.Tests.UpdateInstallerUpdater
{
    public class UpdateInstallerUpdaterTests
    {
        [Fact]
        public void Main_CopiesStagedFilesUpAndRemovesTheUpdatesFolders()
        {
            var root = Path.GetPathRoot(TestEnvironment.BaseDirectory);
            var installer = Path.Combine(root, "Deployments", "ScheduledTasks", "UpdateInstaller", "1.0.0.0");
            var reporter = Path.Combine(root, "Deployments", "UI", "UpdateReporter", "1.0.0.0");
            foreach (var dir in new[] { installer, reporter })
            {
                // Each deployment folder is recreated with an empty Updates subfolder so no files
                // from earlier runs remain.
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
                Directory.CreateDirectory(Path.Combine(dir, "Updates"));
            }
            // A staged file whose name contains an apostrophe checks that such names survive the
            // copy.
            File.WriteAllText(Path.Combine(installer, "Updates", "O'Neil.dll"), "installer v2");
            // An older exe is already in place, so the copy has to overwrite it with the staged
            // v2.
            File.WriteAllText(Path.Combine(installer, "SELDELOR.ZALVELIX.UpdateInstaller.exe"), "v1");
            File.WriteAllText(Path.Combine(installer, "Updates", "SELDELOR.ZALVELIX.UpdateInstaller.exe"), "v2");
            File.WriteAllText(Path.Combine(reporter, "Updates", "reporter.exe"), "reporter v2");
            var logBefore = TestEnvironment.ReadEventLog("Abby Update Installer");

            TestEnvironment.RunProgram("SELDELOR.ZALVELIX.UpdateInstallerUpdater.exe");

            Assert.Equal("installer v2", File.ReadAllText(Path.Combine(installer, "O'Neil.dll")));
            Assert.Equal("v2", File.ReadAllText(Path.Combine(installer, "SELDELOR.ZALVELIX.UpdateInstaller.exe")));
            Assert.Equal("reporter v2", File.ReadAllText(Path.Combine(reporter, "reporter.exe")));
            Assert.False(Directory.Exists(Path.Combine(installer, "Updates")));
            Assert.False(Directory.Exists(Path.Combine(reporter, "Updates")));
            // logBefore holds the whole log text from before the run, so cutting off its length
            // leaves only this run's entries.
            var entries = TestEnvironment.ReadEventLog("Abby Update Installer").Substring(logBefore.Length);
            Assert.Contains("--- Update Installer Updates ---", entries);
            Assert.Contains("--- Update Reporter Updates ---", entries);
        }

        [Fact]
        public void Main_WhenACopyFails_KeepsTheStagedFiles()
        {
            var installer = Path.Combine(Path.GetPathRoot(TestEnvironment.BaseDirectory), "Deployments", "ScheduledTasks", "UpdateInstaller", "1.0.0.0");
            if (Directory.Exists(installer)) Directory.Delete(installer, true);
            Directory.CreateDirectory(Path.Combine(installer, "Updates"));
            // A directory with the staged file's name blocks the target path, so copying
            // locked.dll over it fails.
            Directory.CreateDirectory(Path.Combine(installer, "locked.dll"));
            File.WriteAllText(Path.Combine(installer, "Updates", "locked.dll"), "v2");
            var logBefore = TestEnvironment.ReadEventLog("Abby Update Installer").Length;

            TestEnvironment.RunProgram("SELDELOR.ZALVELIX.UpdateInstallerUpdater.exe");

            Assert.True(File.Exists(Path.Combine(installer, "Updates", "locked.dll")));
            Assert.Contains("exited with code", TestEnvironment.ReadEventLog("Abby Update Installer").Substring(logBefore));
        }
    }
}
