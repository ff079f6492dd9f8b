/*
 * Tests the media file routes: posting files with and without a thumbnail, renaming, looking files
 * up by path type, filename and response type, and deleting them. Resident 0 is used for
 * shared-library files and a posted resident for personal ones; isResident=true picks the resident
 * side on lookups and deletes. The second test streams a linked shared file from disk through
 * api/audio.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace SELDELOR.Tests.Api
{
    public class MediaFilesControllerTests
    {
        [Fact]
        public void MediaFiles_ArePostedWithThumbnailsAndReadAsBaseAndResponseGroups()
        {
            TestEnvironment.ResetDatabase();
            Seed.ResponseTypeAndPhidget();
            var residentId = (int)LocalApi.Send(HttpMethod.Post, "api/Residents", new { Id = 12, FirstName = "Ada", LastName = "Smith" });
            // The thumb route stores the thumbnail bytes together with the file. The song is
            // linked and belongs to resident 0.
            var song = (int)LocalApi.Send(HttpMethod.Post, "api/MediaFiles/thumb", new { ResidentId = 0, MediaPathTypeId = 1, ResponseTypeId = 1, Filename = "song.mp3", Title = "Song", IsLinked = true, Thumbnail = new { Image = new byte[] { 9, 8 } } });
            var photo = (int)LocalApi.Send(HttpMethod.Post, "api/MediaFiles", new { ResidentId = residentId, MediaPathTypeId = 4, ResponseTypeId = 1, Filename = "me.jpg", Title = "Me" });

            // The body carries only ResidentId and Title, and only the title change is checked.
            LocalApi.Send(HttpMethod.Put, $"api/MediaFiles/{photo}", new { ResidentId = residentId, Title = "Myself" });

            var combined = LocalApi.Get("api/MediaFiles/base/combined");
            // Sorting by residentId fixes the order, so the song (resident 0) is compared first
            // whatever order the route returns.
            Assert.Equal(new[] { (0, "song.mp3", "Song"), (residentId, "me.jpg", "Myself") }, combined.Select(f => ((int)f["residentId"], (string)f["filename"], (string)f["title"])).OrderBy(f => f.Item1));
            var group = LocalApi.Get("api/MediaFiles/responsegroup").Single();
            var file = group["paths"].Single()["files"].Single();
            // The byte array comes through JSON as base64, and ToObject turns it back into bytes,
            // so the first byte is the 9 that was posted.
            Assert.Equal(("Music", song, 9), ((string)group["paths"].Single()["mediaPathType"]["path"], (int)file["id"], (int)file["thumbnail"]["image"].ToObject<byte[]>()[0]));
            Assert.Equal(new[] { song }, LocalApi.Get("api/MediaFiles/ids/path/1?filename=song.mp3").Select(i => (int)i));
            Assert.Equal(new[] { photo }, LocalApi.Get("api/MediaFiles/ids/path/4?filename=me.jpg&isResident=true").Select(i => (int)i));
            Assert.Equal(1, (int)LocalApi.Get("api/MediaFiles/responsetype/1?filename=song.mp3").Single()["mediaPathTypeId"]);

            var other = (int)LocalApi.Send(HttpMethod.Post, "api/Residents", new { Id = 13, FirstName = "Bob", LastName = "Smith" });
            // Bob's photo has the same filename as Ada's, so the deleted lookup below must tell
            // them apart by resident and path type.
            var otherPhoto = (int)LocalApi.Send(HttpMethod.Post, "api/MediaFiles", new { ResidentId = other, MediaPathTypeId = 4, ResponseTypeId = 1, Filename = "me.jpg", Title = "Bob" });
            Assert.Equal(otherPhoto, (int)LocalApi.Get($"api/MediaFiles/deleted/resident/{other}/path/4/response/1?filename=me.jpg")["id"]);
            LocalApi.Send(HttpMethod.Delete, $"api/MediaFiles/{otherPhoto}?isResident=true");

            LocalApi.Send(HttpMethod.Delete, $"api/MediaFiles/{photo}?isResident=true");
            // With both photos deleted, only the song is left in the combined list.
            Assert.Single(LocalApi.Get("api/MediaFiles/base/combined"));
        }

        [Fact]
        public void Audio_StreamsTheLinkedFileFromTheSharedLibrary()
        {
            TestEnvironment.ResetDatabase();
            Seed.ResponseTypeAndPhidget();
            var id = (int)LocalApi.Send(HttpMethod.Post, "api/MediaFiles", new { ResidentId = 0, MediaPathTypeId = 1, ResponseTypeId = 1, Filename = "tune.mp3", Title = "Tune", IsLinked = true });
            // The shared library lives at the root of the drive that holds the test base
            // directory, in _aatabbymedia/SharedLibrary/Music.
            var folder = Path.Combine(Path.GetPathRoot(TestEnvironment.BaseDirectory), "_aatabbymedia", "SharedLibrary", "Music");
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, "tune.mp3"), new byte[] { 1, 2, 3, 4 });

            // The test keeps the file open for reading while it requests it, so the stream
            // succeeds only if the API opens the file in a way that allows another reader.
            using (File.Open(Path.Combine(folder, "tune.mp3"), FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Raw skips JSON parsing, because the body is the audio bytes.
                var response = LocalApi.Raw($"api/audio/file/{id}/resident/0");

                Assert.Equal("audio/mp3", response.Content.Headers.ContentType.MediaType);
                Assert.Equal(new byte[] { 1, 2, 3, 4 }, response.Content.ReadAsByteArrayAsync().Result);
            }
        }
    }
}
