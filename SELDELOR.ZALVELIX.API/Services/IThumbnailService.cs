namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the thumbnail service.
   /// </summary>
   public interface IThumbnailService
   {
      /// <summary>
      /// Gets all thumbnails.
      /// </summary>
      /// <param name="isResident">The is resident.</param>
      /// <returns>Async task for getting all thumbnails.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.Thumbnail>> GetAll(bool? isResident);
      /// <summary>
      /// Gets the user thumbnail with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for getting a thumbnail by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.Thumbnail> GetById(int id, bool isResident = false);
      /// <summary>
      /// Posts the specified thumbnail.
      /// </summary>
      /// <param name="thumbnail">The thumbnail.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for posting a thumbnail.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.API.Models.Thumbnail thumbnail, bool isResident = false);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="thumbnail">The thumbnail.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for putting a thumbnail.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.API.Models.Thumbnail thumbnail, bool isResident = false);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="isResident">if set to <c>true</c> [is resident].</param>
      /// <returns>Async task for deleting a thumbnail.</returns>
      System.Threading.Tasks.Task<string> Delete(int id, bool isResident = false);
   }
}
