/*
 * Streams a stored audio file for a media file id. It looks up the file's record, builds its disk
 * path under MediaSourcePath.MediaRoot, and returns a PushStreamContent response that
 * AudioStreamer fills while the body is sent.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using SELDELOR.ZALVELIX.API.Helpers;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.Abby.Shared;

namespace SELDELOR.ZALVELIX.API.Controllers
{
    [RoutePrefix("api/audio")]
    public class AudioController : ApiController
    {
        private readonly IMediaFileService _mediaFileService;

        public AudioController(IMediaFileService mediaFileService)
        {
            _mediaFileService = mediaFileService;
        }

        [HttpGet]
        [Route("file/{mediaFileId}/resident/{residentId}")]
        public async Task<HttpResponseMessage> Get(int mediaFileId, int residentId)
        {
            // A residentId of 0 makes the second argument false, and the same residentId also
            // picks the profile folder in GetFullPath.
            var mediaFileModel = await _mediaFileService.GetById(mediaFileId, residentId != 0);
            var mediaPath = GetFullPath(mediaFileModel.IsLinked, mediaFileModel.MediaPathType.Path, mediaFileModel.Filename, residentId);
            var streamer = new AudioStreamer(mediaPath);
            // The content type comes from the extension; for example, "song.mp3" gives "mp3" and
            // so "audio/mp3".
            var extension = Path.GetExtension(mediaFileModel.Filename)?.Replace(".", string.Empty);

            var response = Request.CreateResponse();
            response.Content = new PushStreamContent(streamer.WriteToStream, new MediaTypeHeaderValue("audio/" + extension));

            return response;
        }

        private string GetFullPath(bool isLinked, string mediaPath, string filename, int residentId = 0)
        {

            // Linked files sit under SharedLibrary and others under Profiles/{residentId}. For
            // example, resident 12 with path "music" and file "a.mp3" joins MediaRoot, Profiles,
            // 12, music and a.mp3.
            var path = isLinked ? "SharedLibrary" : Path.Combine("Profiles", residentId.ToString());

            return Path.Combine(MediaSourcePath.MediaRoot, path, mediaPath, filename);
        }
    }
}
