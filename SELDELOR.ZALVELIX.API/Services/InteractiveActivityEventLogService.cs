/*
 * Reads, adds, updates and deletes InteractiveActivityEventLog rows through the Context inherited
 * from ServiceBase, and reports failures through its LogException. The read methods eager-load
 * each entry's Resident and InteractiveActivityType. They return either a single entity or a
 * composed query, and null when building that query threw. Post signals failure with -1, while
 * Put, Delete and DeleteForResident return null when they finish and an exception message when
 * they fail. Each method saves its own changes, so no call order is required between them.
 */
namespace SELDELOR.ZALVELIX.API.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;

    using SELDELOR.ZALVELIX.Entities;

    /// <summary>  
    /// InteractiveActivityEventLogService class provides methods
    /// via properties of an instance of ABBYContext (db) to 
    /// perform CRUD functions with the InteractiveActivityEventLog
    /// class in the database. Function calls are wrapped in a try...catch
    /// and any errors written to SystemEventLog file and to
    /// the database. The class inherits ServiceBase which serves
    /// as a base and allows common processes to be refactored into
    /// functions at that level and then be applied across all services.
    /// </summary>  
    public class InteractiveActivityEventLogService : ServiceBase, IInteractiveActivityEventLogService
    {
        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public InteractiveActivityEventLogService(ABBYContext context) : base (context) { }

        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public async Task<IEnumerable<InteractiveActivityEventLog>> GetAll()
        {
            // Stays null only if building the query throws an ApplicationException; otherwise it
            // is replaced by the query.
            IEnumerable<InteractiveActivityEventLog> eventLogs = null;

            try
            {
                // The lambda only composes the query and reads no rows. Rows are read when the
                // caller enumerates the result, so database errors appear at that point and not in
                // this catch.
                await Task.Run(() =>
                {
                    eventLogs = Context.InteractiveActivityEventLog
                        .Include(el => el.Resident)
                        .Include(el => el.InteractiveActivityType);
                });
            }
            catch (ApplicationException ex)
            {
                // Reached only for ApplicationException; any other exception type passes out of
                // the method uncaught.
                LogException("InteractiveActivityEventLogService.GetAll", ex);
            }

            return eventLogs;
        }

        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public async Task<InteractiveActivityEventLog> GetById(int id)
        {
            InteractiveActivityEventLog eventLog = null;

            try
            {
                // Runs immediately and yields null when no row has this id, so a null result means
                // either not found or a logged ApplicationException.
                eventLog = await Context.InteractiveActivityEventLog
                    .Include(el => el.Resident)
                    .Include(el => el.InteractiveActivityType)
                    .FirstOrDefaultAsync(el => el.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("InteractiveActivityEventLogService.GetById", ex);
            }

            return eventLog;
        }

        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public async Task<IEnumerable<InteractiveActivityEventLog>> GetForDate(string date)
        {
            DateTime dateFrom;
            DateTime dateTo;
            IEnumerable<InteractiveActivityEventLog> eventLogs = null;

            try
            {
                // The string must match MM/dd/yyyy exactly, with two-digit month and day and a
                // four-digit year. Any other form throws FormatException, which this catch does
                // not handle.
                dateFrom = DateTime.ParseExact(date,
                    "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                // Forms a half-open range from midnight of the parsed day up to, but not
                // including, midnight of the next day. An entry at 23:59:59 is included and one at
                // the following midnight is not.
                dateTo = dateFrom.AddDays(1);

                await Task.Run(() =>
                {
                    // Results are ordered by DateEntry ascending; as in GetAll, the query runs
                    // only when the caller enumerates it.
                    eventLogs = Context.InteractiveActivityEventLog
                        .Include(el => el.Resident)
                        .Include(el => el.InteractiveActivityType)
                        .Where(el => el.DateEntry >= dateFrom &&
                            el.DateEntry < dateTo)
                        .OrderBy(o => o.DateEntry);
                });
            }
            catch (ApplicationException ex)
            {
                LogException("InteractiveActivityEventLogService.GetForDate", ex);
            }

            return eventLogs;
        }

        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public async Task<IEnumerable<InteractiveActivityEventLog>> GetForResident(int residentId)
        {
            IEnumerable<InteractiveActivityEventLog> eventLogs = null;

            try
            {
                await Task.Run(() =>
                {
                    // A resident with no entries gives an empty sequence, not null.
                    eventLogs = Context.InteractiveActivityEventLog
                        .Include(el => el.Resident)
                        .Include(el => el.InteractiveActivityType)
                        .Where(el => el.ResidentId == residentId)
                        .OrderBy(o => o.DateEntry);
                });
            }
            catch (ApplicationException ex)
            {
                LogException("InteractiveActivityEventLogService.GetForResident", ex);
            }

            return eventLogs;
        }

        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public async Task<int> Post(InteractiveActivityEventLog eventLog)
        {
            // Stays -1 when the insert fails, which is what callers see instead of an exception.
            int newId = -1;

            try
            {
                Context.InteractiveActivityEventLog.Add(eventLog);
                await Context.SaveChangesAsync();
                // Read after saving because SaveChangesAsync fills in the key generated by the
                // database.
                newId = eventLog.Id;
            }
            catch (Exception ex)
            {
                LogException("InteractiveActivityEventLogService.Post", ex);
            }

            return newId;
        }

        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public async Task<string> Put(int id, InteractiveActivityEventLog eventLog)
        {
            string errMsg = null;

            try
            {
                // Loaded through the context so it is tracked; the property assignments below are
                // detected and written by SaveChangesAsync.
                InteractiveActivityEventLog model = await Context.InteractiveActivityEventLog
                    .FirstOrDefaultAsync(el => el.Id == id);

                // An unknown id changes nothing and still returns null, the same result as a
                // successful update.
                if (model != null)
                {
                    // Only these five fields are copied, so the stored Id and DateEntry keep their
                    // values, and the incoming entity is never attached to the context.
                    model.ResidentId = eventLog.ResidentId;
                    model.InteractiveActivityTypeId = eventLog.InteractiveActivityTypeId;
                    model.Description = eventLog.Description;
                    model.DifficultyLevel = eventLog.DifficultyLevel;
                    model.IsSuccess = eventLog.IsSuccess;

                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when present, and only one level is
                // unwrapped.
                if (ex.InnerException != null)
                {
                    errMsg = ex.InnerException.Message;
                }
                else
                {
                    errMsg = ex.Message;
                }

                LogException("InteractiveActivityEventLogService.Put", ex);
            }

            return errMsg;
        }

        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync first looks among entities the context already tracks and queries the
                // database only if none matches.
                InteractiveActivityEventLog eventLog = await Context.InteractiveActivityEventLog.FindAsync(id);

                // A missing id is not an error: null is returned just as on success.
                if (eventLog != null)
                {
                    Context.InteractiveActivityEventLog.Remove(eventLog);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    errMsg = ex.InnerException.Message;
                }
                else
                {
                    errMsg = ex.Message;
                }

                LogException("InteractiveActivityEventLogService.Delete", ex);
            }

            return errMsg;
        }

        ///<inheritdoc cref="InteractiveActivityEventLogService"/>  
        public async Task<string> DeleteForResident(int residentId)
        {
            string errMsg = null;

            try
            {
                // ToArray loads every matching row before any removal, so the query has finished
                // reading before the set is changed.
                foreach (InteractiveActivityEventLog eventLog in Context.InteractiveActivityEventLog
                    .Where(el => el.ResidentId == residentId).ToArray())
                {
                    Context.InteractiveActivityEventLog.Remove(eventLog);
                    // Saved once per row, so if one deletion fails the earlier ones stay committed
                    // and the rest are not attempted. A resident with no entries saves nothing and
                    // returns null.
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    errMsg = ex.InnerException.Message;
                }
                else
                {
                    errMsg = ex.Message;
                }

                LogException("InteractiveActivityEventLogService.DeleteForResident", ex);
            }

            return errMsg;
        }
    }
}
