/*
 * Gives HTTP access to media file records through the injected IMediaFileService. Most actions
 * take an optional isResident query flag that defaults to false and pass it straight through; the
 * service decides what the flag changes. Lookups group files by response type, response type
 * group, media path type, resident and system flag, or match on path type plus filename. Results
 * come in full, as base records or as id lists. Each action makes one awaited service call and
 * returns its result in a 200 OK, leaving filtering and not-found handling to the service.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.API.Services;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/MediaFiles")]
    public class MediaFilesController : ApiController
    {
        private readonly IMediaFileService _mediaFileService;

        public MediaFilesController(IMediaFileService mediaFileService)
        {
            _mediaFileService = mediaFileService;
        }

        /// <summary>
        /// This action has no Route attribute, so RoutePrefix does not apply and only convention
        /// routing reaches it. isResident comes from the query string and is false when omitted.
        /// </summary>
        [HttpGet]
        public async Task<IHttpActionResult> GetAll(bool isResident = false)
        {
            var response = await _mediaFileService.GetAll(isResident);

            return Ok(response);
        }

        [HttpGet]
        [Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id, bool isResident = false)
        {
            var response = await _mediaFileService.GetById(id, isResident);

            return Ok(response);
        }

        /// <summary>
        /// The three ids come from route segments. filename is not in the template, so it binds
        /// from the query string and is null when left out.
        /// </summary>
        [HttpGet]
        [Route("deleted/resident/{residentId}/path/{mediaPathTypeId}/response/{responseTypeId}")]
        public async Task<IHttpActionResult> GetDeleted(int residentId, short mediaPathTypeId, int responseTypeId, string filename)
        {
            var response = await _mediaFileService.GetDeleted(residentId, mediaPathTypeId, responseTypeId, filename);

            return Ok(response);
        }

        /// <summary>
        /// Attribute routing ranks the literal template "base/combined" ahead of "base/{id}", so
        /// this URL is not taken by GetBaseById.
        /// </summary>
        [HttpGet]
        [Route("base/combined")]
        public async Task<IHttpActionResult> GetCombinedBase()
        {
            var response = await _mediaFileService.GetCombinedBase();

            return Ok(response);
        }

        [HttpGet]
        [Route("base")]
        public async Task<IHttpActionResult> GetAllBase(bool isResident = false)
        {
            var response = await _mediaFileService.GetAllBase(isResident);

            return Ok(response);
        }

        [HttpGet]
        [Route("base/{id}")]
        public async Task<IHttpActionResult> GetBaseById(int id, bool isResident = false)
        {
            var response = await _mediaFileService.GetBaseById(id, isResident);

            return Ok(response);
        }

        [HttpGet]
        [Route("responsegroup")]
        public async Task<IHttpActionResult> GetResponseTypeGroups(bool isResident = false)
        {
            var response = await _mediaFileService.GetResponseTypeGroups(isResident);

            return Ok(response);
        }

        [HttpGet]
        [Route("responsegroup/{id}")]
        public async Task<IHttpActionResult> GetResponseTypeGroup(int id, bool isResident = false)
        {
            var response = await _mediaFileService.GetResponseTypeGroup(id, isResident);

            return Ok(response);
        }

        [HttpGet]
        [Route("responsetype/{responseTypeId}")]
        public async Task<IHttpActionResult> GetForResponseType(int responseTypeId, bool isResident = false)
        {
            var response = await _mediaFileService.GetForResponseType(responseTypeId, isResident);

            return Ok(response);
        }

        [HttpGet]
        [Route("mediapathtype/{mediaPathTypeId}")]
        public async Task<IHttpActionResult> GetForMediaPathType(short mediaPathTypeId, bool isResident = false)
        {
            var response = await _mediaFileService.GetForMediaPathType(mediaPathTypeId, isResident);

            return Ok(response);
        }

        /// <summary>
        /// This action takes no isResident flag, unlike the non-resident lookups; the resident id
        /// in the route is the only input.
        /// </summary>
        [HttpGet]
        [Route("resident/{residentId}")]
        public async Task<IHttpActionResult> GetResponseGroupsForResident(int residentId)
        {
            var response = await _mediaFileService.GetResponseGroupsForResident(residentId);

            return Ok(response);
        }
        
        [HttpGet]
        [Route("resident/{residentId}/responsetype/{responseTypeId}")]
        public async Task<IHttpActionResult> GetForResidentResponseType(int residentId, int responseTypeId)
        {
            var response = await _mediaFileService.GetForResidentResponseType(residentId, responseTypeId);

            return Ok(response);
        }

        /// <summary>
        /// mediaPathTypeId binds from the route as a short, so values outside -32768..32767 fail
        /// binding. filename and isResident both come from the query string.
        /// </summary>
        [HttpGet]
        [Route("path/{mediaPathTypeId}")]
        public async Task<IHttpActionResult> GetForPath(short mediaPathTypeId, string filename, bool isResident = false)
        {
            var response = await _mediaFileService.GetForPath(mediaPathTypeId, filename, isResident);

            return Ok(response);
        }
        
        /// <summary>
        /// Unlike GetForPath, it takes no isResident flag. residentId comes from the route and goes
        /// to the service together with the path type and filename.
        /// </summary>
        [HttpGet]
        [Route("path/{mediaPathTypeId}/resident/{residentId}")]
        public async Task<IHttpActionResult> GetSingleByPath(short mediaPathTypeId, int residentId, string filename)
        {
            var response = await _mediaFileService.GetSingleByPath(mediaPathTypeId, residentId, filename);

            return Ok(response);
        }

        [HttpGet]
        [Route("ids/path/{mediaPathTypeId}")]
        public async Task<IHttpActionResult> GetIdsForPath(short mediaPathTypeId, string filename, bool isResident = false)
        {
            var response = await _mediaFileService.GetIdsForPath(mediaPathTypeId, filename, isResident);

            return Ok(response);
        }

        /// <summary>
        /// isSystem is a route segment and must parse as a bool, for example
        /// api/MediaFiles/system/true. isResident still comes from the query string.
        /// </summary>
        [HttpGet]
        [Route("system/{isSystem}")]
        public async Task<IHttpActionResult> GetBySystem(bool isSystem, bool isResident = false)
        {
            var response = await _mediaFileService.GetBySystem(isSystem, isResident);

            return Ok(response);
        }

        [HttpGet]
        [Route("linked")]
        public async Task<IHttpActionResult> GetLinkedResponseTypeGroups(bool isResident = false)
        {
            var response = await _mediaFileService.GetLinkedResponseTypeGroups(isResident);

            return Ok(response);
        }

        /// <summary>
        /// The action name differs from the service method it calls, GetLinkedResponseTypeByPath.
        /// Its route and query inputs match those of GetForPath.
        /// </summary>
        [HttpGet]
        [Route("linked/path/{mediaPathTypeId}")]
        public async Task<IHttpActionResult> GetLinkedByStreamId(short mediaPathTypeId, string filename, bool isResident = false)
        {
            var response = await _mediaFileService.GetLinkedResponseTypeByPath(mediaPathTypeId, filename, isResident);

            return Ok(response);
        }

        /// <summary>
        /// Shares its route template with GetForResponseType. Web API's action selection tells the
        /// two apart by the filename query parameter, which only this action requires.
        /// </summary>
        [HttpGet]
        [Route("responsetype/{responseTypeId}")]
        public async Task<IHttpActionResult> GetForResponseTypeFilename(int responseTypeId, string filename, bool isResident = false)
        {
            var response = await _mediaFileService.GetForResponseTypeFilename(responseTypeId, filename, isResident);

            return Ok(response);
        }

        [HttpGet]
        [Route("thumbnailed-only")]
        public async Task<IHttpActionResult> GetThumbnailedOnly(bool isResident = false)
        {
            var response = await _mediaFileService.GetThumbnailedOnly(isResident);

            return Ok(response);
        }

        /// <summary>
        /// Post and PostWithThumbnail take different body models, MediaFileBase and
        /// MediaFileBaseThumbnail, and call separate service methods. Post has no Route attribute,
        /// so RoutePrefix does not apply to it.
        /// </summary>
        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] MediaFileBase mediaFile)
        {
            var response = await _mediaFileService.Post(mediaFile);

            return Ok(response);
        }

        [HttpPost]
        [Route("thumb")]
        public async Task<IHttpActionResult> PostWithThumbnail([FromBody] MediaFileBaseThumbnail mediaFile)
        {
            var response = await _mediaFileService.PostWithThumbnail(mediaFile);

            return Ok(response);
        }

        [HttpPut]
        [Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody] MediaFileBase mediaFile)
        {
            var response = await _mediaFileService.Put(id, mediaFile);

            return Ok(response);
        }

        /// <summary>
        /// The optional isResident query flag is forwarded with the id, as on the read actions,
        /// whereas Put takes no such flag.
        /// </summary>
        [HttpDelete]
        [Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id, bool isResident = false)
        {
            var response = await _mediaFileService.Delete(id, isResident);

            return Ok(response);
        }
    }
}
