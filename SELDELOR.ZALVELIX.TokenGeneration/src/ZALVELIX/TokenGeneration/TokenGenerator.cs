/*
 * Supplies a bearer token, reusing the one stored in the local kiosk record while more than ten
 * minutes of its lifetime remain, and otherwise fetching a new one with an OAuth
 * client-credentials POST and saving it back. GetToken drives the flow: it reads the stored
 * record, asks IsValid about its expiry, and when the token is stale or has no expiry it calls
 * GenerateToken and then UpdateToken. The constructor builds the auth client and request once from
 * app settings, and every regeneration reuses them. Exceptions are written to the system event
 * log, and GetToken returns null instead of throwing.
 */
using RestSharp;
using SELDELOR.Abby.SystemEventLogging;
using System.Configuration;
using System.Diagnostics;
using SELDELOR.ZALVELIX.ApiClient.Clients;
using System;
using SELDELOR.ZALVELIX.ApiClient.Models;
using SELDELOR.Abby.TokenGeneration;


namespace SELDELOR.ZALVELIX.TokenGeneration
{
    public class TokenGenerator
    {
        private readonly RestClient _authClient;
        private readonly RestRequest _authRequest;
        /// <summary>
        /// Both the source of the cached token and the place a newly generated one is written back
        /// to.
        /// </summary>
        private readonly IKioskLocalClient _kioskClient;

        public TokenGenerator()
        {
            _kioskClient = new KioskLocalClient();

            string? baseUrl = ConfigurationManager.AppSettings["ApiBaseUrl"];
            _authClient = new RestClient(baseUrl!);
            _authRequest = new RestRequest("token", Method.Post);
            Auth0Credentials credentials = new()
            {
                client_id = ConfigurationManager.AppSettings["ClientId"],
                client_secret = ConfigurationManager.AppSettings["ClientSecret"],
                audience = ConfigurationManager.AppSettings["Audience"],
                grant_type = "client_credentials"
            };
            // The body is attached once, so every GenerateToken call posts the same credentials,
            // and settings changed after construction are not picked up.
            _ = _authRequest.AddJsonBody(credentials, "application/json");
        }

        /// <summary>
        /// Never throws: any failure is logged and null is returned instead.
        /// </summary>
        public string? GetToken()
        {
            // Token.
            string? token = null;

            try
            {
                // Get latest token. 
                KioskLocal kioskLocal = _kioskClient.Get();

                // Validate token. 
                if (kioskLocal.TokenExpiryDate != null)
                {
                    // If this conversion throws, the catch below logs the error and null is
                    // returned. No fresh token is fetched in that case.
                    if (IsValid(Convert.ToDateTime(kioskLocal.TokenExpiryDate)))
                    {
                        token = kioskLocal.AccessToken!;
                    }
                    else
                    {
                        // Regenerate token.
                        AccessTokenModel accessToken = GenerateToken();
                        // GenerateToken never throws and returns a model with a null AccessToken
                        // on any failure. Throwing here moves control to the catch, so nothing is
                        // saved and the caller gets null.
                        if (accessToken.AccessToken == null)
                            throw new ApplicationException("No token was generated.");

                        // Save token. 
                        _kioskClient.UpdateToken(accessToken);

                        // Return token. 
                        token = accessToken.AccessToken!;
                    }
                }
                else
                {
                    // Regenerate token.
                    AccessTokenModel accessToken = GenerateToken();
                    if (accessToken.AccessToken == null)
                        throw new ApplicationException("No token was generated.");

                    // Save token. 
                    _kioskClient.UpdateToken(accessToken);

                    // Return token. 
                    token = accessToken.AccessToken!;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from reading or saving the stored token end up here and leave null
                // in place.
                SystemEventLogger.WriteEntry("InitializeToken: " + ex.Message, SystemEventLogType.Ocr, EventLogEntryType.Error);
            }

            // Return token. 
            return token;
        }

        private AccessTokenModel GenerateToken()
        {
            AccessTokenModel accessToken = new AccessTokenModel();

            // Blocking on .Result wraps failures in an AggregateException, so the catch prefers
            // the inner exception's message.
            try
            {
                //Call the api and get the response
                var authResponse = _authClient.ExecuteAsync(_authRequest).Result;

                //Get the response content
                var content = authResponse.Content;

                // Validate.
                if (content != null)
                {
                    // Matching ignores case, so JSON names in any casing fill TokenModel. Null
                    // content or a null result skips the block and returns the empty model without
                    // logging anything.
                    var tokenRetrieved = System.Text.Json.JsonSerializer.Deserialize<TokenModel>(content,
                        new System.Text.Json.JsonSerializerOptions
                        {
                            PropertyNameCaseInsensitive = true
                        });

                    // Validate.
                    if (tokenRetrieved != null)
                    {
                        // The expiry uses local time, matching IsValid's comparison. For example,
                        // a time of 09:15:30.7 with expires_in "3600" gives 10:15:30, because the
                        // string round-trip drops fractional seconds. A non-numeric expires_in
                        // throws, and the catch below logs it.
                        string? tokenExpiryDate = DateTime.Now.AddSeconds(int.Parse(tokenRetrieved.expires_in)).ToString("yyyy-MM-dd HH:mm:ss");

                        accessToken = new()
                        {
                            AccessToken = tokenRetrieved.access_token,
                            TokenExpiryDate = DateTime.Parse(tokenExpiryDate)
                        };

                        // Log.
                        SystemEventLogger.WriteEntry("Token generated.", SystemEventLogType.Ocr, EventLogEntryType.Information);
                    }
                }
            }
            catch (Exception ex)
            {
                // Get exception message.
                string exceptionMessage = ex.InnerException?.Message != null ? ex.InnerException.Message : ex.Message;

                // Log.
                SystemEventLogger.WriteEntry("GenerateToken: " + exceptionMessage, SystemEventLogType.Ocr, EventLogEntryType.Error);
            }

            // Return token. 
            return accessToken;
        }

        /// <summary>
        /// Counts a token as valid only if its expiry minus ten minutes is not earlier than now.
        /// For an expiry of 12:00, a current time of 11:49 passes, but 11:51 fails and triggers
        /// regeneration. If subtracting the minutes goes out of range, the error is logged and
        /// false is returned.
        /// </summary>
        private static bool IsValid(DateTime expiryDate)
        {
            try
            {
                // Set the allowed minutes to be subtracted.
                double minutes = -10;

                // Update date time. 
                expiryDate = expiryDate.AddMinutes(minutes);

                // Validate the token expiry. 
                if (expiryDate >= DateTime.Now)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("IsValid: " + ex.Message, SystemEventLogType.Ocr, EventLogEntryType.Error);
            }

            // Return value.
            return false;
        }
    }
}
