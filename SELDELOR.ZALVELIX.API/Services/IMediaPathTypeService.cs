namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the media path type service
   /// </summary>
   public interface IMediaPathTypeService
   {
      /// <summary>
      /// Gets all media path types.
      /// </summary>
      /// <returns>Async task for getting all media path types.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.MediaPathType>> GetAll();
      /// <summary>
      /// Gets the media path type with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting the media path type.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.MediaPathType> GetById(int id);
      /// <summary>
      /// Gets by system.
      /// </summary>
      /// <param name="isSystem">if set to <c>true</c> [is system].</param>
      /// <returns>Async task for getting media path types by system.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.MediaPathType>> GetBySystem(bool isSystem);
      /// <summary>
      /// Posts the specified path type.
      /// </summary>
      /// <param name="pathType">Type of the path.</param>
      /// <returns>Async task for posting a media path types.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.MediaPathType pathType);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="pathType">Type of the path.</param>
      /// <returns>Async task for updating a media path type.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.MediaPathType pathType);
      /// <summary>
      /// Updates the descriptions.
      /// </summary>
      /// <param name="descriptions">The descriptions.</param>
      /// <returns>Async task for updating media path type descriptions.</returns>
      System.Threading.Tasks.Task<string> UpdateDescriptions(SELDELOR.ZALVELIX.API.Models.MediaPathTypeDescription[] descriptions);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a media path type.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
