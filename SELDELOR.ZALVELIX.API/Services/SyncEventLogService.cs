using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// Sync event log service.
    /// </summary>
    public class SyncEventLogService : ServiceBase, ISyncEventLogService
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="context">DbContext</param>
        public SyncEventLogService(ABBYContext context) : base(context)
        {
        }

        /// <summary>
        /// Get all sync event log entries.
        /// </summary>
        /// <returns>Returns all sync event log models.</returns>
        public async Task<IEnumerable<SyncEventLogModel>> GetAll()
        {
            IEnumerable<SyncEventLogModel> models = null;

            // Only ApplicationException is logged here; other exceptions propagate to the caller.
            try
            {
                await Task.Run(() =>
                {
                    // Include loads the item type with each row, which GetModel reads; this still
                    // builds a deferred query, so nothing runs inside Task.Run.
                    var eventLogs = Context.SyncEventLog.Include(el => el.SyncEventLogItemType).AsEnumerable<SyncEventLog>();
                    // Select is lazy, so each row is mapped when the caller enumerates the result,
                    // after this try block has ended.
                    models = eventLogs.Select(GetModel);
                });
            }
            catch (ApplicationException aex)
            {
                ServiceBase.LogException("SyncEventLogService.GetAll", aex);
            }

            return models;
        }

        /// <summary>
        /// Get sync event log entry by id.
        /// </summary>
        /// <param name="id">ID of entry</param>
        /// <returns>Returns sync event log entry.</returns>
        public async Task<SyncEventLogModel> GetById(int id)
        {
            SyncEventLogModel model = null;

            try
            {
                // The item type is included because GetModel dereferences it; without it that
                // access could find it null.
                if (await  Context.SyncEventLog.Include(el => el.SyncEventLogItemType).FirstOrDefaultAsync(el => el.Id == id) is SyncEventLog eventLog)
                {
                    model = GetModel(eventLog);
                }
            }
            catch (ApplicationException aex)
            {
                ServiceBase.LogException("SyncEventLogService.GetById", aex);
            }

            return model;
        }

        /// <summary>
        /// Get sync events log entries for specified date.
        /// </summary>
        /// <param name="date">Date in format MM/dd/yyyy</param>
        /// <returns>Returns all events for specified date.</returns>
        public async Task<IEnumerable<SyncEventLogModel>> GetForDate(string date)
        {
            IEnumerable<SyncEventLogModel> models = null;

            try
            {
                // Throws FormatException for any other layout, for example "2024-01-05", and that
                // exception is not caught here.
                var dateFrom = DateTime.ParseExact(date, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                // The window is one day wide, for example 01/05/yyyy 00:00 up to, but not
                // including, 01/06/yyyy 00:00.
                var dateTo = dateFrom.AddDays(1);
  
                await Task.Run(() =>
                {
                    var eventLogs = Context.SyncEventLog.Include(el => el.SyncEventLogItemType)
                        .Where(el => el.DateEntry >= dateFrom && el.DateEntry < dateTo).OrderBy(o => o.DateEntry).AsEnumerable<SyncEventLog>();
                    models = eventLogs.Select(GetModel);
                }); 
            }
            catch (ApplicationException aex)
            {
                ServiceBase.LogException("SyncEventLogService.GetForDate", aex);
            }

            return models;
        }

        /// <summary>
        /// Post sync event log.
        /// </summary>
        /// <param name="eventLog">New sync event log.</param>
        /// <returns>Returns new id of event log entry or -1.</returns>
        public async Task<int> Post(SyncEventLog eventLog)
        {
            int newId = -1;

            try
            {
                Context.SyncEventLog.Add(eventLog);
                await Context.SaveChangesAsync();
                // The generated id is available only after SaveChangesAsync; -1 is returned when
                // the insert fails.
                newId = eventLog.Id;
            }
            catch (Exception aex)
            {
                ServiceBase.LogException("SyncEventLogService.GetForDate", aex);
            }

            return newId;
        }

        /// <summary>
        /// Put updated sync event log entry.
        /// </summary>
        /// <param name="id">ID of entry.</param>
        /// <param name="eventLog">Updated event log entry.</param>
        /// <returns>Error message or success (null).</returns>
        public async Task<string> Put(int id, SyncEventLog eventLog)
        {
            string errMsg = null;

            try
            {
                // An unknown id changes nothing and returns null, the same as success.
                if (await Context.SyncEventLog.FirstOrDefaultAsync(el => el.Id == id) is SyncEventLog dbEventLog)
                {
                    // Only the type and the item are copied; DateEntry keeps its stored value.
                    dbEventLog.SyncEventLogItemTypeId = eventLog.SyncEventLogItemTypeId;
                    dbEventLog.Item = eventLog.Item;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception aex)
            {
                errMsg = aex.InnerException?.Message ?? aex.Message;
                ServiceBase.LogException("SyncEventLogService.Put", aex);
            }

            return errMsg;
        }

        /// <summary>
        /// Delete sync event log entry.
        /// </summary>
        /// <param name="id">ID of entry.</param>
        /// <returns>Error message or success (null).</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // A missing id is treated as success and returns null.
                if (await Context.SyncEventLog.FindAsync(id) is SyncEventLog eventLog)
                {
                    Context.SyncEventLog.Remove(eventLog);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception aex)
            {
                errMsg = aex.InnerException?.Message ?? aex.Message;
                ServiceBase.LogException("SyncEventLogService.Delete", aex);
            }

            return errMsg;
        }

        /// <summary>
        /// Map entity to model.
        /// </summary>
        /// <param name="el">Entity.</param>
        /// <returns>Returns model.</returns>
        private static SyncEventLogModel GetModel(SyncEventLog el)
        {
            return new SyncEventLogModel()
            {
                Id = el.Id,
                EventLogItemType = el.SyncEventLogItemType.Description,
                Item = el.Item,
                Date = string.Format("{0:D}", el.DateEntry),
                Time = string.Format("{0:T}", el.DateEntry)
            };
        }
    }
}
