namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the interactive activity event log service
   /// </summary>
   public interface IInteractiveActivityEventLogService
   {
      /// <summary>
      /// Gets all activity event logs .
      /// </summary>
      /// <returns>The async task for getting all interactive activity event logs.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.InteractiveActivityEventLog>> GetAll();
      /// <summary>
      /// Gets the activity event log with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The async task for getting the interactive activity event log by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.Entities.InteractiveActivityEventLog> GetById(int id);
      /// <summary>
      /// Gets the interactive activity event logs for date.
      /// </summary>
      /// <param name="date">The date.</param>
      /// <returns>The aync task for getting al interactive activity event logs for date.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.InteractiveActivityEventLog>> GetForDate(string date);
      /// <summary>
      /// Gets the interactive activity event logs for resident.
      /// </summary>
      /// <param name="residentId">The resident id.</param>
      /// <returns>The async task for getting all interactive activity eveng logs for resident.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.Entities.InteractiveActivityEventLog>> GetForResident(int residentId);
      /// <summary>
      /// Posts the specified event log.
      /// </summary>
      /// <param name="eventLog">The event log.</param>
      /// <returns>The async task for posting an interactive activity event log.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.InteractiveActivityEventLog eventLog);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="eventLog">The event log.</param>
      /// <returns>The async task for updating an interactive activity event log.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.InteractiveActivityEventLog eventLog);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The async task for deleting an interactive activity event log.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
      /// <summary>
      /// Deletes the interactive activity event logs for the specified resident.
      /// </summary>
      /// <param name="residentId">The resident id.</param>
      /// <returns>The async task for deleting all interactive acivity event logs for a resident.</returns>
      System.Threading.Tasks.Task<string> DeleteForResident(int residentId);
   }
}
