/*
 * Serves InteractiveActivityEventLog records over HTTP. Each request goes to the injected
 * IInteractiveActivityEventLogService, and the service's result comes back in a 200 OK. Besides
 * create, read, update and delete by id, the controller can filter by a date string or by resident
 * id. How the date text is parsed and which records match is left entirely to the service.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/InteractiveActivityEventLogs")]
    public class InteractiveActivityEventLogsController : ApiController
    {
        private readonly IInteractiveActivityEventLogService _interactiveActivityEventLogService;
        public InteractiveActivityEventLogsController(IInteractiveActivityEventLogService interactiveActivityEventLogService)
        {
            _interactiveActivityEventLogService = interactiveActivityEventLogService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var response = await _interactiveActivityEventLogService.GetAll();

            return Ok(response);
        }

        [HttpGet]
        [Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id)
        {
            var response = await _interactiveActivityEventLogService.GetById(id);

            return Ok(response);
        }

        /// <summary>
        /// GetAll, GetForDate and GetForResident carry no Route attribute, so RoutePrefix does not
        /// apply to them. They share one convention URL and are told apart only by which query
        /// parameter the request supplies: none, date or residentId.
        /// </summary>
        [HttpGet]
        public async Task<IHttpActionResult> GetForDate(string date)
        {
            // The date stays a raw string here and gets no format check before the service sees
            // it. A malformed value surfaces however the service handles it.
            var response = await _interactiveActivityEventLogService.GetForDate(date);

            return Ok(response);
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetForResident(int residentId)
        {
            var response = await _interactiveActivityEventLogService.GetForResident(residentId);

            return Ok(response);
        }

        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] InteractiveActivityEventLog interactiveActivityEventLog)
        {
            var response = await _interactiveActivityEventLogService.Post(interactiveActivityEventLog);

            return Ok(response);
        }

        [HttpPut]
        [Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody] InteractiveActivityEventLog interactiveActivityEventLog)
        {
            var response = await _interactiveActivityEventLogService.Put(id, interactiveActivityEventLog);

            return Ok(response);
        }

        [HttpDelete]
        [Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var response = await _interactiveActivityEventLogService.Delete(id);

            return Ok(response);
        }
    }
}
