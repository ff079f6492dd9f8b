/*
 * Drives the configs, config details and phidget type routes of the in-memory Web API through
 * LocalApi, and each test starts from a reset database. Config details need a phidget, a style
 * type and a response type, so those tests first write them with Seed.ResponseTypeAndPhidget. A
 * POST answers with the new row's id as its JSON body, which the tests cast to int and reuse in
 * later URLs and bodies.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace SELDELOR.Tests.Api
{
    public class ConfigsControllerTests
    {
        [Fact]
        public void Activate_MakesOneConfigTheActiveOneWithItsDetails()
        {
            TestEnvironment.ResetDatabase();
            Seed.ResponseTypeAndPhidget();
            var first = (int)LocalApi.Send(HttpMethod.Post, "api/Configs", new { Description = "Day", IsActiveEventLog = true });
            var second = (int)LocalApi.Send(HttpMethod.Post, "api/Configs", new { Description = "Night" });
            // The detail goes on the second config only, so the single detail checked later also
            // shows that the active config's details are loaded with it. PhidgetId,
            // PhidgetStyleTypeId and ResponseTypeId of 1 point at the seeded rows.
            LocalApi.Send(HttpMethod.Post, "api/ConfigDetails", new { ConfigId = second, PhidgetId = 1, PhidgetStyleTypeId = 1, ResponseTypeId = 1, Description = "Play music", Location = "Left" });

            // Activating the first config and then the second checks that activation moves from
            // one config to the other, not only that it sets a flag.
            LocalApi.Get($"api/Configs/{first}/activate");
            Assert.Equal("Day", (string)LocalApi.Get("api/Configs/active/details")["description"]);
            LocalApi.Get($"api/Configs/{second}/activate");

            var active = LocalApi.Get("api/Configs/active/details");
            Assert.Equal(("Night", true), ((string)active["description"], (bool)active["isActive"]));
            var detail = active["configDetails"].Single();
            // Button is the type created with the seeded phidget and Momentary is the seeded style
            // type; Audio comes from category 2, which the seeded response type names.
            Assert.Equal(("Button", "Momentary", "Audio"), ((string)detail["phidget"]["phidgetType"]["description"], (string)detail["phidgetStyleType"]["description"], (string)detail["responseType"]["responseTypeCategory"]["description"]));
            Assert.False((bool)LocalApi.Get($"api/Configs/{first}")["isActive"]);
            Assert.Equal(2, (int)LocalApi.Get("api/Configs/count"));
            // The description filter answers with one object, not an array, so the id is read
            // straight off the token.
            Assert.Equal(first, (int)LocalApi.Get("api/Configs?description=Day")["id"]);
        }

        [Fact]
        public void ConfigDetails_PutCopiesTheEditableFieldsAndDeleteRemovesTheDetail()
        {
            TestEnvironment.ResetDatabase();
            Seed.ResponseTypeAndPhidget();
            var configId = (int)LocalApi.Send(HttpMethod.Post, "api/Configs", new { Description = "Day" });
            var id = (int)LocalApi.Send(HttpMethod.Post, "api/ConfigDetails", new { ConfigId = configId, PhidgetId = 1, PhidgetStyleTypeId = 1, ResponseTypeId = 1, Description = "Play" });

            // The body names ConfigId 99, yet the assertion below expects the original config, so
            // the PUT keeps the detail's config link and copies only the other fields.
            LocalApi.Send(HttpMethod.Put, $"api/ConfigDetails/{id}", new { ConfigId = 99, PhidgetId = 1, PhidgetStyleTypeId = 1, ResponseTypeId = 1, Description = "Play louder", Location = "Right" });

            var detail = LocalApi.Get($"api/ConfigDetails/{id}");
            Assert.Equal(("Play louder", "Right", configId), ((string)detail["description"], (string)detail["location"], (int)detail["configId"]));
            LocalApi.Send(HttpMethod.Delete, $"api/ConfigDetails/{id}");
            Assert.Empty(LocalApi.Get("api/ConfigDetails"));
        }

        [Fact]
        public void PhidgetTypes_AreCreatedRenamedAndDeletedThroughTheirRoutes()
        {
            TestEnvironment.ResetDatabase();
            // No seed is needed here, because a phidget type is the only row this test touches.
            var id = (int)LocalApi.Send(HttpMethod.Post, "api/PhidgetTypes", new { Description = "Button" });

            LocalApi.Send(HttpMethod.Put, $"api/PhidgetTypes/{id}", new { Description = "Rotation sensor" });
            Assert.Equal("Rotation sensor", (string)LocalApi.Get($"api/PhidgetTypes/{id}")["description"]);
            LocalApi.Send(HttpMethod.Delete, $"api/PhidgetTypes/{id}");

            Assert.Empty(LocalApi.Get("api/PhidgetTypes"));
        }
    }
}
