/*
 * Tests the single kiosk row behind api/kiosks: a PUT of the kiosk fields and a PUT of the token
 * both land on row 1, which GET reads back. A failing PUT reports its error and leaves the stored
 * tag list as it was.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace SELDELOR.Tests.Api
{
    public class KiosksControllerTests
    {
        [Fact]
        public void PutAndPutToken_UpdateTheKioskRowThatGetReturns()
        {
            TestEnvironment.ResetDatabase();

            // The body's KioskId of 22 is a field of the row, not its key: the row read back still
            // has id 1.
            LocalApi.Send(HttpMethod.Put, "api/kiosks", new { Name = "Kiosk 22", KioskId = 22, LanguageId = 2, Identifier = 5, HubSerialNumber = 77, Facility = "Elm House", KioskTagIds = new[] { new { TagId = "T1" }, new { TagId = "T2" } } });
            LocalApi.Send(HttpMethod.Put, "api/kiosks/token", new { AccessToken = "abc", TokenExpiryDate = "2027-01-02T03:04:05Z" });

            var kiosk = LocalApi.Get("api/kiosks");
            Assert.Equal(1, (int)kiosk["id"]);
            Assert.Equal(("Kiosk 22", 22, 77, "Elm House", "abc"), ((string)kiosk["name"], (int)kiosk["kioskId"], (int)kiosk["hubSerialNumber"], (string)kiosk["facility"], (string)kiosk["accessToken"]));
            Assert.Equal(new[] { "T1", "T2" }, kiosk["kioskTagIds"].Select(t => (string)t["tagId"]));
        }

        [Fact]
        public void Put_ThatFailsReturnsItsErrorAndKeepsTheStoredTags()
        {
            TestEnvironment.ResetDatabase();
            LocalApi.Send(HttpMethod.Put, "api/kiosks", new { Name = "Kiosk 22", KioskTagIds = new[] { new { TagId = "T1" } } });

            // Send throws on a failure status, so this error text must arrive as the body of a
            // success response.
            var error = LocalApi.Send(HttpMethod.Put, "api/kiosks", new { Name = "Kiosk 23" });

            Assert.False(string.IsNullOrEmpty((string)error));
            Assert.Equal(new[] { "T1" }, LocalApi.Get("api/kiosks")["kioskTagIds"].Select(t => (string)t["tagId"]));
        }
    }
}
