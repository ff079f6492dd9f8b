/*
 * Exposes ActiveResidentEventLog records over HTTP. Each request goes straight to the injected
 * IActiveResidentEventLogService, and the service's result is returned with 200 OK. The controller
 * keeps no state besides that service and does no checking of its own.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    /// <summary>
    /// nameof yields the entity type name, so the prefix is api/ActiveResidentEventLogs, and
    /// renaming that type changes the URL.
    /// </summary>
    [RoutePrefix("api/" + nameof(ActiveResidentEventLog) + "s")]
    public class ActiveResidentEventLogsController : ApiController
    {
        private readonly IActiveResidentEventLogService _activeResidentEventLogService;

        public ActiveResidentEventLogsController(IActiveResidentEventLogService activeResidentEventLogService)
        {
            _activeResidentEventLogService = activeResidentEventLogService;
        }

        /// <summary>
        /// RoutePrefix applies only to actions with a Route attribute, so this action and
        /// GetForDate are reached through convention routes, with date bound from the URI as a
        /// simple type.
        /// </summary>
        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var eventLogModels = await _activeResidentEventLogService.GetAll();

            return Ok(eventLogModels);
        }

        [HttpGet, Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id)
        {
            var eventLogModel = await _activeResidentEventLogService.GetById(id);

            return Ok(eventLogModel);
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetForDate(string date)
        {
            var eventLogModels = await _activeResidentEventLogService.GetForDate(date);

            return Ok(eventLogModels);
        }

        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody]ActiveResidentEventLog eventLog)
        {
            var id = await _activeResidentEventLogService.Post(eventLog);

            return Ok(id);
        }

        /// <summary>
        /// The service's message is sent with status 200 whatever it holds, so a failure shows in
        /// the body rather than in the status.
        /// </summary>
        [HttpPut, Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody]ActiveResidentEventLog eventLog)
        {
            var errMsg = await _activeResidentEventLogService.Put(id, eventLog);

            return Ok(errMsg);
        }

        [HttpDelete, Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var errMsg = await _activeResidentEventLogService.Delete(id);

            return Ok(errMsg);
        }

        /// <summary>
        /// Deletes by resident id, and the resident/ segment keeps this template apart from DELETE
        /// {id}.
        /// </summary>
        [HttpDelete, Route("resident/{residentId}")]
        public async Task<IHttpActionResult> DeleteForResident(int residentId)
        {
            var errMsg = await _activeResidentEventLogService.DeleteForResident(residentId);

            return Ok(errMsg);
        }
    }
}
