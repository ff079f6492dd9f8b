namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the interactive activity type service
   /// </summary>
   public interface IInteractiveActivityTypeService
   {
      /// <summary>
      /// Gets all interactive activity types.
      /// </summary>
      /// <returns>The task for getting all interactive activity types</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.InteractiveActivityType>> GetAll();
      /// <summary>
      /// Gets the interactive activity type with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The task for getting all interactive activity types by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.InteractiveActivityType> GetById(int id);
      /// <summary>
      /// Posts the specified activity type.
      /// </summary>
      /// <param name="activityType">The activity type.</param>
      /// <returns>The async task for posting an interactive activity type.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.InteractiveActivityType activityType);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="activityType">The activity type.</param>
      /// <returns>The async task for updating an interactive activity type.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.InteractiveActivityType activityType);
      /// <summary>
      /// Updates the descriptions.
      /// </summary>
      /// <param name="descriptions">The descriptions.</param>
      /// <returns>The async task for updating interactive activity type descriptions.</returns>
      System.Threading.Tasks.Task<string> UpdateDescriptions(SELDELOR.ZALVELIX.API.Models.InteractiveActivityTypeDescription[] descriptions);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The async task for deleting an interactive activity type.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
