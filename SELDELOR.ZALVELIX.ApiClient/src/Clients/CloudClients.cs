/*
 * Calls the cloud admin API for kiosk and sync data. Each client is built with the cloud base
 * address and an access token, so every request carries that token as a bearer token. Every method
 * goes through ClientBase.Get or Send without catching. A 401 or 403 reaches the caller as a
 * SecurityException, and any other failure as an ApplicationException, unlike the local clients'
 * Write, which returns other failures as a message.
 */
using System.Net.Http;
using SELDELOR.ZALVELIX.ApiClient.Models;

namespace SELDELOR.ZALVELIX.ApiClient.Clients
{
    public interface IKioskClient
    {
        KioskLookupResult GetByMachineName(string machineName, int kioskTypeId);
        string UpdateMediaSyncDate(int kioskId);
        UpdateLevelsResult GetUpdateLevels(int kioskId, short phidgetVersion);
        string PutUpdateLevel(int kioskId, short level);
        string PutActivityLevel(int kioskId, short level);
    }

    /// <summary>
    /// The cloud admin API's kiosk operations.
    /// </summary>
    public class KioskClient : ClientBase, IKioskClient
    {
        public KioskClient(string baseUrl, string accessToken) : base(baseUrl, accessToken)
        {
        }

        /// <summary>
        /// The machine name is escaped because it is a path segment: "KIOSK 01" goes out as
        /// "KIOSK%2001". The int ids used elsewhere need no escaping.
        /// </summary>
        public KioskLookupResult GetByMachineName(string machineName, int kioskTypeId) => Get<KioskLookupResult>($"kiosks/machine/{System.Uri.EscapeDataString(machineName)}?kioskTypeId={kioskTypeId}");
        /// <summary>
        /// No body is passed, so the PUT goes out without content; the same holds for the level and
        /// reset calls.
        /// </summary>
        public string UpdateMediaSyncDate(int kioskId) => Send<string>(HttpMethod.Put, $"kiosks/{kioskId}/mediasyncdate");
        public UpdateLevelsResult GetUpdateLevels(int kioskId, short phidgetVersion) => Get<UpdateLevelsResult>($"kiosks/{kioskId}/updatelevels?phidgetVersion={phidgetVersion}");
        public string PutUpdateLevel(int kioskId, short level) => Send<string>(HttpMethod.Put, $"kiosks/{kioskId}/updatelevel/{level}");
        public string PutActivityLevel(int kioskId, short level) => Send<string>(HttpMethod.Put, $"kiosks/{kioskId}/activitylevel/{level}");
    }

    public interface ISyncClient
    {
        AbbySyncModel Get(int kioskId);
        KioskStatus GetKioskStatus(int kioskId);
        RemoteResidentModel GetResidentWithPicture(int residentId);
        KioskStatus ResetKioskStatus(int kioskId);
    }

    /// <summary>
    /// The cloud admin API's sync operations.
    /// </summary>
    public class SyncClient : ClientBase, ISyncClient
    {
        public SyncClient(string baseUrl, string accessToken) : base(baseUrl, accessToken)
        {
        }

        public AbbySyncModel Get(int kioskId) => Get<AbbySyncModel>($"sync/{kioskId}");
        public KioskStatus GetKioskStatus(int kioskId) => Get<KioskStatus>($"sync/{kioskId}/status");
        public RemoteResidentModel GetResidentWithPicture(int residentId) => Get<RemoteResidentModel>($"sync/residents/{residentId}");
        public KioskStatus ResetKioskStatus(int kioskId) => Send<KioskStatus>(HttpMethod.Put, $"sync/{kioskId}/status/reset");
    }
}
