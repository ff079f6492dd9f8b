namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the kiosk service
   /// </summary>
   public interface IKioskService
   {
      /// <summary>
      /// Gets the kiosk.
      /// </summary>
      /// <returns>Async task for getting the kiosk configuration.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Kiosk> Get();
      /// <summary>
      /// Saves the specified kiosk.
      /// </summary>
      /// <param name="kiosk">The kiosk.</param>
      /// <returns>Async task for saving the kiosk.</returns>
      System.Threading.Tasks.Task<string> Put(SELDELOR.ZALVELIX.Entities.Kiosk kiosk);
      /// <summary>
      /// Puts the token.
      /// </summary>
      /// <param name="accessToken">The access token.</param>
      /// <param name="expiryDate">The expiry date.</param>
      /// <returns>Async task for updaing the access token</returns>
      System.Threading.Tasks.Task<string> PutToken(string accessToken, System.DateTime expiryDate);
   }
}
