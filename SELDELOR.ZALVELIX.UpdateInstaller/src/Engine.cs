/*
 * Downloads and runs kiosk update packages. The constructor reads configuration and resolves every
 * folder on the drive the program runs from. Run then asks the kiosk API which functional and
 * activity levels are pending, installs each in order and ends with a completion message. Each
 * level is fetched as a zip from blob storage into the temp folder, extracted under
 * Deployments\Updates, has its Install.bat patched and run through cmd, and only then is reported
 * back to the API. Progress and errors go to the system event log and, as JSON, to the Updater
 * message queue.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.ApiClient.Models;
using SELDELOR.ZALVELIX.MessageQueuing;
using SELDELOR.ZALVELIX.Shared.Models;
using SELDELOR.Abby.SystemEventLogging;
using SELDELOR.ZALVELIX.TokenGeneration;
using SELDELOR.ZALVELIX.MediaSync.Helpers;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace SELDELOR.ZALVELIX.UpdateInstaller
{
    internal class Engine
    {
        private const string DevContainer = "zalvelix";
        /// <summary>
        /// Sent with the update-level request and used as the folder in functional blob names, for
        /// example updates/21/42.zip.
        /// </summary>
        private const short PhidgetVersion = 21;
        private const string InstallFile = "Install.bat";
        private const string UpdatesRoute = @"Deployments\Updates";
        /// <summary>
        /// Lies inside UpdatesRoute, so deleting the Updates folder at the end of InstallActivities
        /// also removes extracted activity packages.
        /// </summary>
        private const string ActivityRoute = @"Deployments\Updates\Activity";
        private const string WpfContentRoute = @"Deployments\UI\Display\1.0.0.0\Release\Content";
        private const string UpdateReporterUpdatesRoute = @"Deployments\UI\UpdateReporter\1.0.0.0\Updates";

        private readonly string _updatesFolder;
        private readonly string _activityFolder;
        private readonly bool _isZalvelixWinForms;
        private readonly CustomMessageQueue _messageQueueRestarterUpdater;
        private readonly IKioskClient _kioskClient;
        /// <summary>
        /// Starts empty so that, if LoadData fails, both install steps loop over nothing and report
        /// being up to date.
        /// </summary>
        private short[] _updateLevels = Array.Empty<short>();
        private short[] _activityLevels = Array.Empty<short>();
        private readonly KioskLocal _kioskLocal;
        private readonly DownloadHelper _downloadHelper;
        private readonly string _rootDrive;

        public Engine()
        {
            var storageConnectionString = ConfigurationManager.AppSettings["StorageConnectionString"];
            _downloadHelper = new DownloadHelper(storageConnectionString);

            var apiBaseUrl = ConfigurationManager.AppSettings["ApiBaseUrl"];
            // May be null when token generation fails; the client is still built with it.
            var accessToken = GetAccessToken();

            _messageQueueRestarterUpdater = new CustomMessageQueue(new CustomMessageQueueArgs
            {
                QueueName = MessageQueueType.Updater
            });

            // A base directory of D:\Apps\Installer gives D:\, and so the updates folder
            // D:\Deployments\Updates.
            _rootDrive = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);
            _updatesFolder = Path.Combine(_rootDrive, UpdatesRoute);
            _activityFolder = Path.Combine(_rootDrive, ActivityRoute);
            // True when the WPF content folder is absent; only then does InstallActivities add the
            // legacy activity package.
            _isZalvelixWinForms = !Directory.Exists(Path.Combine(_rootDrive, WpfContentRoute));
            _kioskClient = new KioskClient(apiBaseUrl, accessToken);

            IKioskLocalClient kioskLocalClient = new KioskLocalClient();
            _kioskLocal = kioskLocalClient.Get();
        }

        public void Run()
        {
            // Order matters: LoadData fills the level arrays the next two steps read, and
            // InstallActivities deletes the Updates folder that InstallUpdates extracts into.
            LoadData();
            InstallUpdates();
            InstallActivities();
            SendMessage("Updates Complete", false, true);
        }

        private void LoadData()
        {
            try
            {
                SendMessage("Checking for updates...");

                var kioskId = _kioskLocal.KioskId;
                var response = _kioskClient.GetUpdateLevels(kioskId, PhidgetVersion);

                // Any positive severity counts as failure and leaves both level arrays untouched.
                if (response.ErrorSeverity > 0)
                {
                    throw new ApplicationException(response.ErrorMessage);
                }

                _updateLevels = response.UpdateLevels;
                _activityLevels = response.ActivityLevels;
            }
            catch (Exception exception)
            {
                // The error is only logged and reported; Run still goes on with whatever levels
                // are set.
                SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.UpdateInstaller, EventLogEntryType.Error);
                SendMessage(exception.Message, true);
            }
        }

        private void InstallUpdates()
        {
            try
            {
                var updatesExist = _updateLevels.Length > 0;

                if (!Directory.Exists(_updatesFolder) && updatesExist)
                {
                    Directory.CreateDirectory(_updatesFolder);
                }

                var isError = false;
                // A failing level is logged and skipped, but the loop goes on. isError is never
                // reset, so after one failure no later level sends a success message.
                foreach (var updateLevel in _updateLevels)
                {
                    string zipPath = null;

                    try
                    {
                        InstallUpdate(updateLevel, UpdateType.Functional, out zipPath);
                        // Reached only when InstallUpdate returned without throwing, so the API
                        // records a level only after its Install.bat exited with code 0.
                        _kioskClient.PutUpdateLevel(_kioskLocal.KioskId, updateLevel);
                    }
                    catch (Exception exception)
                    {
                        isError = true;
                        SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.UpdateInstaller, EventLogEntryType.Error);
                        SendMessage(exception.Message, true);
                    }
                    finally
                    {
                        // The out parameter aliases this variable, so a temp zip path set before
                        // InstallUpdate threw is still seen and deleted here.
                        if (zipPath != null)
                        {
                            File.Delete(zipPath);
                        }

                        // Inside the loop updatesExist is always true, so this sends the success
                        // text.
                        if (!isError)
                            SendMessage(!updatesExist
                                ? "Already up to date"
                                : "Updates installed successfully");
                    }
                }

                // With no levels the loop never runs, so this is the only up-to-date message.
                if (!updatesExist)
                    SendMessage("Already up to date");

                // Only an event-log entry is written; nothing here installs those files.
                if (Directory.Exists(Path.Combine(_rootDrive, UpdateReporterUpdatesRoute)))
                {
                    SystemEventLogger.WriteEntry(
                        "Pending updates for the Update Reporter have been detected.",
                        SystemEventLogType.UpdateInstaller,
                        EventLogEntryType.Information
                    );
                }
            }
            catch (Exception exception)
            {
                SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.UpdateInstaller, EventLogEntryType.Error);
                SendMessage(exception.Message, true);
            }
        }

        private void InstallActivities()
        {
            try
            {
                var activitiesExist = _activityLevels.Length > 0;

                if (!Directory.Exists(_activityFolder) && activitiesExist)
                {
                    Directory.CreateDirectory(_activityFolder);
                }

                // Declared outside the loop, so it keeps the last activity zip path until the
                // legacy step reassigns it.
                string zipPath = null;

                var isError = false;
                foreach (var activityLevel in _activityLevels)
                {
                    try
                    {
                        InstallUpdate(activityLevel, UpdateType.Activity, out zipPath);
                        _kioskClient.PutActivityLevel(_kioskLocal.KioskId, activityLevel);
                    }
                    catch (Exception exception)
                    {
                        isError = true;
                        SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.UpdateInstaller, EventLogEntryType.Error);
                        SendMessage(exception.Message, true);
                    }
                    finally
                    {
                        if (zipPath != null)
                        {
                            File.Delete(zipPath);
                        }

                        if (!isError)
                            SendMessage(!activitiesExist
                                ? "Already up to date"
                                : "Activity installed successfully");
                    }
                }

                if (!activitiesExist)
                    SendMessage("Already up to date");

                // Runs only for kiosks without the WPF content folder that had at least one
                // activity level, whether or not those levels installed.
                if (_isZalvelixWinForms && activitiesExist)
                {
                    InstallLegacyActivityUpdate(out zipPath);
                    // InstallLegacyActivityUpdate sets zipPath even when the blob is missing, so
                    // this always has a path. File.Delete does not throw for a file that does not
                    // exist.
                    File.Delete(zipPath);
                }
            }
            catch (Exception exception)
            {
                SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.UpdateInstaller, EventLogEntryType.Error);
                SendMessage(exception.Message, true);
            }
            finally
            {
                // Runs even after failures and removes everything extracted under
                // Deployments\Updates, including the Activity and legacy subfolders.
                if (Directory.Exists(_updatesFolder))
                {
                    Directory.Delete(_updatesFolder, true);
                }
            }
        }


        /// <summary>
        /// Installs one level. For functional level 42 it downloads blob updates/21/42.zip to
        /// %TEMP%\42.zip, extracts it into Deployments\Updates and runs
        /// Deployments\Updates\42\Install.bat, so the zip must hold a top-level folder named after
        /// the level. Any failure is thrown to the caller, which then skips reporting the level.
        /// </summary>
        private void InstallUpdate(short level, UpdateType updateType, out string zipPath)
        {
            var message = updateType == UpdateType.Functional
                ? "update"
                : "activity update";

            SendMessage($"Downloading {message} {level}...");

            SystemEventLogger.WriteEntry(
                $"Attempting to download {level}.zip",
                SystemEventLogType.UpdateInstaller,
                EventLogEntryType.Information
            );

            var tempFolder = Path.GetTempPath();
            // Assigned before the download so the caller can delete the file even when a later
            // step throws.
            zipPath = Path.Combine(tempFolder, $"{level}.zip");

            var updateTypeFolder = updateType == UpdateType.Functional
                ? _updatesFolder
                : _activityFolder;

            var updateVersionFolder = Path.Combine(updateTypeFolder, level.ToString());
            // A folder left by an earlier attempt at the same level is removed, so no stale files
            // mix with the new extraction.
            if (Directory.Exists(updateVersionFolder))
            {
                Directory.Delete(updateVersionFolder, true);
            }

            var blobName = updateType == UpdateType.Functional
                ? $"updates/{PhidgetVersion}/{level}.zip"
                : $"updates/activity/{level}.zip";

            // .Result blocks until the download finishes. A null or empty string means success;
            // any other text is the error.
            var error = _downloadHelper.DownloadBlobAsync(DevContainer, blobName, zipPath).Result;
            if (!string.IsNullOrEmpty(error))
            {
                throw new ApplicationException(error);
            }

            SendMessage($"Installing {message} {level}...");

            SystemEventLogger.WriteEntry(
                $"{level}.zip download complete.  Attempting to install it.",
                SystemEventLogType.UpdateInstaller,
                EventLogEntryType.Information
            );

            ExtractZipContent(zipPath, updateTypeFolder);

            var installPath = Path.Combine(updateVersionFolder, InstallFile);
            // Turns PAUSE lines into comments so the hidden script does not stop waiting for a
            // keypress. PowerShell -replace changes every match, case-insensitively.
            ReplaceFileText(installPath, "PAUSE", "REM PAUSE -- edited --");

            var startInfo = new ProcessStartInfo
            {
                FileName = "cmd.exe",
                Verb = "runas",
                Arguments = "/C \"" + installPath + "\"",
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };

            string output;
            using (var process = new Process { StartInfo = startInfo })
            {
                process.Start();

                // Reading all output before WaitForExit keeps the child from blocking on a full
                // output pipe.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A non-zero exit aborts this level, and its output is then not logged.
                if (process.ExitCode != 0)
                {
                    throw new ApplicationException($"{InstallFile} of {message} {level} failed with exit code {process.ExitCode}");
                }
            }

            SystemEventLogger.WriteEntry(
                output,
                SystemEventLogType.UpdateInstaller,
                EventLogEntryType.Information
            );
        }

        /// <summary>
        /// Runs the same download, extract and run sequence for the fixed blob
        /// updates/activity/legacy.zip, extracting it into Deployments\Updates\legacy. When the
        /// blob is absent it only logs a warning. The script's exit code is not examined here.
        /// </summary>
        private void InstallLegacyActivityUpdate(out string zipPath)
        {
            SendMessage("Installing legacy activity url update...");

            SystemEventLogger.WriteEntry(
                "Attempting to install legacy activity url update",
                SystemEventLogType.UpdateInstaller,
                EventLogEntryType.Information
            );

            var tempFolder = Path.GetTempPath();
            // Set before the existence check so the caller always gets a path to delete.
            zipPath = Path.Combine(tempFolder, "legacy.zip");

            var updateVersionFolder = Path.Combine(_updatesFolder, "legacy");
            if (Directory.Exists(updateVersionFolder))
            {
                Directory.Delete(updateVersionFolder, true);
            }

            if (_downloadHelper.Exists(DevContainer, "updates/activity/legacy.zip"))
            {
                var error = _downloadHelper.DownloadBlobAsync(DevContainer, "updates/activity/legacy.zip", zipPath).Result;
                if (!string.IsNullOrEmpty(error))
                {
                    throw new ApplicationException(error);
                }

                ExtractZipContent(zipPath, _updatesFolder);

                var installPath = Path.Combine(updateVersionFolder, InstallFile);
                ReplaceFileText(installPath, "PAUSE", "REM PAUSE -- edited --");

                var startInfo = new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Verb = "runas",
                    Arguments = "/C \"" + installPath + "\"",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };

                using (var process = new Process { StartInfo = startInfo })
                {
                    process.Start();

                    // Output is drained only to keep the pipe from filling, then discarded.
                    process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                }

                SystemEventLogger.WriteEntry(
                    "Legacy activity url update has been installed.",
                    SystemEventLogType.UpdateInstaller,
                    EventLogEntryType.Information
                );

                return;
            }

            SystemEventLogger.WriteEntry(
                "Legacy activity update zip has been removed.",
                SystemEventLogType.UpdateInstaller,
                EventLogEntryType.Warning
            );
        }

        /// <summary>
        /// Writes each file entry of the zip under outputFolder and creates directories from the
        /// entry paths. Directory entries are skipped.
        /// </summary>
        private static void ExtractZipContent(string fileZipPath, string outputFolder)
        {
            ZipFile zipFile = null;

            var baseFolder = Path.GetFullPath(outputFolder);
            if (!baseFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                // The trailing separator makes the prefix check exact. With base
                // C:\Deployments\Updates\, the path C:\Deployments\UpdatesOld\x.txt does not
                // match.
                baseFolder += Path.DirectorySeparatorChar;
            }

            try
            {
                var fileStreamIn = File.OpenRead(fileZipPath);
                zipFile = new ZipFile(fileStreamIn);

                foreach (ZipEntry zipEntry in zipFile)
                {
                    if (!zipEntry.IsFile)
                    {
                        continue;
                    }

                    var entryFileName = zipEntry.Name;

                    var buffer = new byte[4096];
                    var zipStream = zipFile.GetInputStream(zipEntry);

                    var fullZipToPath = Path.GetFullPath(Path.Combine(outputFolder, entryFileName));
                    // Entry names such as ..\..\x.bat resolve outside the base and stop extraction
                    // with InvalidDataException. Files already written stay on disk.
                    if (!fullZipToPath.StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException($"Zip entry '{entryFileName}' resolves outside of the output folder.");
                    }
                    var directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (directoryName?.Length > 0)
                    {
                        Directory.CreateDirectory(directoryName);
                    }

                    using (var streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
            }
            finally
            {
                if (zipFile != null)
                {
                    // Makes Close also close the FileStream opened above.
                    zipFile.IsStreamOwner = true;
                    zipFile.Close();
                }
            }
        }

        /// <summary>
        /// Runs PowerShell through cmd to read the whole file, replace searchText as a regular
        /// expression and write the result back. Each value is embedded in single quotes, hence
        /// EscapeSingleQuoted. The exit code is not checked, so a failed replacement does not stop
        /// the install.
        /// </summary>
        private static void ReplaceFileText(string filePath, string searchText, string replaceText)
        {
            var info = new ProcessStartInfo();

            info.CreateNoWindow = true;
            info.UseShellExecute = false;
            info.FileName = "cmd.exe";
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.Arguments =
                @"/C powershell -Command "" & {(Get-Content -path '" +
                EscapeSingleQuoted(filePath) + "' -Raw) -replace '" + EscapeSingleQuoted(searchText) + @"', '" + EscapeSingleQuoted(replaceText) + @"' | Set-Content -path '" +
                EscapeSingleQuoted(filePath) + @"' -Force}""";

            using (var process = Process.Start(info))
            {
                // Process.Start can return null; nothing is waited on then.
                if (process == null)
                {
                    return;
                }

                process.WaitForExit();
            }
        }

        private static string EscapeSingleQuoted(string value)
        {
            // Doubling makes a quote literal inside a PowerShell single-quoted string, so O'Neil
            // becomes O''Neil. Null stays null, which concatenates as empty.
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Returns null instead of throwing when token generation fails, after logging the error,
        /// so the constructor still completes.
        /// </summary>
        private static string GetAccessToken()
        {
            string accessToken = null;

            try
            {
                var tokenGenerator = new TokenGenerator();
                accessToken = tokenGenerator.GetToken();
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry(
                    $"GetAccessToken: {ex.Message}",
                    SystemEventLogType.UpdateInstaller,
                    EventLogEntryType.Error
                );
            }

            return accessToken;
        }

        /// <summary>
        /// Every progress, error and completion notice goes through here as a JSON-serialized
        /// SystemRestarterMessage on the Updater queue. isComplete is set only by Run's final call.
        /// </summary>
        private void SendMessage(string text, bool isError = false, bool isComplete = false)
        {
            var restarterMessage = new SystemRestarterMessage
            {
                Text = text,
                IsError = isError,
                IsComplete = isComplete
            };

            var message = System.Text.Json.JsonSerializer.Serialize(restarterMessage);
            _messageQueueRestarterUpdater.Send(message);
        }
    }
}
