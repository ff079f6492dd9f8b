/*
 * Runs as a borderless, topmost window that installs pending kiosk updates. Once shown, it asks
 * the API which functional and activity levels this kiosk still needs. For each level it downloads
 * a zip from blob storage, extracts it under the root drive's Deployments\Updates folder and runs
 * the Install.bat inside it. Three BackgroundWorkers run in a chain: the form's Shown event starts
 * loading, the end of loading starts functional updates, and the end of those starts activity
 * updates, whose completion exits the application. The level arrays filled by the load worker are
 * read by the later workers, and they never overlap because each worker starts only when the
 * previous one completes. Progress and errors go to one label and to the system event log.
 */
using System;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.ApiClient.Models;
using SELDELOR.Abby.SystemEventLogging;
using SELDELOR.ZALVELIX.TokenGeneration;
using SELDELOR.ZALVELIX.MediaSync.Helpers;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

namespace SELDELOR.ZALVELIX.UpdateInstaller
{
    public class MainForm : Form
    {
        #region Properties

        /// <summary>
        /// Has the same signature as SetLabelText, so the method can re-invoke itself on the UI
        /// thread through this delegate.
        /// </summary>
        private delegate void SetLabelTextCallback(Label label, string text, bool isError = false);

        private readonly DownloadHelper _downloadHelper;
        /// <summary>
        /// Blob container name used for every download and existence check.
        /// </summary>
        private const string DevContainer = "zalvelix";

        /// <summary>
        /// Sent to GetUpdateLevels and used in the functional blob path, so level 5 is fetched as
        /// "updates/22/5.zip".
        /// </summary>
        private const short PhidgetVersion = 22;

        /// <summary>
        /// Batch file expected inside each extracted level folder.
        /// </summary>
        private const string InstallFile = "Install.bat";

        private const string UpdatesRoute = @"Deployments\Updates";
        private const string ActivityRoute = @"Deployments\Updates\Activity";
        /// <summary>
        /// The existence of this folder under the root drive decides _isZalvelixWinForms.
        /// </summary>
        private const string WpfContentRoute = @"Deployments\UI\Display\1.0.0.0\Release\Content";

        private readonly string _updatesFolder;
        private readonly string _activityFolder;
        /// <summary>
        /// True when the WPF content folder is absent; only then does the legacy activity update
        /// run after the activity levels.
        /// </summary>
        private readonly bool _isZalvelixWinForms;

        private readonly IKioskClient _kioskClient;
        /// <summary>
        /// Starts empty, so if loading fails both install workers loop zero times and the label
        /// keeps the load error.
        /// </summary>
        private short[] _updateLevels = Array.Empty<short>();
        private short[] _activityLevels = Array.Empty<short>();
        private readonly KioskLocal _kioskLocal;

        private IContainer components;
        private Label lblLaunchMain;
        /// <summary>
        /// Runs on the thread pool; its completion handler starts _bwInstallUpdates.
        /// </summary>
        private readonly BackgroundWorker _bwLoadData = new BackgroundWorker();
        private readonly BackgroundWorker _bwInstallUpdates = new BackgroundWorker();
        private readonly BackgroundWorker _bwInstallActivities = new BackgroundWorker();

        #endregion

        #region Constructors

        public MainForm()
        {
            // 1. Get required configuration values.
            var storageConnectionString = ConfigurationManager.AppSettings["StorageConnectionString"];
            _downloadHelper = new DownloadHelper(storageConnectionString);
            var baseUrl = ConfigurationManager.AppSettings["ApiBaseUrl"];
            // GetAccessToken logs failures and returns null instead of throwing, so the form still
            // builds and the client receives a null token.
            var accessToken = GetAccessToken();
            // Root of the executable's directory, e.g. "C:\", giving an updates folder of
            // "C:\Deployments\Updates".
            var rootDrive = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);

            // 2. Initialize properties.
            _updatesFolder = Path.Combine(rootDrive, UpdatesRoute);
            _activityFolder = Path.Combine(rootDrive, ActivityRoute);
            _isZalvelixWinForms = !Directory.Exists(Path.Combine(rootDrive, WpfContentRoute));
            _bwLoadData.DoWork += LoadData_DoWork;
            _bwLoadData.RunWorkerCompleted += LoadData_Completed;
            _bwInstallUpdates.DoWork += InstallUpdates_DoWork;
            _bwInstallUpdates.RunWorkerCompleted += InstallUpdates_Completed;
            _bwInstallActivities.DoWork += InstallActivities_DoWork;
            _bwInstallActivities.RunWorkerCompleted += InstallActivities_Completed;

            // 3. Initialize form state.
            InitializeComponent();
            // Centers the form in the primary screen's working area; InitializeComponent sets
            // StartPosition to Manual, so this Location is the one used.
            Location = new Point((Screen.PrimaryScreen.WorkingArea.Width - Width) / 2,
                (Screen.PrimaryScreen.WorkingArea.Height - Height) / 2);

            // 4. Create client instances.
            _kioskClient = new KioskClient(baseUrl, accessToken);
            IKioskLocalClient kioskLocalClient = new KioskLocalClient();

            // 5. Get local kiosk details.
            _kioskLocal = kioskLocalClient.Get();
        }

        #endregion

        #region Background workers

        private void LoadData_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                SetLabelText(lblLaunchMain, "Checking for updates...");
                var kioskId = _kioskLocal.KioskId;
                var updateLevelResult = _kioskClient.GetUpdateLevels(kioskId, PhidgetVersion);
                // A positive severity counts as failure; throwing sends it through the same catch
                // as other errors, and the level arrays stay empty.
                if (updateLevelResult.ErrorSeverity > 0)
                    throw new ApplicationException(updateLevelResult.ErrorMessage);
                _updateLevels = updateLevelResult.UpdateLevels;
                _activityLevels = updateLevelResult.ActivityLevels;
            }
            catch (Exception exception)
            {
                SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.Updates,
                    EventLogEntryType.Error);
                // The exception is caught, so the worker still completes normally and
                // LoadData_Completed still starts the install chain.
                SetLabelText(lblLaunchMain, exception.Message, isError: true);
            }
        }

        private void InstallUpdates_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                var hasUpdates = _updateLevels.Length > 0;
                if (!Directory.Exists(_updatesFolder) && hasUpdates)
                    Directory.CreateDirectory(_updatesFolder);

                var isError = false;
                // Levels are installed in the order the API returned them, one at a time.
                foreach (var level in _updateLevels)
                {
                    string zipPath = null;
                    try
                    {
                        InstallUpdate(level, UpdateType.Functional, out zipPath);
                        // Reported only after InstallUpdate returns without throwing, so a failed
                        // level is not recorded as installed.
                        _kioskClient.PutUpdateLevel(_kioskLocal.KioskId, level);
                    }
                    catch (Exception exception)
                    {
                        // Once set, isError stays true for the remaining levels, so a later
                        // success does not overwrite the error shown on the label.
                        isError = true;
                        SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.Updates,
                            EventLogEntryType.Error);
                        SetLabelText(lblLaunchMain, exception.Message, isError: true);
                    }
                    finally
                    {
                        // zipPath is assigned before the download starts, so the temp zip is
                        // removed whether or not the install worked; File.Delete does not throw
                        // when the file was never written.
                        if (zipPath != null)
                            File.Delete(zipPath);

                        if (!isError)
                            SetLabelText(lblLaunchMain, hasUpdates ? "Updates installed successfully": "Already up to date");
                    }
                }
            }
            catch (Exception exception)
            {
                SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.Updates,
                    EventLogEntryType.Error);
                SetLabelText(lblLaunchMain, exception.Message, isError: true);
            }
        }

        private void InstallActivities_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // hasUpdates also gates the legacy install that runs after the loop.
                var hasUpdates = _activityLevels.Length > 0;
                if (!Directory.Exists(_activityFolder) && hasUpdates)
                    Directory.CreateDirectory(_activityFolder);

                string zipPath = null;
                var isError = false;
                foreach (var level in _activityLevels)
                {
                    try
                    {
                        InstallUpdate(level, UpdateType.Activity, out zipPath);
                        _kioskClient.PutActivityLevel(_kioskLocal.KioskId, level);
                    }
                    catch (Exception exception)
                    {
                        isError = true;
                        SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.Updates,
                            EventLogEntryType.Error);
                        SetLabelText(lblLaunchMain, exception.Message, isError: true);
                    }
                    finally
                    {
                        if (zipPath != null)
                            File.Delete(zipPath);

                        if (!isError)
                            SetLabelText(lblLaunchMain, hasUpdates ? "Activity installed successfully" : "Already up to date");
                    }
                }

                // Runs once after all activity levels, only on kiosks without the WPF content
                // folder and only when at least one activity level existed, even if a level
                // failed.
                if (_isZalvelixWinForms && hasUpdates)
                {
                    InstallLegacyActivityUpdate(out zipPath);
                    if (zipPath != null)
                        File.Delete(zipPath);
                }
            }
            catch (Exception exception)
            {
                SystemEventLogger.WriteEntry(exception.Message, SystemEventLogType.Updates,
                    EventLogEntryType.Error);
                SetLabelText(lblLaunchMain, exception.Message, isError: true);
            }
            finally
            {
                // Deletes the whole updates tree, including extracted functional levels, the
                // legacy folder and the Activity subfolder, because _activityFolder lies inside
                // _updatesFolder.
                if (Directory.Exists(_updatesFolder))
                    Directory.Delete(_updatesFolder, true);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Downloads, extracts and runs one level's installer, throwing on any failure so the
        /// caller skips reporting that level. zipPath is set before the download so the caller can
        /// delete it afterwards.
        /// </summary>
        private void InstallUpdate(short level, UpdateType updateType, out string zipPath)
        {
            var messageBase = updateType == UpdateType.Functional ? "update" : "activity update";
            SetLabelText(lblLaunchMain, $"Downloading {messageBase} {level}...");
            SystemEventLogger.WriteEntry($"Attempting to download {level}.zip", SystemEventLogType.Updates,
                EventLogEntryType.Information);

            var downloadFolderPath = Path.GetTempPath();
            zipPath = Path.Combine(downloadFolderPath, $"{level}.zip");

            var defaultFolder = updateType == UpdateType.Functional
                ? _updatesFolder
                : _activityFolder;
            // Per-level folder, e.g. activity level 7 goes to root\Deployments\Updates\Activity\7;
            // an old copy is removed first so stale files do not mix with the new ones.
            var extractPath = Path.Combine(defaultFolder, level.ToString());
            if (Directory.Exists(extractPath))
                Directory.Delete(extractPath, true);

            var blobName = updateType == UpdateType.Functional
                ? $"updates/{PhidgetVersion}/{level}.zip"
                : $"updates/activity/{level}.zip";
            // .Result blocks this worker thread until the download finishes; any non-empty message
            // means failure.
            var downloadErrorMessage = _downloadHelper.DownloadBlobAsync(DevContainer, blobName, zipPath).Result;
            if (!string.IsNullOrEmpty(downloadErrorMessage))
                throw new ApplicationException(downloadErrorMessage);

            SetLabelText(lblLaunchMain, $"Installing {messageBase} {level}...");
            SystemEventLogger.WriteEntry($"{level}.zip download complete.  Attempting to install it.", SystemEventLogType.Updates,
                EventLogEntryType.Information);
            // Extracts into the parent folder rather than extractPath, so Install.bat is found
            // only if the archive itself holds a top-level folder named after the level.
            ExtractZipContent(zipPath, defaultFolder);
            var installFilePath = Path.Combine(extractPath, InstallFile);
            // Case-insensitive regex replace comments out every PAUSE, so the batch file does not
            // wait for a keypress in a window nobody sees.
            ReplaceFileText(installFilePath, "PAUSE", "REM PAUSE -- edited --");

            // Output is redirected and read to the end before WaitForExit, so a full output pipe
            // cannot stall the batch file; CreateNoWindow keeps the console hidden.
            var processInfo = new ProcessStartInfo
            {
                FileName = "cmd.exe",
                Verb = "runas",
                Arguments = "/C \"" + installFilePath + "\"",
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true
            };
            using (var process = new Process {StartInfo = processInfo})
            {
                process.Start();
                process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A non-zero exit code is treated as failure and thrown, which stops
                // PutUpdateLevel or PutActivityLevel for this level.
                if (process.ExitCode != 0)
                    throw new ApplicationException($"{InstallFile} of {messageBase} {level} failed with exit code {process.ExitCode}");
            }

            var levelName = updateType == UpdateType.Functional ? "Update" : "Activity";
            SystemEventLogger.WriteEntry($"{levelName} {level} has been installed", SystemEventLogType.Updates,
                EventLogEntryType.Information);
        }

        /// <summary>
        /// Installs the single legacy.zip, extracted into _updatesFolder\legacy. zipPath is
        /// assigned even when the blob is absent, so the caller's delete is harmless.
        /// </summary>
        private void InstallLegacyActivityUpdate(out string zipPath)
        {
            SetLabelText(lblLaunchMain, "Installing legacy activity url update...");
            SystemEventLogger.WriteEntry("Attempting to install legacy activity url update", SystemEventLogType.Updates,
                EventLogEntryType.Information);

            var downloadFolderPath = Path.GetTempPath();
            zipPath = Path.Combine(downloadFolderPath, "legacy.zip");
            var extractPath = Path.Combine(_updatesFolder, "legacy");
            if (Directory.Exists(extractPath))
                Directory.Delete(extractPath, true);

            // When the blob is missing only a warning is logged and nothing is installed.
            if (_downloadHelper.Exists(DevContainer, "updates/activity/legacy.zip"))
            {
                var downloadErrorMessage = _downloadHelper
                    .DownloadBlobAsync(DevContainer, "updates/activity/legacy.zip", zipPath).Result;
                if (!string.IsNullOrEmpty(downloadErrorMessage))
                    throw new ApplicationException(downloadErrorMessage);

                ExtractZipContent(zipPath, _updatesFolder);
                var installFilePath = Path.Combine(extractPath, InstallFile);
                ReplaceFileText(installFilePath, "PAUSE", "REM PAUSE -- edited --");

                var processInfo = new ProcessStartInfo
                {
                    FileName = "cmd.exe",
                    Verb = "runas",
                    Arguments = "/C \"" + installFilePath + "\"",
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                };
                using (var process = new Process {StartInfo = processInfo})
                {
                    process.Start();
                    process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                }

                SystemEventLogger.WriteEntry("Legacy activity url update has been installed.", SystemEventLogType.Updates,
                    EventLogEntryType.Information);
            }
            else
            {
                SystemEventLogger.WriteEntry("Legacy activity update zip has been removed.", SystemEventLogType.Updates,
                    EventLogEntryType.Warning);
            }
        }

        /// <summary>
        /// Writes every file entry of the zip under outputFolder, creating directories from each
        /// entry's path because directory entries are skipped.
        /// </summary>
        private static void ExtractZipContent(string fileZipPath, string outputFolder)
        {
            ZipFile zf = null;
            // The trailing separator makes the prefix check at 336 reject siblings such as
            // "Updates2" that merely share the folder name's prefix.
            var outputRoot = Path.GetFullPath(outputFolder);
            if (!outputRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                outputRoot += Path.DirectorySeparatorChar;

            try
            {
                zf = new ZipFile(File.OpenRead(fileZipPath));
                foreach (ZipEntry zipEntry in zf)
                {
                    if (!zipEntry.IsFile)
                        continue; // Ignore directories
                    var entryFileName = zipEntry.Name;

                    var buffer = new byte[4096];
                    var zipStream = zf.GetInputStream(zipEntry);
                    var fullZipToPath = Path.GetFullPath(Path.Combine(outputFolder, entryFileName));
                    // An entry resolving outside the folder, e.g. "..\x.bat", throws; files
                    // already written by earlier entries stay on disk.
                    if (!fullZipToPath.StartsWith(outputRoot, StringComparison.OrdinalIgnoreCase))
                        throw new ApplicationException($"Zip entry {entryFileName} lies outside the extraction folder.");
                    var directoryName = Path.GetDirectoryName(fullZipToPath);
                    if (directoryName?.Length > 0)
                        Directory.CreateDirectory(directoryName);

                    using (var streamWriter = File.Create(fullZipToPath))
                    {
                        StreamUtils.Copy(zipStream, streamWriter, buffer);
                    }
                }
            }
            finally
            {
                if (zf != null)
                {
                    // Setting IsStreamOwner makes Close also close the FileStream opened from
                    // File.OpenRead.
                    zf.IsStreamOwner = true;
                    zf.Close();
                }
            }
        }

        /// <summary>
        /// A missing file is left alone without error. searchText is a regex pattern, not literal
        /// text.
        /// </summary>
        private static void ReplaceFileText(string filePath, string searchText, string replaceText)
        {
            if (!File.Exists(filePath))
                return;
            // Reads and writes with the same Encoding.Default, so the batch file's byte encoding
            // is kept.
            var content = File.ReadAllText(filePath, Encoding.Default);
            content = Regex.Replace(content, searchText, replaceText, RegexOptions.IgnoreCase);
            File.WriteAllText(filePath, content, Encoding.Default);
        }

        /// <summary>
        /// Callable from any thread. On a worker thread it re-invokes itself through Invoke, which
        /// blocks until the UI thread has applied the update.
        /// </summary>
        private void SetLabelText(Label label, string text, bool isError = false)
        {
            if (label.InvokeRequired)
            {
                var callback = new SetLabelTextCallback(SetLabelText);
                Invoke(callback, new object[] {label, text, isError});
            }
            else
            {
                label.Text = text ?? string.Empty;
                // Null or empty text hides the label instead of showing a blank line.
                label.Visible = !string.IsNullOrEmpty(text);
                label.ForeColor = isError ? Color.Red : Color.Black;
            }
        }

        /// <summary>
        /// Token for the API client; any exception is logged under the Updates log type and null is
        /// returned.
        /// </summary>
        private static string GetAccessToken()
        {
            string accessToken = null;
            try
            {
                accessToken = new TokenGenerator().GetToken();
            }
            catch (Exception exception)
            {
                SystemEventLogger.WriteEntry($"GetAccessToken: {exception.Message}", SystemEventLogType.Updates,
                    EventLogEntryType.Error);
            }

            return accessToken;
        }

        #endregion

        /// <summary>
        /// Last step of the chain; the application exits whatever errors occurred.
        /// </summary>
        private static void InstallActivities_Completed(object sender, RunWorkerCompletedEventArgs e)
            => Application.Exit();

        /// <summary>
        /// Runs after functional updates, so activities are installed only once they have finished.
        /// </summary>
        private void InstallUpdates_Completed(object sender, RunWorkerCompletedEventArgs e)
            => _bwInstallActivities.RunWorkerAsync();

        /// <summary>
        /// Starts functional updates even if loading failed, when the level arrays are empty.
        /// </summary>
        private void LoadData_Completed(object sender, RunWorkerCompletedEventArgs e)
            => _bwInstallUpdates.RunWorkerAsync();

        /// <summary>
        /// Loading starts only once the form is visible, so the label can show progress from the
        /// start.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
            => _bwLoadData.RunWorkerAsync();

        #region Windows Form Designer generated code

        /// <summary>
        /// components is disposed only when it is non-null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a single label that fills the form. It also wires Shown to MainForm_Shown, which
        /// starts the worker chain.
        /// </summary>
        private void InitializeComponent()
        {
            lblLaunchMain = new Label();
            SuspendLayout();
            // 
            // lblLaunchMain
            // 
            lblLaunchMain.Dock = DockStyle.Fill;
            lblLaunchMain.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblLaunchMain.Location = new Point(0, 0);
            lblLaunchMain.Name = "lblLaunchMain";
            lblLaunchMain.Size = new Size(404, 101);
            lblLaunchMain.TabIndex = 1;
            lblLaunchMain.Text = "Checking for ZALVELIX updates...";
            lblLaunchMain.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(404, 101);
            ControlBox = false;
            Controls.Add(lblLaunchMain);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "MainForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "Update";
            TopMost = true;
            Shown += MainForm_Shown;
            ResumeLayout(false);
        }

        #endregion
    }
}
