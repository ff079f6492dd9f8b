/*
 * Holds the token endpoint's JSON reply; TokenGenerator parses expires_in as whole seconds.
 */
namespace SELDELOR.Abby.TokenGeneration
{
    public class TokenModel
    {
        public string access_token { get; set; }
        public string expires_in { get; set; }
        public string token_type { get; set; }
    }
}
