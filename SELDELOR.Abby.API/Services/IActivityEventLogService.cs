/*
 * Declares the asynchronous contract for activity event logs, where reads return
 * ActivityEventLogModel values while Post and Put take the ActivityEventLog entity itself.
 */
using SELDELOR.Abby.API.Models;
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IActivityEventLogService
    {
        Task<IEnumerable<ActivityEventLogModel>> GetAll();
        Task<ActivityEventLogModel> GetById(int id);
        /// <summary>
        /// The date comes in as a string, so its parsing and format are up to the implementation.
        /// </summary>
        Task<IEnumerable<ActivityEventLogModel>> GetForDate(string date);
        Task<int> Post(ActivityEventLog activityEventLog);
        Task<string> Put(int id, ActivityEventLog activityEventLog);
        Task<string> Delete(int id);
        /// <summary>
        /// Keyed by a resident id, not by a log record id as in Delete.
        /// </summary>
        Task<string> DeleteForResident(int residentId);
    }
}
