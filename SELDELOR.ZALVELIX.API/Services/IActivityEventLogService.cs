namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the Activity Event Log Service
   /// </summary>
   public interface IActivityEventLogService
   {
      /// <summary>
      /// Gets all activity event logs .
      /// </summary>
      /// <returns>The async task for getting all activity event logs.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.ActivityEventLogModel>> GetAll();
      /// <summary>
      /// Gets the activity event log with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The async task for getting activity event log by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.ActivityEventLogModel> GetById(int id);
      /// <summary>
      /// Gets the activity event logs for date.
      /// </summary>
      /// <param name="date">The date.</param>
      /// <returns>The async task for getting all activity event logs for date.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.ActivityEventLogModel>> GetForDate(string date);
      /// <summary>
      /// Posts the specified activity event log.
      /// </summary>
      /// <param name="activityEventLog">The activity event log.</param>
      /// <returns>The async task for posting an activity event log.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.ActivityEventLog activityEventLog);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="activityEventLog">The activity event log.</param>
      /// <returns>The async task for updating an activity event log.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.ActivityEventLog activityEventLog);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>The async task for deleting an activity event log.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
      /// <summary>
      /// Deletes the activity event logs for the specified resident.
      /// </summary>
      /// <param name="residentId">The resident id.</param>
      /// <returns>The async task for deleting an activity event log for a resident.</returns>
      System.Threading.Tasks.Task<string> DeleteForResident(int residentId);
   }
}
