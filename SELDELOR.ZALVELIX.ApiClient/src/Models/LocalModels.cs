/*
 * Shapes the local API reads and writes through the local clients, serialized with Newtonsoft.
 * Byte arrays such as ProfilePicture and Thumbnail.Image travel as base64 text. Several of these
 * types differ from their cloud counterparts in field names or types, so they cannot be passed
 * across without mapping.
 */
using System;
using System.Collections.Generic;

namespace SELDELOR.ZALVELIX.ApiClient.Models
{
    /// <summary>
    /// The kiosk row of the local API (api/kiosks). KioskId is the cloud's id of this kiosk, 0 until a sync set it.
    /// </summary>
    public class KioskLocal
    {
        public string Name { get; set; }
        public int KioskId { get; set; }
        public int? LanguageId { get; set; }
        public int? Identifier { get; set; }
        public int? HubSerialNumber { get; set; }
        public string Facility { get; set; }
        public IEnumerable<KioskTagId> KioskTagIds { get; set; }
        /// <summary>
        /// AccessToken and TokenExpiryDate are nullable here. AccessTokenModel, which UpdateToken
        /// sends, has a non-nullable expiry.
        /// </summary>
        public string AccessToken { get; set; }
        public DateTime? TokenExpiryDate { get; set; }
    }

    public class AccessTokenModel
    {
        public string AccessToken { get; set; }
        public DateTime TokenExpiryDate { get; set; }
    }

    public class Resident
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Gender { get; set; }
        public int? LanguageId { get; set; }
        public int? BluetoothBeaconId { get; set; }
        public string UWBTagId { get; set; }
        public int GameDifficultyLevel { get; set; }
        public byte[] ProfilePicture { get; set; }
        /// <summary>
        /// DateCreated and DateUpdated are DateTime without an offset, unlike the cloud
        /// ResidentModel's DateTimeOffset dates.
        /// </summary>
        public DateTime DateCreated { get; set; }
        public DateTime DateUpdated { get; set; }
    }

    /// <summary>
    /// Has the same fields as the cloud SyncAmbientInvitation, so an invitation maps across field
    /// for field.
    /// </summary>
    public class AmbientInvitation
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public bool IsExecuteRandom { get; set; }
    }

    public class MediaPathType
    {
        public short Id { get; set; }
        public string Path { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public string LongDescription { get; set; }
        public string SummaryLabel { get; set; }
        public string SummaryLabelPlural { get; set; }
        /// <summary>
        /// The category is read only for its Description.
        /// </summary>
        public MediaPathTypeCategory MediaPathTypeCategory { get; set; }
    }

    public class MediaPathTypeCategory
    {
        public string Description { get; set; }
    }

    public class InteractiveActivityType
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }

    public class TextResource
    {
        public short Id { get; set; }
        public string Text { get; set; }
    }

    public class UpdateTextResource
    {
        /// <summary>
        /// An array of these goes to api/TextResources/text in one post.
        /// </summary>
        public short TextResourceTypeId { get; set; }
        public string Text { get; set; }
    }

    public class MediaFileBase
    {
        public int Id { get; set; }
        public int ResidentId { get; set; }
        public short MediaPathTypeId { get; set; }
        public int ResponseTypeId { get; set; }
        public string Filename { get; set; }
        public string Title { get; set; }
        public bool IsLinked { get; set; }
    }

    /// <summary>
    /// Has the same fields as MediaFileBase, but no Id and with a Thumbnail added. It is posted to
    /// api/MediaFiles/thumb, and the new id comes back through WriteNew.
    /// </summary>
    public class MediaFileThumbnail
    {
        public int ResidentId { get; set; }
        public short MediaPathTypeId { get; set; }
        public int ResponseTypeId { get; set; }
        public string Filename { get; set; }
        public string Title { get; set; }
        public bool IsLinked { get; set; }
        public Thumbnail Thumbnail { get; set; }
    }

    public class Thumbnail
    {
        public byte[] Image { get; set; }
    }

    /// <summary>
    /// SyncEventLogsClient.Post posts these one at a time. Both type ids are bytes, so each holds 0
    /// to 255.
    /// </summary>
    public class SyncEventLog
    {
        public string Item { get; set; }
        public byte SyncEventLogTypeId { get; set; }
        public byte SyncEventLogItemTypeId { get; set; }
    }
}
