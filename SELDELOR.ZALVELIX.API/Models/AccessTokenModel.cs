/*
 * Pairs an access token string with the time it expires.
 */
using System;

namespace SELDELOR.ZALVELIX.API.Models
{
    public class AccessTokenModel
    {
        public string AccessToken { get; set; }

        public DateTime TokenExpiryDate { get; set;}
    }
}
