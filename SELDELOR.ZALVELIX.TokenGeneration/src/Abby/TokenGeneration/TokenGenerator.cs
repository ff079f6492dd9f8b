using SELDELOR.Abby.ApiClient.Clients;
using SELDELOR.Abby.ApiClient.Models;
using SELDELOR.Abby.SystemEventLogging;
using RestSharp;
using System;
using System.Configuration;
using System.Diagnostics;

namespace SELDELOR.Abby.TokenGeneration
{
    /// <summary>
    /// Class for generating new tokens, checking expiry of existing tokens, and updating the database
    /// </summary>
    public class TokenGenerator
    {
        private readonly RestClient _authClient;
        private readonly RestRequest _authRequest;
        private readonly IKioskLocalClient _kioskClient;


        /// <summary>
        /// Construtor for building up the auth0 rest client, request, and token request body
        /// </summary>
        public TokenGenerator()
        {
            // Instantiate API Clients here
            _kioskClient = new KioskLocalClient();

            //authClient
            string baseUrl = ConfigurationManager.AppSettings["ApiBaseUrl"];
            _authClient = new RestClient(baseUrl);

            //authRequest
            _authRequest = new RestRequest("token", Method.Post);
            Auth0Credentials data = new Auth0Credentials()
            {
                client_id = ConfigurationManager.AppSettings["ClientId"],
                client_secret = ConfigurationManager.AppSettings["ClientSecret"],
                audience = ConfigurationManager.AppSettings["Audience"],
                grant_type = "client_credentials"
            };
            // The body is built once here and the same request object is reused by every
            // GenerateToken call.
            _authRequest.AddJsonBody(data);
        }

        /// <summary>
        /// Checks the database for an existing token
        /// If token does exist and expiry is valid then return the token
        /// Othwise generate a new token and update the database before 
        /// returning the new token. 
        /// </summary>
        /// <returns>string</returns>
        public string GetToken()
        {
            try
            {
                var result = _kioskClient.Get();
                // A stored token with no expiry date is treated as unusable and replaced.
                if (result.TokenExpiryDate != null)
                {
                    if (IsValid((DateTime)result.TokenExpiryDate))
                    {
                        return result.AccessToken;
                    }
                }
                var generatedToken = GenerateToken();
                if (generatedToken.AccessToken == null)
                    throw new ApplicationException("No token was generated.");
                _kioskClient.UpdateToken(generatedToken);
                return generatedToken.AccessToken;
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("InitializeToken: " + ex.Message, SystemEventLogType.Abby, EventLogEntryType.Error);
            }
            // Any exception above ends here, so callers get null instead of a token.
            return null;
        }


        /// <summary>
        /// Method for generating new tokens
        /// </summary>
        /// <returns></returns>
        private AccessTokenModel GenerateToken()
        {
            var tokenModel = new AccessTokenModel();
            try
            {
                // Blocks on the async call with Result, so failures surface as an
                // AggregateException; the catch logs its inner message.
                var response = _authClient.ExecuteAsync(_authRequest).Result;
                
                var content = response.Content;

                if (content != null)
                {
                    var generatedToken = System.Text.Json.JsonSerializer.Deserialize<TokenModel>(content,
                        new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true });

                    if (generatedToken != null)
                    {
                        // Expiry is local now plus expires_in seconds, e.g. 86400 gives now plus
                        // one day; formatting to whole seconds drops the fraction. A non-numeric
                        // expires_in throws and is logged.
                        var newExpiryDate = DateTime.Now.AddSeconds(int.Parse(generatedToken.expires_in)).ToString("yyyy-MM-dd HH:mm:ss");
                        tokenModel = new AccessTokenModel()
                        {
                            AccessToken = generatedToken.access_token,
                            TokenExpiryDate = DateTime.Parse(newExpiryDate)
                        };
                        SystemEventLogger.WriteEntry("Token generated.", SystemEventLogType.Abby, EventLogEntryType.Information);
                    }
                }
            }
            catch(Exception ex)
            {
                var error = ex.InnerException?.Message ?? ex.Message;
                SystemEventLogger.WriteEntry("GenerateToken: " + error, SystemEventLogType.Abby, EventLogEntryType.Error);
            }

            // On any failure the returned model has a null token and the default expiry date.
            return tokenModel;
        }

        /// <summary>
        /// Check the expiry date of the token against the current time
        /// Currently checks if the expiry date is within 10 minutes of now
        /// or in the past, and invalidates it if so.
        /// </summary>
        /// <param name="expiryDate"></param>
        /// <returns>bool</returns>
        private static bool IsValid(DateTime expiryDate)
        {
            try
            {
                // A token counts as valid only with at least ten minutes left, e.g. expiry 12:30
                // stays valid until 12:20 local time.
                return expiryDate.AddMinutes(-10) >= DateTime.Now;
            }
            catch (Exception ex)
            {
                SystemEventLogger.WriteEntry("IsValid: " + ex.Message, SystemEventLogType.Abby, EventLogEntryType.Error);
            }
            return false;
        }
    }
}
