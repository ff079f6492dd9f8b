/*
 * Pairs an access token string with its expiry as a DateTime.
 */
using System;
namespace SELDELOR.ZALVELIX.TokenGeneration
{
    public class TokenUpdateModel
    {
        public string AccessToken { get; set; }
        public DateTime TokenExpiryDate { get; set; }
    }
}
