/*
 * Pairs an access token with the date and time it expires.
 */
using System;

namespace SELDELOR.Abby.TokenGeneration
{
    public class TokenUpdateModel
    {
        public string AccessToken { get; set; }
        public DateTime TokenExpiryDate { get; set; }
    }
}
