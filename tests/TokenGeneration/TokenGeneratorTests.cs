/*
 * Checks TokenGenerator.GetToken against the kiosk token stored in the local API and a freshly
 * started cloud. A missing token, or one expiring within ten minutes, is fetched and stored; a
 * longer-lived token is reused; and when no token can be read, the result is null.
 */
using System;
using SELDELOR.Tests.ApiClient;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using SELDELOR.ZALVELIX.ApiClient.Models;
using SELDELOR.ZALVELIX.TokenGeneration;
using Xunit;

namespace SELDELOR.Tests.TokenGeneration
{
    public class TokenGeneratorTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a reset local API and a
        /// new cloud.
        /// </summary>
        public TokenGeneratorTests()
        {
            Hosts.ResetLocalApi();
            Hosts.StartCloud();
        }

        [Fact]
        public void GetToken_WithNoStoredToken_GetsOneFromTheCloudAndStoresIt()
        {
            var token = new TokenGenerator().GetToken();

            var kiosk = new KioskLocalClient().Get();
            Assert.Equal(32, token.Length);
            Assert.Equal(token, kiosk.AccessToken);
            // The window from 23 to 25 hours accepts an expiry about a day ahead without depending
            // on exact timing.
            Assert.InRange(kiosk.TokenExpiryDate.Value, DateTime.Now.AddHours(23), DateTime.Now.AddHours(25));
        }

        [Fact]
        public void GetToken_WithAStoredTokenValidForMoreThanTenMinutes_ReusesIt()
        {
            new KioskLocalClient().UpdateToken(new AccessTokenModel { AccessToken = "stored", TokenExpiryDate = DateTime.Now.AddMinutes(11) });

            Assert.Equal("stored", new TokenGenerator().GetToken());
        }

        [Fact]
        public void GetToken_WithAStoredTokenExpiringWithinTenMinutes_ReplacesIt()
        {
            new KioskLocalClient().UpdateToken(new AccessTokenModel { AccessToken = "stored", TokenExpiryDate = DateTime.Now.AddMinutes(9) });

            var token = new TokenGenerator().GetToken();

            Assert.NotEqual("stored", token);
            Assert.Equal(token, new KioskLocalClient().Get().AccessToken);
        }

        [Fact]
        public void GetToken_WhenTheStoredTokenCannotBeRead_ReturnsNoToken()
        {
            // Deleting every kiosk row leaves no stored token to read.
            Hosts.LocalApiSql("DELETE FROM Kiosks");

            Assert.Null(new TokenGenerator().GetToken());
        }
    }
}
