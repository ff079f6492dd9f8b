/*
 * Routes HTTP requests about Config records to the injected IConfigService. Besides the usual
 * create, read, update and delete actions, it offers lookup by description, active-configuration
 * queries, per-config details, a record count and an activate call. Each action awaits a single
 * service call and returns the result unchanged inside a 200 OK, so status and error decisions
 * rest with the service.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/Configs")]
    public class ConfigsController : ApiController
    {
        private readonly IConfigService _configService;
        public ConfigsController(IConfigService configService)
        {
            _configService = configService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var response = await _configService.GetAll();

            return Ok(response);
        }

        [HttpGet]
        [Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id)
        {
            var response = await _configService.GetById(id);

            return Ok(response);
        }

        /// <summary>
        /// Like GetAll, this action has no Route attribute, so RoutePrefix does not apply to it.
        /// The two share a convention URL and are told apart only by whether a description query
        /// value is sent.
        /// </summary>
        [HttpGet]
        public async Task<IHttpActionResult> Get(string description)
        {
            var response = await _configService.GetByDescription(description);

            return Ok(response);
        }

        [HttpGet]
        [Route("active")]
        public async Task<IHttpActionResult> GetActive()
        {
            // Awaits the same service method as GetActiveDetails below, so api/Configs/active and
            // api/Configs/active/details return identical content.
            var response = await _configService.GetActiveDetails();

            return Ok(response);
        }

        [HttpGet]
        [Route("active/details")]
        public async Task<IHttpActionResult> GetActiveDetails()
        {
            var response = await _configService.GetActiveDetails();

            return Ok(response);
        }

        [HttpGet]
        [Route("{id}/details")]
        public async Task<IHttpActionResult> GetDetails(int id)
        {
            var response = await _configService.GetDetails(id);

            return Ok(response);
        }

        /// <summary>
        /// Attribute routing ranks the literal "count" segment ahead of the "{id}" template, so
        /// api/Configs/count reaches this action rather than GetById.
        /// </summary>
        [HttpGet]
        [Route("count")]
        public async Task<IHttpActionResult> GetCount()
        {
            var response = await _configService.GetCount();

            return Ok(response);
        }

        /// <summary>
        /// Although it is exposed as a GET, it forwards the route id to the service's Activate
        /// method and returns that method's result as it comes.
        /// </summary>
        [Route("{id}/activate")]
        [HttpGet]
        public async Task<IHttpActionResult> Activate(int id)
        {
            var response = await _configService.Activate(id);

            return Ok(response);
        }

        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] Config config)
        {
            var response = await _configService.Post(config);

            return Ok(response);
        }

        [HttpPut]
        [Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody] Config config)
        {
            var response = await _configService.Put(id, config);

            return Ok(response);
        }

        [HttpDelete]
        [Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var response = await _configService.Delete(id);

            return Ok(response);
        }
    }
}
