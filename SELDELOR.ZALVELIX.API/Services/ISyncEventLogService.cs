namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the sync event log service
   /// </summary>
   public interface ISyncEventLogService
   {
      /// <summary>
      /// Gets all sync event logs.
      /// </summary>
      /// <returns>Async task for getting all sync event logs.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.SyncEventLogModel>> GetAll();
      /// <summary>
      /// Gets the sync event log with specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for getting a sync event log by id.</returns>
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.SyncEventLogModel> GetById(int id);
      /// <summary>
      /// Gets the sync event logs for date.
      /// </summary>
      /// <param name="date">The date.</param>
      /// <returns>Async task for getting sync event logs for a date.</returns>
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.SyncEventLogModel>> GetForDate(string date);
      /// <summary>
      /// Posts the specified activity event log.
      /// </summary>
      /// <param name="activityEventLog">The activity event log.</param>
      /// <returns>Async task for posting a sync event log.</returns>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.SyncEventLog activityEventLog);
      /// <summary>
      /// Puts the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <param name="activityEventLog">The activity event log.</param>
      /// <returns>Async task for updating a sync event log.</returns>
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.SyncEventLog activityEventLog);
      /// <summary>
      /// Deletes the specified id.
      /// </summary>
      /// <param name="id">The id.</param>
      /// <returns>Async task for deleting a sync event log.</returns>
      System.Threading.Tasks.Task<string> Delete(int id);
   }
}
