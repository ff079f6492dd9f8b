/*
 * Starts the ultra-wideband watcher service with two residents and a tag file it reads, then
 * follows what it publishes on a queue as the file and the display status change. A resident whose
 * tag is in the file is announced, while an unknown tag or an inactive display brings an
 * announcement with id 0 and tag 0000.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using SELDELOR.Tests.ApiClient;
using SELDELOR.Tests.MessageQueuing;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.ApiClient.Models;
using Xunit;

namespace SELDELOR.Tests.UltraWideBandWatcher
{
    public class UltraWideBandWatcherServiceTests
    {
        private const string Announcements = @"private$\uwbtagwatcher";
        private const string TagFile = "/tmp/seldelor-tests/nearby.loc";

        private static (int, string) NextAnnouncement()
        {
            var body = Broker.Next(Announcements);
            Assert.NotNull(body);
            var resident = JObject.Parse(body);
            return ((int)resident["Id"], (string)resident["UWBTagId"]);
        }

        [Fact]
        public void Service_AnnouncesTheResidentOfTheNearestTagAndTheCommunityProfileOtherwise()
        {
            Hosts.ResetLocalApi();
            new ResidentsClient().Post(new Resident { Id = 12, FirstName = "Ada", UWBTagId = "a1b2", LanguageId = 2 }, out _);
            new ResidentsClient().Post(new Resident { Id = 13, FirstName = "Ben", UWBTagId = "e5f6" }, out _);
            Directory.CreateDirectory(Path.GetDirectoryName(TagFile));
            // Each line holds a quoted tag id and a distance; the upper-case A1B2 here matches the
            // stored a1b2, and the announcement carries the file's casing.
            File.WriteAllText(TagFile, "\"A1B2\",0.8\n\"C3D4\",2.5\n");
            Broker.Purge(Announcements);

            new ZALVELIX.UltraWideBandWatcherService.UltraWideBandWatcherService();

            Assert.Equal((12, "A1B2"), NextAnnouncement());
            // No second announcement arrives within 2500 ms while the file stays unchanged.
            Assert.Null(Broker.Next(Announcements, 2500));
            File.WriteAllText(TagFile, "\"FFFF\",0.5\n");
            Assert.Equal((0, "0000"), NextAnnouncement());
            File.WriteAllText(TagFile, "\"E5F6\",0.5\n");
            // Resident 13 was posted without a LanguageId, yet the announcement carries 1.
            Assert.Equal(1, (int)JObject.Parse(Broker.Next(Announcements))["LanguageId"]);
            File.WriteAllText(TagFile, "\"A1B2\",0.5\n");
            Assert.Equal((12, "A1B2"), NextAnnouncement());
            // Setting the display inactive brings the id 0 announcement back.
            Broker.Publish(@"private$\uwbtagdisplaystatus", "{\"IsActive\":false}");
            Assert.Equal((0, "0000"), NextAnnouncement());
        }
    }
}
