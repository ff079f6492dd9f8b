/*
 * Runs the update installer's MainForm to completion for a kiosk whose pending update and activity
 * levels are written into the cloud's data file, with one zip per level in blob storage. It then
 * inspects what was installed, what the cloud recorded and what the window showed. Run rebuilds
 * all of that state before each test, including a fresh blob container and an empty marks file.
 * The lines the batch files append to the marks file show which levels ran and in what order.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Azure.Storage.Blobs;
using Newtonsoft.Json.Linq;
using SELDELOR.Tests.ApiClient;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.ApiClient.Models;
using SELDELOR.ZALVELIX.UpdateInstaller;
using Xunit;

namespace SELDELOR.Tests.UpdateInstaller
{
    /// <summary>
    /// The update installer window as its Program runs it (on the X display of the test command), installing the levels
    /// the cloud stand-in has pending for kiosk 7 from zips in Azurite, through the cmd and powershell stand-ins.
    /// </summary>
    public class MainFormTests
    {
        private const string Marks = "/tmp/seldelor-tests/installed.txt";
        private static readonly string Updates = Path.Combine(Path.GetPathRoot(TestEnvironment.BaseDirectory), "Deployments", "Updates");

        /// <summary>
        /// Each zip's Install.bat marks its level and prints more than a pipe holds; the one named failingZip then fails.
        /// Returns the cloud's data file and the window's last message.
        /// </summary>
        private static (string CloudData, string Message) Run(short[] updateLevels, short[] activityLevels, string[] zips, string failingZip = null, int kioskId = 7)
        {
            Hosts.ResetLocalApi();
            new KioskLocalClient().Update(new KioskLocal { Name = "Elm House Kiosk", KioskId = kioskId, KioskTagIds = new KioskTagId[0] });
            // The no-op change starts the cloud only to get its data file, which is edited and
            // handed back to StartCloud so the cloud serves the edited levels.
            var cloudData = Hosts.StartCloud(_ => { });
            var data = JObject.Parse(File.ReadAllText(cloudData));
            // Pending update levels go under key 22, the same key as the updates/22 blob folder
            // and GetUpdateLevels(7, 22).
            data["kiosks"][0]["updateLevels"] = new JObject { ["22"] = new JArray(updateLevels) };
            data["kiosks"][0]["activityLevels"] = new JArray(activityLevels);
            File.WriteAllText(cloudData, data.ToString());
            Hosts.StartCloud(cloudData);
            var container = new BlobContainerClient("UseDevelopmentStorage=true", "zalvelix");
            container.DeleteIfExists();
            container.Create();
            foreach (var blob in zips)
            {
                // The level is the zip's file name, so updates/22/3.zip gives 3, and Install.bat
                // sits in a folder of that name inside the zip.
                var level = Path.GetFileNameWithoutExtension(blob);
                using (var zip = new MemoryStream())
                {
                    // leaveOpen keeps the memory stream usable after the archive is disposed,
                    // which is when the zip's directory gets written; the stream is then rewound
                    // so the upload starts at its beginning.
                    using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
                    using (var writer = new StreamWriter(archive.CreateEntry(level + "/Install.bat").Open()))
                        writer.Write($"@echo off\r\nREM installs {blob}\r\necho {level} >> {Marks}\r\necho {new string('x', 70000)}\r\n{(blob == failingZip ? "copy missing.txt nowhere\r\n" : "")}PAUSE\r\n");
                    zip.Position = 0;
                    container.GetBlobClient(blob).Upload(zip);
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Marks));
            File.Delete(Marks);
            // With the stubs folder first on this process's PATH, the programs the form starts
            // resolve there before the system's own.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(TestEnvironment.RepositoryRoot, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));

            var form = new MainForm();
            // Application.Run blocks until the form closes, so the test waits for the whole
            // install run.
            Application.Run(form);

            // Reflection reads the private label to get the last message the window showed.
            return (cloudData, ((Label)typeof(MainForm).GetField("lblLaunchMain", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)).Text);
        }

        [Fact]
        public void MainForm_InstallsEachPendingLevelAndReportsItToTheCloud()
        {
            var cloudData = Run(new short[] { 3, 4 }, new short[] { 5 }, new[] { "updates/22/3.zip", "updates/22/4.zip", "updates/activity/5.zip" }).CloudData;

            // The command echo N >> file also writes the space before >>, hence the Trim; updates
            // 3 and 4 run before activity level 5.
            Assert.Equal(new[] { "3", "4", "5" }, File.ReadAllLines(Marks).Select(l => l.Trim()));
            var kiosk = JObject.Parse(File.ReadAllText(cloudData))["kiosks"][0];
            Assert.Equal(new short[] { 3, 4 }, kiosk["installedUpdateLevels"].Select(l => (short)l));
            Assert.Equal(new short[] { 5 }, kiosk["installedActivityLevels"].Select(l => (short)l));
            var levels = new KioskClient(Hosts.CloudUrl, Hosts.CloudToken()).GetUpdateLevels(7, 22);
            Assert.Empty(levels.UpdateLevels);
            Assert.Empty(levels.ActivityLevels);
            Assert.False(Directory.Exists(Updates));
            Assert.Contains("Legacy activity update zip has been removed.", TestEnvironment.ReadEventLog("Abby Software Updates"));
        }

        [Fact]
        public void MainForm_WithALevelWhoseZipIsMissing_LogsTheErrorAndStillInstallsTheOthers()
        {
            var logBefore = TestEnvironment.ReadEventLog("Abby Software Updates").Length;

            // Level 6 is pending but has no zip, so its download fails with BlobNotFound, while
            // level 7 still installs.
            var (cloudData, message) = Run(new short[] { 7, 6 }, new short[0], new[] { "updates/22/7.zip" });

            Assert.Equal(new[] { "7" }, File.ReadAllLines(Marks).Select(l => l.Trim()));
            Assert.Equal(new short[] { 7 }, JObject.Parse(File.ReadAllText(cloudData))["kiosks"][0]["installedUpdateLevels"].Select(l => (short)l));
            Assert.Contains("BlobNotFound", TestEnvironment.ReadEventLog("Abby Software Updates").Substring(logBefore));
            Assert.Contains("BlobNotFound", message);
        }

        [Fact]
        public void MainForm_WithALevelWhoseInstallFails_DoesNotReportIt()
        {
            var logBefore = TestEnvironment.ReadEventLog("Abby Software Updates").Length;

            var cloudData = Run(new short[] { 8, 9 }, new short[0], new[] { "updates/22/8.zip", "updates/22/9.zip" }, "updates/22/8.zip").CloudData;

            // Level 8 still writes its mark because its echo runs before the failing copy, yet
            // only 9 is reported as installed.
            Assert.Equal(new[] { "8", "9" }, File.ReadAllLines(Marks).Select(l => l.Trim()));
            Assert.Equal(new short[] { 9 }, JObject.Parse(File.ReadAllText(cloudData))["kiosks"][0]["installedUpdateLevels"].Select(l => (short)l));
            Assert.Contains("Install.bat of update 8 failed with exit code 1", TestEnvironment.ReadEventLog("Abby Software Updates").Substring(logBefore));
        }

        [Fact]
        public void MainForm_WhenTheCloudKnowsNoSuchKiosk_ShowsTheCloudsError()
        {
            // No levels or zips are set up; the cloud knows no kiosk 99, so the window's message
            // names it.
            var message = Run(new short[0], new short[0], new string[0], kioskId: 99).Message;

            Assert.Contains("99", message);
        }
    }
}
