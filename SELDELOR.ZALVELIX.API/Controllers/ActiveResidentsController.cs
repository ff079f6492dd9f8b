/*
 * Gives HTTP access to ActiveResident data under api/ActiveResidents. GET returns the service's
 * Get result, and PUT {id} passes the body to the service's Update; both answer with 200 OK.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;
using SELDELOR.Abby.SystemEventLogging;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/" + nameof(ActiveResident) + "s")]
    public class ActiveResidentsController : ApiController
    {
        private readonly IActiveResidentService _activeResidentService;

        public ActiveResidentsController(IActiveResidentService activeResidentService)
        {
            _activeResidentService = activeResidentService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> Get()
        {
            var activeResidentModel = await _activeResidentService.Get();

            return Ok(activeResidentModel);
        }

        /// <summary>
        /// Whatever message Update returns is sent with status 200, so a failure is reported in the
        /// body, not in the status.
        /// </summary>
        [HttpPut, Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody]ActiveResident activeResident)
        {
            var errMsg = await _activeResidentService.Update(id, activeResident);

            return Ok(errMsg);
        }
    }
}
