/*
 * Exposes create, read, update and delete for ConfigDetail records over HTTP. Each action hands
 * the request to the injected IConfigDetailService and wraps whatever it returns in a 200 OK. The
 * controller keeps no state beyond that service reference, so validation, missing-record handling
 * and persistence all happen in the service.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/ConfigDetails")]
    public class ConfigDetailsController : ApiController
    {
        /// <summary>
        /// Set once in the constructor and shared by every action; each action makes exactly one
        /// awaited call on it.
        /// </summary>
        private readonly IConfigDetailService _configDetailService;
        public ConfigDetailsController(IConfigDetailService configDetailService)
        {
            _configDetailService = configDetailService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var response = await _configDetailService.GetAll();

            return Ok(response);
        }

        [HttpGet]
        [Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id)
        {
            var response = await _configDetailService.GetById(id);

            return Ok(response);
        }
        
        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody] ConfigDetail configDetail)
        {
            var response = await _configDetailService.Post(configDetail);

            return Ok(response);
        }

        /// <summary>
        /// The route id and the body are passed to the service separately, and the controller never
        /// compares id with anything inside configDetail, so the service decides how the two
        /// relate.
        /// </summary>
        [HttpPut]
        [Route("{id}")]
        public async Task<IHttpActionResult> Put(int id, [FromBody] ConfigDetail configDetail)
        {
            var response = await _configDetailService.Put(id, configDetail);

            return Ok(response);
        }

        [HttpDelete]
        [Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var response = await _configDetailService.Delete(id);

            return Ok(response);
        }
    }
}
