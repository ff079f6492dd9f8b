namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the response type service
   /// </summary>
   public interface IResponseTypeService
   {
      /// <summary>
      /// Gets all response types.
      /// </summary>
      /// <returns>Async task for getting all response types.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.ResponseType>> GetAll();
      /// <summary>
      /// Gets the response type with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a response type by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.ResponseType> GetById(int id);
      /// <summary>
      /// Gets the random types.
      /// </summary>
      /// <returns>Async task for getting random response types.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.ResponseType>> GetRandomTypes();
      /// <summary>
      /// Gets the rotational types.
      /// </summary>
      /// <returns>Async task for getting rotational response types.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.ResponseTypeItem>> GetRotationalTypes();
      /// <summary>
      /// Posts the specified response type.
      /// </summary>
      /// <param name="responseType">Type of the response.</param>
      /// <returns>Async taks for posting a response type.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.ResponseType responseType);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="responseType">Type of the response.</param>
      /// <returns>Async task for updating a response type.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.ResponseType responseType);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a response type.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
