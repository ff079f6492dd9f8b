namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// interface for the resident service
   /// </summary>
   public interface IResidentService
   {
      /// <summary>
      /// Gets all residents.
      /// </summary>
      /// <returns>Async task for getting all residents.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.Resident>> GetAll();
      /// <summary>
      /// Gets the resident with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a resident.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Resident> GetById(int id);
      /// <summary>
      /// Gets the resident by name and gender.
      /// </summary>
      /// <param name="firstName">The first name.</param>
      /// <param name="lastName">The last name.</param>
      /// <param name="gender">The gender.</param>
      /// <returns>Async task for getting residents by name and gender.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.Resident> GetByNameGender(string firstName, string lastName, string gender);
      /// <summary>
      /// Determines whether the specified id resident exists.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for checking resident exist by id.</returns>
      System.Threading.Tasks.Task<bool> ResidentExists(int id);
      /// <summary>
      /// Posts the specified resident.
      /// </summary>
      /// <param name="resident">The resident.</param>
      /// <returns>Async task for posting a resident.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.Resident resident);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="resident">The resident.</param>
      /// <returns>Async task for updating a resident.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.Resident resident);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a resident.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
