/*
 * Exposes resident list, add, update and delete over Web API. Each action awaits the injected
 * IResidentService and answers its result with status 200, unchecked and unmapped, even when that
 * result reports an error.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/Residents")]
    public class ResidentsController : ApiController
    {
        private readonly IResidentService _residentService;

        public ResidentsController(IResidentService residentService)
        {
            _residentService = residentService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var response = await _residentService.GetAll();

            return Ok(response);
        }

        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] Resident resident)
        {
            // A failing add still answers 200. ResidentsClient.Post counts it as added only when
            // the body parses as an int above 0, and uses that number as the new id.
            var response = await _residentService.Post(resident);

            return Ok(response);
        }

        [HttpPut]
        [Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody] Resident resident)
        {
            var response = await _residentService.Put(id, resident);

            return Ok(response);
        }

        [HttpDelete]
        [Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var response = await _residentService.Delete(id);

            return Ok(response);
        }
    }
}
