/*
 * Wraps this kiosk's own Web API, one client per resource. Every client here uses ClientBase's
 * parameterless constructor, so calls go to the LocalApiBaseUrl appSetting with no bearer token.
 * Reads go through Get and throw on failure. Writes go through Write or WriteNew, which return the
 * failure instead of throwing, except a refused request, which still throws SecurityException.
 * Writes report in three shapes: a string that is null on success, a bool comparing that string
 * with null, or a bool from WriteNew together with the new id.
 */
using System.Collections.Generic;
using System.Net.Http;
using SELDELOR.ZALVELIX.ApiClient.Models;

namespace SELDELOR.ZALVELIX.ApiClient.Clients
{
    public interface IKioskLocalClient
    {
        KioskLocal Get();
        string Update(KioskLocal kiosk);
        string UpdateToken(AccessTokenModel token);
    }

    /// <summary>
    /// Update and UpdateToken both PUT to the kiosk row; UpdateToken sends only the token and its
    /// expiry.
    /// </summary>
    public class KioskLocalClient : ClientBase, IKioskLocalClient
    {
        public KioskLocal Get() => Get<KioskLocal>("api/kiosks");
        public string Update(KioskLocal kiosk) => Write(HttpMethod.Put, "api/kiosks", kiosk);
        public string UpdateToken(AccessTokenModel token) => Write(HttpMethod.Put, "api/kiosks/token", token);
    }

    public interface IMediaFilesClient
    {
        IEnumerable<MediaFileBase> GetCombinedBase();
        bool Put(int id, MediaFileBase mediaFile);
        bool Post(MediaFileBase mediaFile, out int newId);
        bool PostWithThumbnail(MediaFileThumbnail mediaFile, out int newId);
        string Delete(int id, bool isResident);
    }

    public class MediaFilesClient : ClientBase, IMediaFilesClient
    {
        /// <summary>
        /// The response is read as an array: an empty JSON array gives an empty list, and a body of
        /// null gives null.
        /// </summary>
        public IEnumerable<MediaFileBase> GetCombinedBase() => Get<MediaFileBase[]>("api/MediaFiles/base/combined");
        public bool Put(int id, MediaFileBase mediaFile) => Write(HttpMethod.Put, $"api/MediaFiles/{id}", mediaFile) == null;
        /// <summary>
        /// WriteNew parses the write's result as the id. A result of "42" sets newId to 42 and
        /// returns true. A result of "0" leaves newId at 0 and returns false. An error message sets
        /// newId to -1.
        /// </summary>
        public bool Post(MediaFileBase mediaFile, out int newId) => WriteNew("api/MediaFiles", mediaFile, out newId);
        public bool PostWithThumbnail(MediaFileThumbnail mediaFile, out int newId) => WriteNew("api/MediaFiles/thumb", mediaFile, out newId);
        /// <summary>
        /// isResident goes into the query as "True" or "False", the way C# formats a bool.
        /// </summary>
        public string Delete(int id, bool isResident) => Write(HttpMethod.Delete, $"api/MediaFiles/{id}?isResident={isResident}");
    }

    public interface IMediaPathTypesClient
    {
        IEnumerable<MediaPathType> Get();
        bool UpdateDescriptions(MediaPathTypeDescription[] descriptions);
    }

    public class MediaPathTypesClient : ClientBase, IMediaPathTypesClient
    {
        public IEnumerable<MediaPathType> Get() => Get<MediaPathType[]>("api/MediaPathTypes");
        /// <summary>
        /// Returns true only when the API's answer reads back as null. Any text the API returns, or
        /// any failure, gives false, and that text is dropped.
        /// </summary>
        public bool UpdateDescriptions(MediaPathTypeDescription[] descriptions) => Write(HttpMethod.Post, "api/MediaPathTypes/descriptions", descriptions) == null;
    }

    public interface IInteractiveActivityTypesClient
    {
        IEnumerable<InteractiveActivityType> Get();
        bool UpdateDescriptions(InteractiveActivityTypeDescription[] descriptions);
    }

    public class InteractiveActivityTypesClient : ClientBase, IInteractiveActivityTypesClient
    {
        public IEnumerable<InteractiveActivityType> Get() => Get<InteractiveActivityType[]>("api/InteractiveActivityTypes");
        public bool UpdateDescriptions(InteractiveActivityTypeDescription[] descriptions) => Write(HttpMethod.Post, "api/InteractiveActivityTypes/descriptions", descriptions) == null;
    }

    public interface IAmbientInvitationsClient
    {
        IEnumerable<AmbientInvitation> Get();
        bool Put(int id, AmbientInvitation invitation);
        bool Post(AmbientInvitation invitation, out int newId);
        bool Delete(int id);
    }

    public class AmbientInvitationsClient : ClientBase, IAmbientInvitationsClient
    {
        public IEnumerable<AmbientInvitation> Get() => Get<AmbientInvitation[]>("api/AmbientInvitations");
        public bool Put(int id, AmbientInvitation invitation) => Write(HttpMethod.Put, $"api/AmbientInvitations/{id}", invitation) == null;
        public bool Post(AmbientInvitation invitation, out int newId) => WriteNew("api/AmbientInvitations", invitation, out newId);
        /// <summary>
        /// Delete reports only success or failure; any error text Write returns is dropped.
        /// </summary>
        public bool Delete(int id) => Write(HttpMethod.Delete, $"api/AmbientInvitations/{id}") == null;
    }

    public interface IResidentsClient
    {
        IEnumerable<Resident> Get();
        string Post(Resident resident, out int newId);
        string Put(int id, Resident resident);
        string Delete(int id);
    }

    public class ResidentsClient : ClientBase, IResidentsClient
    {
        public IEnumerable<Resident> Get() => Get<Resident[]>("api/Residents");
        /// <summary>
        /// The API's error text is dropped here. Any failed add, whatever its cause, returns this
        /// fixed message, with newId left at -1 or 0.
        /// </summary>
        public string Post(Resident resident, out int newId) => WriteNew("api/Residents", resident, out newId) ? null : "The resident was not added.";
        public string Put(int id, Resident resident) => Write(HttpMethod.Put, $"api/Residents/{id}", resident);
        public string Delete(int id) => Write(HttpMethod.Delete, $"api/Residents/{id}");
    }

    public interface ITextResourcesClient
    {
        IEnumerable<TextResource> Get();
        TextResource GetByType(short typeId);
        bool UpdateText(UpdateTextResource[] resources);
    }

    public class TextResourcesClient : ClientBase, ITextResourcesClient
    {
        public IEnumerable<TextResource> Get() => Get<TextResource[]>("api/TextResources");
        public TextResource GetByType(short typeId) => Get<TextResource>($"api/TextResources/type/{typeId}");
        public bool UpdateText(UpdateTextResource[] resources) => Write(HttpMethod.Post, "api/TextResources/text", resources) == null;
    }

    public interface ISyncEventLogsClient
    {
        bool Post(SyncEventLog eventLog);
    }

    public class SyncEventLogsClient : ClientBase, ISyncEventLogsClient
    {
        /// <summary>
        /// The new log's id is discarded; only whether it parsed as an int above 0 is kept.
        /// </summary>
        public bool Post(SyncEventLog eventLog) => WriteNew("api/SyncEventLogs", eventLog, out _);
    }

    public interface IConfigsClient
    {
        Config GetActiveDetails();
    }

    public class ConfigsClient : ClientBase, IConfigsClient
    {
        public Config GetActiveDetails() => Get<Config>("api/Configs/active/details");
    }
}
