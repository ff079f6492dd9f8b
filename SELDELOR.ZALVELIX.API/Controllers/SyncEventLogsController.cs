/*
 * Records a sync event log by passing the posted entry to ISyncEventLogService and answering its
 * result with status 200. SyncEventLogsClient treats the post as done only when that body parses
 * as an int above 0.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/SyncEventLogs")]
    public class SyncEventLogsController : ApiController
    {
        private readonly ISyncEventLogService _syncEventLogService;

        public SyncEventLogsController(ISyncEventLogService syncEventLogService)
        {
            _syncEventLogService = syncEventLogService;
        }

        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] SyncEventLog eventLog)
        {
            var response = await _syncEventLogService.Post(eventLog);

            return Ok(response);
        }
    }
}
