/*
 * Handles HTTP access to InteractiveActivityType records by forwarding each action to the injected
 * IInteractiveActivityTypeService and returning the result in a 200 OK. Alongside create, read,
 * update and delete by id, it accepts an array of description models in one POST, so several
 * descriptions are sent in a single call.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/InteractiveActivityTypes")]
    public class InteractiveActivityTypesController : ApiController
    {
        private readonly IInteractiveActivityTypeService _interactiveActivityTypeService;
        public InteractiveActivityTypesController(IInteractiveActivityTypeService interactiveActivityTypeService)
        {
            _interactiveActivityTypeService = interactiveActivityTypeService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var response = await _interactiveActivityTypeService.GetAll();

            return Ok(response);
        }

        [HttpGet]
        [Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id)
        {
            var response = await _interactiveActivityTypeService.GetById(id);

            return Ok(response);
        }

        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] InteractiveActivityType activityType)
        {
            var response = await _interactiveActivityTypeService.Post(activityType);

            return Ok(response);
        }

        [HttpPut]
        [Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody] InteractiveActivityType activityType)
        {
            var response = await _interactiveActivityTypeService.Put(id, activityType);

            return Ok(response);
        }

        /// <summary>
        /// The whole array from the body goes to the service in one call. The controller neither
        /// checks its length nor splits it, so an empty or null array is handed on unchanged.
        /// </summary>
        [HttpPost]
        [Route("descriptions")]
        public async Task<IHttpActionResult> UpdateDescriptions([FromBody] InteractiveActivityTypeDescription[] descriptions)
        {
            var response = await _interactiveActivityTypeService.UpdateDescriptions(descriptions);

            return Ok(response);
        }

        [HttpDelete]
        [Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var response = await _interactiveActivityTypeService.Delete(id);

            return Ok(response);
        }
    }
}
