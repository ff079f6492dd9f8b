/*
 * Pulls one kiosk's sync package from a remote API and makes local records and the media folder
 * tree match it. Execute runs SyncAbby and then reports the sync date. SyncAbby gets a token, the
 * kiosk id and the kiosk status, then reads the package either from the server or from a cached
 * JSON file. It flattens the package into file items and path models held in fields, then runs the
 * kiosk, invitation, text, resident, media and profile steps in a fixed order. Files and folders
 * the package no longer lists are then deleted. Every step adds its messages to one log text,
 * which is written to the system event log in chunks.
 */
namespace SELDELOR.Abby.MediaSync
{
    extern alias AbbyCommonModule;
    extern alias SystemEventLoggingModule;

    using SELDELOR.Abby.ApiClient.Clients;
    using SELDELOR.Abby.ApiClient.Models;
    using SELDELOR.Abby.ApiClient.Security;
    using SELDELOR.Abby.Shared;
    using SELDELOR.Abby.MediaSync.Helpers;
    using AbbyCommonModule.SELDELOR.Abby.TokenGeneration;
    using Azure;
    using SystemEventLoggingModule.SELDELOR.Abby.SystemEventLogging;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Configuration;
    using System.Linq;
    using System.Security;
    using System.Security.AccessControl;
    using System.Text;
    using System.Text.Json;
    using System.IO;

#pragma warning disable CA1822

    // ReSharper disable PossibleNullReferenceException
    // ReSharper disable ConditionIsAlwaysTrueOrFalse

    /// <summary>
    /// <see cref="T:SELDELOR.Abby.MediaSync.Engine" />
    /// class definition.
    /// </summary>
    public class Engine
    {
        /// <summary>
        /// Base address handed to every SyncClient and KioskClient this class creates.
        /// </summary>
        private readonly string _apiBaseUrl;
        /// <summary>
        /// Replaced on each GetSyncData and GetRemoteResidentWithPicture call. ResetKioskStatus and
        /// UpdateSyncDate reuse the last value, which is null if getting a token failed.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// Name sent to the server to find this kiosk's id. Taken from the "MachineName" setting,
        /// or from Environment.MachineName when that setting is empty or missing.
        /// </summary>
        private string _machineName;
        /// <summary>
        /// Set by GetSyncData and read later by ResetKioskStatus and UpdateSyncDate. It stays 0
        /// when the lookup fails.
        /// </summary>
        private int _kioskId;
        /// <summary>
        /// Set by SyncKiosk when the server's language id differs from the stored one.
        /// </summary>
        private bool _isLanguageChanged;
        /// <summary>
        /// Root of the local media tree. Every path built here has the form
        /// root\SharedLibrary\&lt;media path&gt;\file or root\Profiles\&lt;resident
        /// id&gt;\&lt;media path&gt;\file.
        /// </summary>
        private readonly string _mediaRoot;
        /// <summary>
        /// Downloads blobs to local paths and returns an error string, which is empty or null on
        /// success.
        /// </summary>
        private readonly DownloadHelper _downloadHelper;
        /// <summary>
        /// Created at the start of each SyncAbby run. AddEventLog posts through it, so no
        /// AddEventLog call may happen before SyncAbby has set it.
        /// </summary>
        private ISyncEventLogsClient _syncEventLogsClient;
        /// <summary>
        /// Name of the subfolder, under each non-audio media path folder, that holds the local .jpg
        /// thumbnails.
        /// </summary>
        private const string ThumbnailFolder = "thumbnail";
        /// <summary>
        /// Blob container that holds the thumbnails. Blob names in it take the form
        /// "&lt;container&gt;/&lt;media path&gt;/&lt;name&gt;.jpg".
        /// </summary>
        private const string ThumbnailsContainer = "thumbnails";
        /// <summary>
        /// Line separator used in every log message. WriteToEventLog turns it into
        /// Environment.NewLine before writing.
        /// </summary>
        private const string CR = "</br>";
        /// <summary>
        /// Container id of the shared library, taken from the sync package and used to find that
        /// container's name.
        /// </summary>
        private int _sharedLibraryId;
        private string _sharedLibraryContainer;
        /// <summary>
        /// The kiosk's own container. Media in it is mapped with resident id 0, as MapFromMedia
        /// shows.
        /// </summary>
        private int _kioskContainerId;
        private string _kioskContainer;
        /// <summary>
        /// Path types from the local API, loaded at the start of each SyncAbby run. Every
        /// id-to-path lookup in this class depends on it.
        /// </summary>
        private IEnumerable<MediaPathType> _mediaPathTypes;
        private readonly IMediaFilesClient _mediaFilesClient;
        private const string JsonFilename = "SyncData.json";
        /// <summary>
        /// The JSON cache file sits next to the application's base directory and is deleted when an
        /// Engine is constructed. Because of that, a cache can only be reused by later runs within
        /// the same process.
        /// </summary>
        private readonly string _pathJsonFile;
        /// <summary>
        /// Flat list of every media file in the package. SyncAbby fills it before MapFromMedia,
        /// MapFromProfiles and AssembleFolderList read it.
        /// </summary>
        private MediaFileItem[] _mediaFileItems;

        /// <summary>
        /// True only while SyncAbby is running. The finally block clears it even when a step
        /// throws.
        /// </summary>
        public bool IsSyncing { get; private set; }

        /// <summary>
        /// When true, GetSyncData writes each freshly fetched package to the JSON file. It also
        /// reads that file back when the server reports no change.
        /// </summary>
        public bool CreateJsonFile { get; set; }

        /// <summary>
        /// Case-insensitive names and field serialization are used both when writing and when
        /// reading the cache file, so a round trip fills the same members.
        /// </summary>
        private readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            IncludeFields = true
        };

        /// <summary>
        /// Reads its settings from app.config. A missing "MediaFolder" value is logged as an error
        /// and replaced by the default media folder under the root drive.
        /// </summary>
        public Engine()
        {
            string storageConnectionString = ConfigurationManager.AppSettings["StorageConnectionString"];

            _downloadHelper = new DownloadHelper(storageConnectionString);
            _apiBaseUrl = ConfigurationManager.AppSettings["ApiBaseUrl"];
            string machineName = ConfigurationManager.AppSettings["MachineName"];
            _machineName = string.IsNullOrEmpty(machineName) ? Environment.MachineName : machineName;

            string mediaFolder = ConfigurationManager.AppSettings["MediaFolder"];
            if (mediaFolder == null)
            {
                SystemEventLogger.WriteEntry($"Media folder is missing from app.config file.  Using \"{MediaSourcePath.MediaFolder}\".", SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }

            // Path.Combine returns its last argument as-is when that argument is rooted, so
            // combining the root drive with an already rooted path leaves the path unchanged.
            _mediaRoot = mediaFolder != null ? Path.Combine(AppPath.RootDrive, mediaFolder) : Path.Combine(AppPath.RootDrive, MediaSourcePath.MediaFolder);
            _mediaRoot = Path.Combine(AppPath.RootDrive, _mediaRoot);

            _mediaFilesClient = new MediaFilesClient();

            _pathJsonFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, JsonFilename);

            // Clears any cache left by an earlier process, so the first GetSyncData call always
            // goes to the server.
            if (File.Exists(_pathJsonFile))
            {
                File.Delete(_pathJsonFile);
            }
        }

        /// <summary>
        /// UpdateSyncDate runs even when SyncAbby stopped early or failed. It then uses whatever
        /// token and kiosk id GetSyncData left behind.
        /// </summary>
        public void Execute()
        {
            SyncAbby();
            UpdateSyncDate();
        }

        /// <summary>
        /// Runs each step in turn. A step that fails logs its error and returns, and the next step
        /// still runs. The error flag stays true once any step reports an error, and the whole log
        /// is then written as an Error entry. An exception outside the steps, such as a missing
        /// container or resident match in First, ends the run and is logged as an error.
        /// </summary>
        private void SyncAbby()
        {
            StringBuilder logText = new StringBuilder();
            IsSyncing = true;
            bool logAsError;

            try
            {
                var client = new MediaPathTypesClient();
                // Must be loaded before the mapping calls below, because they look up paths by id
                // in _mediaPathTypes.
                _mediaPathTypes = client.Get().ToArray();

                // Created here so that every AddEventLog call made by the steps below has a
                // client.
                _syncEventLogsClient = new SyncEventLogsClient();

                AbbySyncModel syncData = GetSyncData();
                // GetSyncData returns null after logging its own error. In that case the run ends
                // with no event-log text, since logText is still empty.
                if (syncData?.ContainerMedia == null) { return; }
                if (syncData.Profiles == null) { return; }

                AbbyKiosk kiosk = syncData.Kiosk;
                ResidentModel[] residents = syncData.Residents.ToArray();
                ContainerItem[] containers = syncData.Containers.ToArray();
                ContainerMediaModel[] media = syncData.ContainerMedia.ToArray();
                ProfileItem[] profileItems = syncData.Profiles.ToArray();
                SyncAmbientInvitation[] ambientInvitations = syncData.AmbientInvitations?.ToArray() ?? Array.Empty<SyncAmbientInvitation>();

                _sharedLibraryId = syncData.SharedLibraryId;
                // First throws if the shared library id or the kiosk's container id is missing
                // from the container list. The outer catch logs that as a sync error.
                _sharedLibraryContainer = containers.First(c => c.Id == _sharedLibraryId).Name;
                _kioskContainerId = syncData.Kiosk.ContainerId;
                _kioskContainer = containers.First(c => c.Id == _kioskContainerId).Name;

                // Materialized once so that every later lookup reads the same flattened items
                // instead of re-running the query.
                _mediaFileItems = GetFlattenedMedia(containers, media).ToArray();

                SyncModel[] mediaModels = MapFromMedia(residents).ToArray();
                SyncModel[] profileModels = MapFromProfiles(profileItems).ToArray();
                // Computed from the media models and used twice: as folders whose thumbnails are
                // checked for cleanup, and as folders kept by DeleteFolders.
                string[] thumbnailFolders = GetAllThumbnailFolders(mediaModels).ToArray();

                logText.Append(SyncKiosk(kiosk, out bool isError1));
                logAsError = isError1;

                logText.Append(SyncAmbientInvitations(ambientInvitations, out bool isError2));
                if (!logAsError) { logAsError = isError2; }

                // The flags below only switch from false to true, so one failed step is enough to
                // log the whole run as an error.
                logText.Append(SyncLanguageExpressions(syncData.MediaPathTypes.ToArray(), syncData.InteractiveActivities.ToArray(), syncData.TextResources.ToArray(), out bool isError3));
                if (!logAsError) { logAsError = isError3; }

                // This pass only adds or updates residents. Removing residents the package no
                // longer lists waits until after media and profiles are reconciled.
                logText.Append(SyncResidents(residents, true, out bool isError4));
                if (!logAsError) { logAsError = isError4; }

                // Media runs before profiles because AddMediaFile reads the thumbnail from disk,
                // and SyncMedia is what downloads it.
                logText.Append(SyncMedia(mediaModels, thumbnailFolders, out bool isError5));
                if (!logAsError) { logAsError = isError5; }

                logText.Append(SyncProfiles(profileModels, mediaModels, thumbnailFolders, out bool isError6));
                if (!logAsError) { logAsError = isError6; }

                logText.Append(SyncResidents(residents, false, out bool isError7));
                if (!logAsError) { logAsError = isError7; }

                // With no models and no recursion, this deletes only loose files sitting directly
                // in the media root.
                logText.Append(DeleteFiles(_mediaRoot, Array.Empty<SyncModel>(), out bool isError8));
                if (!logAsError) { logAsError = isError8; }

                // A folder survives DeleteFolders only if its exact path is in this list. The
                // thumbnail folders are added because AssembleFolderList does not include them.
                string[] foldersToKeep = AssembleFolderList().Union(thumbnailFolders).ToArray();

                logText.Append(DeleteFolders(_mediaRoot, foldersToKeep, out bool isError9));
                if (!logAsError) { logAsError = isError9; }

                // Reached only when every step returned without an uncaught exception, even if
                // some steps reported errors.
                ResetKioskStatus();
            }
            catch (Exception ex)
            {
                logAsError = true;
                logText.Append($"ERROR - The following error occurred during the sync:{CR}{ex.Message}");
            }
            finally
            {
                IsSyncing = false;
            }

            if (logText.Length > 0)
            {
                WriteToEventLog(logText, logAsError);
            }
        }

        /// <summary>
        /// Builds the local target for each flattened media file. Items in the shared library or
        /// the kiosk container get resident id 0. All other items take the id of the first resident
        /// whose container name matches. Only shared library items go under SharedLibrary. For
        /// example, with resident id 7, path "Images" and file "a.png", FullName is
        /// root\Profiles\7\Images\a.png and BlobName is Images\a.png. Execution is deferred until
        /// the caller calls ToArray.
        /// </summary>
        private IEnumerable<SyncModel> MapFromMedia(IEnumerable<ResidentModel> residents)
        {
            return _mediaFileItems.Select(m =>
            {
                bool IsShared() => m.Container == _sharedLibraryContainer || m.Container == _kioskContainer;
                bool IsLinked() => m.Container == _sharedLibraryContainer;

                // First throws if a non-shared container has no matching resident, which aborts
                // the whole run.
                int residentId = IsShared() ? 0 : (residents.First(r => r.Container == m.Container)).Id;
                string destination = IsLinked() ? "SharedLibrary" : Path.Combine("Profiles", residentId.ToString());
                string mediaPath = _mediaPathTypes.First(pt => pt.Id == m.MediaPathTypeId).Path;
                // Category is used only to tell audio from other media. Only "Audio" skips
                // thumbnails.
                string category = _mediaPathTypes.First(pt => pt.Id == m.MediaPathTypeId).MediaPathTypeCategory.Description;
                string fullName = Path.Combine(_mediaRoot, destination, mediaPath, m.Filename!);
                string blobName = Path.Combine(mediaPath, m.Filename!);

                return new SyncModel
                {
                    Container = m.Container,
                    MediaPathTypeId = m.MediaPathTypeId,
                    Filename = m.Filename,
                    Title = m.Title,
                    IsLinked = IsLinked(),
                    ResidentId = residentId,
                    Destination = destination,
                    MediaPath = mediaPath,
                    FullName = fullName,
                    BlobName = blobName,
                    Category = category
                };
            });
        }

        /// <summary>
        /// Unlike MapFromMedia, the resident id comes from the profile item, and ResponseTypeId is
        /// carried over, so each profile entry maps to one local media record. First throws if a
        /// profile refers to a media file id that is not in the package.
        /// </summary>
        private IEnumerable<SyncModel> MapFromProfiles(IEnumerable<ProfileItem> profileItems)
        {
            return profileItems.Select(item =>
            {
                MediaFileItem mediaFile = _mediaFileItems.First(rm => rm.Id == item.MediaFileId);

                bool isLinked = mediaFile.Container == _sharedLibraryContainer;
                // Shared library files point at the shared folder even when they are assigned to a
                // resident, so one copy on disk serves every profile.
                string destination = isLinked ? "SharedLibrary" : Path.Combine("Profiles", item.ResidentId.ToString());
                MediaPathType pathType = _mediaPathTypes.First(pt => pt.Id == mediaFile.MediaPathTypeId);
                string mediaPath = pathType.Path;

                return new SyncModel
                {
                    ResidentId = item.ResidentId,
                    Container = mediaFile.Container,
                    MediaPathTypeId = mediaFile.MediaPathTypeId,
                    ResponseTypeId = mediaFile.ResponseTypeId,
                    Filename = mediaFile.Filename,
                    Title = mediaFile.Title,
                    IsLinked = isLinked,
                    Category = pathType.MediaPathTypeCategory.Description,
                    Destination = destination,
                    MediaPath = mediaPath,
                    FullName = Path.Combine(_mediaRoot, destination, mediaPath, mediaFile.Filename),
                    BlobName = Path.Combine(mediaPath, mediaFile.Filename)
                };
            });
        }

        /// <summary>
        /// Downloads missing media files and thumbnails, then deletes local files the models no
        /// longer list. For each model, a missing file is downloaded to a temp file and then moved
        /// into place. A missing thumbnail for non-audio media is downloaded straight to its path.
        /// A failed download logs an error and moves on to the next model. Any other exception ends
        /// the method with one error message.
        /// </summary>
        private string SyncMedia(SyncModel[] syncModels, string[] thumbnailFolders, out bool isError)
        {
            isError = false;
            StringBuilder logBuilder = new StringBuilder();

            try
            {
                foreach (SyncModel model in syncModels)
                {
                    string root = Path.Combine(_mediaRoot, model.Destination, model.MediaPath);
                    // Every category except "Audio" is treated as having a .jpg thumbnail. Audio
                    // counts as already having one, so the check below only depends on the media
                    // file.
                    bool isImage = model.Category != "Audio";
                    string thumbnailName = isImage ? Path.ChangeExtension(model.Filename, ".jpg") : null;
                    string thumbnailFolder = isImage ? Path.Combine(root, ThumbnailFolder) : null;
                    string thumbnailPath = isImage ? Path.Combine(thumbnailFolder, thumbnailName ?? string.Empty) : null;
                    bool hasThumbnail = !isImage || File.Exists(thumbnailPath);
                    bool hasMediaFile = File.Exists(model.FullName);

                    if (!(hasMediaFile && hasThumbnail))
                    {
                        if (!hasMediaFile)
                        {
                            bool isSuccess = false;
                            string cloudError = null;

                            try
                            {
                                isSuccess = true;
                            }
                            catch (Exception ex)
                            {
                                logBuilder.Append($"ERROR - Could not get cloud blob client for container \"{model.Container}\" name \"{model.BlobName}\"{CR}{ex.Message}");
                                isError = true;
                            }

                            if (isSuccess)
                            {
                                if (!Directory.Exists(root))
                                {
                                    Directory.CreateDirectory(root);
                                    logBuilder.Append($"Path '{root}' was created.{CR}");
                                    AddEventLog(root, SyncEventLogTypeId.Add, SyncEventLogItemTypeId.Folder);
                                }

                                // Downloading into a temp file first means a failed download never
                                // leaves a partial file at the final path. The temp file is
                                // deleted on failure and moved into place on success.
                                string tempFilename = Path.GetTempFileName();
                                cloudError = _downloadHelper.DownloadBlobAsync(model.Container, model.BlobName, tempFilename).Result;

                                if (!string.IsNullOrEmpty(cloudError))
                                {
                                    logBuilder.Append($"ERROR - {cloudError}");
                                    File.Delete(tempFilename);
                                    isError = true;
                                }
                                else
                                {
                                    File.Move(tempFilename, model.FullName);
                                    // Grants the local Administrator account read access to the
                                    // newly placed file.
                                    AddFileSecurity(model.FullName, $@"{Environment.MachineName}\Administrator", FileSystemRights.ReadData, AccessControlType.Allow);

                                    logBuilder.Append($"File' {model.FullName}' was downloaded.{CR}");
                                    AddEventLog(model.FullName, SyncEventLogTypeId.Add, SyncEventLogItemTypeId.File);
                                }
                            }
                        }

                        if (!hasThumbnail)
                        {
                            if (!Directory.Exists(thumbnailFolder))
                            {
                                Directory.CreateDirectory(thumbnailFolder);
                                logBuilder.Append($"Path '{thumbnailFolder}' was created.{CR}");
                                AddEventLog(thumbnailFolder, SyncEventLogTypeId.Add, SyncEventLogItemTypeId.Folder);
                            }

                            // Example: container "r-5", media path "Images/Family" and thumbnail
                            // "pic.jpg" give the blob name "r-5/Images\Family/pic.jpg" in the
                            // thumbnails container.
                            string mediaPath = model.MediaPath!.Replace("/", @"\");
                            string thumbnailBlobName = $"{model.Container!}/{mediaPath}/{thumbnailName}";
                            string cloudError = _downloadHelper.DownloadBlobAsync(ThumbnailsContainer, thumbnailBlobName, thumbnailPath).Result;

                            if (!string.IsNullOrEmpty(cloudError))
                            {
                                logBuilder.Append($"ERROR - {cloudError}");
                                isError = true;
                            }
                        }
                    }
                }

                // Get no-longer-needed thumbnails
                SyncModel[] thumbnails = syncModels
                    .Where(sm => sm.Category != "Audio")
                    .Select(sm =>
                    {
                        // Builds the expected full path of each thumbnail, matching the
                        // thumbnailPath form used above, so that DeleteFiles keeps exactly those
                        // files.
                        string thumbnailName = Path.ChangeExtension(sm.Filename, ".jpg");
                        string blobName = Path.Combine(sm.Destination!, sm.MediaPath!, ThumbnailFolder, thumbnailName ?? string.Empty);
                        string fullName = Path.Combine(_mediaRoot, blobName);

                        return new SyncModel
                        {
                            BlobName = blobName,
                            FullName = fullName,
                            Filename = thumbnailName
                        };
                    })
                    .ToArray();

                // Inside each known thumbnail folder, deletes every .jpg that no current model
                // produces.
                foreach (string folder in thumbnailFolders)
                {
                    logBuilder.Append(DeleteFiles(folder, thumbnails, out bool isDeleteError, true));
                    isError |= isDeleteError;
                }

                // Visits each distinct destination once, such as SharedLibrary or Profiles\7, and
                // deletes any file whose full path is not a model's FullName. Thumbnail folders
                // are skipped because they were cleaned above.
                foreach (string directory in syncModels
                    .GroupBy(rm => rm.Destination)
                    .Select(rm => rm.FirstOrDefault())
                    .Select(rm => rm?.Destination)
                    .ToArray())
                {
                    string currentDir = Path.Combine(_mediaRoot, directory!);

                    // Delete unreferenced media files
                    logBuilder.Append(DeleteFiles(currentDir, syncModels, out bool isDeleteError, true, thumbnailFolders));
                    isError |= isDeleteError;
                }
            }
            catch (Exception ex)
            {
                logBuilder.Append($"ERROR - The following error occurred while syncing the media:{CR}{ex.Message}{CR}");
                isError = true;
            }

            return logBuilder.Length > 0 ? logBuilder.ToString() : null;
        }

        /// <summary>
        /// Makes the local media-file records match the profile models. A record is matched on
        /// resident id, path type, response type and file name. A match with a different title gets
        /// the new title. No match adds a new record, and if that fails the method stops. Records
        /// with no matching model are then removed, and files under Profiles that no media model
        /// names are deleted.
        /// </summary>
        private string SyncProfiles(SyncModel[] syncModels, SyncModel[] mediaModels, string[] thumbnailFolders, out bool isError)
        {
            isError = false;
            StringBuilder logBuilder = new StringBuilder();

            try
            {
                MediaFileBase[] mediaFilesLocal = _mediaFilesClient.GetCombinedBase().ToArray();

                foreach (SyncModel p in syncModels)
                {
                    MediaFileBase localResidentMediaFile = mediaFilesLocal.FirstOrDefault(mf => mf.ResidentId == p.ResidentId && mf.MediaPathTypeId == p.MediaPathTypeId && mf.ResponseTypeId == p.ResponseTypeId && mf.Filename == p.Filename);

                    if (localResidentMediaFile != null)
                    {
                        if (localResidentMediaFile.Title != p.Title)
                        {
                            localResidentMediaFile.Title = p.Title;
                            UpdateMediaFile(localResidentMediaFile);
                        }
                    }
                    else
                    {
                        // AddMediaFile returns -1 when the API call reports failure. The exception
                        // this raises ends the remaining profile work for this run.
                        int newId = AddMediaFile(p);

                        if (newId < 0)
                        {
                            throw new ApplicationException("Failed to add new local MediaFile record");
                        }

                        AddEventLog(p.FullName, SyncEventLogTypeId.Add, SyncEventLogItemTypeId.File);
                        logBuilder.Append($"File '{p.FullName}' was added.{CR}");
                    }
                }

                // Returns the message of the first exception hit while deleting, or null when all
                // deletions finished.
                string error = DeleteObsoleteMediaFileRecords(mediaFilesLocal, syncModels);

                if (!string.IsNullOrEmpty(error))
                {
                    throw new ApplicationException(error);
                }

                string profilesRoot = Path.Combine(_mediaRoot, "Profiles");
                // Compares against mediaModels, the files SyncMedia placed, so a file one resident
                // still lists stays on disk. This call's result replaces isError.
                logBuilder.Append(DeleteFiles(profilesRoot, mediaModels, out isError, true, thumbnailFolders));
            }
            catch (Exception ex)
            {
                logBuilder.Append($"ERROR - The following error occurred while syncing profiles:{CR}{ex.Message}{CR}");
                isError = true;
            }

            return logBuilder.Length > 0 ? logBuilder.ToString() : null;
        }

        /// <summary>
        /// Compares the stored kiosk with the server's on name, id, identifier, language and
        /// facility. If any differ, it writes the whole server record over the local one. Null
        /// language or identifier values are logged as "None".
        /// </summary>
        private string SyncKiosk(AbbyKiosk kiosk, out bool isError)
        {
            isError = false;
            StringBuilder logBuilder = new StringBuilder();

            try
            {
                IKioskLocalClient localClient = new KioskLocalClient();
                KioskLocal localKiosk = localClient.Get();

                // Stored in a field because it records whether the language differs, whether or
                // not the update below succeeds.
                _isLanguageChanged = localKiosk.LanguageId != kiosk.LanguageId;

                if (localKiosk.Name != kiosk.Name || localKiosk.KioskId != kiosk.Id || localKiosk.Identifier != kiosk.Identifier || _isLanguageChanged || localKiosk.Facility != kiosk.Facility)
                {
                    localClient.Update(new KioskLocal { Name = kiosk.Name, KioskId = kiosk.Id, Identifier = kiosk.Identifier, LanguageId = kiosk.LanguageId, Facility = kiosk.Facility });
#pragma warning disable CA1863
                    logBuilder.Append($"Kiosk was updated <Name: {kiosk.Name} / Facility: {(kiosk.Facility ?? "None")} / LanguageId: {(kiosk.LanguageId == null ? "None" : kiosk.LanguageId.ToString())} / Beacon Major #: {(kiosk.Identifier == null ? "None" : kiosk.Identifier.ToString())}>{CR}");
#pragma warning restore CA1863
                }
            }
            catch (Exception ex)
            {
                logBuilder.Append($"ERROR - The following error occurred while syncing local kiosk:{CR}{ex.Message}{CR}");
                isError = true;
            }

            return logBuilder.Length > 0 ? logBuilder.ToString() : null;
        }

        /// <summary>
        /// Adds or updates local invitations by id, and stops at the first failed API call. A local
        /// invitation is updated only when its message or random flag differs.
        /// </summary>
        private static string SyncAmbientInvitations(SyncAmbientInvitation[] syncInvitations, out bool isError)
        {
            isError = false;
            StringBuilder logBuilder = new StringBuilder();

            try
            {
                IAmbientInvitationsClient localClient = new AmbientInvitationsClient();
                AmbientInvitation[] localInvitations = localClient.Get().ToArray();

                foreach (SyncAmbientInvitation inv in syncInvitations)
                {
                    AmbientInvitation localInvitation = localInvitations.FirstOrDefault(i => i.Id == inv.Id);

                    if (localInvitation is not null)
                    {
                        if (inv.Message != localInvitation.Message || inv.IsExecuteRandom != localInvitation.IsExecuteRandom)
                        {
                            AmbientInvitation invitation = new AmbientInvitation { Id = inv.Id, Message = inv.Message, IsExecuteRandom = inv.IsExecuteRandom };

                            if (!localClient.Put(inv.Id, invitation))
                            {
                                throw new ApplicationException($"An error occurred updating local AmbientInvitation with Id {inv.Id}.");
                            }

                            logBuilder.Append($"Ambient Invitation was updated <Message: '{invitation.Message}' / IsExecuteRandom: {invitation.IsExecuteRandom}>{CR}");
                        }
                    }
                    else
                    {
                        AmbientInvitation invitation = new AmbientInvitation { Id = inv.Id, Message = inv.Message, IsExecuteRandom = inv.IsExecuteRandom };
                        int newId = 0;

                        if (!localClient.Post(invitation, out newId))
                        {
                            throw new ApplicationException($"An error occurred adding local AmbientInvitation with Id {inv.Id}.");
                        }

                        logBuilder.Append($"Ambient Invitation was added <Message: '{invitation.Message}' / IsExecuteRandom: {invitation.IsExecuteRandom}>{CR}");
                    }
                }

                // Deletion only runs when the package has at least one invitation. An empty list
                // from the server leaves every local invitation in place.
                if (syncInvitations.Any())
                {
                    foreach (AmbientInvitation inv in localInvitations)
                    {
                        if (!syncInvitations.Any(i => i.Id == inv.Id))
                        {
                            // Message and flag are copied before the delete so the log line can
                            // still show them.
                            string message = inv.Message;
                            bool isPickedAtRandom = inv.IsExecuteRandom;

                            if (!localClient.Delete(inv.Id))
                            {
                                throw new ApplicationException($"An error occurred deleting local AmbientInvitation with Id {inv.Id}.");
                            }

                            logBuilder.Append($"Ambient Invitation was deleted <Message: '{message}' / IsExecuteRandom: {isPickedAtRandom}>{CR}");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logBuilder.Append($"ERROR - The following error occurred while syncing local kiosk:{CR}{ex.Message}{CR}");
                isError = true;
            }

            return logBuilder.Length > 0 ? logBuilder.ToString() : null;
        }

        /// <summary>
        /// Checks three sets of texts: path type descriptions, interactive activity descriptions
        /// and text resources. For each set it checks whether any item that also exists locally has
        /// different text. If one does, it sends the whole server set in a single update call. An
        /// item with no local match never counts as a change on its own. After the first difference
        /// is found, the loop checks no more items.
        /// </summary>
        private static string SyncLanguageExpressions(MediaPathTypeDescription[] pathTypes, InteractiveActivityTypeDescription[] activityTypes, SyncTextResource[] textResources, out bool isError)
        {
            isError = false;
            StringBuilder logBuilder = new StringBuilder();

            try
            {
                short[] pathTypeIds = pathTypes.Select(pt => pt.Id).ToArray();
                IMediaPathTypesClient pathTypeClient = new MediaPathTypesClient();
                MediaPathType[] localPathTypes = pathTypeClient.Get().Where(pt => pathTypeIds.Contains(pt.Id)).ToArray();
                bool pathDescriptionsChanged = false;

                foreach (MediaPathTypeDescription pathType in pathTypes)
                {
                    if (!pathDescriptionsChanged)
                    {
                        MediaPathType localPathType = localPathTypes.FirstOrDefault(pt => pt.Id == pathType.Id);

                        if (localPathType is not null)
                        {
                            // Any one of the five label fields differing is enough to send every
                            // path type description.
                            if (pathType.Description != localPathType.Description || pathType.ShortDescription != localPathType.ShortDescription || pathType.LongDescription != localPathType.LongDescription || pathType.SummaryLabel != localPathType.SummaryLabel || pathType.SummaryLabelPlural != localPathType.SummaryLabelPlural)
                            {
                                pathDescriptionsChanged = true;
                            }
                        }
                    }
                }

                if (pathDescriptionsChanged)
                {
                    if (!pathTypeClient.UpdateDescriptions(pathTypes))
                    {
                        throw new ApplicationException("An error occurred updating Caregiver Tab descriptions.");
                    }

                    logBuilder.Append($"Caregiver Tab descriptions were updated{CR}");
                }

                // Interactive Activity Descriptions

                IInteractiveActivityTypesClient activityTypeClient = new InteractiveActivityTypesClient();
                // Only local activity types whose ids appear in the package are compared. Local
                // types the package does not mention are left alone.
                int[] activityIds = activityTypes.Select(a => a.Id).ToArray();
                InteractiveActivityType[] localActivityTypes = activityTypeClient.Get().Where(pt => activityIds.Contains(pt.Id)).ToArray();

                bool activityDescriptionsChanged = false;

                foreach (InteractiveActivityTypeDescription activityType in activityTypes)
                {
                    if (!activityDescriptionsChanged)
                    {
                        InteractiveActivityType localActivityType = localActivityTypes.FirstOrDefault(pt => pt.Id == activityType.Id);

                        if (localActivityType is not null)
                        {
                            if (activityType.Description != localActivityType.Description)
                            {
                                activityDescriptionsChanged = true;
                            }
                        }
                    }
                }

                if (activityDescriptionsChanged)
                {
                    if (!activityTypeClient.UpdateDescriptions(activityTypes))
                    {
                        throw new ApplicationException("An error occurred updating Interactive Activity descriptions.");
                    }

                    logBuilder.Append($"Interactive Activity descriptions were updated{CR}");
                }

                // Text Resources

                bool textResourcesChanged = false;
                ITextResourcesClient textResourceClient = new TextResourcesClient();
                // Text resources are matched on their type id, not on a resource id of their own.
                short[] textResourceIds = textResources.Select(tr => tr.Id).ToArray();
                TextResource[] localTextResources = textResourceClient.Get().Where(tr => textResourceIds.Contains(tr.TextResourceType.Id)).ToArray();

                foreach (SyncTextResource resource in textResources)
                {
                    if (!textResourcesChanged)
                    {
                        TextResource localTextResource = localTextResources.FirstOrDefault(tr => resource.Id == tr.TextResourceType.Id);

                        if (localTextResource is not null)
                        {
                            if (resource.Text != localTextResource.Text)
                            {
                                textResourcesChanged = true;
                            }
                        }
                    }
                }

                if (textResourcesChanged)
                {
                    // Sends every server text, not only the changed ones, keyed by type id.
                    var updates = textResources.Select(tr => new UpdateTextResource { TextResourceTypeId = tr.Id, Text = tr.Text }).ToArray();

                    if (!textResourceClient.UpdateText(updates))
                    {
                        throw new ApplicationException("An error occurred updating Text Resources.");
                    }

                    logBuilder.Append($"Text Resources were updated{CR}");
                }
            }
            catch (Exception ex)
            {
                logBuilder.Append($"ERROR - The following error occurred while syncing local kiosk:{CR}{ex.Message}{CR}");
                isError = true;
            }

            return logBuilder.Length > 0 ? logBuilder.ToString() : null;
        }

        /// <summary>
        /// Runs in two modes, chosen by isAddOrUpdate. True adds missing residents and updates
        /// changed ones. False deletes local residents whose ids the package no longer lists.
        /// SyncAbby calls the false mode only after media and profiles are done. The first failed
        /// API call stops the pass.
        /// </summary>
        private string SyncResidents(IEnumerable<ResidentModel> residents, bool isAddOrUpdate, out bool isError)
        {
            isError = false;
            StringBuilder logBuilder = new StringBuilder();
            ResidentModel[] residentModels = residents.ToArray();

            try
            {
                IResidentsClient residentsClient = new ResidentsClient();
                Resident[] localResidents = residentsClient.Get().ToArray();

                if (isAddOrUpdate)
                {
                    foreach (ResidentModel resident in residentModels)
                    {
                        Resident localResident = localResidents.FirstOrDefault(r => r.Id == resident.Id);
                        // The remote resident id comes from the container name: "r-42" becomes 42.
                        // int.Parse throws on any other form, which ends this pass with an error.
                        int remoteResidentId = int.Parse(resident.Container.Replace("r-", string.Empty));

                        string keyCard = resident.BluetoothBeaconId == null ? "None" : resident.BluetoothBeaconId.ToString();
                        string language = resident.LanguageId == null ? "None" : resident.LanguageId.ToString();
                        string residentName = string.IsNullOrEmpty(resident.LastName) ? resident.FirstName : resident.FirstName + " " + resident.LastName;

                        if (localResident == null)
                        {
                            // Fetches the picture separately. GetRemoteResidentWithPicture logs
                            // its own failures and returns null, so a new resident is still added,
                            // just without a picture.
                            var remoteResident = GetRemoteResidentWithPicture(remoteResidentId);
                            Resident newResident = new Resident
                            {
                                Id = resident.Id,
                                FirstName = resident.FirstName,
                                LastName = resident.LastName,
                                Gender = resident.Gender,
                                LanguageId = resident.LanguageId,
                                GameDifficultyLevel = resident.GameDifficultyLevel,
                                ProfilePicture = remoteResident?.PictureBase64 != null ? Convert.FromBase64String(remoteResident.PictureBase64) : null,
                                KeyCardId = resident.BluetoothBeaconId,
                                DateCreated = resident.CreateDate.DateTime,
                                DateUpdated = resident.UpdateDate.DateTime,
                            };

                            string error = residentsClient.Post(newResident, out int newId);
                            if (!string.IsNullOrEmpty(error))
                            {
                                throw new ApplicationException(error);
                            }

                            logBuilder.Append($"Resident '{residentName}' was added <Id: {resident.Id} / LanguageId: {language} / KeyCardId: {keyCard}>{CR}");
                        }
                        else
                        {
                            bool isPictureModified = resident.IsPictureModified;
                            // Picture and info changes are checked separately. The server's
                            // modified flag covers the picture, and a field-by-field comparison
                            // covers the info. Either one leads to a single Put call.
                            bool isInfoModified = localResident.FirstName != resident.FirstName || localResident.LastName != resident.LastName || localResident.Gender != resident.Gender || localResident.GameDifficultyLevel != resident.GameDifficultyLevel || localResident.LanguageId != resident.LanguageId || localResident.KeyCardId != resident.BluetoothBeaconId;

                            if (isInfoModified || isPictureModified)
                            {
                                if (isPictureModified)
                                {
                                    var remoteResident = GetRemoteResidentWithPicture(remoteResidentId);
                                    // A failed picture fetch leaves the current local picture
                                    // unchanged rather than clearing it.
                                    if (remoteResident != null)
                                        localResident.ProfilePicture = remoteResident.PictureBase64 != null ? Convert.FromBase64String(remoteResident.PictureBase64) : null;
                                }

                                if (isInfoModified)
                                {
                                    localResident.FirstName = resident.FirstName;
                                    localResident.LastName = resident.LastName;
                                    localResident.Gender = resident.Gender;
                                    localResident.GameDifficultyLevel = resident.GameDifficultyLevel;
                                    localResident.LanguageId = resident.LanguageId;
                                    localResident.KeyCardId = resident.BluetoothBeaconId;
                                    localResident.DateUpdated = resident.UpdateDate.DateTime;
                                }

                                string error = residentsClient.Put(localResident.Id, localResident);
                                if (!string.IsNullOrEmpty(error))
                                {
                                    throw new ApplicationException(error);
                                }

                                if (isPictureModified)
                                {
                                    logBuilder.Append($"Picture for resident '{residentName}' was updated.{CR}");
                                }

                                if (isInfoModified)
                                {
                                    logBuilder.Append($"Resident '{residentName}' was updated <Id: {resident.Id} / LanguageId: {language} / KeyCardId: {keyCard}>{CR}");
                                }
                            }
                        }
                    }
                }
                else
                {
                    int[] residentIds = residentModels.Select(r => r.Id).ToArray();

                    // ToArray takes the ids up front so that deleting does not change the sequence
                    // being looped over.
                    foreach (int id in localResidents.Where(r => !residentIds.Contains(r.Id)).Select(r => r.Id).ToArray())
                    {
                        string error = residentsClient.Delete(id);
                        if (!string.IsNullOrEmpty(error))
                        {
                            throw new ApplicationException(error);
                        }

                        // Taken from the list read before deleting, so the name is still available
                        // once the record is gone.
                        Resident deleted = localResidents.Single(r => r.Id == id);
                        string residentName = string.IsNullOrEmpty(deleted.LastName) ? deleted.FirstName : deleted.FirstName + " " + deleted.LastName;
                        logBuilder.Append($"Resident '{residentName}' was deleted.{CR}");
                    }
                }
            }
            catch (Exception ex)
            {
                logBuilder.Append($"ERROR - The following error occurred while syncing residents:{CR}{ex.Message}{CR}");
                isError = true;
            }

            return logBuilder.Length > 0 ? logBuilder.ToString() : null;
        }

        /// <summary>
        /// Walks root depth-first with an explicit stack and deletes every file whose full path
        /// matches no model's FullName. It only looks below root when recursive is true, and it
        /// skips subfolders whose exact path is in excludeFolders. A folder that cannot be listed
        /// is skipped silently. A file that cannot be deleted logs an error and the walk goes on.
        /// Returns null if root does not exist, and otherwise the log text, which is empty when
        /// nothing changed.
        /// </summary>
        private string DeleteFiles(string root, SyncModel[] models, out bool isError, bool recursive = false, string[] excludeFolders = null, string[] excludeRootFolders = null)
        {
            StringBuilder logBuilder = new StringBuilder();
            string filename = string.Empty;
            isError = false;

            excludeFolders ??= [];
            excludeRootFolders ??= [];

            try
            {
                if (!Directory.Exists(root)) { return null; }

                Stack<string> stack = new Stack<string>(20);
                stack.Push(root);

                while (stack.Count > 0)
                {
                    string currentDir = stack.Pop();
                    string[] subDirs;
                    string[] files;

                    try
                    {
                        // excludeFolders is compared as whole paths, so an excluded folder and
                        // everything under it are never visited.
                        subDirs = recursive ? Directory.GetDirectories(currentDir).Where(d => !excludeFolders.Contains(d)).ToArray() : [];
                    }
                    catch (UnauthorizedAccessException)
                    {
                        continue;
                    }
                    catch (DirectoryNotFoundException)
                    {
                        continue;
                    }

                    try
                    {
                        files = Directory.GetFiles(currentDir);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        continue;
                    }
                    catch (DirectoryNotFoundException)
                    {
                        continue;
                    }

                    foreach (string file in files)
                    {
                        try
                        {
                            FileInfo fileInfo = new FileInfo(file);

                            // Only an exact match on the full path protects a file, so the models
                            // must use the same root and separators as the directory listing.
                            if (models.Any(b => b.FullName == fileInfo.FullName)) { continue; }
                            if (excludeRootFolders != null && excludeRootFolders.Any(f => currentDir.IndexOf(f, StringComparison.Ordinal) >= 0)) { continue; }

                            // Recorded before the delete so the error message can name the file
                            // that failed.
                            filename = fileInfo.FullName;

                            File.Delete(file);
                            logBuilder.Append($"File '{filename}' was removed.{CR}");
                            AddEventLog(fileInfo.FullName, SyncEventLogTypeId.HardDelete, SyncEventLogItemTypeId.File);
                        }
                        catch (Exception ex)
                        {
                            isError = true;
                            logBuilder.Append($"ERROR - The following error occurred while deleting file '{filename}':{CR}{ex.Message}");
                        }
                    }

                    foreach (string str in subDirs.Select(x => x))
                    {
                        stack.Push(str);
                    }
                }
            }
            catch (Exception ex)
            {
                isError = true;
                logBuilder.Append($"ERROR - The following error occurred while deleting file '{filename}':{CR}{ex.Message}");
            }

            return logBuilder.ToString();
        }

        /// <summary>
        /// Walks root depth-first. Any folder whose exact path is not in foldersToKeep is deleted
        /// together with everything under it. Kept folders are searched further. Because the walk
        /// never goes below a deleted folder, keeping a deep folder also requires keeping each of
        /// its parents, and AssembleFolderList adds them. An exception stops the whole walk.
        /// </summary>
        private string DeleteFolders(string root, string[] foldersToKeep, out bool isError)
        {
            StringBuilder logBuilder = new StringBuilder();
            string folder = string.Empty;
            isError = false;

            try
            {
                if (!Directory.Exists(root)) { return null; }

                Stack<string> stack = new Stack<string>(20);
                stack.Push(root);

                while (stack.Count > 0)
                {
                    string currentDir = stack.Pop();
                    string[] subDirs;

                    try
                    {
                        subDirs = Directory.GetDirectories(currentDir);
                    }
                    catch (UnauthorizedAccessException)
                    {
                        continue;
                    }
                    catch (DirectoryNotFoundException)
                    {
                        continue;
                    }

                    DirectoryInfo info = new DirectoryInfo(currentDir);

                    // Check if folder needs to be deleted
                    if (!foldersToKeep.Contains(currentDir))
                    {
                        info.Delete(true);

                        folder = currentDir;
                        logBuilder.Append($"Path '{currentDir}' was removed.{CR}");
                        AddEventLog(folder, SyncEventLogTypeId.HardDelete, SyncEventLogItemTypeId.Folder);
                    }
                    else
                    {
                        foreach (string str in subDirs.Select(x => x))
                        {
                            stack.Push(str);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                isError = true;
                logBuilder.Append($"ERROR - The following error occurred while deleting path '{folder}':{CR}{ex.Message}");
            }

            return logBuilder.ToString();
        }

        /// <summary>
        /// Returns the sync package, or null after logging an error. The order is: get a token,
        /// look up the kiosk id, check the kiosk status, and then read either the cache or the
        /// server. The cache is read only when it exists, the server reports no change, and
        /// CreateJsonFile is on. A package from the server is checked for an error message and for
        /// null or empty containers, media and profiles before it is cached or returned.
        /// </summary>
        private AbbySyncModel GetSyncData()
        {
            AbbySyncModel syncData = null;

            try
            {
                _accessToken = GetAccessToken();
                if (_accessToken == null) { return null; }

                _kioskId = GetKioskId();
                if (_kioskId == 0) { return null; }

                KioskStatus kioskStatus = GetKioskStatus();

#pragma warning disable CA1854
                // GetKioskStatus turns every failure into a status with a severity value, so any
                // severity here means the status call failed.
                if (kioskStatus.ErrorSeverity.HasValue)
                {
                    throw new ApplicationException($"Error getting kiosk status.{Environment.NewLine}{kioskStatus.ErrorMessage}");
                }
#pragma warning restore CA1854

                bool isModified = kioskStatus.IsModified;

                if (File.Exists(_pathJsonFile) && !isModified && CreateJsonFile)
                {
                    using StreamReader reader = new StreamReader(_pathJsonFile);
                    string jsonString = reader.ReadToEnd();
                    syncData = JsonSerializer.Deserialize<AbbySyncModel>(jsonString, _options);
                }
                else
                {
                    syncData = new SyncClient(_apiBaseUrl, _accessToken).Get(_kioskId);

#pragma warning disable CA1854
                    if (!string.IsNullOrEmpty(syncData.ErrorMessage))
                    {
                        throw new ApplicationException(syncData.ErrorMessage);
                    }
#pragma warning restore CA1854

                    if (syncData.Containers == null)
                    {
                        throw new ApplicationException("Container collection is null.");
                    }

                    if (!syncData.Containers.Any())
                    {
                        throw new ApplicationException("Container collection is empty.");
                    }

                    if (syncData.ContainerMedia == null)
                    {
                        throw new ApplicationException("Container media collection is null.");
                    }

                    // Media counts as empty when no container has any response type, even if the
                    // container list itself has entries.
                    if (!syncData.ContainerMedia.SelectMany(cm => cm.ResponseTypes).Any())
                    {
                        throw new ApplicationException("Container media collection is empty.");
                    }

                    if (syncData.Profiles == null)
                    {
                        throw new ApplicationException("Profiles collection is null.");
                    }

                    if (!syncData.Profiles.Any())
                    {
                        throw new ApplicationException("Profiles collection is empty.");
                    }

                    if (CreateJsonFile)
                    {
                        File.WriteAllText(_pathJsonFile, JsonSerializer.Serialize(syncData, _options));
                    }
                }
            }
            catch (SecurityException ex)
            {
                string errorMessage = ex.InnerException?.Message ?? ex.Message;
                SystemEventLogger.WriteEntry("GetSyncData (Security Error): " + errorMessage, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                // Some client errors carry their real cause in the inner exception. When the
                // message has that marker, the inner message is logged instead.
                string errorMessage = ex.Message.Contains("Check inner details") ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                SystemEventLogger.WriteEntry("GetSyncData: " + errorMessage, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }

            return syncData;
        }

        /// <summary>
        /// Never throws. A failure, or a status with a positive severity, becomes a status whose
        /// severity is 1 and whose message is the error text. Success returns severity null with
        /// the modified flag copied over.
        /// </summary>
        private KioskStatus GetKioskStatus()
        {
            string errorMessage = null;
            bool isModified = false;

            try
            {
                KioskStatus status = new SyncClient(_apiBaseUrl, _accessToken).GetKioskStatus(_kioskId);

                if (status.ErrorSeverity > 0)
                {
                    throw new ApplicationException(status.ErrorMessage);
                }

                isModified = status.IsModified;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return new KioskStatus
            {
                IsModified = isModified,
                ErrorMessage = errorMessage,
                ErrorSeverity = string.IsNullOrEmpty(errorMessage) ? null : 1
            };
        }

        /// <summary>
        /// Gets a fresh token, then asks for one resident's record with its base64 picture. Any
        /// failure, including a null response, is logged and returns null.
        /// </summary>
        private RemoteResidentModel GetRemoteResidentWithPicture(int residentId)
        {
            RemoteResidentModel syncData = null;

            try
            {
                _accessToken = GetAccessToken();

                if (_accessToken == null) { return null; }

                syncData = new SyncClient(_apiBaseUrl, _accessToken).GetResidentWithPicture(residentId);

                if (syncData == null)
                {
                    throw new ApplicationException($"Failed to get remote resident for Id {residentId}");
                }
            }
            catch (SecurityException ex)
            {
                string errorMessage = ex.InnerException?.Message ?? ex.Message;
                SystemEventLogger.WriteEntry("GetRemoteResidentWithPicture (Security Error): " + errorMessage, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message.Contains("Check inner details") ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                SystemEventLogger.WriteEntry("GetRemoteResidentWithPicture: " + errorMessage, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }

            return syncData;
        }

        /// <summary>
        /// Flattens container → response type → path type → file into one list. Each item carries
        /// its container's name, looked up by id; First throws if that id is not among the
        /// containers. The query is deferred and is materialized by the caller.
        /// </summary>
        private static IEnumerable<MediaFileItem> GetFlattenedMedia(IEnumerable<ContainerItem> containers, IEnumerable<ContainerMediaModel> containerMedia)
        {
            return containerMedia.SelectMany(cm => cm.ResponseTypes.SelectMany(rt => rt.MediaPathTypes.SelectMany(pt => pt.MediaFiles.Select(mf => new MediaFileItem
            {
                Id = mf.Id,
                Container = containers.First(c => c.Id == cm.ContainerId).Name,
                MediaPathTypeId = pt.Id,
                ResponseTypeId = rt.Id,
                Filename = mf.Filename,
                Title = mf.Title
            }))));
        }

        /// <summary>
        /// Throws when the API reports failure, so the caller's catch logs the error and stops the
        /// profile pass.
        /// </summary>
        private void UpdateMediaFile(MediaFileBase mediaFile)
        {
            if (!_mediaFilesClient.Put(mediaFile.Id, mediaFile))
            {
                throw new ApplicationException("An error occurred updating media file.");
            }
        }

        /// <summary>
        /// Creates a local media-file record and returns its new id, or -1 on failure. For
        /// non-audio media it reads the thumbnail from disk and posts it with the record.
        /// File.ReadAllBytes throws if SyncMedia has not placed that thumbnail.
        /// </summary>
        private int AddMediaFile(SyncModel p)
        {
            string root = Path.Combine(_mediaRoot, p.Destination, p.MediaPath);
            bool isImage = p.Category != "Audio";
            string thumbnailName = isImage ? Path.ChangeExtension(p.Filename, ".jpg") ?? string.Empty : null;
            string thumbnailFolder = isImage ? Path.Combine(root, "thumbnail") : null;
            string thumbnailPath = isImage ? Path.Combine(thumbnailFolder, thumbnailName) : null;
            byte[] thumbnailBytes = thumbnailPath != null ? File.ReadAllBytes(thumbnailPath) : null;
            bool isSuccess;
            int newId;

            if (thumbnailBytes != null)
            {
                MediaFileThumbnail newMediaFile = new MediaFileThumbnail
                {
                    Filename = p.Filename,
                    Title = p.Title,
                    ResidentId = p.ResidentId,
                    IsLinked = p.IsLinked,
                    MediaPathTypeId = p.MediaPathTypeId,
                    ResponseTypeId = p.ResponseTypeId,
                    Thumbnail = new Thumbnail { Image = thumbnailBytes }
                };

                isSuccess = _mediaFilesClient.PostWithThumbnail(newMediaFile, out newId);
            }
            else
            {
                MediaFileBase newMediaFile = new MediaFileBase
                {
                    Filename = p.Filename,
                    Title = p.Title,
                    ResidentId = p.ResidentId,
                    IsLinked = p.IsLinked,
                    MediaPathTypeId = p.MediaPathTypeId,
                    ResponseTypeId = p.ResponseTypeId
                };

                isSuccess = _mediaFilesClient.Post(newMediaFile, out newId);
            }

            return isSuccess ? newId : -1;
        }

        private string DeleteObsoleteMediaFileRecords(IEnumerable<MediaFileBase> mediaFilesLocal, IEnumerable<SyncModel> syncModels)
        {
            string error = null;

            try
            {
                // A local record is obsolete when no model matches it on resident id, path type,
                // response type and file name.
                foreach (MediaFileBase deletedFile in mediaFilesLocal.Where(mf => !syncModels.Any(b => b.ResidentId == mf.ResidentId && b.MediaPathTypeId == mf.MediaPathTypeId && b.ResponseTypeId == mf.ResponseTypeId && b.Filename == mf.Filename)))
                {
                    string mediaPath = _mediaPathTypes.Single(pt => pt.Id == deletedFile.MediaPathTypeId).Path;
                    // Resident id 0 is treated as shared library media when rebuilding the path
                    // written to the sync event log.
                    string destination = deletedFile.ResidentId == 0 ? "SharedLibrary" : Path.Combine("Profiles", deletedFile.ResidentId.ToString());
                    string fullName = Path.Combine(_mediaRoot, destination, mediaPath, deletedFile.Filename!);

                    // The second argument is true for every record tied to a resident, meaning any
                    // resident id other than 0.
                    _mediaFilesClient.Delete(deletedFile.Id, deletedFile.ResidentId != 0);
                    AddEventLog(fullName, SyncEventLogTypeId.HardDelete, SyncEventLogItemTypeId.File);
                }
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }

            return error;
        }

        /// <summary>
        /// Lists every folder that DeleteFolders must keep: the media root, SharedLibrary and
        /// Profiles when any item needs them, each resident folder, and every level of each item's
        /// media path. For example, container "r-7" with path "Images\Family" adds root\Profiles\7,
        /// root\Profiles\7\Images and root\Profiles\7\Images\Family.
        /// </summary>
        private IEnumerable<string> AssembleFolderList()
        {
            List<string> folders = new List<string>
            {
                _mediaRoot
            };

            if (_mediaFileItems.Any(mf => mf.Container == _sharedLibraryContainer))
            {
                folders.Add(Path.Combine(_mediaRoot, "SharedLibrary"));
            }

            if (_mediaFileItems.Any(mf => mf.Container != _sharedLibraryContainer))
            {
                folders.Add(Path.Combine(_mediaRoot, "Profiles"));
            }

            foreach (MediaFileItem fileItem in _mediaFileItems)
            {
                bool isSharedMedia = fileItem.Container == _sharedLibraryContainer;
                string resident = string.Empty;

                if (!isSharedMedia)
                {
                    // Container names with "k-" map to folder "0", matching the kiosk's resident
                    // id of 0. Other names have "r-" removed, so "r-7" becomes "7".
                    resident = !fileItem.Container.Contains("k-") ? fileItem.Container.Replace("r-", string.Empty) : 0.ToString();
                    string residentPath = Path.Combine(_mediaRoot, "Profiles", resident);

                    if (!folders.Contains(residentPath))
                    {
                        folders.Add(residentPath);
                    }
                }

                string destination = isSharedMedia ? Path.Combine("SharedLibrary") : Path.Combine("Profiles", resident);
                // A path type id with no match becomes an empty path, which leaves only the
                // destination folder.
                string mediaPath = _mediaPathTypes.FirstOrDefault(pt => pt.Id == fileItem.MediaPathTypeId)?.Path ?? string.Empty;
                string containerPath = Path.Combine(_mediaRoot, destination, mediaPath);

                if (!folders.Contains(containerPath))
                {
                    folders.Add(containerPath);
                }

                // Adds each parent of the media path one level at a time, so DeleteFolders keeps
                // walking down to the deepest kept folder instead of deleting a parent first.
                string[] parts = mediaPath.Split('\\');
                string subPath = string.Empty;

                foreach (string part in parts)
                {
                    subPath += subPath.Length == 0 ? part : @"\" + part;
                    string sub = Path.Combine(_mediaRoot, destination, subPath);
                    if (!folders.Contains(sub))
                    {
                        folders.Add(sub);
                    }
                }
            }

            return folders.ToArray();
        }

        /// <summary>
        /// Returns each distinct thumbnail folder used by non-audio models, in the form
        /// root\SharedLibrary\&lt;path&gt;\thumbnail or
        /// root\Profiles\&lt;id&gt;\&lt;path&gt;\thumbnail. Single throws if a model's path type id
        /// is missing or appears twice.
        /// </summary>
        private IEnumerable<string> GetAllThumbnailFolders(IEnumerable<SyncModel> syncModels)
        {
            Collection<string> folders = new Collection<string>();

            foreach (SyncModel thumb in syncModels)
            {
                if (thumb.Category == "Audio") { continue; }

                MediaPathType pathType = _mediaPathTypes.Single(pt => pt.Id == thumb.MediaPathTypeId);
                string folder = thumb.IsLinked ? "SharedLibrary" : $"{"Profiles"}\\{thumb.ResidentId}";
                string path = pathType.Path;
                string rootFolder = Path.Combine(_mediaRoot, folder, path, ThumbnailFolder);

                if (folders.All(p => p != rootFolder))
                {
                    folders.Add(rootFolder);
                }
            }

            return folders.ToArray();
        }

        /// <summary>
        /// Posts one add or delete record to the server through the client created in SyncAbby.
        /// </summary>
        private void AddEventLog(string item, byte syncTypeId, byte itemTypeId)
        {
            var log = new SyncEventLog { Item = item, SyncEventLogTypeId = syncTypeId, SyncEventLogItemTypeId = itemTypeId };
            _syncEventLogsClient.Post(log);
        }

        /// <summary>
        /// Splits the log into several event-log entries so that each one holds a bounded number of
        /// lines. The text is scanned character by character. Each "\r\n" pair counts as one line
        /// break, and when the count passes 100 the text built so far is written and counting
        /// starts again. Every entry takes the Error or Information type from isError. A failure
        /// while writing is itself logged as an error.
        /// </summary>
        private static void WriteToEventLog(StringBuilder logText, bool isError)
        {
            try
            {
                List<char> chars = logText.ToString().Replace(CR, Environment.NewLine).ToCharArray().ToList();

                int length = chars.Count;

                StringBuilder builder = new StringBuilder();
                int newLineCount = 0;

                for (int i = 0; i < length; i++)
                {
                    char ch = chars[i];

                    if (IsNewLine(chars, i))
                    {
                        if (++newLineCount <= 100)
                        {
                            builder.Append(ch);
                        }
                        else
                        {
                            SystemEventLogger.WriteEntry(builder.ToString(), SystemEventLogType.Abby, isError ? System.Diagnostics.EventLogEntryType.Error : System.Diagnostics.EventLogEntryType.Information);

                            builder.Clear();
                            newLineCount = 0;
                        }
                    }
                    else
                    {
                        builder.Append(ch);
                    }
                }

                if (newLineCount > 0 && newLineCount <= 100)
                {
                    SystemEventLogger.WriteEntry(builder.ToString(), SystemEventLogType.Abby, isError ? System.Diagnostics.EventLogEntryType.Error : System.Diagnostics.EventLogEntryType.Information);
                }
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("WriteToEventLog: " + ex.Message, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Looking past the last character throws, and the catch turns that into false, so a "\r"
        /// at the very end is not counted as a line break.
        /// </summary>
        private static bool IsNewLine(IReadOnlyList<char> charArray, int startIndex)
        {
            try
            {
                if (charArray[startIndex] == '\r' && charArray[startIndex + 1] == '\n')
                {
                    return true;
                }
            }
            catch
            {
                // ignore
            }

            return false;
        }

        /// <summary>
        /// Reads the file's access control list, adds one allow or deny rule for the account, and
        /// writes the list back.
        /// </summary>
        private static void AddFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            // Get a FileSecurity object that represents the current security settings
            FileSecurity security = File.GetAccessControl(fileName);

            // Add the FileSystemAccessRule to the security settings
            security.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));

            // Set the new security settings
            File.SetAccessControl(fileName, security);
        }

        /// <summary>
        /// Asks the server to reset this kiosk's status using the stored token and kiosk id. Any
        /// failure is only logged.
        /// </summary>
        private void ResetKioskStatus()
        {
            try
            {
                var result = new SyncClient(_apiBaseUrl, _accessToken).ResetKioskStatus(_kioskId);
                if (result.ErrorSeverity > 0)
                {
                    throw new ApplicationException(result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("ResetKioskStatus: " + ex.Message, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Returns null after logging when the token generator throws. Callers treat null as the
        /// signal to stop.
        /// </summary>
        private static string GetAccessToken()
        {
            string accessToken = null;

            try
            {
                accessToken = new TokenGenerator().GetToken();
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("GetAccessToken: " + ex.Message, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }

            return accessToken;
        }

        /// <summary>
        /// Looks up this kiosk by machine name with the Abby kiosk type. A missing kiosk or an id
        /// of 0 or less is logged and returns 0, which GetSyncData treats as the signal to stop.
        /// </summary>
        private int GetKioskId()
        {
            int kioskId = 0;

            try
            {
                var result = new KioskClient(_apiBaseUrl, _accessToken).GetByMachineName(_machineName, KioskTypeId.Abby);

                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    throw new ApplicationException(result.ErrorMessage);
                }

                kioskId = result.Kiosk?.Id ?? 0;

                if (kioskId <= 0)
                {
                    throw new ApplicationException($"Invalid KioskId {kioskId}");
                }
            }
            catch (SecurityException ex)
            {
                string errorMessage = ex.InnerException?.Message ?? ex.Message;
                SystemEventLogger.WriteEntry("GetKioskId (Security Error): " + errorMessage, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message.Contains("Check inner details") ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                SystemEventLogger.WriteEntry("GetKioskId: " + errorMessage, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }

            return kioskId;
        }

        /// <summary>
        /// Reports to the server that a media sync finished for the stored kiosk id. A returned
        /// error string is turned into an exception and logged here.
        /// </summary>
        private void UpdateSyncDate()
        {
            try
            {
                string error = new KioskClient(_apiBaseUrl, _accessToken).UpdateMediaSyncDate(_kioskId);

                if (!string.IsNullOrEmpty(error))
                {
                    throw new ApplicationException(error);
                }
            }
            catch (SecurityException ex)
            {
                string errorMessage = ex.InnerException?.Message ?? ex.Message;
                SystemEventLogger.WriteEntry("UpdateSyncDate (Security Error): " + errorMessage, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                string errorMessage = ex.Message.Contains("Check inner details") ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                SystemEventLogger.WriteEntry("UpdateSyncDate: " + errorMessage, SystemEventLogType.Abby, System.Diagnostics.EventLogEntryType.Error);
            }
        }
    }

#pragma warning restore CA1822
}
