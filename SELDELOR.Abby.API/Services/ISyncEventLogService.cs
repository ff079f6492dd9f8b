/*
 * Declares the asynchronous contract for sync event logs. It mirrors the activity event log
 * service, with SyncEventLogModel reads and SyncEventLog writes, but has no removal by resident.
 */
using SELDELOR.Abby.API.Models;
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface ISyncEventLogService
    {
        Task<IEnumerable<SyncEventLogModel>> GetAll();
        Task<SyncEventLogModel> GetById(int id);
        /// <summary>
        /// The date is given as a string and parsed by the implementation.
        /// </summary>
        Task<IEnumerable<SyncEventLogModel>> GetForDate(string date);
        Task<int> Post(SyncEventLog activityEventLog);
        Task<string> Put(int id, SyncEventLog activityEventLog);
        Task<string> Delete(int id);
    }
}
