/*
 * Tests the resident-related routes: residents, the active resident row, ambient invitations and
 * the sync event log. Each test starts from a reset database. Where no route is used to set up or
 * read back a row, the test goes straight through ABBYContext.
 */
using System.Linq;
using System.Net.Http;
using SELDELOR.ZALVELIX.Entities;
using Xunit;

namespace SELDELOR.Tests.Api
{
    public class ResidentControllersTests
    {
        [Fact]
        public void Residents_ArePostedUpdatedAndDeleted()
        {
            TestEnvironment.ResetDatabase();
            var id = (int)LocalApi.Send(HttpMethod.Post, "api/Residents", new { Id = 12, FirstName = "Ada", LastName = "Byron", Gender = "F", LanguageId = 2, UWBTagId = "tag-1", GameDifficultyLevel = 2 });

            // Every editable field changes, and the check below picks last name, tag and
            // difficulty level to confirm that the PUT stored them.
            LocalApi.Send(HttpMethod.Put, $"api/Residents/{id}", new { FirstName = "Ada", LastName = "Lovelace", Gender = "F", LanguageId = 1, UWBTagId = "tag-2", GameDifficultyLevel = 3 });
            var resident = LocalApi.Get("api/Residents").Single();
            // The JSON names are camel case, so UWBTagId is read as uwbTagId.
            Assert.Equal((id, "Lovelace", "tag-2", 3), ((int)resident["id"], (string)resident["lastName"], (string)resident["uwbTagId"], (int)resident["gameDifficultyLevel"]));

            LocalApi.Send(HttpMethod.Delete, $"api/Residents/{id}");
            Assert.Empty(LocalApi.Get("api/Residents"));
        }

        [Fact]
        public void ActiveResident_PutSetsTheResidentOfRowOne()
        {
            TestEnvironment.ResetDatabase();
            // Row 1 is written straight through the context so that the PUT below has a row to
            // update.
            using (var context = new ABBYContext()) { context.ActiveResident.Add(new ActiveResident()); context.SaveChanges(); }

            LocalApi.Send(HttpMethod.Put, "api/ActiveResidents/1", new { Id = 1, ResidentId = 5 });

            Assert.Equal(5, (int)LocalApi.Get("api/ActiveResidents")["residentId"]);
        }

        [Fact]
        public void AmbientInvitations_KeepThePostedIdAndArePutAndDeleted()
        {
            TestEnvironment.ResetDatabase();

            // The POST answers with the Id the body gave, 42, and later routes use that same id.
            Assert.Equal(42, (int)LocalApi.Send(HttpMethod.Post, "api/AmbientInvitations", new { Id = 42, Message = "Tea?", IsExecuteRandom = false }));
            // The body has no Id, and the route's id of 42 picks the row.
            LocalApi.Send(HttpMethod.Put, "api/AmbientInvitations/42", new { Message = "Coffee?", IsExecuteRandom = true });

            var invitation = LocalApi.Get("api/AmbientInvitations/42");
            Assert.Equal(("Coffee?", true), ((string)invitation["message"], (bool)invitation["isExecuteRandom"]));
            LocalApi.Send(HttpMethod.Delete, "api/AmbientInvitations/42");
            Assert.Empty(LocalApi.Get("api/AmbientInvitations"));
        }

        [Fact]
        public void SyncEventLogs_PostStoresTheEntry()
        {
            TestEnvironment.ResetDatabase();

            // The verbatim string keeps the backslashes of the item path as they are.
            var id = (int)LocalApi.Send(HttpMethod.Post, "api/SyncEventLogs", new { Item = @"Profiles\1\Music\a.mp3", SyncEventLogTypeId = 1, SyncEventLogItemTypeId = 1, DateEntry = "2026-05-06T07:08:09" });

            using (var context = new ABBYContext())
            {
                var entry = context.SyncEventLog.Single();
                // The entity's SyncEventLogItemTypeId is a byte, so the expected tuple casts 1 to
                // byte to match the types.
                Assert.Equal((id, @"Profiles\1\Music\a.mp3", (byte)1), (entry.Id, entry.Item, entry.SyncEventLogItemTypeId));
            }
        }
    }
}
