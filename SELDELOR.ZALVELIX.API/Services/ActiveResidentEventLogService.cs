/*
 * Maps stored active-resident event log rows to display models, and adds, changes and deletes
 * those rows through the shared context from ServiceBase. Reads load each row's Resident with
 * Include and pass it to GetModel, which formats the date, time and resident name. Read methods
 * catch only ApplicationException and then return null, so other errors reach the caller. Write
 * methods catch every exception and report it as -1 from Post or as a message string, where null
 * means success.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
    public class ActiveResidentEventLogService : ServiceBase, IActiveResidentEventLogService
    {
        public ActiveResidentEventLogService(ABBYContext context)
            : base(context)
        {
        }

        public async Task<IEnumerable<EventLogModel>> GetAll()
        {
            IEnumerable<EventLogModel> models = null;

            try
            {
                // Select is deferred, so the query runs against the context when the caller
                // enumerates the result, not inside Task.Run.
                await Task.Run(() => 
                {
                    var entities = Context.ActiveResidentEventLog
                        .Include(el => el.Resident)
                        .AsEnumerable();

                    models = entities.Select(GetModel);
                });
            }
            catch (ApplicationException ex)
            {
                LogException("ActiveResidentEventLogService.GetAll", ex);
            }

            return models;
        }

        public async Task<EventLogModel> GetById(int id)
        {
            EventLogModel model = null;

            try
            {
                var entity = await Context.ActiveResidentEventLog
                    .Include(el => el.Resident)
                    .FirstOrDefaultAsync(el => el.Id == id);

                if (entity != null)
                {
                    model = GetModel(entity);
                }
            }
            catch (ApplicationException ex)
            {
                LogException("ActiveResidentEventLogService.GetById", ex);
            }

            return model;
        }

        public async Task<IEnumerable<EventLogModel>> GetForDate(string date)
        {
            // Stays null when an ApplicationException is caught; the caller must handle null as
            // well as an empty sequence.
            IEnumerable<EventLogModel> models = null;
            try
            {
                // Only the exact form MM/dd/yyyy parses, such as "03/15/2024"; any other form
                // throws FormatException, which the catch does not handle.
                var dateFrom = DateTime.ParseExact(date, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                var dateTo = dateFrom.AddDays(1);

                await Task.Run(() =>
                {
                    // e.g. 03/15 covers 03/15 00:00 up to, not including, 03/16 00:00.
                    var entities = Context.ActiveResidentEventLog
                        .Include(a => a.Resident)
                        .Where(el => el.DateEntry >= dateFrom && el.DateEntry < dateTo)
                        .AsEnumerable()
                        .OrderBy(o => o.DateEntry);

                    models = entities.Select(GetModel);
                });
            }
            catch (ApplicationException ex)
            {
                LogException("ActiveResidentEventLogService.GetForDate", ex);
            }

            return models;
        }

        /// <summary>
        /// Returns the new Id set by SaveChanges, or -1 when an exception is caught.
        /// </summary>
        public async Task<int> Post(ActiveResidentEventLog eventLog)
        {
            var newId = -1;

            try
            {
                Context.ActiveResidentEventLog.Add(eventLog);
                await Context.SaveChangesAsync();
                newId = eventLog.Id;
            }
            catch (Exception ex)
            {
                LogException("ActiveResidentEventLogService.Post", ex);
            }

            return newId;
        }

        /// <summary>
        /// Copies only ResidentId from the given log; its other fields are ignored. An unknown id
        /// saves nothing and still returns null, the same as success.
        /// </summary>
        public async Task<string> Put(int id, ActiveResidentEventLog eventLog)
        {
            string errMsg = null;

            try
            {
                var entity = await Context.ActiveResidentEventLog
                    .FirstOrDefaultAsync(el => el.Id == id);

                if (entity != null)
                {
                    entity.ResidentId = eventLog.ResidentId;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception text because it usually holds the database error
                // behind the wrapper.
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ActiveResidentEventLogService.Put", ex);
            }

            return errMsg;
        }

        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync returns a row the context already tracks before it queries the
                // database.
                var entity = await Context.ActiveResidentEventLog.FindAsync(id);
                if (entity != null)
                {
                    Context.ActiveResidentEventLog.Remove(entity);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ActiveResidentEventLogService.Delete", ex);
            }

            return errMsg;
        }

        public async Task<string> DeleteForResident(int residentId)
        {
            string errMsg = null;

            try
            {
                // ToList loads the matching rows first, so nothing is removed while the query is
                // still being read.
                var entities = Context.ActiveResidentEventLog.Where(el => el.ResidentId == residentId).ToList();
                foreach (var el in entities)
                {
                    Context.ActiveResidentEventLog.Remove(el);
                    // Saves after each row, so if a later save throws, the rows removed before it
                    // stay deleted. No matches return null.
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ActiveResidentEventLogService.DeleteForResident", ex);
            }

            return errMsg;
        }

        /// <summary>
        /// Date and Time use the current culture's long date and long time patterns. With no loaded
        /// Resident, the name becomes "N/A" and ResidentId becomes -1, even when the row's own
        /// ResidentId is set.
        /// </summary>
        private static EventLogModel GetModel(ActiveResidentEventLog el)
        {
            var model = new EventLogModel
                    {
                        Id = el.Id,
                        Date = String.Format("{0:D}", el.DateEntry),
                        Time = String.Format("{0:T}", el.DateEntry),
                        Resident = el.Resident != null ? el.Resident.FirstName + " " + el.Resident.LastName : "N/A",
                        Description = el.Description,
                        ResidentId = el.Resident?.Id ?? -1
                    };

            return model;
        }
    }
}
