namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the phidget service
   /// </summary>
   public interface IPhidgetService
   {
      /// <summary>
      /// Gets all phidgets.
      /// </summary>
      /// <returns>Async task for getting all phidgets.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.Phidget>> GetAll();
      /// <summary>
      /// Gets the phidget with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a phidget.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Phidget> GetById(int id);
      /// <summary>
      /// Posts the specified phidget.
      /// </summary>
      /// <param name="phidget">The phidget.</param>
      /// <returns>Async task for posting a phidget.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.Phidget phidget);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="phidget">The phidget.</param>
      /// <returns>Async task for updating a phidget.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.Phidget phidget);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a phidget.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
