/*
 * Runs the Sync program in-process against the local Web API, a cloud host started from sample
 * data, and blob containers in local development storage. It then checks what lands in the local
 * database, in the media folder and in the cloud's data file. The constructor resets the local
 * API, empties the media folder and uploads the blobs again before every test, so each test starts
 * from the same kiosk-side state. The first test syncs twice with changed cloud data to cover
 * additions and removals, and the theory feeds in rejected sync data and expects nothing to
 * change.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Azure.Storage.Blobs;
using Newtonsoft.Json.Linq;
using SELDELOR.Tests.ApiClient;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using Xunit;

namespace SELDELOR.Tests.Sync
{
    /// <summary>
    /// The Sync program (016) over the hosted Web API, the cloud stand-in's sample data and blobs in Azurite.
    /// </summary>
    public class SyncTests
    {
        /// <summary>
        /// Media lands under the root of the drive holding the test binaries, not under the build
        /// folder, which is why the constructor deletes it here.
        /// </summary>
        private static readonly string MediaRoot = Path.Combine(Path.GetPathRoot(TestEnvironment.BaseDirectory), "_aatabbymedia");

        public SyncTests()
        {
            Hosts.ResetLocalApi();
            if (Directory.Exists(MediaRoot)) Directory.Delete(MediaRoot, true);
            // Creates a PhidgetService deployment with an empty exe and a config whose
            // HubSerialNumber is 0, so that folder exists before each sync; the different hub
            // serial asserted later therefore comes from the cloud.
            var phidgetService = Path.Combine(Path.GetPathRoot(TestEnvironment.BaseDirectory), "Deployments", "Services", "PhidgetService", "1.0.0.0");
            Directory.CreateDirectory(phidgetService);
            File.WriteAllText(Path.Combine(phidgetService, "SELDELOR.ABBY.PhidgetService.exe"), string.Empty);
            File.WriteAllText(Path.Combine(phidgetService, "SELDELOR.ABBY.PhidgetService.exe.config"), "<configuration><appSettings><add key=\"HubSerialNumber\" value=\"0\" /></appSettings></configuration>");
            // The first path segment is the container and the rest is the blob name, so
            // r-12/ImagesPersonal/wedding.jpg becomes blob ImagesPersonal/wedding.jpg in container
            // r-12; the body names the full path so a test can tell which blob a downloaded file
            // came from, and overwrite is on so reruns replace earlier uploads.
            foreach (var blob in new[] { "shared/Music/moonlight.mp3", "k-7/ImagesGeneral/garden.jpg", "r-12/ImagesPersonal/wedding.jpg", "r-13/ImagesPersonal/boat.jpg", "thumbnails/k-7/ImagesGeneral/garden.jpg", "thumbnails/r-12/ImagesPersonal/wedding.jpg", "thumbnails/r-13/ImagesPersonal/boat.jpg" })
            {
                var container = new BlobContainerClient("UseDevelopmentStorage=true", blob.Split('/')[0]);
                container.CreateIfNotExists();
                container.GetBlobClient(blob.Substring(blob.IndexOf('/') + 1)).Upload(new BinaryData("content of " + blob), true);
            }
        }

        private static void RunSync()
        {
            // Invokes the non-public static Main on this thread; the null argument list only fits
            // a Main with no parameters, and anything Main throws surfaces wrapped in a
            // TargetInvocationException.
            var program = Assembly.Load("SELDELOR.ZALVELIX.Sync").GetType("SELDELOR.ZALVELIX.Sync.Program");
            program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }

        /// <summary>
        /// Returns each file as a path relative to MediaRoot, with the separator cut off, sorted so
        /// whole arrays can be compared; it throws if MediaRoot does not exist.
        /// </summary>
        private static string[] MediaFiles() => Directory.GetFiles(MediaRoot, "*", SearchOption.AllDirectories).Select(f => f.Substring(MediaRoot.Length + 1)).OrderBy(f => f).ToArray();

        [Fact]
        public void Sync_BringsTheCloudsKioskDataAndMediaOntoTheKioskAndRemovesWhatTheCloudDropped()
        {
            var cloudData = Hosts.StartCloud();
            var logBefore = TestEnvironment.ReadEventLog("Abby Media Sync").Length;

            RunSync();

            var kiosk = new KioskLocalClient().Get();
            Assert.Equal((7, "Elm House Kiosk", 512345), (kiosk.KioskId, kiosk.Name, kiosk.HubSerialNumber.Value));
            Assert.Equal(new[] { 12, 13 }, new ResidentsClient().Get().Select(r => r.Id));
            Assert.Equal(31, new AmbientInvitationsClient().Get().Single().Id);
            Assert.Equal("Community Playlist", new TextResourcesClient().GetByType(2).Text);
            Assert.Equal("Songs to listen to", new MediaPathTypesClient().Get().Single(pt => pt.Id == 1).LongDescription);
            // By these paths, container k-7 maps to Profiles/0, r-12 and r-13 map to Profiles/12
            // and 13, shared maps to SharedLibrary, and each thumbnails blob maps to a thumbnail
            // subfolder beside its image.
            Assert.Equal(new[] { "Profiles/0/ImagesGeneral/garden.jpg", "Profiles/0/ImagesGeneral/thumbnail/garden.jpg", "Profiles/12/ImagesPersonal/thumbnail/wedding.jpg", "Profiles/12/ImagesPersonal/wedding.jpg",
                "Profiles/13/ImagesPersonal/boat.jpg", "Profiles/13/ImagesPersonal/thumbnail/boat.jpg", "SharedLibrary/Music/moonlight.mp3" }, MediaFiles());
            Assert.Equal("content of r-12/ImagesPersonal/wedding.jpg", File.ReadAllText(Path.Combine(MediaRoot, "Profiles", "12", "ImagesPersonal", "wedding.jpg")));
            Assert.Equal(5, new MediaFilesClient().GetCombinedBase().Count());
            // The sync writes back to the cloud's data file, clearing the kiosk's modified flag
            // and setting a media sync date.
            var cloudKiosk = JObject.Parse(File.ReadAllText(cloudData))["kiosks"][0];
            Assert.False((bool)cloudKiosk["isModified"]);
            Assert.NotNull((string)cloudKiosk["mediaSyncDate"]);
            Assert.Contains("Resident 'Ben Shaw' was added", TestEnvironment.ReadEventLog("Abby Media Sync").Substring(logBefore));
            Assert.Contains(@"Profiles/13/ImagesPersonal/boat.jpg", TestEnvironment.ReadEventLog("Abby Media Sync").Substring(logBefore));

            // The second cloud drops the last resident and the profile and container-media entries
            // with these ids; after the next run, resident 13, its boat image and the garden image
            // are gone.
            Hosts.StartCloud(sync =>
            {
                ((JArray)sync["residents"]).Last.Remove();
                foreach (var profile in sync["profiles"].Where(p => (int)p["mediaFileId"] == 104 || (int)p["mediaFileId"] == 102).ToArray()) profile.Remove();
                foreach (var media in sync["containerMedia"].Where(m => (int)m["containerId"] == 4 || (int)m["containerId"] == 2).ToArray()) media.Remove();
            });
            // A token that expires now cannot be reused, so the second run has to get a new one
            // from the newly started cloud.
            new KioskLocalClient().UpdateToken(new ZALVELIX.ApiClient.Models.AccessTokenModel { AccessToken = "expired", TokenExpiryDate = DateTime.Now });
            RunSync();

            Assert.Equal(new[] { 12 }, new ResidentsClient().Get().Select(r => r.Id));
            Assert.Equal(new[] { "Profiles/12/ImagesPersonal/thumbnail/wedding.jpg", "Profiles/12/ImagesPersonal/wedding.jpg", "SharedLibrary/Music/moonlight.mp3" }, MediaFiles());
            Assert.Equal(new[] { "moonlight.mp3", "moonlight.mp3", "wedding.jpg" }, new MediaFilesClient().GetCombinedBase().Select(f => f.Filename).OrderBy(f => f));
        }

        [Theory]
        [InlineData("profiles", null, "Profiles collection is null.")]
        [InlineData("profiles", "[]", "Profiles collection is empty.")]
        [InlineData("containers", "[]", "Container collection is empty.")]
        [InlineData("containerMedia", "[]", "Container media collection is empty.")]
        [InlineData("errorMessage", "\"Kiosk is disabled\"", "Kiosk is disabled")]
        public void Sync_WithSyncDataItRejects_LogsTheReasonAndChangesNothing(string member, string value, string reason)
        {
            // A null value sets the member to JSON null rather than removing it; any other value
            // is parsed as JSON, so strings arrive quoted.
            Hosts.StartCloud(sync => sync[member] = value == null ? null : JToken.Parse(value));
            var logBefore = TestEnvironment.ReadEventLog("Abby Media Sync").Length;

            RunSync();

            Assert.Contains("GetSyncData: " + reason, TestEnvironment.ReadEventLog("Abby Media Sync").Substring(logBefore));
            Assert.Empty(new ResidentsClient().Get());
            Assert.Null(new KioskLocalClient().Get().Name);
            // The constructor deleted MediaRoot, so its absence shows that nothing was downloaded.
            Assert.False(Directory.Exists(MediaRoot));
        }
    }
}
