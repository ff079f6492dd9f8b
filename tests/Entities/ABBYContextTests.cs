/*
 * Round-trips the Entity Framework context against a freshly reset database. One test puts an
 * entity into every DbSet, linked through their navigations, saves them in one call and reads each
 * back in a new context with Include. Reading in a second context means the values come from the
 * database and not from objects the first context still tracks. Several assertions rely on lookup
 * rows the reset database already holds, such as activity type names, sync item types, text
 * resources and category counts. The second test checks that the ambient-invitation service keeps
 * the caller's Id.
 */
using System;
using System.Data.Entity;
using System.Linq;
using SELDELOR.ZALVELIX.API.Services;
using SELDELOR.ZALVELIX.Entities;
using Xunit;

namespace SELDELOR.Tests.Entities
{
    public class ABBYContextTests
    {
        [Fact]
        public void EveryDbSet_IsWrittenAndReadBackWithItsNavigations()
        {
            TestEnvironment.ResetDatabase();
            // One timestamp is reused for every date column so that each one can be compared
            // against it after reading back.
            var date = new DateTime(2026, 3, 4, 5, 6, 7);
            using (var context = new ABBYContext())
            {
                var resident = new Resident { Id = 12, FirstName = "Ada", LastName = "Lovelace", Gender = "F", LanguageId = 2, BluetoothBeaconId = 7, UWBTagId = "tag-7", GameDifficultyLevel = 3, ProfilePicture = new byte[] { 1, 2 }, DateCreated = date, DateUpdated = date };
                // This one response type object is shared by the config detail, the public file
                // and the resident file, so it is inserted as one row referenced three times.
                var responseType = new ResponseType { Description = "Music", ResponseTypeCategoryId = 2, InteractiveActivityTypeId = 1, IsRandom = true, IsRotational = true };
                // The phidget, its type, the output, the style type and the response type are all
                // new objects in the graph, so adding the config below inserts them too.
                var detail = new ConfigDetail { Phidget = new Phidget { Description = "Button 1", PhidgetType = new PhidgetType { Description = "Button" } }, PhidgetOutput = new PhidgetOutput(), PhidgetStyleType = new PhidgetStyleType { Description = "Momentary", IsIncremental = true }, ResponseType = responseType, Description = "Play music", Location = "Left" };
                context.Config.Add(new Config { Description = "Main", IsActive = true, IsActiveEventLog = true, ConfigDetails = new[] { detail } });
                // The same resident object is reused in the logs and the resident file, so only
                // one resident row is written, which is why Resident.Single() later finds Id 12.
                context.ActiveResidentEventLog.Add(new ActiveResidentEventLog { Resident = resident, Description = "active", DateEntry = date });
                context.ActivityEventLog.Add(new ActivityEventLog { Resident = resident, ConfigDetail = detail, Description = "played", DateEntry = date });
                // Only the type Id is set here; the description "Painting Activity" read back
                // comes from a lookup row, just as the response type's InteractiveActivityTypeId 1
                // reads back as "Matching Game".
                context.InteractiveActivityEventLog.Add(new InteractiveActivityEventLog { Resident = resident, InteractiveActivityTypeId = 2, Description = "painted", DifficultyLevel = 2, IsSuccess = true, DateEntry = date });
                context.SyncEventLog.Add(new SyncEventLog { SyncEventLogTypeId = 1, SyncEventLogItemTypeId = 2, Item = "Profiles/1", DateEntry = date });
                context.PublicMediaFile.Add(new PublicMediaFile { MediaPathTypeId = 1, ResponseType = responseType, Filename = "a.mp3", Title = "A", IsLinked = true, DateAdded = date, PublicThumbnail = new PublicThumbnail { Image = new byte[] { 3 } } });
                context.ResidentMediaFile.Add(new ResidentMediaFile { Resident = resident, MediaPathTypeId = 4, ResponseType = responseType, Filename = "b.jpg", Title = "B", DateAdded = date, ResidentThumbnail = new ResidentThumbnail { Image = new byte[] { 4 } } });
                // Stored through the context directly, a null IsExecuteRandom stays null; the
                // service test below stores the same null input differently.
                context.AmbientInvitation.Add(new AmbientInvitation { Message = "Hello", IsExecuteRandom = null });
                context.UserRole.Add(new UserRole { User = new User { Username = "admin", Password = "x" }, Role = new Role { Description = "Admin" } });
                context.ActiveResident.Add(new ActiveResident { ResidentId = 1 });
                // The kiosk is read back filtered on KioskId 22 rather than with a plain Single().
                context.Kiosk.Add(new Kiosk { Name = "K2", KioskId = 22, LanguageId = 1, Identifier = 5, HubSerialNumber = 9, Facility = "F", AccessToken = "t", TokenExpiryDate = date, KioskTagIds = new[] { new KioskTagId { TagId = "T1" } } });
                // A single SaveChanges writes the whole graph, and Entity Framework orders the
                // inserts so that referenced rows exist first.
                context.SaveChanges();
            }

            using (var context = new ABBYContext())
            {
                // An EF6 Include with Select reaches navigations on each item of the ConfigDetails
                // collection; every path is listed so that each navigation checked below is loaded
                // in this one query.
                var config = context.Config.Include(c => c.ConfigDetails.Select(d => d.Phidget.PhidgetType)).Include(c => c.ConfigDetails.Select(d => d.PhidgetOutput))
                    .Include(c => c.ConfigDetails.Select(d => d.PhidgetStyleType)).Include(c => c.ConfigDetails.Select(d => d.ResponseType.ResponseTypeCategory))
                    .Include(c => c.ConfigDetails.Select(d => d.ResponseType.InteractiveActivityType)).Single();
                var detail = config.ConfigDetails.Single();
                Assert.Equal(("Button", true, "Audio", "Matching Game"), (detail.Phidget.PhidgetType.Description, detail.PhidgetStyleType.IsIncremental, detail.ResponseType.ResponseTypeCategory.Description, detail.ResponseType.InteractiveActivityType.Description));
                Assert.NotNull(detail.PhidgetOutput);
                var activeLog = context.ActiveResidentEventLog.Include(l => l.Resident).Single();
                Assert.Equal(("Ada", "tag-7", 7, date), (activeLog.Resident.FirstName, activeLog.Resident.UWBTagId, activeLog.Resident.BluetoothBeaconId, activeLog.DateEntry));
                Assert.Equal("Play music", context.ActivityEventLog.Include(l => l.ConfigDetail).Include(l => l.Resident).Single().ConfigDetail.Description);
                Assert.Equal("Painting Activity", context.InteractiveActivityEventLog.Include(l => l.InteractiveActivityType).Include(l => l.Resident).Single().InteractiveActivityType.Description);
                Assert.Equal("Folder", context.SyncEventLog.Include(l => l.SyncEventLogItemType).Single().SyncEventLogItemType.Description);
                var publicFile = context.PublicMediaFile.Include(f => f.MediaPathType.MediaPathTypeCategory).Include(f => f.ResponseType).Include(f => f.PublicThumbnail).Single();
                Assert.Equal(("Music", "Audio", (byte)3), (publicFile.MediaPathType.Path, publicFile.MediaPathType.MediaPathTypeCategory.Description, publicFile.PublicThumbnail.Image[0]));
                var residentFile = context.ResidentMediaFile.Include(f => f.Resident).Include(f => f.MediaPathType).Include(f => f.ResponseType).Include(f => f.ResidentThumbnail).Single();
                Assert.Equal(("Ada", "ImagesPersonal", (byte)4), (residentFile.Resident.FirstName, residentFile.MediaPathType.Path, residentFile.ResidentThumbnail.Image[0]));
                Assert.Null(context.AmbientInvitation.Single().IsExecuteRandom);
                var userRole = context.UserRole.Include(r => r.User).Include(r => r.Role).Single();
                Assert.Equal(("admin", "Admin"), (userRole.User.Username, userRole.Role.Description));
                Assert.Equal(1, context.ActiveResident.Single().ResidentId);
                Assert.Equal(12, context.Resident.Single().Id);
                var kiosk = context.Kiosk.Include(k => k.KioskTagIds).Single(k => k.KioskId == 22);
                Assert.Equal(("T1", (int?)9, (DateTime?)date), (kiosk.KioskTagIds.Single().TagId, kiosk.HubSerialNumber, kiosk.TokenExpiryDate));
                // Type 2 holds the seeded text "Kiosk Playlist" in a fresh database.
                Assert.Equal("Kiosk Playlist", context.TextResource.Include(t => t.TextResourceType).Single(t => t.TextResourceTypeId == 2).Text);
                // These two counts check the lookup rows a reset database holds: three sync event
                // log types and five response type categories.
                Assert.Equal(3, context.SyncEventLogType.Count());
                Assert.Equal(5, context.ResponseTypeCategory.Count());
            }
        }

        [Fact]
        public void AmbientInvitationPost_KeepsTheCallersIdThroughTheIdentityInsert()
        {
            TestEnvironment.ResetDatabase();
            using (var context = new ABBYContext())
            {
                // Result blocks until the service's task completes; the service returns the Id it
                // stored, and the caller's Id 42 is passed in.
                var id = new AmbientInvitationService(context).Post(new AmbientInvitation { Id = 42, Message = "It's tea time", IsExecuteRandom = null }).Result;

                Assert.Equal(42, id);
            }
            using (var context = new ABBYContext())
            {
                var stored = context.AmbientInvitation.Single();
                // Posted with IsExecuteRandom null through the service, the invitation reads back
                // as true, unlike the direct context add in the first test, which keeps null.
                Assert.Equal((42, "It's tea time", (bool?)true), (stored.Id, stored.Message, stored.IsExecuteRandom));
            }
        }
    }
}
