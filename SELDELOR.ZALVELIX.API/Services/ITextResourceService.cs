namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the text resource service
   /// </summary>
   public interface ITextResourceService
   {
      /// <summary>
      /// Gets all text resources.
      /// </summary>
      /// <returns>Async task for getting all text resources</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.TextResource>> GetAll();
      /// <summary>
      /// Gets the text resource with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a text resource by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.TextResource> GetById(int id);
      /// <summary>
      /// Gets the by type.
      /// </summary>
      /// <param name="typeId">The type id.</param>
      /// <returns>Async task for getting a text resource by type.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.TextResource> GetByType(short typeId);
      /// <summary>
      /// Posts the specified resource.
      /// </summary>
      /// <param name="resource">The resource.</param>
      /// <returns>Async task for posting a text resource.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.TextResource resource);
      /// <summary>
      /// Updates the text.
      /// </summary>
      /// <param name="resources">The resources.</param>
      /// <returns>Async task for updating text resource text.</returns>
      System.Threading.Tasks.Task<string> UpdateText(SELDELOR.ZALVELIX.API.Models.TextResourceText[] resources);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a text resource.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
