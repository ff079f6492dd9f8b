/*
 * Serves text resources, either all of them or the one for a given type, and saves edited texts.
 * Each action delegates to ITextResourceService and answers its result with status 200 whatever it
 * holds.
 */
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.API.Services;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/TextResources")]
    public class TextResourcesController : ApiController
    {
        private readonly ITextResourceService _textResourceService;

        public TextResourcesController(ITextResourceService textResourceService)
        {
            _textResourceService = textResourceService;
        }

        [HttpGet]
        public async Task<IHttpActionResult> GetAll()
        {
            var response = await _textResourceService.GetAll();

            return Ok(response);
        }

        [HttpGet]
        [Route("type/{typeId}")]
        public async Task<IHttpActionResult> GetByType(short typeId)
        {
            var response = await _textResourceService.GetByType(typeId);

            return Ok(response);
        }

        [HttpPost]
        [Route("text")]
        public async Task<IHttpActionResult> UpdateText([FromBody] TextResourceText[] resources)
        {
            var response = await _textResourceService.UpdateText(resources);

            return Ok(response);
        }
    }
}
