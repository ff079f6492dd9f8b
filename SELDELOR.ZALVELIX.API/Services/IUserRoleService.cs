namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the user role service
   /// </summary>
   public interface IUserRoleService
   {
      /// <summary>
      /// Gets all user roles.
      /// </summary>
      /// <returns>Async task for getting all user roles.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.UserRole>> GetAll();
      /// <summary>
      /// Gets the user role with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a user role by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.UserRole> GetById(int id);
      /// <summary>
      /// Gets the by user.
      /// </summary>
      /// <param name="userId">The user id.</param>
      /// <returns>Async task for getting a user role by user id.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.UserRole>> GetByUser(int userId);
      /// <summary>
      /// Posts the specified user role.
      /// </summary>
      /// <param name="userRole">The user role.</param>
      /// <returns>Async task for posting a user role.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.UserRole userRole);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="userRole">The user role.</param>
      /// <returns>Async task for updating a user role.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.UserRole userRole);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a user role.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
