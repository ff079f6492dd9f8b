/*
 * Declares the active resident's event log operations. Reads return EventLogModel: all entries,
 * one by id, or the entries for a date. Writes take the ActiveResidentEventLog entity.
 */
namespace SELDELOR.ZALVELIX.API.Services
{
   /// <summary>
   /// Interface for the Active Resident Event Log Service
   /// </summary>
   public interface IActiveResidentEventLogService
   {
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.EventLogModel>> GetAll();
      System.Threading.Tasks.Task<SELDELOR.ZALVELIX.API.Models.EventLogModel> GetById(int id);
      System.Threading.Tasks.Task<System.Collections.Generic.IEnumerable<SELDELOR.ZALVELIX.API.Models.EventLogModel>> GetForDate(string date);
      /// <summary>
      /// Post answers an int, while Put and both deletes answer a string.
      /// </summary>
      System.Threading.Tasks.Task<int> Post(SELDELOR.ZALVELIX.Entities.ActiveResidentEventLog eventLog);
      System.Threading.Tasks.Task<string> Put(int id, SELDELOR.ZALVELIX.Entities.ActiveResidentEventLog eventLog);
      System.Threading.Tasks.Task<string> Delete(int id);
      System.Threading.Tasks.Task<string> DeleteForResident(int residentId);
   }
}
