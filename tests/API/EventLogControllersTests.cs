/*
 * Tests the activity, active-resident and interactive-activity event log routes, reading logs by
 * date or by resident, updating them and deleting all of one resident's logs. Each test posts the
 * same two residents through PostResidents and then logs that refer to them. Dates go in as ISO
 * timestamps and are queried as month/day/year, so 2026-05-06 is asked for as 05/06/2026.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace SELDELOR.Tests.Api
{
    public class EventLogControllersTests
    {
        /// <summary>
        /// Posts Ada with Id 12 and Bob with Id 13, both Smith, and returns the ids the API gives
        /// back in that order, so index 0 is Ada and index 1 is Bob.
        /// </summary>
        private static int[] PostResidents()
        {
            return new[] { "Ada", "Bob" }.Select((name, i) => (int)LocalApi.Send(HttpMethod.Post, "api/Residents", new { Id = 12 + i, FirstName = name, LastName = "Smith" })).ToArray();
        }

        [Fact]
        public void ActivityEventLogs_AreReadForADayAndDeletedForOneResident()
        {
            TestEnvironment.ResetDatabase();
            Seed.ResponseTypeAndPhidget();
            var residents = PostResidents();
            var configId = (int)LocalApi.Send(HttpMethod.Post, "api/Configs", new { Description = "Day" });
            LocalApi.Send(HttpMethod.Post, "api/Configs", new { Description = "Night" });
            // configId + 1 is the Night config posted just before, which only holds if the two
            // configs get consecutive ids.
            var detailId = (int)LocalApi.Send(HttpMethod.Post, "api/ConfigDetails", new { ConfigId = configId + 1, PhidgetId = 1, PhidgetStyleTypeId = 1, ResponseTypeId = 1, Description = "Play music" });
            // Posts Bob once and then Ada twice, all at the same time, so three logs fall on the
            // day and Ada's first log is the second one posted.
            foreach (var residentId in new[] { residents[1], residents[0], residents[0] })
                LocalApi.Send(HttpMethod.Post, "api/ActivityEventLogs", new { ResidentId = residentId, ConfigDetailId = detailId, Description = "pressed", DateEntry = "2026-05-06T10:00:00" });

            var day = LocalApi.Get("api/ActivityEventLogs?date=05/06/2026");
            Assert.Equal(3, day.Count());
            // The resident comes back as first and last name joined by a space, and phidgetType
            // carries the phidget's own description (Button 1), not that of its type.
            Assert.Equal((detailId, "Ada Smith", "Button 1", "Audio"), ((int)day[1]["configDetailId"], (string)day[1]["resident"], (string)day[1]["phidgetType"], (string)day[1]["responseTypeCategory"]));

            // Both of Ada's logs go, and only Bob's single log is left in the full list.
            LocalApi.Send(HttpMethod.Delete, $"api/ActivityEventLogs/resident/{residents[0]}");

            Assert.Equal(new[] { residents[1] }, LocalApi.Get("api/ActivityEventLogs").Select(l => (int)l["residentId"]));
        }

        [Fact]
        public void ActiveResidentEventLogs_ArePutAndDeletedForOneResident()
        {
            TestEnvironment.ResetDatabase();
            var residents = PostResidents();
            var id = (int)LocalApi.Send(HttpMethod.Post, "api/ActiveResidentEventLogs", new { ResidentId = residents[0], Description = "became active", DateEntry = "2026-05-06T10:00:00" });
            LocalApi.Send(HttpMethod.Post, "api/ActiveResidentEventLogs", new { ResidentId = residents[0], Description = "again", DateEntry = "2026-05-07T10:00:00" });

            // The body holds only ResidentId, and it moves the May 6 log from Ada to Bob.
            LocalApi.Send(HttpMethod.Put, $"api/ActiveResidentEventLogs/{id}", new { ResidentId = residents[1] });
            Assert.Equal("Bob Smith", (string)LocalApi.Get("api/ActiveResidentEventLogs?date=05/06/2026").Single()["resident"]);
            // Only the May 7 log still belongs to Ada, so the delete leaves just the log that was
            // moved to Bob.
            LocalApi.Send(HttpMethod.Delete, $"api/ActiveResidentEventLogs/resident/{residents[0]}");

            Assert.Equal(id, (int)LocalApi.Get("api/ActiveResidentEventLogs").Single()["id"]);
        }

        [Fact]
        public void InteractiveActivityEventLogs_AreReadForAResidentAndPut()
        {
            TestEnvironment.ResetDatabase();
            var residents = PostResidents();
            // Activity types 1 to 3 are rows the reset database already holds, so no seed is
            // needed.
            var id = (int)LocalApi.Send(HttpMethod.Post, "api/InteractiveActivityEventLogs", new { ResidentId = residents[0], InteractiveActivityTypeId = 1, Description = "matched", DifficultyLevel = 1, IsSuccess = false, DateEntry = "2026-05-06T10:00:00" });
            LocalApi.Send(HttpMethod.Post, "api/InteractiveActivityEventLogs", new { ResidentId = residents[1], InteractiveActivityTypeId = 3, Description = "popped", DateEntry = "2026-05-06T11:00:00" });

            LocalApi.Send(HttpMethod.Put, $"api/InteractiveActivityEventLogs/{id}", new { ResidentId = residents[0], InteractiveActivityTypeId = 2, Description = "painted", DifficultyLevel = 3, IsSuccess = true });

            // The residentId filter returns only Ada's log. The date filter below returns both
            // logs, because both are dated May 6.
            var log = LocalApi.Get($"api/InteractiveActivityEventLogs?residentId={residents[0]}").Single();
            Assert.Equal(id, (int)log["id"]);
            Assert.Equal("painted", (string)LocalApi.Get($"api/InteractiveActivityEventLogs/{id}")["description"]);
            Assert.Equal(2, LocalApi.Get("api/InteractiveActivityEventLogs?date=05/06/2026").Count());
        }
    }
}
