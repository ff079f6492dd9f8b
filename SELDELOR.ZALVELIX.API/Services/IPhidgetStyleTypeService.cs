namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the phidget style type service
   /// </summary>
   public interface IPhidgetStyleTypeService
   {
      /// <summary>
      /// Gets all phidget style types.
      /// </summary>
      /// <returns>Async task for getting all phidget style types.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.PhidgetStyleType>> GetAll();
      /// <summary>
      /// Gets the phidget style type with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a phidget style type by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.PhidgetStyleType> GetById(int id);
      /// <summary>
      /// Posts the specified style type.
      /// </summary>
      /// <param name="styleType">Type of the style.</param>
      /// <returns>Async task for posting a phidget style type.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.PhidgetStyleType styleType);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="styleType">Type of the style.</param>
      /// <returns>Async task for updating a phidget style type.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.PhidgetStyleType styleType);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a phidget style type.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
