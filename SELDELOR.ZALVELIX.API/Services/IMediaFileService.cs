namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the media file service
   /// </summary>
   public interface IMediaFileService
   {
      /// <summary>
      /// Gets all media files.
      /// </summary>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media files.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.MediaFileModel>> GetAll(bool isResident = false);
      /// <summary>
      /// Gets the media file with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting a media file by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.MediaFileModel> GetById(int id, bool isResident = false);
      /// <summary>
      /// Gets the deleted.
      /// </summary>
      /// <param name="residentId">The resident id.</param>
      /// <param name="mediaPathTypeId">The media path type id.</param>
      /// <param name="responseTypeId">The response type id.</param>
      /// <param name="filename">The filename.</param>
      /// <returns>Async task for getting deleted media files.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.MediaFileBase> GetDeleted(int residentId, short mediaPathTypeId, int responseTypeId, string filename);
      /// <summary>
      /// Gets all media files.
      /// </summary>
      /// <returns>Async task for getting all media files.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.MediaFileBase>> GetCombinedBase();
      /// <summary>
      /// Gets all base.
      /// </summary>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting all media files.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.MediaFileBase>> GetAllBase(bool isResident = false);
      /// <summary>
      /// Gets the media file with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting a media file by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.MediaFileBase> GetBaseById(int id, bool isResident = false);
      /// <summary>
      /// Gets all linked media files.
      /// </summary>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting all linked media files.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.MediaFileModel>> GetLinked(bool isResident = false);
      /// <summary>
      /// Gets the response type media file groups.
      /// </summary>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media file grouped by response type.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.ResponseTypeMediaFiles>> GetResponseTypeGroups(bool isResident = false);
      /// <summary>
      /// Gets the response type group.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media files for response type</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.ResponseTypeMediaFiles> GetResponseTypeGroup(int id, bool isResident = false);
      /// <summary>
      /// Gets media files for response type.
      /// </summary>
      /// <param name="responseTypeId">The response type id.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media files for a response type.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.MediaPathTypeFiles>> GetForResponseType(int responseTypeId, bool isResident = false);
      /// <summary>
      /// Gets for media path type.
      /// </summary>
      /// <param name="mediaPathTypeId">The media path type id.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media files for a media path type.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.ResponseTypeMediaFiles>> GetForMediaPathType(short mediaPathTypeId, bool isResident = false);
      /// <summary>
      /// Gets for path.
      /// </summary>
      /// <param name="mediaPathTypeId">The media path type id.</param>
      /// <param name="filename">The filename.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media files for path.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.MediaFileBase> GetForPath(short mediaPathTypeId, string filename, bool isResident = false);
      /// <summary>
      /// Gets the single by path.
      /// </summary>
      /// <param name="mediaPathTypeId">The media path type id.</param>
      /// <param name="residentId">The resident id.</param>
      /// <param name="filename">The filename.</param>
      /// <returns>Async task for getting a media file by path.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.MediaFileModel> GetSingleByPath(short mediaPathTypeId, int residentId, string filename);
      /// <summary>
      /// Gets the thumbnailed only.
      /// </summary>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media files that have thumbnails.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.MediaFileBase>> GetThumbnailedOnly(bool isResident = false);
      /// <summary>
      /// Gets the ids for path.
      /// </summary>
      /// <param name="mediaPathTypeId">The media path type id.</param>
      /// <param name="filename">The filename.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media file ids for a path.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<int>> GetIdsForPath(short mediaPathTypeId, string filename, bool isResident = false);
      /// <summary>
      /// Gets media files by system.
      /// </summary>
      /// <param name="isSystem">if set to <c>true</c> [is system].</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media files by path type.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.ResponseTypeMediaFiles>> GetBySystem(bool isSystem, bool isResident = false);
      /// <summary>
      /// Gets the responsetype groups for resident.
      /// </summary>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting response type groups for a resident.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.ResponseTypeMediaFiles>> GetLinkedResponseTypeGroups(bool isResident = false);
      /// <summary>
      /// Gets the linked response type by path.
      /// </summary>
      /// <param name="mediaPathTypeId">The media path type id.</param>
      /// <param name="filename">The filename.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting linked media files for a path.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.ResponseTypeMediaFiles> GetLinkedResponseTypeByPath(short mediaPathTypeId, string filename, bool isResident = false);
      /// <summary>
      /// Gets for response type filename.
      /// </summary>
      /// <param name="responseTypeId">The response type id.</param>
      /// <param name="filename">The filename.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting media files by response type and filename.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.MediaFileItem>> GetForResponseTypeFilename(int responseTypeId, string filename, bool isResident = false);
      /// <summary>
      /// Gets the response types and media files for a resident.
      /// </summary>
      /// <param name="residentId">The resident id.</param>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.ResidentResponseTypesMediaFiles> GetResponseGroupsForResident(int residentId);
      /// <summary>
      /// Gets media files for a resident response type.
      /// </summary>
      /// <param name="residentId">The resident id.</param>
      /// <param name="responseTypeId">The response type id.</param>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.MediaPathTypeFiles>> GetForResidentResponseType(int residentId, int responseTypeId);
      /// <summary>
      /// Posts the specified media file.
      /// </summary>
      /// <param name="mediaFile">The media file.</param>
      /// <returns>Async task for posting a media file.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.API.Models.MediaFileBase mediaFile);
      /// <summary>
      /// Posts the with thumbnail.
      /// </summary>
      /// <param name="mediaFile">The media file.</param>
      /// <returns>Async task for posting a media file with thumbnail.</returns>
      System.Threading.Tasks.Task<int> PostWithThumbnail(SELDELOR.ZALVELIX.API.Models.MediaFileBaseThumbnail mediaFile);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="mediaFile">The media file.</param>
      /// <returns>Async task for updating a media file.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.API.Models.MediaFileBase mediaFile);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for deleting a media file.</returns>
      System.Threading.Tasks.Task<string> Delete(int id, bool isResident = false);
   }
}
