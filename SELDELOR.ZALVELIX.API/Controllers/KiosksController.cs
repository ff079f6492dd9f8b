/*
 * Exposes kiosk data with no id in any route: GET reads it, PUT sends a Kiosk body, and PUT on
 * "token" passes an access token and its expiry date. Each action forwards to the injected
 * IKioskService and returns the result in a 200 OK.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/kiosks")]
    public class KiosksController : ApiController
    {
        private readonly IKioskService _kioskService;
        public KiosksController(IKioskService kioskService)
        {
            _kioskService = kioskService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> Get()
        {
            var response = await _kioskService.Get();

            return Ok(response);
        }

        [HttpPut]
        public async Task<IHttpActionResult> Put([FromBody] Kiosk kiosk)
        {
            var response = await _kioskService.Put(kiosk);

            return Ok(response);
        }

        [HttpPut]
        [Route("token")]
        public async Task<IHttpActionResult> PutToken([FromBody] AccessTokenModel tokenModel)
        {
            // Unpacks AccessToken and TokenExpiryDate from the body model into two separate
            // service arguments. Because tokenModel is dereferenced directly, the request must
            // carry a body.
            var response = await _kioskService.PutToken(tokenModel.AccessToken, tokenModel.TokenExpiryDate);

            return Ok(response);
        }
    }
}
