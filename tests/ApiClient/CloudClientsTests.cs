using System;
using System.Linq;
using System.Security;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using Xunit;

namespace SELDELOR.Tests.ApiClient
{
    public class CloudClientsTests
    {
        [Fact]
        public void KioskClient_FindsTheKioskAndRecordsInstalledLevels()
        {
            Hosts.ResetLocalApi();
            Hosts.StartCloud();
            var client = new KioskClient(Hosts.CloudUrl, Hosts.CloudToken());

            Assert.Equal(7, client.GetByMachineName(Environment.MachineName, 1).Kiosk.Id);
            // Kiosk 7 starts with update levels 3 and 4. Recording level 3 as installed leaves
            // only 4.
            Assert.Equal(new short[] { 3, 4 }, client.GetUpdateLevels(7, 22).UpdateLevels);
            client.PutUpdateLevel(7, 3);
            client.PutActivityLevel(7, 5);
            // An empty or null answer means the sync date was updated without error.
            Assert.True(string.IsNullOrEmpty(client.UpdateMediaSyncDate(7)));

            var levels = client.GetUpdateLevels(7, 22);
            Assert.Equal(new short[] { 4 }, levels.UpdateLevels);
            Assert.Empty(levels.ActivityLevels);
            // An unknown machine name gives back an ErrorMessage instead of throwing.
            Assert.NotNull(client.GetByMachineName("no-such-kiosk", 1).ErrorMessage);
        }

        [Fact]
        public void KioskClient_WithATokenTheCloudDidNotIssue_ThrowsASecurityException()
        {
            Hosts.StartCloud();

            // The cloud did not issue the token 1234, so the call fails with 401, wrapped as the
            // inner exception.
            var ex = Assert.Throws<SecurityException>(() => new KioskClient(Hosts.CloudUrl, "1234").GetByMachineName(Environment.MachineName, 1));

            Assert.Contains("401", ex.InnerException.Message);
        }

        [Fact]
        public void SyncClient_ReadsTheSyncDataAndResetsTheKioskStatus()
        {
            Hosts.ResetLocalApi();
            Hosts.StartCloud();
            var client = new SyncClient(Hosts.CloudUrl, Hosts.CloudToken());

            var data = client.Get(7);
            // The kiosk's ContainerId picks the k-7 container. There are two residents, and the
            // first has tag A1B2.
            Assert.Equal(("k-7", 2, "A1B2"), (data.Containers.Single(c => c.Id == data.Kiosk.ContainerId).Name, data.Residents.Count(), data.Residents.First().UWBTagId));
            Assert.Equal(new DateTime(2026, 2, 1, 9, 0, 0), data.Residents.First().UpdateDate.UtcDateTime);
            // The kiosk starts out marked modified, and the reset clears that mark.
            Assert.True(client.GetKioskStatus(7).IsModified);
            client.ResetKioskStatus(7);
            Assert.False(client.GetKioskStatus(7).IsModified);
            Assert.Equal("iVBORw0KGgo=", client.GetResidentWithPicture(12).PictureBase64);
            // Resident 13 has no picture, so its base64 string is null.
            Assert.Null(client.GetResidentWithPicture(13).PictureBase64);

            // An unknown kiosk gives a 404, which SyncClient wraps in an ApplicationException that
            // asks the caller to check the inner details.
            var ex = Assert.Throws<ApplicationException>(() => client.Get(99));
            Assert.Contains("Check inner details", ex.Message);
            Assert.Contains("404", ex.InnerException.Message);
        }
    }
}
