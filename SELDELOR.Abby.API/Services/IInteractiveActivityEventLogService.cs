/*
 * Declares the asynchronous contract for interactive activity event logs. Unlike the activity
 * event log service, reads return the InteractiveActivityEventLog entity directly rather than a
 * model, and records can also be fetched by resident.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IInteractiveActivityEventLogService
    {
        Task<IEnumerable<InteractiveActivityEventLog>> GetAll();
        Task<InteractiveActivityEventLog> GetById(int id);
        /// <summary>
        /// The date is passed as a string, and its format is set by the implementation.
        /// </summary>
        Task<IEnumerable<InteractiveActivityEventLog>> GetForDate(string date);
        Task<IEnumerable<InteractiveActivityEventLog>> GetForResident(int residentId);
        Task<int> Post(InteractiveActivityEventLog eventLog);
        Task<string> Put(int id, InteractiveActivityEventLog eventLog);
        Task<string> Delete(int id);
        /// <summary>
        /// Keyed by a resident id, matching GetForResident, rather than by log record id.
        /// </summary>
        Task<string> DeleteForResident(int residentId);
    }
}
