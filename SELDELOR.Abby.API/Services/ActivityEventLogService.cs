/*
 * Gives the API read and write access to activity event log entries stored through the shared
 * Context. Each read eagerly loads the resident and the config detail chain, then maps every
 * entity to an ActivityEventLogModel through GetModel. The mapper dereferences that chain without
 * null checks, so any new query that feeds GetModel must keep the same Include calls. The write
 * methods report failure in two ways: Post returns -1, and Put and the deletes return an error
 * message, with null meaning success.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Linq;
using SELDELOR.Abby.API.Models;
using SELDELOR.Abby.Entities;

namespace SELDELOR.Abby.API.Services
{

    public class ActivityEventLogService : ServiceBase, IActivityEventLogService
    {
        public ActivityEventLogService(AbbyContext context) : base(context) { }

        /// <summary>
        /// Runs the query inside Task.Run and materialises it with ToList, so the whole result is
        /// mapped before the method returns. Only ApplicationException is caught, so other
        /// exceptions reach the caller.
        /// </summary>
        public async Task<IEnumerable<ActivityEventLogModel>> GetAll()
        {
            IEnumerable<ActivityEventLogModel> models = null;

            try
            {
                await Task.Run(() => {
                    var events =  Context.ActivityEventLog
                        .Include(el => el.Resident)
                        .Include(el => el.ConfigDetail)
                        .Include(el => el.ConfigDetail.ControlType)
                        .Include(el => el.ConfigDetail.ResponseType)
                        .Include(el => el.ConfigDetail.ResponseType.ResponseTypeCategory)
                        .AsEnumerable();

                    // Yields an empty list when the table is empty. If an ApplicationException is
                    // caught, the method returns null instead.
                    models = events.Select(el => GetModel(el)).ToList();
                });            
            }
            catch (ApplicationException ex)
            {
                LogException("ActivityEventLogService.GetAll", ex);
            }

            return models;
        }

        public async Task<ActivityEventLogModel> GetById(int id)
        {
            ActivityEventLogModel model = null;
            try
            {
                // Loads the row together with its related entities in one query, so GetModel finds
                // them populated. A missing id leaves the model null.
                var events = await Context.ActivityEventLog
                        .Include(el => el.Resident)
                        .Include(el => el.ConfigDetail)
                        .Include(el => el.ConfigDetail.ControlType)
                        .Include(el => el.ConfigDetail.ResponseType)
                        .Include(el => el.ConfigDetail.ResponseType.ResponseTypeCategory)
                        .FirstOrDefaultAsync(el => el.Id == id);

                if ( events != null )
                {
                    model = GetModel(events);
                }
            }
            catch (ApplicationException ex)
            {
                LogException("ActivityEventLogService.GetById", ex);
            }

            return model;
        }

        /// <summary>
        /// Expects the date exactly as two-digit month, day and four-digit year separated by
        /// slashes. Any other text makes ParseExact throw a FormatException, which is not caught
        /// here.
        /// </summary>
        public async Task<IEnumerable<ActivityEventLogModel>> GetForDate(string date)
        {
            DateTime dateFrom;
            DateTime dateTo;

            IEnumerable<ActivityEventLogModel> models = null;

            try
            {
                dateFrom = DateTime.ParseExact(date, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                // Makes the range half-open, from midnight of the given day up to but not
                // including midnight of the next. An entry stamped exactly at the next midnight
                // belongs to the following day.
                dateTo = dateFrom.AddDays(1);

                await Task.Run(() =>
                {
                    var events = Context.ActivityEventLog
                        .Include(el => el.Resident)
                        .Include(el => el.ConfigDetail)
                        .Include(el => el.ConfigDetail.ControlType)
                        .Include(el => el.ConfigDetail.ResponseType)
                        .Include(el => el.ConfigDetail.ResponseType.ResponseTypeCategory)
                        .Where(el => el.DateEntry >= dateFrom && el.DateEntry < dateTo)
                        .OrderBy(o => o.DateEntry)
                        .AsEnumerable();

                    // Select is not followed by ToList here. GetModel therefore runs only when the
                    // caller enumerates the result, and the context must still be usable at that
                    // point.
                    models = events.Select(el => GetModel(el));
                });
            }
            catch (ApplicationException ex)
            {
                LogException("ActivityEventLogService.GetForDate", ex);
            }

            return models;
        }        

        public async Task<int> Post(ActivityEventLog eventLog)
        {
            // -1 reaches the caller only when the insert failed with an exception.
            int newId = -1;

            try
            {
                // Overwrites any DateEntry sent by the caller with the server's local time.
                eventLog.DateEntry = DateTime.Now;

                Context.ActivityEventLog.Add(eventLog);
                await Context.SaveChangesAsync();

                // Entity Framework fills in the generated Id on the entity during
                // SaveChangesAsync.
                newId = eventLog.Id;
            }
            catch (Exception ex)
            {
                LogException("ActivityEventLogService.Post", ex);
            }

            return newId;
        }

        /// <summary>
        /// Returns null both on success and when no row has the id, so callers cannot tell the two
        /// apart from the return value.
        /// </summary>
        public async Task<string> Put(int id, ActivityEventLog eventLog)
        {
            string errMsg = null; 

            try
            {
                var existing = await Context.ActivityEventLog.FirstOrDefaultAsync(el => el.Id == id);
                if (existing != null)
                {
                    // Copies only these three fields. Id and DateEntry of the stored row stay
                    // unchanged.
                    existing.ResidentId = eventLog.ResidentId;
                    existing.ConfigDetailId = eventLog.ConfigDetailId;
                    existing.Description = eventLog.Description;

                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, which usually holds the database error
                // rather than a generic wrapper message.
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ActivityEventLogService.Put", ex);
            }

            return errMsg;
        }

        public async Task<string> Delete(int id)
        {
            string errMsg = null; 

            try
            {
                // FindAsync looks at entities the context already tracks before querying the
                // database.
                var eventLog = await Context.ActivityEventLog.FindAsync(id);
                if ( eventLog != null)
                {
                    Context.ActivityEventLog.Remove(eventLog);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ActivityEventLogService.Delete", ex);
            }

            return errMsg;
        }

        public async Task<string> DeleteForResident(int residentId)
        {
            string errMsg = null;

            try
            {
                // Loads every matching row and marks each one for removal. The single
                // SaveChangesAsync call then deletes them together, and it runs even when there
                // are no matches.
                var events = Context.ActivityEventLog.Where(el => el.ResidentId == residentId).ToList();
                foreach(var eventLog in events)
                {
                    Context.ActivityEventLog.Remove(eventLog);
                }
                await Context.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ActivityEventLogService.DeleteForResident", ex);
            }

            return errMsg;
        }

        /// <summary>
        /// Date and Time use the long date and long time patterns of the current culture. A missing
        /// resident becomes "N/A" with ResidentId -1. ConfigDetail, ControlType, ResponseType and
        /// ResponseTypeCategory must all be loaded.
        /// </summary>
        private static ActivityEventLogModel GetModel(ActivityEventLog el)
        {
            var model = new ActivityEventLogModel()
            { 
                Id = el.Id,
                ConfigDetailId = el.ConfigDetailId,
                Date = string.Format("{0:D}", el.DateEntry),
                Time = string.Format("{0:T}", el.DateEntry),
                Resident = el.Resident != null ? el.Resident.FirstName + " " + el.Resident.LastName : "N/A",
                Description = el.Description,
                ResidentId = el.Resident?.Id ?? -1,
                ControlType = el.ConfigDetail.ControlType.Description,
                ActivityType = el.ConfigDetail.Description,
                ResponseTypeCategory = el.ConfigDetail.ResponseType.ResponseTypeCategory.Description,
                ResponseType = el.ConfigDetail.ResponseType.Description
            };

            return model;
        }
    }
}
