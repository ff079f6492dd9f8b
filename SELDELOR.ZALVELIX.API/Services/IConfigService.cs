namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the config service.
   /// </summary>
   public interface IConfigService
   {
      /// <summary>
      /// Gets all configs.
      /// </summary>
      /// <returns>The task for getting all configs.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.Config>> GetAll();
      /// <summary>
      /// Gets the config with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The task for getting a config by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Config> GetById(int id);
      /// <summary>
      /// Gets the config with specified description.
      /// </summary>
      /// <param name="description">The description.</param>
      /// <returns>The config.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Config> GetByDescription(string description);
      /// <summary>
      /// Gets the active config with the details populated.
      /// </summary>
      /// <returns>The task for getting the active config details.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Config> GetActiveDetails();
      /// <summary>
      /// Gets the config, with the details populated, with the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The config.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Config> GetDetails(int id);
      /// <summary>
      /// Gets Count.
      /// </summary>
      /// <returns>The task for getting the config count.</returns>
      System.Threading.Tasks.Task<int> GetCount();
      /// <summary>
      /// Activates the config with the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The task for making the provided config active.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Config> Activate(int id);
      /// <summary>
      /// Posts the specified config.
      /// </summary>
      /// <param name="config">The config.</param>
      /// <returns>The task for posting a config.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.Config config);
      /// <summary>
      /// Puts the specified config.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="config">The config.</param>
      /// <returns>The task for updating a config.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.Config config);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The task for deleting a config.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
