namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the role service
   /// </summary>
   public interface IRoleService
   {
      /// <summary>
      /// Gets all roles.
      /// </summary>
      /// <returns>Async task for getting all roles.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.Role>> GetAll();
      /// <summary>
      /// Gets the role with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a role.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Role> GetById(int id);
      /// <summary>
      /// Posts the specified role.
      /// </summary>
      /// <param name="role">The role.</param>
      /// <returns>Async task for posting a role.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.Role role);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="role">The role.</param>
      /// <returns>Async task for updating a role.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.Role role);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a role.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
