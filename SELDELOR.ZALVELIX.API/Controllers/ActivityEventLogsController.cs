/*
 * Exposes ActivityEventLog records over HTTP, passing each call to the injected
 * IActivityEventLogService and returning its result with 200 OK, including any error message from
 * Put or Delete.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/" + nameof(ActivityEventLog) + "s")]
    public class ActivityEventLogsController : ApiController
    {
        private readonly IActivityEventLogService _activityEventLogService;

        public ActivityEventLogsController(IActivityEventLogService activityEventLogService)
        {
            _activityEventLogService = activityEventLogService;
        }

        /// <summary>
        /// These actions have no verb or Route attributes, so Web API takes the verb from the name
        /// prefix (Get, Put, Post, Delete). Only convention routes reach them, since RoutePrefix
        /// applies just to attribute-routed actions.
        /// </summary>
        public async Task<IHttpActionResult> GetAll()
        {
            var eventLogModels = await _activityEventLogService.GetAll();

            return Ok(eventLogModels);
        }

        public async Task<IHttpActionResult> Get(int id)
        {
            var eventLogModel = await _activityEventLogService.GetById(id);

            return Ok(eventLogModel);
        }

        public async Task<IHttpActionResult> GetForDate(string date)
        {
            var eventLogModels = await _activityEventLogService.GetForDate(date);

            return Ok(eventLogModels);
        }

        /// <summary>
        /// Without [FromBody], the complex ActivityEventLog still binds from the request body by
        /// default, while id, a simple type, binds from the URI.
        /// </summary>
        public async Task<IHttpActionResult> Put(int id, ActivityEventLog activityEventLog)
        {
            var errMsg = await _activityEventLogService.Put(id, activityEventLog);

            return Ok(errMsg);
        }

        public async Task<IHttpActionResult> Post(ActivityEventLog activityEventLog)
        {
            var id = await _activityEventLogService.Post(activityEventLog);

            return Ok(id);
        }

        public async Task<IHttpActionResult> Delete(int id)
        {
            var errMsg = await _activityEventLogService.Delete(id);

            return Ok(errMsg);
        }

        /// <summary>
        /// This is the only attribute-routed action here, DELETE
        /// api/ActivityEventLogs/resident/{residentId}, and it is keyed by resident rather than by
        /// log id.
        /// </summary>
        [HttpDelete, Route("resident/{residentId}")]
        public async Task<IHttpActionResult> DeleteForResident(int residentId)
        {
            var errMsg = await _activityEventLogService.DeleteForResident(residentId);

            return Ok(errMsg);
        }
    }
}
