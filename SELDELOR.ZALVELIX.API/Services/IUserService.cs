namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the user service
   /// </summary>
   public interface IUserService
   {
      /// <summary>
      /// Gets all users.
      /// </summary>
      /// <returns>Async task for getting all users.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.User>> GetAll();
      /// <summary>
      /// Gets the user with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a user by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.User> GetById(int id);
      /// <summary>
      /// Gets the by username.
      /// </summary>
      /// <param name="username">The username.</param>
      /// <returns>Async task for getting a user by username.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.User> GetByUsername(string username);
      /// <summary>
      /// Gets Count.
      /// </summary>
      /// <returns>Async task for getting the user count.</returns>
      System.Threading.Tasks.Task<int> GetCount();
      /// <summary>
      /// Posts the specified user.
      /// </summary>
      /// <param name="user">The user.</param>
      /// <returns>Async task for  posting a new user.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.User user);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="user">The user.</param>
      /// <returns>Async task for updating a user.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.User user);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a user.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
