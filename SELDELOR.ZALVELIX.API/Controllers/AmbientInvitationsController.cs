/*
 * Exposes AmbientInvitation records under api/AmbientInvitations. Each request goes to the
 * injected IAmbientInvitationService, and its result is returned with 200 OK, so Put and Delete
 * failures show only in the returned message.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/" + nameof(AmbientInvitation) + "s")]
    public class AmbientInvitationsController : ApiController
    {
        private readonly IAmbientInvitationService _ambientInvitationService;

        public AmbientInvitationsController(IAmbientInvitationService ambientInvitationService)
        {
            _ambientInvitationService = ambientInvitationService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var ambientInvitations = await _ambientInvitationService.GetAll();

            return Ok(ambientInvitations);
        }

        [HttpGet, Route("{id}")]
        public async Task<IHttpActionResult> GetById(int id)
        {
            var ambientInvitation = await _ambientInvitationService.GetById(id);

            return Ok(ambientInvitation);
        }

        /// <summary>
        /// The id the service reports for the new invitation is sent as the response body.
        /// </summary>
        [HttpPost]
        public async Task<IHttpActionResult> Post([FromBody]AmbientInvitation ambientInvitation)
        {
            var id = await _ambientInvitationService.Post(ambientInvitation);

            return Ok(id);
        }

        /// <summary>
        /// The HttpPut attribute, not the method name, sets the verb, so this answers PUT
        /// api/AmbientInvitations/{id} and calls the service's Put.
        /// </summary>
        [HttpPut, Route("{id}")]
        public async Task<IHttpActionResult> Patch(int id, [FromBody]AmbientInvitation ambientInvitation)
        {
            var errMsg = await _ambientInvitationService.Put(id, ambientInvitation);

            return Ok(errMsg);
        }

        [HttpDelete, Route("{id}")]
        public async Task<IHttpActionResult> Delete(int id)
        {
            var errMsg = await _ambientInvitationService.Delete(id);

            return Ok(errMsg);
        }
    }
}
