/*
 * Declares the asynchronous contract for querying and changing media files. Results come as
 * MediaFileModel or MediaFileBase items, or grouped by response type (ResponseTypeMediaFiles) or
 * by media path type (MediaPathTypeFiles). A file is located either by integer id or by a short
 * media path type id plus a filename. Most methods take an optional isResident flag that defaults
 * to false, while the resident-specific methods take a residentId instead.
 */
using SELDELOR.Abby.API.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IMediaFileService
    {
        Task<IEnumerable<MediaFileModel>> GetAll(bool isResident = false);
        Task<MediaFileModel> GetById(int id, bool isResident = false);
        /// <summary>
        /// Takes a residentId, a path type, a response type and a filename, but no isResident flag.
        /// </summary>
        Task<MediaFileBase> GetDeleted(int residentId, short mediaPathTypeId, int responseTypeId, string filename);
        /// <summary>
        /// One of the few reads with no isResident flag.
        /// </summary>
        Task<IEnumerable<MediaFileBase>> GetCombinedBase();
        Task<IEnumerable<MediaFileBase>> GetAllBase(bool isResident = false);
        Task<MediaFileBase> GetBaseById(int id, bool isResident = false);
        Task<IEnumerable<MediaFileModel>> GetLinked(bool isResident = false);
        Task<IEnumerable<ResponseTypeMediaFiles>> GetResponseTypeGroups(bool isResident = false);
        Task<ResponseTypeMediaFiles> GetResponseTypeGroup(int id, bool isResident = false);
        /// <summary>
        /// Groups by media path type for one response type; GetForMediaPathType below does the
        /// reverse.
        /// </summary>
        Task<IEnumerable<MediaPathTypeFiles>> GetForResponseType(int responseTypeId, bool isResident = false);
        Task<IEnumerable<ResponseTypeMediaFiles>> GetForMediaPathType(short mediaPathTypeId, bool isResident = false);
        /// <summary>
        /// Returns a single MediaFileBase for a path type and filename, whereas GetIdsForPath
        /// returns every matching id for the same pair.
        /// </summary>
        Task<MediaFileBase> GetForPath(short mediaPathTypeId, string filename, bool isResident = false);
        /// <summary>
        /// Matches on a residentId in addition to the path type and filename, and returns the full
        /// MediaFileModel.
        /// </summary>
        Task<MediaFileModel> GetSingleByPath(short mediaPathTypeId, int residentId, string filename);
        Task<IEnumerable<MediaFileBase>> GetThumbnailedOnly(bool isResident = false);
        Task<IEnumerable<int>> GetIdsForPath(short mediaPathTypeId, string filename, bool isResident = false);
        Task<IEnumerable<ResponseTypeMediaFiles>> GetBySystem(bool isSystem, bool isResident = false);
        Task<IEnumerable<ResponseTypeMediaFiles>> GetLinkedResponseTypeGroups(bool isResident = false);
        Task<ResponseTypeMediaFiles> GetLinkedResponseTypeByPath(short mediaPathTypeId, string filename, bool isResident = false);
        Task<IEnumerable<MediaFileItem>> GetForResponseTypeFilename(int responseTypeId, string filename, bool isResident = false);
        /// <summary>
        /// Returns one ResidentResponseTypesMediaFiles for a single resident rather than a
        /// collection.
        /// </summary>
        Task<ResidentResponseTypesMediaFiles> GetResponseGroupsForResident(int residentId);
        Task<IEnumerable<MediaPathTypeFiles>> GetForResidentResponseType(int residentId, int responseTypeId);
        Task<int> Post(MediaFileBase mediaFile);
        /// <summary>
        /// Takes a MediaFileBaseThumbnail, so the file and its thumbnail data arrive in one
        /// argument.
        /// </summary>
        Task<int> PostWithThumbnail(MediaFileBaseThumbnail mediaFile);
        /// <summary>
        /// Post, PostWithThumbnail and Put take no isResident flag, while Delete below does.
        /// </summary>
        Task<string> Put(int id, MediaFileBase mediaFile);
        Task<string> Delete(int id, bool isResident = false);
    }
}
