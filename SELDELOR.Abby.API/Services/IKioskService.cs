/*
 * Declares asynchronous access to a Kiosk record that is read and written without an id.
 */
using SELDELOR.Abby.Entities;
using System;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IKioskService
    {
        Task<Kiosk> Get();
        Task<string> Put(Kiosk kiosk);
        /// <summary>
        /// Sets an access token and its expiry date without sending a whole Kiosk.
        /// </summary>
        Task<string> PutToken(string accessToken, DateTime expiryDate);
    }
}
