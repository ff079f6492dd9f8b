namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the config detail service
   /// </summary>
   public interface IConfigDetailService
   {
      /// <summary>
      /// Gets all config details.
      /// </summary>
      /// <returns>The async task for getting all config details.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.ConfigDetail>> GetAll();
      /// <summary>
      /// Gets the config detail with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The config detail.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.ConfigDetail> GetById(int id);
      /// <summary>
      /// Posts the config detail.
      /// </summary>
      /// <param name="configDetail">The config detail.</param>
      /// <returns>The async task for posting a config detail.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.ConfigDetail configDetail);
      /// <summary>
      /// Puts the config detail.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="configDetail">The config detail.</param>
      /// <returns>The async task for updating a config detail.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.ConfigDetail configDetail);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The async task for deleting a config detail.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
