/*
 * Exercises the local API clients against the hosted Web API, each test starting from an emptied
 * database that the API recreates on its next request. Each test writes through one or two clients
 * and then reads back through Get, so the write route and the read route are checked together.
 * Several fields are gathered into a tuple so that one Assert.Equal compares them all and a
 * failure shows every value side by side.
 */
using System;
using System.Linq;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.ApiClient.Models;
using Xunit;

namespace SELDELOR.Tests.ApiClient
{
    public class LocalClientsTests
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so this runs before each one; emptying the
        /// database is what lets later calls such as Get().Single() expect exactly the rows that
        /// test wrote.
        /// </summary>
        public LocalClientsTests() => Hosts.ResetLocalApi();

        [Fact]
        public void KioskLocalClient_UpdatesTheKioskAndItsToken()
        {
            var client = new KioskLocalClient();

            // This client reports success as null, while most of the other clients here report it
            // as true.
            Assert.Null(client.Update(new KioskLocal { Name = "K7", KioskId = 7, HubSerialNumber = 5, KioskTagIds = new[] { new KioskTagId { TagId = "T-1" } } }));
            client.UpdateToken(new AccessTokenModel { AccessToken = "abc", TokenExpiryDate = new DateTime(2027, 1, 2, 3, 4, 5) });

            var kiosk = client.Get();
            Assert.Equal((7, 5, "T-1", "abc"), (kiosk.KioskId, kiosk.HubSerialNumber.Value, kiosk.KioskTagIds.Single().TagId, kiosk.AccessToken));
            // DateTime equality compares ticks only and ignores Kind, so this holds when the
            // returned expiry, converted to UTC, reads the same clock time that was sent.
            Assert.Equal(new DateTime(2027, 1, 2, 3, 4, 5), kiosk.TokenExpiryDate.Value.ToUniversalTime());
        }

        [Fact]
        public void MediaFilesClient_PostsPutsListsAndDeletesFiles()
        {
            var client = new MediaFilesClient();

            // The new id comes back through the out parameter; this file belongs to resident 12
            // and carries a one-byte thumbnail.
            Assert.True(client.PostWithThumbnail(new MediaFileThumbnail { ResidentId = 12, MediaPathTypeId = 4, ResponseTypeId = 2, Filename = "a.jpg", Title = "A", Thumbnail = new Thumbnail { Image = new byte[] { 1 } } }, out var photo));
            Assert.True(client.Post(new MediaFileBase { MediaPathTypeId = 1, ResponseTypeId = 1, Filename = "s.mp3", Title = "S", IsLinked = true }, out var song));
            // Only Id and Title are set in this update; the assertion below expects the title to
            // change while IsLinked, set on the post, still reads true.
            Assert.True(client.Put(song, new MediaFileBase { Id = song, Title = "Song" }));
            client.Delete(photo, true);

            // Deleting the photo leaves the song as the only file, which is why Single() is used
            // here.
            var file = client.GetCombinedBase().Single();
            // The song was posted without a resident, so its ResidentId reads back as 0.
            Assert.Equal((song, 0, "Song", true), (file.Id, file.ResidentId, file.Title, file.IsLinked));
        }

        [Fact]
        public void DescriptionClients_UpdateTheLookupDescriptions()
        {
            var pathTypes = new MediaPathTypesClient();
            var activities = new InteractiveActivityTypesClient();

            // Only the description is written; the Path "Music" and the category "Audio" checked
            // below come from rows the fresh database already holds.
            Assert.True(pathTypes.UpdateDescriptions(new[] { new MediaPathTypeDescription { Id = 1, Description = "Songs", SortOrder = 1 } }));
            Assert.True(activities.UpdateDescriptions(new[] { new InteractiveActivityTypeDescription { Id = 3, Description = "Balloons" } }));

            var music = pathTypes.Get().Single(pt => pt.Id == 1);
            Assert.Equal(("Songs", "Music", "Audio"), (music.Description, music.Path, music.MediaPathTypeCategory.Description));
            Assert.Equal("Balloons", activities.Get().Single(a => a.Id == 3).Description);
        }

        [Fact]
        public void AmbientInvitationsClient_KeepsTheIdAndReportsAFailedPostAsFalse()
        {
            var client = new AmbientInvitationsClient();

            // The caller's Id 31 is kept, and the same value is returned through the out
            // parameter.
            Assert.True(client.Post(new AmbientInvitation { Id = 31, Message = "Music?", IsExecuteRandom = true }, out var id));
            // A second post with an Id already in use returns false instead of throwing.
            Assert.False(client.Post(new AmbientInvitation { Id = 31, Message = "Again" }, out _));
            Assert.True(client.Put(31, new AmbientInvitation { Id = 31, Message = "Tea?", IsExecuteRandom = false }));

            var invitation = client.Get().Single();
            Assert.Equal((31, 31, "Tea?", false), (id, invitation.Id, invitation.Message, invitation.IsExecuteRandom));
            Assert.True(client.Delete(31));
            Assert.Empty(client.Get());
        }

        [Fact]
        public void ResidentsClient_PostsPutsAndDeletesResidents()
        {
            var client = new ResidentsClient();

            // Post, Put and Delete on this client all report success as null, not as true.
            Assert.Null(client.Post(new Resident { Id = 12, FirstName = "Ada", LastName = "Moore", UWBTagId = "A1B2", LanguageId = 1 }, out var id));
            Assert.Null(client.Put(id, new Resident { Id = id, FirstName = "Ada", LastName = "Shaw", UWBTagId = "A1B2", ProfilePicture = new byte[] { 7 } }));

            var resident = client.Get().Single();
            Assert.Equal(("Shaw", "A1B2", (byte)7), (resident.LastName, resident.UWBTagId, resident.ProfilePicture[0]));
            // The resident keeps the caller's Id 12 rather than receiving a new one.
            Assert.Equal(12, id);
            Assert.Null(client.Delete(id));
            Assert.Empty(client.Get());
        }

        [Fact]
        public void TextResourcesAndSyncEventLogsClients_UpdateTextsAndPostEntries()
        {
            var texts = new TextResourcesClient();

            // The text is matched by TextResourceTypeId, so the existing resource of type 2 gets
            // the new text.
            Assert.True(texts.UpdateText(new[] { new UpdateTextResource { TextResourceTypeId = 2, Text = "Community Playlist" } }));
            Assert.True(new SyncEventLogsClient().Post(new SyncEventLog { Item = "a.jpg", SyncEventLogTypeId = 1, SyncEventLogItemTypeId = 1 }));

            Assert.Equal("Community Playlist", texts.GetByType(2).Text);
            // The fresh database holds nine text resources, and the update above changes one of
            // them without adding a row, so the count stays at nine.
            Assert.Equal(9, texts.Get().Count());
        }
    }
}
