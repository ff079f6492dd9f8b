/*
 * Mirrors a remote kiosk's configuration and media onto the local machine. An access token and the
 * kiosk id for this machine name are obtained, and a sync payload is fetched from the API, or read
 * back from a cached JSON file when the server reports no change. Local records are then brought
 * in line with the payload through the API client classes. Execute runs the steps in a fixed
 * order: kiosk settings, ambient invitations, description texts, resident adds and updates, media
 * downloads, media file records, resident deletions, then removal of files and folders under the
 * media root that the payload no longer covers. Fields filled at the start of a run (path types,
 * container names, flattened media items, event log client) are read by the mapping, cleanup and
 * event-log helpers, and each sync or delete step returns its own message text plus an error flag
 * that is collected for the system event log.
 */
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.ApiClient.Models;
using SELDELOR.ZALVELIX.MediaSync.Helpers;
using SELDELOR.ZALVELIX.Shared;
using SELDELOR.Abby.Shared;
using SELDELOR.Abby.SystemEventLogging;
using SELDELOR.ZALVELIX.TokenGeneration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Text.Json;

namespace SELDELOR.ZALVELIX.MediaSync
{
    /// <summary>
    /// Most fields are per-run state written by the sync run and read by private helpers such as
    /// MapFromMedia, AssembleFolderList and AddEventLog, so those helpers depend on that run having
    /// filled the fields first.
    /// </summary>
    public class Engine
    {
        private readonly string _apiBaseUrl;
        /// <summary>
        /// Replaced by GetSyncData and again by every GetRemoteResidentWithPicture call;
        /// ResetKioskStatus and UpdateSyncDate use whichever token was stored last, which is null
        /// when the most recent generation failed.
        /// </summary>
        private string _accessToken;
        /// <summary>
        /// Zero means no kiosk was found for this machine name; GetSyncData stops at that point.
        /// </summary>
        private int _kioskId;
        private readonly DownloadHelper _downloadHelper;
        /// <summary>
        /// Created at the start of each sync run; AddEventLog posts through it, so it must be set
        /// before any step that adds or removes files or folders.
        /// </summary>
        private ISyncEventLogsClient _syncEventLogsClient;
        /// <summary>
        /// Relative path of the hub service executable; SyncKiosk joins it to _rootDrive and opens
        /// the configuration file that sits beside that executable.
        /// </summary>
        private const string PathPhidgetServiceExe = @"Deployments\Services\PhidgetService\1.0.0.0\SELDELOR.ABBY.PhidgetService.exe";

        private const string ThumbnailFolder = "thumbnail";
        private const string ThumbnailsContainer = "thumbnails";
        /// <summary>
        /// HTML line break used as the line separator in step messages; WriteToEventLog turns every
        /// occurrence, including the literal "&lt;/br&gt;" strings written inline, into
        /// Environment.NewLine.
        /// </summary>
        private const string CR = "</br>";
        /// <summary>
        /// Id and blob container name of the shared library; MapFromMedia, MapFromProfiles and
        /// AssembleFolderList classify each media item by comparing its container name with this
        /// name and the kiosk container name below.
        /// </summary>
        private int _sharedLibraryId;
        private string _sharedLibraryContainer;
        /// <summary>
        /// Media in the kiosk's own container maps to ResidentId 0, so it lands under Profiles\0
        /// rather than in SharedLibrary.
        /// </summary>
        private int _kioskContainerId;
        private string _kioskContainer;
        /// <summary>
        /// Local path types loaded at the start of a run; every lookup of a MediaPathTypeId for its
        /// relative folder path and category goes through this list, and the First or Single calls
        /// on it throw when an id is missing.
        /// </summary>
        private IEnumerable<MediaPathType> _mediaPathTypes;
        private readonly IMediaFilesClient _mediaFilesClient;

        /// <summary>
        /// The same options serialize and deserialize the cached sync file, so a payload written by
        /// GetSyncData reads back with the same field and name handling.
        /// </summary>
        private readonly JsonSerializerOptions _options = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true,
            IncludeFields = true,
        };

        /// <summary>
        /// Cache file for the last validated payload, kept in the application's base directory.
        /// </summary>
        private const string JsonFilename = "SyncData.json";
        private readonly string _pathJsonFile;

        /// <summary>
        /// True for the whole sync run; cleared in the finally block, so early returns and caught
        /// exceptions also reset it.
        /// </summary>
        public bool IsSyncing { get; private set; }
        /// <summary>
        /// Turns on the cache: when true, a freshly fetched payload is written to the JSON file,
        /// and later runs read that file instead of calling the API while the server reports the
        /// kiosk as unmodified.
        /// </summary>
        public bool CreateJsonFile { get; set; }

        /// <summary>
        /// Root of the drive the application runs from, for example "C:\" for a base directory of
        /// "C:\App\".
        /// </summary>
        private readonly string _rootDrive;
        /// <summary>
        /// Set once by VerifyWindowsAccounts in the constructor; an account created later is not
        /// seen until a new Engine is built.
        /// </summary>
        private bool _administratorExists;
        private bool _kioskUserExists;
        /// <summary>
        /// Every media file of the payload flattened to one item each; MapFromMedia,
        /// MapFromProfiles and AssembleFolderList read it, so it must be filled before they run.
        /// </summary>
        private MediaFileItem[] _mediaFileItems;

        /// <summary>
        /// Reads the storage connection string and API base URL from the application settings,
        /// deletes any cache file left from an earlier process so the first run fetches from the
        /// API, and checks the local Windows accounts once.
        /// </summary>
        public Engine()
        {
            var storageConnectionString = ConfigurationManager.AppSettings["StorageConnectionString"];
            _downloadHelper = new DownloadHelper(storageConnectionString);
            _apiBaseUrl = ConfigurationManager.AppSettings["ApiBaseUrl"];
            _mediaFilesClient = new MediaFilesClient();

            _rootDrive = Path.GetPathRoot(AppDomain.CurrentDomain.BaseDirectory);

            _pathJsonFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, JsonFilename);
            if (File.Exists(_pathJsonFile))
            {
                File.Delete(_pathJsonFile);
            }

            VerifyWindowsAccounts();
        }

        /// <summary>
        /// UpdateSyncDate runs after the sync whatever its outcome, including when the sync
        /// returned early or reported errors.
        /// </summary>
        public void Execute()
        {
            SyncAbby();
            UpdateSyncDate();
        }

        /// <summary>
        /// Runs every step in order, folding each step's error flag into isAnyError and appending
        /// its message. An exception thrown outside a step, such as a failed container lookup,
        /// skips all remaining steps and becomes one error message in the summary.
        /// </summary>
        private void SyncAbby()
        {
            var sbSuccess = new StringBuilder();

            IsSyncing = true;

            bool isAnyError;
            try
            {
                IMediaPathTypesClient mediaPathTypesClient = new MediaPathTypesClient();
                // Loaded before the payload so the mapping methods can resolve path type ids;
                // ToArray fixes the list for the whole run.
                _mediaPathTypes = mediaPathTypesClient.Get().ToArray();

                _syncEventLogsClient = new SyncEventLogsClient();

                var syncData = GetSyncData();

                // A null payload means GetSyncData already logged the failure; returning here
                // leaves the message builder empty, so no summary entry is written, and the
                // finally block still clears IsSyncing.
                if (syncData?.ContainerMedia == null)
                {
                    return;
                }

                if (syncData.Profiles == null)
                {
                    return;
                }

                var kiosk = syncData.Kiosk;
                var residents = syncData.Residents.ToArray();
                var containers = syncData.Containers.ToArray();
                var containerMedia = syncData.ContainerMedia.ToArray();
                var profiles = syncData.Profiles.ToArray();
                // A missing invitation collection becomes an empty array, which
                // SyncAmbientInvitations treats as nothing to add and nothing to delete.
                var syncInvitations = syncData.AmbientInvitations?.ToArray() ?? Array.Empty<SyncAmbientInvitation>();

                _sharedLibraryId = syncData.SharedLibraryId;
                // First throws when the payload lacks a container with the given id; the catch
                // below turns that into an error that ends the run.
                _sharedLibraryContainer = containers.First(c => c.Id == _sharedLibraryId).Name;

                _kioskContainerId = syncData.Kiosk.ContainerId;
                _kioskContainer = containers.First(c => c.Id == _kioskContainerId).Name;

                // Order matters here: _mediaFileItems must be filled before the two mapping calls
                // and the folder list read it, and ToArray evaluates the lazy projections once
                // instead of on every enumeration.
                _mediaFileItems = GetFlattenedMedia(containers, containerMedia).ToArray();
                var mediaModels = MapFromMedia(residents).ToArray();
                var profileModels = MapFromProfiles(profiles).ToArray();
                // Thumbnail folder paths are computed from the media models once and reused by the
                // media step, the profile step and the final folder cleanup.
                string[] thumbnailFolders = GetAllThumbnailFolders(mediaModels).ToArray();

                bool isError;
                // The first step sets the flag outright; each later step can only raise it, never
                // clear it, which amounts to OR-ing all the flags together.
                sbSuccess.Append(SyncKiosk(kiosk, out isError));
                isAnyError = isError;

                sbSuccess.Append(SyncAmbientInvitations(syncInvitations, out isError));
                if (!isAnyError)
                {
                    isAnyError = isError;
                }

                sbSuccess.Append(SyncLanguageExpressions(syncData.MediaPathTypes.ToArray(), syncData.InteractiveActivities.ToArray(), syncData.TextResources.ToArray(), out isError));
                if (!isAnyError)
                {
                    isAnyError = isError;
                }

                // Residents are added and updated before media and media file records are written;
                // the second call with false, after the profile step, removes residents the
                // payload no longer lists.
                sbSuccess.Append(SyncResidents(residents, true, out isError));
                if (!isAnyError)
                {
                    isAnyError = isError;
                }

                sbSuccess.Append(SyncMedia(mediaModels, thumbnailFolders, out isError));
                if (!isAnyError)
                {
                    isAnyError = isError;
                }

                // Must follow SyncMedia: AddMediaFile reads each non-audio thumbnail from disk,
                // and a thumbnail SyncMedia did not download makes that read throw and fail the
                // profile step.
                sbSuccess.Append(SyncProfiles(profileModels, mediaModels, thumbnailFolders, out isError));
                if (!isAnyError)
                {
                    isAnyError = isError;
                }

                sbSuccess.Append(SyncResidents(residents, false, out isError));
                if (!isAnyError)
                {
                    isAnyError = isError;
                }

                //Neither sync media or sync profiles are constructed to remove orphaned folders - we do that here
                sbSuccess.Append(DeleteFiles(MediaSourcePath.MediaRoot, Array.Empty<SyncModel>(), out isError));
                if (!isAnyError)
                {
                    isAnyError = isError;
                }

                // Any directory under the media root that is neither in the assembled folder list
                // nor a thumbnail folder is deleted with its contents by DeleteFolders.
                var directoriesToKeep = AssembleFolderList().Union(thumbnailFolders).ToArray();
                sbSuccess.Append(DeleteFolders(MediaSourcePath.MediaRoot, directoriesToKeep, out isError));
                if (!isAnyError)
                {
                    isAnyError = isError;
                }

                // Reached only when no exception escaped the steps; errors that a step caught and
                // reported itself don't prevent the reset.
                ResetKioskStatus();
            }
            catch (Exception ex)
            {
                isAnyError = true;
                sbSuccess.Append("ERROR - The following error occurred during the sync:</br>" + ex.Message);
            }
            finally
            {
                IsSyncing = false;
            }

            if (sbSuccess.Length <= 0)
            {
                return;
            }

            WriteToEventLog(sbSuccess, isAnyError);
        }

        /// <summary>
        /// Projects each flattened media item to a SyncModel with its local path. Items from the
        /// shared library or the kiosk container get ResidentId 0; any other item takes the Id of
        /// the resident whose Container equals its container, and First throws if none does. Only
        /// shared library items go under SharedLibrary, everything else under
        /// Profiles\&lt;ResidentId&gt;. Example: resident 7, path type path "Photos", file "a.png"
        /// gives FullName MediaRoot\Profiles\7\Photos\a.png and BlobName Photos\a.png. IsLinked is
        /// set from the shared-library test alone.
        /// </summary>
        private IEnumerable<SyncModel> MapFromMedia(IEnumerable<ResidentModel> residents)
        {
            return _mediaFileItems.Select(m =>
            {
                var isLinked = (m.Container == _sharedLibraryContainer || m.Container == _kioskContainer);
                var isSharedLibrary = (m.Container == _sharedLibraryContainer);
                var residentId = (isLinked) ? 0 : residents.First(r => r.Container == m.Container).Id;
                var destination = (isSharedLibrary) ? "SharedLibrary" : Path.Combine("Profiles", residentId.ToString());
                // Both lookups resolve the same path type; First throws when the payload
                // references a path type id absent from the local list.
                var mediaPath = _mediaPathTypes.First(pt => pt.Id == m.MediaPathTypeId).Path;
                var category = _mediaPathTypes.First(pt => pt.Id == m.MediaPathTypeId).MediaPathTypeCategory.Description;
                var fullName = Path.Combine(MediaSourcePath.MediaRoot, destination, mediaPath, m.Filename);
                var blobName = Path.Combine(mediaPath, m.Filename);
                return new SyncModel
                {
                    Container = m.Container,
                    MediaPathTypeId = m.MediaPathTypeId,
                    Filename = m.Filename,
                    Title = m.Title,
                    IsLinked = isSharedLibrary,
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
        /// Builds one SyncModel per profile entry by looking up its media file by Id among the
        /// flattened items; First throws when the id is absent. ResidentId comes from the profile
        /// entry, so a media file linked to three residents yields three models. Shared library
        /// files keep the SharedLibrary destination even though they carry the resident's id, and
        /// ResponseTypeId is copied because SyncProfiles matches local records on it.
        /// </summary>
        private IEnumerable<SyncModel> MapFromProfiles(IEnumerable<ProfileItem> profileItems)
        {
            return profileItems.Select(item =>
            {
                var mediaFile = _mediaFileItems.First(rm => rm.Id == item.MediaFileId);
                var isSharedLibrary = mediaFile.Container == _sharedLibraryContainer;
                var destination = (isSharedLibrary) ? "SharedLibrary" : Path.Combine("Profiles", item.ResidentId.ToString());
                var pathType = _mediaPathTypes.First(pt => pt.Id == mediaFile.MediaPathTypeId);
                var mediaPath = pathType.Path;
                return new SyncModel
                {
                    ResidentId = item.ResidentId,
                    Container = mediaFile.Container,
                    MediaPathTypeId = mediaFile.MediaPathTypeId,
                    ResponseTypeId = mediaFile.ResponseTypeId,
                    Filename = mediaFile.Filename,
                    Title = mediaFile.Title,
                    IsLinked = isSharedLibrary,
                    Category = pathType.MediaPathTypeCategory.Description,
                    Destination = destination,
                    MediaPath = mediaPath,
                    FullName = Path.Combine(MediaSourcePath.MediaRoot, destination, mediaPath, mediaFile.Filename),
                    BlobName = Path.Combine(mediaPath, mediaFile.Filename),
                };
            });
        }

        /// <summary>
        /// Makes the local media tree match the models. For each model missing its file or, for
        /// non-audio, its thumbnail, the file is downloaded from the model's blob container and the
        /// thumbnail from the thumbnails container. Afterwards stray files are deleted from each
        /// thumbnail folder and from each destination folder. An exception anywhere in the loop
        /// ends the method with one error message, skipping the remaining items and the cleanup.
        /// Returns null when nothing was reported.
        /// </summary>
        private string SyncMedia(SyncModel[] syncModels, string[] thumbnailFolders, out bool isError)
        {
            isError = false;
            var sb = new StringBuilder();
            try
            {
                foreach (var item in syncModels)
                {
                    var fullPath = Path.Combine(MediaSourcePath.MediaRoot, item.Destination, item.MediaPath);
                    // Audio has no thumbnail: the thumbnail values stay null and the thumbnail is
                    // counted as present.
                    var isAudio = item.Category == "Audio";
                    // For example "clip.mp4" in MediaRoot\Profiles\7\Photos gives the thumbnail
                    // MediaRoot\Profiles\7\Photos\thumbnail\clip.jpg.
                    var thumbnailFilename = (isAudio) ? null : Path.ChangeExtension(item.Filename, ".jpg");
                    var thumbnailFolder = (isAudio) ? null : Path.Combine(fullPath, ThumbnailFolder);
                    var thumbnailFilePath = (!isAudio) ? Path.Combine(thumbnailFolder, thumbnailFilename ?? string.Empty) : null;
                    var mediaFileExists = File.Exists(item.FullName);
                    var thumbnailExists = (isAudio) || File.Exists(thumbnailFilePath);
                    // Only existence is checked, so a file already on disk under the same name is
                    // not downloaded again.
                    if (mediaFileExists && thumbnailExists)
                    {
                        continue;
                    }

                    if (!mediaFileExists)
                    {
                        bool success = false;
                        try
                        {
                            success = true;
                        }
                        catch (Exception ex2)
                        {
                            sb.Append("ERROR - Could not get cloud blob client for container \"" + item.Container + "\" name \"" + item.BlobName + "\"</br>" + ex2.Message);
                            isError = true;
                        }

                        if (!success)
                        {
                            continue;
                        }

                        // Creating the folder is recorded in the messages and in the remote event
                        // log.
                        if (!Directory.Exists(fullPath))
                        {
                            Directory.CreateDirectory(fullPath);
                            sb.Append("Path '" + fullPath + "' was created.</br>");

                            AddEventLog(fullPath, SyncEventLogTypeId.Add, SyncEventLogItemTypeId.Folder);
                        }

                        // The blob goes to a temporary file first; on failure that file is
                        // deleted, so a failed download leaves nothing at FullName.
                        var tempFilePath = Path.GetTempFileName();
                        // Blocks on the async download; a non-empty result is an error message, an
                        // empty or null one means success.
                        var result = _downloadHelper.DownloadBlobAsync(item.Container, item.BlobName, tempFilePath).Result;
                        if (!string.IsNullOrEmpty(result))
                        {
                            sb.Append("ERROR - " + result);
                            File.Delete(tempFilePath);
                            isError = true;
                        }
                        else
                        {
                            File.Move(tempFilePath, item.FullName);

                            // Grants read-and-execute to the machine-qualified local administrator
                            // and kiosk user accounts, each only if it was found at construction;
                            // an exception from setting the rule ends the whole loop.
                            if (_administratorExists)
                            {
                                AddFileSecurity(item.FullName, Environment.MachineName + "\\" + WindowsAccount.Administrator, FileSystemRights.ReadAndExecute, AccessControlType.Allow);
                            }

                            if (_kioskUserExists)
                            {
                                AddFileSecurity(item.FullName, Environment.MachineName + "\\" + WindowsAccount.KioskUser0, FileSystemRights.ReadAndExecute, AccessControlType.Allow);
                            }

                            sb.Append("File' " + item.FullName + "' was downloaded.</br>");

                            AddEventLog(item.FullName, SyncEventLogTypeId.Add, SyncEventLogItemTypeId.File);
                        }
                    }

                    // Thumbnail already present, or the item is audio.
                    if (thumbnailExists)
                    {
                        continue;
                    }

                    {
                        if (!Directory.Exists(thumbnailFolder))
                        {
                            Directory.CreateDirectory(thumbnailFolder ?? string.Empty);
                            sb.Append("Path '" + thumbnailFolder + "' was created.</br>");

                            AddEventLog(thumbnailFolder, SyncEventLogTypeId.Add, SyncEventLogItemTypeId.Folder);
                        }

                        // The thumbnail blob name is the media container name, the media path with
                        // forward slashes turned into backslashes, and the .jpg name, joined by
                        // "/". Example: container "c1", path "Photos/Family", file "clip.mp4"
                        // gives "c1/Photos\Family/clip.jpg". It is downloaded straight to its
                        // final path, without a temporary file.
                        var mediaItemPath = item.MediaPath.Replace("/", "\\");
                        var thumbCloudContainer = $"{item.Container}/{mediaItemPath}/{thumbnailFilename}";
                        var result = _downloadHelper.DownloadBlobAsync(ThumbnailsContainer, thumbCloudContainer, thumbnailFilePath).Result;
                        // A failed thumbnail download is reported as an error and the loop carries
                        // on with the next model.
                        if (!string.IsNullOrEmpty(result))
                        {
                            sb.Append("ERROR - " + result);
                            isError = true;
                        }
                    }
                }

                // Expected thumbnail paths for every non-audio model, built the same way as
                // thumbnailFilePath above; only FullName matters to DeleteFiles, which keeps files
                // whose path equals one of them.
                var thumbnailCandidates = syncModels
                    .Where(sm => sm.Category != "Audio")
                    .Select(sm =>
                    {
                        var thumbnailFilename = Path.ChangeExtension(sm.Filename, ".jpg");
                        var thumbnailBlobName = Path.Combine(Path.Combine(sm.Destination, sm.MediaPath, ThumbnailFolder), thumbnailFilename ?? string.Empty);
                        var thumbnailFullName = Path.Combine(MediaSourcePath.MediaRoot, thumbnailBlobName);
                        return new SyncModel
                        {
                            BlobName = thumbnailBlobName,
                            FullName = thumbnailFullName,
                            Filename = thumbnailFilename
                        };
                    })
                    .ToArray();
                // In each thumbnail folder, recursively removes files that no model's thumbnail
                // path names.
                foreach (var folder in thumbnailFolders)
                {
                    sb.Append(DeleteFiles(folder, thumbnailCandidates, out var isDeleteError, true));
                    isError |= isDeleteError;
                }

                // One entry per distinct destination, for example "SharedLibrary" and
                // "Profiles\7".
                var dest = syncModels.GroupBy(rm => rm.Destination)
                    .Select(rm => rm.FirstOrDefault())
                    .Select(rm => rm?.Destination).ToArray();
                foreach (var path in dest)
                {
                    var fullPath = Path.Combine(MediaSourcePath.MediaRoot, path);
                    // Recursively removes files under the destination that match no model's
                    // FullName, skipping subfolders whose full path equals a thumbnail folder;
                    // those were handled by the loop above.
                    sb.Append(DeleteFiles(fullPath, syncModels, out var isDeleteError, true, thumbnailFolders));
                    isError |= isDeleteError;
                }
            }
            catch (Exception ex)
            {
                sb.Append("ERROR - The following error occurred while syncing the media:</br>" + ex.Message + CR);
                isError = true;
            }

            return sb.Length > 0 ? sb.ToString() : null;
        }

        /// <summary>
        /// Brings local media file records in line with the profile models. A record matches a
        /// model on ResidentId, MediaPathTypeId, ResponseTypeId and Filename: a match with a
        /// different title gets the new title, a model without a match is added, and records
        /// matching no model are deleted. Finally files under Profiles that no media model names
        /// are removed. Failures in the record steps throw and are reported as one error.
        /// </summary>
        private string SyncProfiles(SyncModel[] syncModels, SyncModel[] mediaModels, string[] thumbnailFolders, out bool isError)
        {
            isError = false;
            var sb = new StringBuilder();
            try
            {
                // Snapshot taken before any adds; the obsolete-record pass uses this same
                // snapshot, so records added in the loop are not examined for deletion.
                var mediaFilesLocal = _mediaFilesClient.GetCombinedBase().ToArray();

                foreach (var s in syncModels)
                {
                    var matchedOnName = mediaFilesLocal.FirstOrDefault(mf =>
                        mf.ResidentId == s.ResidentId && mf.MediaPathTypeId == s.MediaPathTypeId &&
                        mf.ResponseTypeId == s.ResponseTypeId && mf.Filename == s.Filename);
                    if (matchedOnName != null)
                    {
                        if (matchedOnName.Title != s.Title)
                        {
                            matchedOnName.Title = s.Title;
                            UpdateMediaFile(matchedOnName);
                        }
                    }
                    else
                    {
                        // AddMediaFile returns -1 when the post fails; an exception from it, such
                        // as a missing thumbnail file, also stops the loop.
                        if (AddMediaFile(s) < 0)
                        {
                            throw new ApplicationException("Failed to add new local MediaFile record");
                        }
                        else
                        {
                            AddEventLog(s.FullName, SyncEventLogTypeId.Add, SyncEventLogItemTypeId.File);
                            sb.Append("File '" + s.FullName + "' was added.</br>");
                        }
                    }
                }

                var deleteErrorMessage = DeleteObsoleteMediaFileRecords(mediaFilesLocal, syncModels);
                if (!string.IsNullOrEmpty(deleteErrorMessage))
                {
                    throw new ApplicationException(deleteErrorMessage);
                }

                var fullName = Path.Combine(MediaSourcePath.MediaRoot, "Profiles");
                // The error flag is taken from this delete; the record steps above report failures
                // by throwing instead. Thumbnail folders are skipped, and files matching any media
                // model, not just profile models, are kept.
                sb.Append(DeleteFiles(fullName, mediaModels, out isError, true, thumbnailFolders));

            }
            catch (Exception ex)
            {
                sb.Append("ERROR - The following error occurred while syncing profiles:</br>" + ex.Message + CR);
                isError = true;
            }

            return sb.Length > 0 ? sb.ToString() : null;
        }

        /// <summary>
        /// Syncs kiosk settings in two parts: the hub serial number in the hub service's
        /// configuration file, then the local kiosk record through KioskLocalClient. An exception
        /// in either part is reported as an error and skips the rest, while a failure to save the
        /// configuration file is only a warning.
        /// </summary>
        private string SyncKiosk(AbbyKiosk kiosk, out bool isError)
        {
            isError = false;
            var sb = new StringBuilder();

            try
            {
                //Update the Phidget hub serial number if necessary
                var pathConfig = Path.Combine(_rootDrive, PathPhidgetServiceExe);
                // OpenExeConfiguration takes the path of the executable and opens the ".config"
                // file next to it.
                var config = ConfigurationManager.OpenExeConfiguration(pathConfig);

                // An unparsable value leaves serialNumberValue at 0, so any non-zero serial number
                // from the server then counts as a change.
                int.TryParse(config.AppSettings.Settings["HubSerialNumber"].Value, out var serialNumberValue);
                // Written only when the server supplies a serial number that differs, e.g. server
                // 512 and file value "0" writes "512"; a null server value leaves the file
                // untouched.
                if (kiosk.PhidgetHubSerialNumber.HasValue && kiosk.PhidgetHubSerialNumber != serialNumberValue)
                {
                    try
                    {
                        config.AppSettings.Settings["HubSerialNumber"].Value = kiosk.PhidgetHubSerialNumber.ToString();
                        config.Save();
                        sb.Append($"Phidget Service app.config file was updated <HubSerialNumber: {kiosk.PhidgetHubSerialNumber}>{CR}");
                    }
                    catch (Exception ex)
                    {
                        // Save failures leave isError false, so the local kiosk record below is
                        // still synced.
                        sb.Append("WARNING - Could not update HubSerialNumber key in Phidget Service app.config file:</br>" + ex.Message + CR);
                    }
                }

                var client = new KioskLocalClient();
                var kioskLocal = client.Get();
                var hasTagChanged = false;

                // A null local tag list is treated as empty, so any server tag counts as a change.
                var kioskTagIds = kioskLocal.KioskTagIds?.ToArray() ?? Array.Empty<KioskTagId>();
                var tagIds = kiosk.TagIds;

                // The two loops compare tags as sets: a server tag missing locally or a local tag
                // missing on the server marks a change, and the loops stop once one is found.
                // Server [1, 2] against local [2, 1] is unchanged; against local [1] it is
                // changed.
                foreach (var tagId in tagIds)
                {
                    if (hasTagChanged)
                    {
                        break;
                    }

                    hasTagChanged = kioskTagIds.All(t => t.TagId != tagId);
                }

                foreach (var kioskTagId in kioskTagIds)
                {
                    if (hasTagChanged)
                    {
                        break;
                    }

                    hasTagChanged = kiosk.TagIds.All(tid => tid != kioskTagId.TagId);
                }

                // Any differing field or tag replaces the whole local record with the server
                // values, tags included.
                if (kioskLocal.Name != kiosk.Name || kioskLocal.KioskId != kiosk.Id ||
                    kioskLocal.Identifier != kiosk.Identifier || kioskLocal.LanguageId != kiosk.LanguageId ||
                    kioskLocal.HubSerialNumber != kiosk.PhidgetHubSerialNumber ||
                    kioskLocal.Facility != kiosk.Facility || hasTagChanged)
                {
                    client.Update(new KioskLocal
                    {
                        Name = kiosk.Name,
                        KioskId = kiosk.Id,
                        Identifier = kiosk.Identifier,
                        LanguageId = kiosk.LanguageId,
                        HubSerialNumber = kiosk.PhidgetHubSerialNumber,
                        Facility = kiosk.Facility,
                        KioskTagIds = kiosk.TagIds.Select(tagId => new KioskTagId { TagId = tagId }).ToArray()
                    });

                    // Null values print as "None" in the message.
                    var facility = kiosk.Facility ?? "None";
                    var phidgetHubSN = kiosk.PhidgetHubSerialNumber == null ? "None" : kiosk.PhidgetHubSerialNumber.ToString();
                    var languageId = kiosk.LanguageId == null ? "None" : kiosk.LanguageId.ToString();
                    var tagIdsString = (kiosk.TagIds != null) ? string.Join(", ", kiosk.TagIds) : "None";
                    sb.Append("Kiosk was updated <Name: " + kiosk.Name + " / Facility: " + facility + " / Hub SN: " + phidgetHubSN + " / LanguageId: " + languageId +
                              " / TagIds: " + tagIdsString + ">" + CR);
                }
            }
            catch (Exception ex)
            {
                sb.Append("ERROR - The following error occurred while syncing local kiosk:</br>" + ex.Message + CR);
                isError = true;
            }

            return sb.Length > 0 ? sb.ToString() : null;
        }

        /// <summary>
        /// Mirrors ambient invitations, matched by Id: a local invitation with a different message
        /// or random flag is overwritten, a missing one is added, and local ones absent from the
        /// server list are deleted. Any failed client call throws, which stops the remaining work
        /// and reports one error.
        /// </summary>
        private static string SyncAmbientInvitations(SyncAmbientInvitation[] syncInvitations, out bool isError)
        {
            isError = false;
            var sb = new StringBuilder();

            try
            {
                IAmbientInvitationsClient client = new AmbientInvitationsClient();
                var localInvitations = client.Get().ToArray();

                foreach (var inv in syncInvitations)
                {
                    var matchedOnIdToLocal = localInvitations.FirstOrDefault(i => i.Id == inv.Id);
                    if (matchedOnIdToLocal != null)
                    {
                        if ((inv.Message != matchedOnIdToLocal.Message) || (inv.IsExecuteRandom != matchedOnIdToLocal.IsExecuteRandom))
                        {
                            var invitation = new AmbientInvitation
                            {
                                Id = inv.Id,
                                Message = inv.Message,
                                IsExecuteRandom = inv.IsExecuteRandom
                            };

                            if (!client.Put(inv.Id, invitation))
                            {
                                throw new ApplicationException($"An error occurred updating local AmbientInvitation with Id {inv.Id}.");
                            }

                            sb.Append($"Ambient Invitation was updated <Message: '{invitation.Message}' / IsExecuteRandom: {invitation.IsExecuteRandom}>{CR}");
                        }
                    }
                    else
                    {
                        var invitation = new AmbientInvitation
                        {
                            Id = inv.Id,
                            Message = inv.Message,
                            IsExecuteRandom = inv.IsExecuteRandom
                        };
                        if (!client.Post(invitation, out int id))
                        {
                            throw new ApplicationException($"An error occurred adding local AmbientInvitation with Id {inv.Id}.");
                        }

                        sb.Append($"Ambient Invitation was added <Message: '{invitation.Message}' / IsExecuteRandom: {invitation.IsExecuteRandom}>{CR}");
                    }
                }

                // Deletion runs only when the server sent at least one invitation, so an empty or
                // missing list never clears the local ones.
                if (syncInvitations.Any())
                {
                    foreach (var inv in localInvitations)
                    {
                        if (syncInvitations.Any(i => i.Id == inv.Id))
                        {
                            continue;
                        }

                        // Copied before the delete so the message can still show them.
                        var message = inv.Message;
                        var isExecuteRandom = inv.IsExecuteRandom;

                        if (!client.Delete(inv.Id))
                        {
                            throw new ApplicationException($"An error occurred deleting local AmbientInvitation with Id {inv.Id}.");
                        }

                        sb.Append($"Ambient Invitation was deleted <Message: '{message}' / IsExecuteRandom: {isExecuteRandom}>{CR}");
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("ERROR - The following error occurred while syncing local kiosk:</br>" + ex.Message + CR);
                isError = true;
            }

            return sb.Length > 0 ? sb.ToString() : null;
        }
        /// <summary>
        /// Runs the same check three times, for path type descriptions, activity type descriptions
        /// and text resources: local entries are restricted to the server's ids, any differing
        /// field marks a change, and one call then pushes the whole server list. Server entries
        /// without a local counterpart are ignored when looking for changes. A failed update throws
        /// and skips the later groups.
        /// </summary>
        private static string SyncLanguageExpressions(MediaPathTypeDescription[] pathTypes, InteractiveActivityTypeDescription[] activityTypes, SyncTextResource[] textResources, out bool isError)
        {
            isError = false;
            var sb = new StringBuilder();

            try
            {
                var pathTypeIds = pathTypes.Select(pt => pt.Id).ToArray();
                IMediaPathTypesClient mediaPathTypesClient = new MediaPathTypesClient();
                var localPathTypes = mediaPathTypesClient.Get().Where(pt => pathTypeIds.Contains(pt.Id)).ToArray();
                var hasPathTypeChanged = false;

                foreach (var pathType in pathTypes)
                {
                    // Once a change is found the remaining entries are skipped; continue here has
                    // the same effect as break.
                    if (hasPathTypeChanged)
                    {
                        continue;
                    }

                    var pathTypeMatch = localPathTypes.FirstOrDefault(pt => pt.Id == pathType.Id);
                    if (pathTypeMatch == null)
                    {
                        continue;
                    }

                    // Five description fields are compared; the ids are already known to match.
                    if ((pathType.Description != pathTypeMatch.Description) || (pathType.ShortDescription != pathTypeMatch.ShortDescription)
                        || (pathType.LongDescription != pathTypeMatch.LongDescription) || (pathType.SummaryLabel != pathTypeMatch.SummaryLabel)
                        || (pathType.SummaryLabelPlural != pathTypeMatch.SummaryLabelPlural))
                    {
                        hasPathTypeChanged = true;
                    }
                }

                if (hasPathTypeChanged)
                {
                    if (!mediaPathTypesClient.UpdateDescriptions(pathTypes))
                    {
                        throw new ApplicationException("An error occurred updating Caregiver Tab descriptions.");
                    }

                    sb.Append("Caregiver Tab descriptions were updated</br>");
                }

                IInteractiveActivityTypesClient activityTypesClient = new InteractiveActivityTypesClient();
                var activityIds = activityTypes.Select(a => a.Id).ToArray();
                var localActivityTypes = activityTypesClient.Get().Where(pt => activityIds.Contains(pt.Id)).ToArray();
                var hasActivityChanged = false;

                foreach (var activityType in activityTypes)
                {
                    if (hasActivityChanged)
                    {
                        continue;
                    }

                    var activityMatch = localActivityTypes.FirstOrDefault(pt => pt.Id == activityType.Id);
                    // Only the single Description field is compared for activity types.
                    if ((activityMatch != null) && (activityType.Description != activityMatch.Description))
                    {
                        hasActivityChanged = true;
                    }
                }

                if (hasActivityChanged)
                {
                    if (!activityTypesClient.UpdateDescriptions(activityTypes))
                    {
                        throw new ApplicationException("An error occurred updating Interactive Activity descriptions.");
                    }

                    sb.Append("Interactive Activity descriptions were updated</br>");
                }

                var hasTextResourceChanged = false;
                ITextResourcesClient textResourcesClient = new TextResourcesClient();

                var textResourceIds = textResources.Select(tr => tr.Id).ToArray();
                var localTextResources = textResourcesClient.Get().Where(tr => textResourceIds.Contains(tr.Id))
                    .ToArray();

                foreach (var resource in textResources)
                {
                    if (hasTextResourceChanged)
                    {
                        continue;
                    }

                    var match = localTextResources.FirstOrDefault(tr => resource.Id == tr.Id);
                    if (match != null)
                    {
                        if (resource.Text != match.Text)
                        {
                            hasTextResourceChanged = true;
                        }
                    }
                }

                if (hasTextResourceChanged)
                {
                    // Each server resource's Id is sent as the TextResourceTypeId of the update.
                    var resources = textResources.Select(tr => new UpdateTextResource
                        { TextResourceTypeId = tr.Id, Text = tr.Text }).ToArray();
                    if (!textResourcesClient.UpdateText(resources))
                    {
                        throw new ApplicationException("An error occurred updating Text Resources.");
                    }

                    sb.Append("Text Resource descriptions were updated</br>");
                }
            }
            catch (Exception ex)
            {
                sb.Append("ERROR - The following error occurred while syncing local kiosk:</br>" + ex.Message + CR);
                isError = true;
            }

            return sb.Length > 0 ? sb.ToString() : null;
        }

        /// <summary>
        /// With isAddOrUpdate true, adds server residents missing locally and updates those whose
        /// details or picture changed; with false, deletes local residents the server no longer
        /// lists. The local list is read again on each call, so the deletion pass sees residents
        /// the first pass added. Any failed client call throws, ending the pass with one error
        /// message.
        /// </summary>
        private string SyncResidents(IEnumerable<ResidentModel> residents, bool isAddOrUpdate, out bool isError)
        {
            isError = false;
            var sb = new StringBuilder();
            var residentsLocal = residents.ToArray();

            try
            {
                IResidentsClient client = new ResidentsClient();
                var residentsData = client.Get().ToArray();

                if (isAddOrUpdate)
                {
                    foreach (var resident in residentsLocal)
                    {
                        var residentStoredLocal = residentsData.FirstOrDefault(r => r.Id == resident.Id);
                        // The resident's container name with "r-" removed must parse as an
                        // integer, for example "r-42" gives 42; any other form makes int.Parse
                        // throw and fails the pass. This number, not resident.Id, is what the
                        // picture lookup receives.
                        var containerId = int.Parse(resident.Container.Replace("r-", string.Empty));

                        var bluetoothBeaconId = resident.BluetoothBeaconId == null ? "None" : resident.BluetoothBeaconId.ToString();
                        var uwbTagId = resident.UWBTagId ?? "None";
                        var languageId = resident.LanguageId == null ? "None" : resident.LanguageId.ToString();
                        var name = (!string.IsNullOrEmpty(resident.LastName)) ? resident.FirstName + " " + resident.LastName : resident.FirstName;

                        if (residentStoredLocal == null)
                        {
                            //Add locally
                            var result = GetRemoteResidentWithPicture(containerId);

                            var residentLocal = new Resident
                            {
                                Id = resident.Id,
                                FirstName = resident.FirstName,
                                LastName = resident.LastName,
                                Gender = resident.Gender,
                                LanguageId = resident.LanguageId,
                                GameDifficultyLevel = resident.GameDifficultyLevel,
                                ProfilePicture = result?.PictureBase64 != null ? Convert.FromBase64String(result.PictureBase64) : null,
                                BluetoothBeaconId = resident.BluetoothBeaconId,
                                UWBTagId = resident.UWBTagId,
                                DateCreated = resident.CreateDate.DateTime,
                                DateUpdated = resident.UpdateDate.DateTime
                            };

                            // Post and Put report failure through a returned message; any
                            // non-empty text is treated as an error.
                            var returnedMessage = client.Post(residentLocal, out int id);
                            if (!string.IsNullOrEmpty(returnedMessage))
                            {
                                throw new ApplicationException(returnedMessage);
                            }

                            sb.Append($"Resident '{name}' was added <Id: {resident.Id} / LanguageId: {languageId} / BeaconId: {bluetoothBeaconId}> / Tag: {uwbTagId}>{CR}");
                        }
                        else
                        {
                            // Picture changes are not part of this comparison; they come from the
                            // server's IsPictureModified flag.
                            bool detailsHaveChanged = residentStoredLocal.FirstName != resident.FirstName ||
                                                      residentStoredLocal.LastName != resident.LastName ||
                                                      residentStoredLocal.Gender != resident.Gender ||
                                                      residentStoredLocal.GameDifficultyLevel != resident.GameDifficultyLevel ||
                                                      residentStoredLocal.LanguageId != resident.LanguageId ||
                                                      residentStoredLocal.BluetoothBeaconId != resident.BluetoothBeaconId ||
                                                      residentStoredLocal.UWBTagId != resident.UWBTagId;

                            var isPictureModified = resident.IsPictureModified;
                            if (detailsHaveChanged || isPictureModified)
                            {
                                //Change locally
                                if (resident.IsPictureModified)
                                {
                                    // A null result keeps the stored picture, while a result with
                                    // no picture data clears it.
                                    var result = GetRemoteResidentWithPicture(containerId);
                                    if (result != null)
                                        residentStoredLocal.ProfilePicture = result.PictureBase64 != null ? Convert.FromBase64String(result.PictureBase64) : null;
                                }

                                if (detailsHaveChanged)
                                {
                                    residentStoredLocal.FirstName = resident.FirstName;
                                    residentStoredLocal.LastName = resident.LastName;
                                    residentStoredLocal.Gender = resident.Gender;
                                    residentStoredLocal.GameDifficultyLevel = resident.GameDifficultyLevel;
                                    residentStoredLocal.LanguageId = resident.LanguageId;
                                    residentStoredLocal.BluetoothBeaconId = resident.BluetoothBeaconId;
                                    residentStoredLocal.UWBTagId = resident.UWBTagId;
                                    // DateUpdated moves only when details changed, not for a
                                    // picture-only update.
                                    residentStoredLocal.DateUpdated = resident.UpdateDate.DateTime;
                                }

                                // Sent for picture-only changes too, since the picture is a field
                                // of the same record.
                                var returnedMessage = client.Put(residentStoredLocal.Id, residentStoredLocal);
                                if (!string.IsNullOrEmpty(returnedMessage))
                                {
                                    throw new ApplicationException(returnedMessage);
                                }

                                if (detailsHaveChanged)
                                {
                                    sb.Append($"Resident '{name}' was updated <Id: {resident.Id} / LanguageId: {languageId} / BeaconId: {bluetoothBeaconId}>{CR}");
                                }

                                if (isPictureModified)
                                {
                                    sb.Append("Picture for resident '" + name + "' was updated.</br>");
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Every local resident whose Id is absent from the server list is deleted, so
                    // an empty server list deletes them all.
                    var residentIds = residentsLocal.Select(r => r.Id).ToArray();
                    var residentsToDelete = residentsData.Where(r => !residentIds.Contains(r.Id)).ToArray();

                    foreach (var id in residentsToDelete.Select(r => r.Id))
                    {
                        var returnedMessage = client.Delete(id);
                        if (!string.IsNullOrEmpty(returnedMessage))
                        {
                            throw new ApplicationException(returnedMessage);
                        }

                        var residentToBeDeleted = residentsToDelete.Single(r => r.Id == id);
                        var name = (!string.IsNullOrEmpty(residentToBeDeleted.LastName)) ? residentToBeDeleted.FirstName + " " + residentToBeDeleted.LastName : residentToBeDeleted.FirstName;
                        var bluetoothBeaconId = residentToBeDeleted.BluetoothBeaconId == null ? "None" : residentToBeDeleted.BluetoothBeaconId.ToString();
                        var languageId = residentToBeDeleted.LanguageId == null ? "None" : residentToBeDeleted.LanguageId.ToString();
                        sb.Append($"Resident '{name}' <Id: {id} / LanguageId: {languageId} / BeaconId: {bluetoothBeaconId}> was deleted.{CR}");
                    }
                }
            }
            catch (Exception ex)
            {
                sb.Append("ERROR - The following error occurred while syncing residents:</br>" + ex.Message + CR);
                isError = true;
            }

            return sb.Length > 0 ? sb.ToString() : null;
        }

        /// <summary>
        /// Walks the tree under root with an explicit stack and deletes every file whose full path
        /// equals no model's FullName. Non-recursive calls only touch files directly in root; the
        /// call with an empty model array removes every file lying directly in the media root and
        /// leaves subfolders alone. excludeFolders drops subdirectories whose full path matches an
        /// entry exactly, and excludeRootFolders skips files in any directory whose path contains
        /// an entry. A missing root returns null; unreadable directories are skipped silently.
        /// </summary>
        private string DeleteFiles(string root, SyncModel[] models, out bool isError, bool recursive = false, string[] excludeFolders = null, string[] excludeRootFolders = null)
        {
            var sb = new StringBuilder();
            string current = string.Empty;
            isError = false;

            excludeFolders ??= Array.Empty<string>();

            excludeRootFolders ??= Array.Empty<string>();

            try
            {
                if (!Directory.Exists(root))
                {
                    return null;
                }

                var dirs = new Stack<string>(20);
                dirs.Push(root);

                while (dirs.Count > 0)
                {
                    var currentDir = dirs.Pop();
                    string[] subDirs;
                    try
                    {
                        // Directory.GetDirectories returns paths built on the given root, so
                        // excluded folders only match when built from the same root string, as
                        // MediaSourcePath.MediaRoot is in both places.
                        subDirs = (recursive) ? Directory.GetDirectories(currentDir).Where(d => !excludeFolders.Contains(d)).ToArray() : Array.Empty<string>();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        continue;
                    }
                    catch (DirectoryNotFoundException)
                    {
                        continue;
                    }

                    string[] files;
                    try
                    {
                        files = Directory.GetFiles(currentDir).ToArray();
                    }
                    catch (UnauthorizedAccessException)
                    {
                        continue;
                    }
                    catch (DirectoryNotFoundException)
                    {
                        continue;
                    }

                    foreach (var file in files)
                    {
                        try
                        {
                            var fileInfo = new FileInfo(file);
                            // The comparison is ordinal string equality, so a model path that
                            // differs only in letter case does not keep the file.
                            if (models.Any(b => b.FullName == fileInfo.FullName))
                            {
                                continue;
                            }

                            // Substring match with ordinal comparison; an entry such as
                            // "thumbnail" would cover every directory whose path contains that
                            // text.
                            if (excludeRootFolders != null && excludeRootFolders.Any(f => currentDir.IndexOf(f, StringComparison.Ordinal) >= 0))
                            {
                                continue;
                            }

                            current = fileInfo.FullName;

                            File.Delete(file);
                            sb.Append("File '" + current + "' was removed.</br>");

                            // Each removal is also posted to the remote event log; a failure here
                            // or in the delete is reported and the walk moves on to the next file.
                            AddEventLog(fileInfo.FullName, SyncEventLogTypeId.HardDelete, SyncEventLogItemTypeId.File);
                        }
                        catch (Exception ex)
                        {
                            isError = true;
                            sb.Append("ERROR - The following error occurred while deleting file '" + current + "':</br>" + ex.Message);
                        }

                    }

                    foreach (var str in subDirs.Select(x => x))
                    {
                        dirs.Push(str);
                    }
                }
            }
            catch (Exception ex)
            {
                isError = true;
                sb.Append("ERROR - The following error occurred while deleting file '" + current + "':</br>" + ex.Message);
            }

            return sb.Length > 0 ? sb.ToString() : null;
        }

        /// <summary>
        /// Walks the tree under root and deletes, with all contents, every directory whose path is
        /// not exactly in foldersToKeep; it descends only into kept directories. Root itself must
        /// be in the list, otherwise the whole tree is removed on the first step, and every
        /// ancestor of a kept folder must be listed too. Any exception, such as a locked file
        /// inside a deleted directory, ends the walk with one error message.
        /// </summary>
        private string DeleteFolders(string root, string[] foldersToKeep, out bool isError)
        {
            var sb = new StringBuilder();
            string current = string.Empty;
            isError = false;
            try
            {
                if (!Directory.Exists(root))
                {
                    return null;
                }

                var dirs = new Stack<string>(20);
                dirs.Push(root);

                while (dirs.Count > 0)
                {
                    var currentDir = dirs.Pop();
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

                    var dirInfo = new DirectoryInfo(currentDir);

                    if (!foldersToKeep.Contains(currentDir))
                    {
                        // Delete(true) removes files and subfolders as well, so a kept folder
                        // below an unlisted parent goes with it.
                        dirInfo.Delete(true);
                        current = currentDir;
                        sb.Append("Path '" + currentDir + "' was removed.</br>");

                        AddEventLog(current, SyncEventLogTypeId.HardDelete, SyncEventLogItemTypeId.Folder);
                    }
                    else
                    {
                        foreach (var str in subDirs.Select(x => x))
                        {
                            dirs.Push(str);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                isError = true;
                sb.Append("ERROR - The following error occurred while deleting path '" + current + "':</br>" + ex.Message);
            }

            return sb.Length > 0 ? sb.ToString() : null;
        }
        /// <summary>
        /// Obtains a token, the kiosk id for this machine and the kiosk's modified status, then
        /// either reads the cached JSON file or fetches the payload from the API and validates it.
        /// General failures are logged to the system event log and give null; a missing token or
        /// kiosk id gives null without logging here, because those helpers log their own failures.
        /// </summary>
        private AbbySyncModel GetSyncData()
        {
            AbbySyncModel syncData = null;
            try
            {
                _accessToken = GetAccessToken();
                if (_accessToken == null)
                {
                    return null;
                }

                _kioskId = GetKioskId();
                if (_kioskId == 0)
                {
                    return null;
                }

                var kioskStatus = GetKioskStatus();
                // GetKioskStatus does not throw; it turns a failure into ErrorSeverity 1, which is
                // raised again here as an exception.
                if (kioskStatus.ErrorSeverity != null)
                {
                    throw new ApplicationException("Error getting kiosk status." + Environment.NewLine + kioskStatus.ErrorMessage);
                }

                // The cache is used only when the file exists, the server reports no change and
                // caching is on; since the constructor deletes the file, the first run of a
                // process goes to the API.
                if (File.Exists(_pathJsonFile) && !kioskStatus.IsModified && CreateJsonFile)
                {
                    string jsonData;
                    using (var file = new StreamReader(_pathJsonFile))
                    {
                        jsonData = file.ReadToEnd();
                    }

                    // The cached payload is returned without passing through the checks below.
                    syncData = JsonSerializer.Deserialize<AbbySyncModel>(jsonData, _options);
                    return syncData;
                }

                ISyncClient client = new SyncClient(_apiBaseUrl, _accessToken);
                syncData = client.Get(_kioskId);

                // Each check below throws, so the catch logs the first failed condition and the
                // method returns null.
                if (!string.IsNullOrEmpty(syncData.ErrorMessage))
                {
                    throw new ApplicationException(syncData.ErrorMessage);
                }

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

                // Container media counts as empty when no entry has any response type, even if the
                // outer collection has entries.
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
                    // Written only after every check passed, so the cache holds validated payloads
                    // only.
                    File.WriteAllText(_pathJsonFile, JsonSerializer.Serialize(syncData, _options));
                }
            }
            catch (System.Security.SecurityException ex)
            {
                var errMessage = ex.InnerException?.Message ?? ex.Message;
                SystemEventLogger.WriteEntry("GetSyncData (Security Error): " + errMessage, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                // When the message contains "Check inner details", the inner exception's message
                // is logged instead, if there is one.
                var errMessage = ex.Message.Contains("Check inner details") ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                SystemEventLogger.WriteEntry("GetSyncData: " + errMessage, SystemEventLogType.MediaSync, EventLogEntryType.Error);
                syncData = null;
            }

            return syncData;
        }

        /// <summary>
        /// Does not throw: any failure, including a positive ErrorSeverity from the server, becomes
        /// an ErrorMessage with ErrorSeverity 1 and IsModified false; success gives ErrorSeverity
        /// null.
        /// </summary>
        private KioskStatus GetKioskStatus()
        {
            string errMsg = null;
            var isModified = false;

            try
            {
                ISyncClient client = new SyncClient(_apiBaseUrl, _accessToken);
                var result = client.GetKioskStatus(_kioskId);
                if (result.ErrorSeverity > 0)
                {
                    throw new ApplicationException(result.ErrorMessage);
                }

                isModified = result.IsModified;
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
            }

            return new KioskStatus { IsModified = isModified, ErrorMessage = errMsg, ErrorSeverity = string.IsNullOrEmpty(errMsg) ? null : 1 };
        }

        /// <summary>
        /// Called with the number parsed from the resident's container name, as SyncResidents
        /// passes it; failures are written to the system event log here.
        /// </summary>
        private RemoteResidentModel GetRemoteResidentWithPicture(int residentId)
        {
            RemoteResidentModel remoteResident = null;
            try
            {
                // A fresh token is requested for each picture fetch. A failure returns null: the
                // resident is added without a picture, or keeps the one it has.
                _accessToken = GetAccessToken();
                if (_accessToken == null)
                {
                    return null;
                }

                ISyncClient client = new SyncClient(_apiBaseUrl, _accessToken);
                remoteResident = client.GetResidentWithPicture(residentId);

                // A null response is turned into an exception only so the catch below logs it; the
                // method still returns null.
                if (remoteResident == null)
                {
                    throw new ApplicationException($"Failed to get remote resident for Id {residentId}");
                }
            }
            catch (System.Security.SecurityException ex)
            {
                var errMessage = ex.InnerException?.Message ?? ex.Message;
                SystemEventLogger.WriteEntry("GetRemoteResidentWithPicture (Security Error): " + errMessage, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                var errMessage = ex.Message.Contains("Check inner details") ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                SystemEventLogger.WriteEntry("GetRemoteResidentWithPicture: " + errMessage, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }

            return remoteResident;
        }

        /// <summary>
        /// Flattens the nested payload, container media to response types to path types to files,
        /// into one MediaFileItem per file, tagging each with its container's name, path type id
        /// and response type id. The result is lazy, and First throws when a container id is
        /// missing from containers. Example: container 3 named "r-7" with response type 1, path
        /// type 2 and file "a.png" gives an item with Container "r-7", ResponseTypeId 1 and
        /// MediaPathTypeId 2.
        /// </summary>
        private static IEnumerable<MediaFileItem> GetFlattenedMedia(IEnumerable<ContainerItem> containers, IEnumerable<ContainerMediaModel> containerMedia)
        {
            return containerMedia.SelectMany(cm => cm.ResponseTypes.SelectMany(rt => rt.MediaPathTypes.SelectMany(pt => pt.MediaFiles.Select(mf =>
            {
                var container = containers.First(c => c.Id == cm.ContainerId).Name;
                return new MediaFileItem
                {
                    Id = mf.Id,
                    Container = container,
                    MediaPathTypeId = pt.Id,
                    ResponseTypeId = rt.Id,
                    Filename = mf.Filename,
                    Title = mf.Title
                };
            }))));
        }

        /// <summary>
        /// A false result from the client becomes an exception, which ends the profile step.
        /// </summary>
        private void UpdateMediaFile(MediaFileBase mediaFile)
        {
            var result = _mediaFilesClient.Put(mediaFile.Id, mediaFile);
            if (!result)
            {
                throw new ApplicationException("An error occurred updating media file.");
            }
        }

        /// <summary>
        /// Adds a local media file record, attaching the thumbnail bytes for non-audio files. The
        /// thumbnail is read from the path SyncMedia downloads it to, and File.ReadAllBytes throws
        /// when it is not there. Returns the new record id, or -1 when the client reports failure.
        /// </summary>
        private int AddMediaFile(SyncModel p)
        {
            var fullPath = Path.Combine(MediaSourcePath.MediaRoot, p.Destination, p.MediaPath);
            var isAudio = p.Category == "Audio";
            var thumbnailFilename = (isAudio) ? null : Path.ChangeExtension(p.Filename, ".jpg") ?? string.Empty;
            var thumbnailFolder = (isAudio) ? null : Path.Combine(fullPath, ThumbnailFolder);
            var thumbnailFilePath = (isAudio) ? null : Path.Combine(thumbnailFolder, thumbnailFilename);
            byte[] thumbnail = (thumbnailFilePath != null) ? File.ReadAllBytes(thumbnailFilePath) : null;

            bool success;
            int mediaId;

            if (thumbnail != null)
            {
                var mediaFileThumbnail = new MediaFileThumbnail
                {
                    Filename = p.Filename,
                    Title = p.Title,
                    ResidentId = p.ResidentId,
                    IsLinked = p.IsLinked,
                    MediaPathTypeId = p.MediaPathTypeId,
                    ResponseTypeId = p.ResponseTypeId,
                    Thumbnail = new Thumbnail
                    {
                        Image = thumbnail
                    }
                };
                success = _mediaFilesClient.PostWithThumbnail(mediaFileThumbnail, out mediaId);
            }
            else
            {
                var mediaFile = new MediaFileBase
                {
                    Filename = p.Filename,
                    Title = p.Title,
                    ResidentId = p.ResidentId,
                    IsLinked = p.IsLinked,
                    MediaPathTypeId = p.MediaPathTypeId,
                    ResponseTypeId = p.ResponseTypeId
                };
                success = _mediaFilesClient.Post(mediaFile, out mediaId);
            }

            return (success) ? mediaId : -1;
        }

        /// <summary>
        /// Deletes local records that match no model on ResidentId, MediaPathTypeId, ResponseTypeId
        /// and Filename, posting each deletion to the remote event log with its rebuilt local path:
        /// ResidentId 0 maps to SharedLibrary, others to Profiles\&lt;ResidentId&gt;. The second
        /// Delete argument is true for records with a resident. An exception, such as Single
        /// finding no path type or several, stops the loop and comes back as the returned message;
        /// null means success.
        /// </summary>
        private string DeleteObsoleteMediaFileRecords(IEnumerable<MediaFileBase> mediaFilesLocal, IEnumerable<SyncModel> syncModels)
        {
            string errorMessage = null;
            try
            {
                var obsoleteFiles = mediaFilesLocal.Where(mf =>
                    !syncModels.Any(b =>
                        b.ResidentId == mf.ResidentId && b.MediaPathTypeId == mf.MediaPathTypeId &&
                        b.ResponseTypeId == mf.ResponseTypeId && b.Filename == mf.Filename)).ToArray();
                foreach (var deletedFile in obsoleteFiles)
                {
                    var destination = _mediaPathTypes.Single(pt => pt.Id == deletedFile.MediaPathTypeId).Path;
                    var containerName = (deletedFile.ResidentId == 0) ? "SharedLibrary" : Path.Combine("Profiles", deletedFile.ResidentId.ToString());

                    var fullName = Path.Combine(MediaSourcePath.MediaRoot, containerName, destination, deletedFile.Filename);
                    _mediaFilesClient.Delete(deletedFile.Id, deletedFile.ResidentId != 0);
                    AddEventLog(fullName, SyncEventLogTypeId.HardDelete, SyncEventLogItemTypeId.File);
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
            }

            return errorMessage;
        }

        /// <summary>
        /// Lists every folder under the media root that must survive DeleteFolders: the root,
        /// SharedLibrary when any shared media exists, Profiles when any other media exists, and
        /// for each item its container folder, its path type folder and every intermediate folder.
        /// Container names containing "k-" map to folder "0", matching the ResidentId 0 that
        /// MapFromMedia gives the kiosk container; others have "r-" removed. These kept Profiles
        /// folders match where MapFromMedia writes only when a resident's Id equals the number in
        /// its container name.
        /// </summary>
        private IEnumerable<string> AssembleFolderList()
        {
            var folderList = new List<string> { MediaSourcePath.MediaRoot };

            if (_mediaFileItems.Any(mf => mf.Container == _sharedLibraryContainer))
            {
                folderList.Add(Path.Combine(MediaSourcePath.MediaRoot, "SharedLibrary"));
            }

            if (_mediaFileItems.Any(mf => mf.Container != _sharedLibraryContainer))
            {
                folderList.Add(Path.Combine(MediaSourcePath.MediaRoot, "Profiles"));
            }

            foreach (var fileItem in _mediaFileItems)
            {
                var isSharedLibrary = (fileItem.Container == _sharedLibraryContainer);
                var container = string.Empty;
                if (!isSharedLibrary)
                {
                    container = (!fileItem.Container.Contains("k-")) ? fileItem.Container.Replace("r-", string.Empty) : "0";
                    var folder = Path.Combine(MediaSourcePath.MediaRoot, "Profiles", container);
                    if (!folderList.Contains(folder))
                    {
                        folderList.Add(folder);
                    }
                }

                var containerFolder = (isSharedLibrary) ? "SharedLibrary" : Path.Combine("Profiles", container);

                // A path type missing from the list gives an empty path, so the path type folder
                // is just the container folder.
                var path = _mediaPathTypes.FirstOrDefault(pt => pt.Id == fileItem.MediaPathTypeId)?.Path ?? string.Empty;
                var pathTypeFolder = Path.Combine(MediaSourcePath.MediaRoot, containerFolder, path);
                if (!folderList.Contains(pathTypeFolder))
                {
                    folderList.Add(pathTypeFolder);
                }

                // Each prefix is kept because DeleteFolders descends only through kept folders.
                // Example: container "r-15" and path "Photos\Family" add Profiles\15\Photos and
                // Profiles\15\Photos\Family.
                var folders = path.Split('\\');
                var folderName = string.Empty;
                foreach (var pathPart in folders)
                {
                    folderName += (folderName.Length == 0) ? pathPart : "\\" + pathPart;
                    var nestedFolder = Path.Combine(MediaSourcePath.MediaRoot, containerFolder, folderName);
                    if (!folderList.Contains(nestedFolder))
                    {
                        folderList.Add(nestedFolder);
                    }
                }
            }

            return folderList.ToArray();
        }

        /// <summary>
        /// Returns one thumbnail folder per distinct pair of destination and path type among
        /// non-audio models, e.g. MediaRoot\Profiles\7\Photos\thumbnail. The destination comes from
        /// IsLinked, which is true only for shared library media, and Single throws when a path
        /// type id is missing or duplicated.
        /// </summary>
        private IEnumerable<string> GetAllThumbnailFolders(IEnumerable<SyncModel> syncModels)
        {
            Collection<string> paths = new Collection<string>();

            foreach (var thumb in syncModels)
            {
                if (thumb.Category == "Audio")
                {
                    continue;
                }

                var mediaPathType = _mediaPathTypes.Single(pt => pt.Id == thumb.MediaPathTypeId);
                var container = thumb.IsLinked ? "SharedLibrary" : Path.Combine("Profiles", thumb.ResidentId.ToString());
                var mediaPath = mediaPathType.Path;
                var rootFolder = Path.Combine(MediaSourcePath.MediaRoot, container, mediaPath, ThumbnailFolder);
                if (paths.All(p => p != rootFolder))
                {
                    paths.Add(rootFolder);
                }
            }

            return paths.ToArray();
        }

        /// <summary>
        /// Posts one remote event log entry; _syncEventLogsClient must already be set by the sync
        /// run, and an exception from the post propagates to the calling step.
        /// </summary>
        private void AddEventLog(string item, byte syncTypeId, byte itemTypeId)
        {
            var eventLog = new SyncEventLog
            {
                Item = item,
                SyncEventLogTypeId = syncTypeId,
                SyncEventLogItemTypeId = itemTypeId
            };

            _syncEventLogsClient.Post(eventLog);
        }

        /// <summary>
        /// Turns "&lt;/br&gt;" into Environment.NewLine and writes the text as several entries of
        /// at most 100 line breaks each, all with the same severity. A line break is counted at its
        /// '\r'. When the 101st is reached, that '\r' is dropped, the collected text is written and
        /// the count restarts, so the next entry begins with the '\n'. Any failure is logged as a
        /// single error entry.
        /// </summary>
        private static void WriteToEventLog(StringBuilder logText, bool isError)
        {
            try
            {
                var cleanLogText = logText.ToString().Replace(CR, Environment.NewLine).ToCharArray();
                var chars = cleanLogText.ToList();
                var max = chars.Count;
                var lineBreakCount = 0;
                var thisLogText = new StringBuilder();
                for (var i = 0; i < max; i++)
                {
                    var currentChar = chars[i];
                    if (IsNewLine(chars, i))
                    {
                        lineBreakCount += 1;

                        if (lineBreakCount <= 100)
                        {
                            thisLogText.Append(currentChar);
                        }
                        else
                        {
                            SystemEventLogger.WriteEntry(thisLogText.ToString(), SystemEventLogType.MediaSync, (isError) ? EventLogEntryType.Error : EventLogEntryType.Information);
                            thisLogText.Clear();
                            lineBreakCount = 0;
                        }
                    }
                    else
                    {
                        thisLogText.Append(currentChar);
                    }
                }

                if (thisLogText.Length > 0)
                {
                    SystemEventLogger.WriteEntry(thisLogText.ToString(), SystemEventLogType.MediaSync, (isError) ? EventLogEntryType.Error : EventLogEntryType.Information);
                }
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("WriteToEventLog: " + ex.Message, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// True when a '\r' at startIndex is followed by '\n'. At the last index the lookahead is
        /// out of range, the exception is swallowed and false is returned.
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
                //ignore
            }

            return false;
        }

        /// <summary>
        /// Reads the file's access control list, adds one rule and writes the list back; an account
        /// that cannot be resolved makes it throw.
        /// </summary>
        private static void AddFileSecurity(string fileName, string account, FileSystemRights rights, AccessControlType controlType)
        {
            FileSecurity fSecurity = File.GetAccessControl(fileName);
            fSecurity.AddAccessRule(new FileSystemAccessRule(account, rights, controlType));
            File.SetAccessControl(fileName, fSecurity);
        }

        /// <summary>
        /// Looks both accounts up by SAM account name in the local machine's account store; a
        /// missing account only stops SyncMedia from granting it file access.
        /// </summary>
        private void VerifyWindowsAccounts()
        {
            using var pc = new PrincipalContext(ContextType.Machine);
            var userPrincipal = UserPrincipal.FindByIdentity(pc, IdentityType.SamAccountName, WindowsAccount.KioskUser0);
            _kioskUserExists = userPrincipal != null;
            userPrincipal = UserPrincipal.FindByIdentity(pc, IdentityType.SamAccountName, WindowsAccount.Administrator);
            _administratorExists = userPrincipal != null;
        }

        /// <summary>
        /// Asks the server to reset the kiosk's status after a completed run; a positive
        /// ErrorSeverity or any exception is only logged.
        /// </summary>
        private void ResetKioskStatus()
        {
            try
            {
                ISyncClient client = new SyncClient(_apiBaseUrl, _accessToken);
                var result = client.ResetKioskStatus(_kioskId);
                if (result.ErrorSeverity > 0)
                {
                    throw new ApplicationException(result.ErrorMessage);
                }
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("ResetKioskStatus: " + ex.Message, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Returns null and logs when token generation fails; GetSyncData and
        /// GetRemoteResidentWithPicture stop on null.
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
                SystemEventLogger.WriteEntry("GetAccessToken: " + ex.Message, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }

            return accessToken;
        }

        /// <summary>
        /// Looks the kiosk up by this machine's name and kiosk type; an error message, a missing
        /// kiosk or a non-positive id each log an error and return 0.
        /// </summary>
        private int GetKioskId()
        {
            int id = 0;

            try
            {
                IKioskClient client = new KioskClient(_apiBaseUrl, _accessToken);
                var result = client.GetByMachineName(Environment.MachineName, KioskTypeId.Abby);
                if (!string.IsNullOrEmpty(result.ErrorMessage))
                {
                    throw new ApplicationException(result.ErrorMessage);
                }

                id = result.Kiosk?.Id ?? 0;
                if (id <= 0)
                {
                    throw new ApplicationException($"Invalid KioskId {id}");
                }
            }
            catch (System.Security.SecurityException ex)
            {
                var errMessage = (ex.InnerException?.Message != null) ? ex.InnerException.Message : ex.Message;
                SystemEventLogger.WriteEntry("GetKioskId (Security Error): " + errMessage, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                var errMessage = (ex.Message.Contains("Check inner details")) ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                SystemEventLogger.WriteEntry("GetKioskId: " + errMessage, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }

            return id;
        }

        /// <summary>
        /// Reports the sync date to the server for _kioskId with the last stored token; a non-empty
        /// result is an error message, and all failures are only logged.
        /// </summary>
        private void UpdateSyncDate()
        {
            try
            {
                IKioskClient client = new KioskClient(_apiBaseUrl, _accessToken);
                var result = client.UpdateMediaSyncDate(_kioskId);
                if (!string.IsNullOrEmpty(result))
                {
                    throw new ApplicationException(result);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                var errMessage = ex.InnerException?.Message ?? ex.Message;
                SystemEventLogger.WriteEntry("UpdateSyncDate (Security Error): " + errMessage, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }
            catch (Exception ex)
            {
                var errMessage = ex.Message.Contains("Check inner details") ? ex.InnerException?.Message ?? ex.Message : ex.Message;
                SystemEventLogger.WriteEntry("UpdateSyncDate: " + errMessage, SystemEventLogType.MediaSync, EventLogEntryType.Error);
            }            
        }
    }
}
