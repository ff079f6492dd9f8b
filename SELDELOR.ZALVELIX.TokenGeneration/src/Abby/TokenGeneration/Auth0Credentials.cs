/*
 * Request body that TokenGenerator sends as JSON to the token endpoint, with grant_type set to
 * client_credentials.
 */
using System.Text.Json.Serialization;

namespace SELDELOR.Abby.TokenGeneration
{
    public class Auth0Credentials
    {
        public string client_id { get; set; }
        public string client_secret { get; set; }
        public string audience { get; set; }
        public string grant_type { get; set; }
    }
}
