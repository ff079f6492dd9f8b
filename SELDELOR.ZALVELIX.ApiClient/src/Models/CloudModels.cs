/*
 * Shapes of the cloud API's answers, read by Newtonsoft with nulls ignored. A null or missing
 * value leaves a property at its default: 0, false or null, and null rather than empty for any
 * absent list. AbbySyncModel is the full sync for one kiosk. It nests media by container, then by
 * response type, then by media path type. The smaller types answer KioskClient's and SyncClient's
 * status, lookup and level calls.
 */
using System;
using System.Collections.Generic;

namespace SELDELOR.ZALVELIX.ApiClient.Models
{
    /// <summary>
    /// What the cloud holds for this kiosk (SyncClient.Get), cached by the sync as SyncData.json.
    /// </summary>
    public class AbbySyncModel
    {
        public string ErrorMessage { get; set; }
        public int SharedLibraryId { get; set; }
        public AbbyKiosk Kiosk { get; set; }
        public IEnumerable<ContainerItem> Containers { get; set; }
        public IEnumerable<ResidentModel> Residents { get; set; }
        public IEnumerable<ContainerMediaModel> ContainerMedia { get; set; }
        public IEnumerable<ProfileItem> Profiles { get; set; }
        public IEnumerable<SyncAmbientInvitation> AmbientInvitations { get; set; }
        /// <summary>
        /// These are the same types that the local MediaPathTypesClient and
        /// InteractiveActivityTypesClient post as description updates. The lists can therefore be
        /// sent on as arrays without mapping.
        /// </summary>
        public IEnumerable<MediaPathTypeDescription> MediaPathTypes { get; set; }
        public IEnumerable<InteractiveActivityTypeDescription> InteractiveActivities { get; set; }
        /// <summary>
        /// Unlike the local UpdateTextResource, the type id here is named Id. These entries need
        /// mapping before they can go to TextResourcesClient.UpdateText.
        /// </summary>
        public IEnumerable<SyncTextResource> TextResources { get; set; }
    }

    public class AbbyKiosk
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Facility { get; set; }
        /// <summary>
        /// LanguageId, Identifier and PhidgetHubSerialNumber are nullable, so a kiosk without them
        /// reads as null rather than 0.
        /// </summary>
        public int? LanguageId { get; set; }
        public int? Identifier { get; set; }
        public int ContainerId { get; set; }
        public int? PhidgetHubSerialNumber { get; set; }
        public IEnumerable<string> TagIds { get; set; }
    }

    public class ContainerItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class ContainerMediaModel
    {
        public int ContainerId { get; set; }
        public IEnumerable<ContainerResponseType> ResponseTypes { get; set; }
    }

    public class ContainerResponseType
    {
        public int Id { get; set; }
        public IEnumerable<ContainerMediaPathType> MediaPathTypes { get; set; }
    }

    public class ContainerMediaPathType
    {
        /// <summary>
        /// Media path type ids are short, as in the local MediaPathType and MediaFileBase, while
        /// response type ids are int.
        /// </summary>
        public short Id { get; set; }
        public IEnumerable<ContainerMediaFile> MediaFiles { get; set; }
    }

    public class ContainerMediaFile
    {
        public int Id { get; set; }
        public string Filename { get; set; }
        public string Title { get; set; }
    }

    public class ProfileItem
    {
        public int MediaFileId { get; set; }
        public int ResidentId { get; set; }
    }

    /// <summary>
    /// A resident as the cloud syncs it; Container is its blob container, "r-&lt;cloud resident id&gt;".
    /// </summary>
    public class ResidentModel
    {
        public int Id { get; set; }
        public string Container { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public int? LanguageId { get; set; }
        public int GameDifficultyLevel { get; set; }
        public int? BluetoothBeaconId { get; set; }
        public string UWBTagId { get; set; }
        public bool IsPictureModified { get; set; }
        /// <summary>
        /// CreateDate and UpdateDate carry an offset, unlike the local Resident's DateTime fields.
        /// </summary>
        public DateTimeOffset CreateDate { get; set; }
        public DateTimeOffset UpdateDate { get; set; }
    }

    public class SyncAmbientInvitation
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public bool IsExecuteRandom { get; set; }
    }

    public class MediaPathTypeDescription
    {
        public short Id { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public string SummaryLabel { get; set; }
        public string SummaryLabelPlural { get; set; }
        public short SortOrder { get; set; }
    }

    public class InteractiveActivityTypeDescription
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Id is the text resource type the text belongs to.
    /// </summary>
    public class SyncTextResource
    {
        public short Id { get; set; }
        public string Text { get; set; }
    }

    public class RemoteResidentModel
    {
        /// <summary>
        /// The picture comes as base64 text. That is also the form Newtonsoft uses for the local
        /// Resident.ProfilePicture byte array.
        /// </summary>
        public string PictureBase64 { get; set; }
    }

    public class KioskStatus
    {
        public bool IsModified { get; set; }
        public int? ErrorSeverity { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class KioskLookupResult
    {
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Only the kiosk's Id is read; any other fields the API sends are dropped.
        /// </summary>
        public CloudKiosk Kiosk { get; set; }
    }

    public class CloudKiosk
    {
        public int Id { get; set; }
    }

    public class UpdateLevelsResult
    {
        public int? ErrorSeverity { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Level ids are short, matching the short levels that KioskClient.PutUpdateLevel and
        /// PutActivityLevel send.
        /// </summary>
        public short[] UpdateLevels { get; set; }
        public short[] ActivityLevels { get; set; }
    }
}
