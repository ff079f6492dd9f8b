/*
 * Exposes MediaPathType records over HTTP, forwarding each action to the injected
 * IMediaPathTypeService and returning its result in a 200 OK. It covers create, read, update and
 * delete by id, a filter on the system flag, and a POST that sends an array of description models
 * in one call.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/MediaPathTypes")]
    public class MediaPathTypesController : ApiController
    {
        private readonly IMediaPathTypeService _mediaPathTypeService;
        public MediaPathTypesController(IMediaPathTypeService mediaPathTypeService)
        {
            _mediaPathTypeService = mediaPathTypeService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var response = await _mediaPathTypeService.GetAll();

            return Ok(response);
        }

        [HttpGet]
        [Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id)
        {
            // The id binds as an int here, while MediaFilesController takes mediaPathTypeId as a
            // short.
            var response = await _mediaPathTypeService.GetById(id);

            return Ok(response);
        }

        /// <summary>
        /// Like GetAll, it has no Route attribute, so RoutePrefix does not apply. The two share a
        /// convention URL and are told apart by whether an isSystem query value is sent, which this
        /// action requires because the parameter has no default.
        /// </summary>
        [HttpGet]
        public async Task<IHttpActionResult> GetBySystem(bool isSystem)
        {
            var response = await _mediaPathTypeService.GetBySystem(isSystem);

            return Ok(response);
        }

        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] MediaPathType mediaPathType)
        {
            var response = await _mediaPathTypeService.Post(mediaPathType);

            return Ok(response);
        }

        [HttpPut]
        [Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody] MediaPathType mediaPathType)
        {
            var response = await _mediaPathTypeService.Put(id, mediaPathType);

            return Ok(response);
        }

        [HttpPost]
        [Route("descriptions")]
        public async Task<IHttpActionResult> UpdateDescriptions([FromBody] MediaPathTypeDescription[] descriptions)
        {
            var response = await _mediaPathTypeService.UpdateDescriptions(descriptions);

            return Ok(response);
        }

        [HttpDelete]
        [Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var response = await _mediaPathTypeService.Delete(id);

            return Ok(response);
        }
    }
}
