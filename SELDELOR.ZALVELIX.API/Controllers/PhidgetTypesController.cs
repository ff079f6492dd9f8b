/*
 * Exposes sensor board type records as a REST resource under api/PhidgetTypes. Each action passes
 * the request straight to the injected IPhidgetTypeService and wraps its result in a 200 OK
 * response. Failures that the service reports as null, -1 or an error string still come back as
 * OK, so callers must inspect the body.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/PhidgetTypes")]
    public class PhidgetTypesController : ApiController
    {
        private readonly IPhidgetTypeService _phidgetTypeService;

        /// <summary>
        /// The service instance is supplied by the Unity resolver that UnityConfig installs.
        /// </summary>
        public PhidgetTypesController(IPhidgetTypeService phidgetTypeService)
        {
            _phidgetTypeService = phidgetTypeService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var phidgets = await _phidgetTypeService.GetAll();
            return Ok(phidgets);
        }

        [HttpGet]
        [Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id)
        {
            var phidget = await _phidgetTypeService.GetById(id);
            return Ok(phidget);
        }

        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] Entities.PhidgetType phidgetType)
        {
            var newPhidgetId = await _phidgetTypeService.Post(phidgetType);
            // The body is the new id, or -1 when the service logged an exception.
            return Ok(newPhidgetId);
        }

        [HttpPut]
        [Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody] Entities.PhidgetType phidgetType)
        {
            var errMsg = await _phidgetTypeService.Put(id, phidgetType);
            // A null body means either success or that no record had this id; otherwise it holds
            // the exception message.
            return Ok(errMsg);
        }

        [HttpDelete]
        [Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var errMsg = await _phidgetTypeService.Delete(id);
            return Ok(errMsg);
        }
    }
}
