/*
 * Tests the lookup tables that the reset database already fills: media path types, interactive
 * activity types and text resources. Updates are posted as arrays to the descriptions or text
 * routes. The counts read back afterwards show that an update adds no rows and that a delete
 * removes exactly one.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace SELDELOR.Tests.Api
{
    public class LookupControllersTests
    {
        [Fact]
        public void MediaPathTypes_DescriptionsAreUpdatedAndATypeIsDeletedByItsShortKey()
        {
            TestEnvironment.ResetDatabase();

            // The array holds one update, which is matched to media path type 1 by its Id.
            LocalApi.Send(HttpMethod.Post, "api/MediaPathTypes/descriptions", new[] { new { Id = 1, Description = "Songs", ShortDescription = "S", LongDescription = "All songs", SummaryLabel = "Song", SummaryLabelPlural = "Songs", SortOrder = 7 } });
            var music = LocalApi.Get("api/MediaPathTypes/1");
            Assert.Equal(("Songs", "All songs", 7, "Audio"), ((string)music["description"], (string)music["longDescription"], (int)music["sortOrder"], (string)music["mediaPathTypeCategory"]["description"]));
            // Nine of the reset media path types are flagged as system types.
            Assert.Equal(9, LocalApi.Get("api/MediaPathTypes?isSystem=true").Count());

            // The delete answers with an empty body, which Send parses as JSON null, so the string
            // cast gives null.
            Assert.Null((string)LocalApi.Send(HttpMethod.Delete, "api/MediaPathTypes/15"));

            // Fourteen remain after deleting type 15, so the reset holds fifteen.
            Assert.Equal(14, LocalApi.Get("api/MediaPathTypes").Count());
        }

        [Fact]
        public void InteractiveActivityTypes_DescriptionsAreUpdated()
        {
            TestEnvironment.ResetDatabase();

            LocalApi.Send(HttpMethod.Post, "api/InteractiveActivityTypes/descriptions", new[] { new { Id = 2, Description = "Finger painting" } });

            Assert.Equal("Finger painting", (string)LocalApi.Get("api/InteractiveActivityTypes/2")["description"]);
            Assert.Equal(3, LocalApi.Get("api/InteractiveActivityTypes").Count());
        }

        [Fact]
        public void TextResources_TextIsUpdatedByTypeAndReadBackByType()
        {
            TestEnvironment.ResetDatabase();

            // Text is matched by TextResourceTypeId, not by a row id, and is read back through the
            // type route.
            LocalApi.Send(HttpMethod.Post, "api/TextResources/text", new[] { new { TextResourceTypeId = 2, Text = "Our playlist" } });

            var label = LocalApi.Get("api/TextResources/type/2");
            Assert.Equal(("Our playlist", "Kiosk Playlist Label"), ((string)label["text"], (string)label["textResourceType"]["description"]));
            // The count stays at the nine rows that the reset writes.
            Assert.Equal(9, LocalApi.Get("api/TextResources").Count());
        }
    }
}
