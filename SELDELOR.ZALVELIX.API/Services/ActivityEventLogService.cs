/*
 * Reads and writes activity event log rows through the shared ABBYContext and turns them into
 * display models. The read methods eagerly load the resident and the config detail chain (phidget,
 * phidget type, response type and its category), so the private GetModel mapper can walk those
 * navigations. Write methods return a new id or an error message instead of throwing. Each method
 * logs the exceptions it catches through the base class's LogException, so callers see null, -1 or
 * a message in those cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
	public class ActivityEventLogService : ServiceBase, IActivityEventLogService
	{
		public ActivityEventLogService(ABBYContext context) : base(context)
		{ }

		public async Task<IEnumerable<ActivityEventLogModel>> GetAll()
		{
			IEnumerable<ActivityEventLogModel> models = null;

			try
			{
				await Task.Run(() =>
				{
					// AsEnumerable does not run the query here. Both the database query and the
					// GetModel projection on the next line run when the caller enumerates the
					// returned sequence, after Task.Run has finished.
					var eventLogs = Context.ActivityEventLog.Include(el => el.Resident).Include(el => el.ConfigDetail).Include(el => el.ConfigDetail.Phidget).Include(el => el.ConfigDetail.Phidget.PhidgetType)
											.Include(el => el.ConfigDetail.ResponseType).Include(el => el.ConfigDetail.ResponseType.ResponseTypeCategory).AsEnumerable();

					models = eventLogs.Select(el => GetModel(el));
				});
			}
			catch (ApplicationException ex)
			{
				// Only ApplicationException is caught, so other failures propagate to the caller;
				// a caught one leaves models null.
				LogException("ActivityEventLogService.GetAll", ex);
			}

			return models;
		}

		public async Task<ActivityEventLogModel> GetById(int id)
		{
			ActivityEventLogModel model = null;

			try
			{
				var existingEventLog = await Context.ActivityEventLog.Include(el => el.Resident).Include(el => el.ConfigDetail).Include(el => el.ConfigDetail.Phidget).Include(el => el.ConfigDetail.Phidget.PhidgetType)
										.Include(el => el.ConfigDetail.ResponseType).Include(el => el.ConfigDetail.ResponseType.ResponseTypeCategory).FirstOrDefaultAsync(el => el.Id == id);

				// A missing id yields a null model rather than an error.
				if (existingEventLog != null)
				{
					model = GetModel(existingEventLog);
				}
			}
			catch (ApplicationException ex)
			{
				LogException("ActivityEventLogService.GetById", ex);
			}

			return model;
		}

		public async Task<IEnumerable<ActivityEventLogModel>> GetForDate(string date)
		{
			DateTime dateFrom, dateTo;

			IEnumerable<ActivityEventLogModel> models = null;

			try
			{
				// ParseExact with the invariant culture accepts only two-digit month and day and a
				// four-digit year separated by slashes. Any other shape throws FormatException,
				// which the ApplicationException handler below does not catch.
				dateFrom = DateTime.ParseExact(date, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
				// dateTo is midnight of the following day, and the filter uses >= dateFrom and <
				// dateTo. Every entry on the requested calendar day is included, late evening too,
				// and nothing stamped at the next midnight.
				dateTo = dateFrom.AddDays(1);

				await Task.Run(() =>
				{
					var eventLogs = Context.ActivityEventLog.Include(el => el.Resident).Include(el => el.ConfigDetail).Include(el => el.ConfigDetail.Phidget).Include(el => el.ConfigDetail.Phidget.PhidgetType)
											.Include(el => el.ConfigDetail.ResponseType).Include(el => el.ConfigDetail.ResponseType.ResponseTypeCategory).Where(el => el.DateEntry >= dateFrom && el.DateEntry < dateTo).OrderBy(o => o.DateEntry).AsEnumerable();

					models = eventLogs.Select(el => GetModel(el));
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
			// -1 is returned when the insert fails with an exception; callers treat it
			// as "no id".
			var newId = -1;

			try
			{
				Context.ActivityEventLog.Add(eventLog);
				await Context.SaveChangesAsync();

				// Once SaveChangesAsync succeeds, EF has filled eventLog.Id with the key the
				// database assigned.
				newId = eventLog.Id;
			}
			catch (Exception ex)
			{
				LogException("ActivityEventLogService.Post", ex);
			}

			return newId;
		}

		public async Task<string> Put(int id, ActivityEventLog eventLog)
		{
			string errMsg = null;

			try
			{
				var existingEventLog = await Context.ActivityEventLog.FirstOrDefaultAsync(el => el.Id == id);

				// An unknown id is skipped and still returns null, the same result as a successful
				// update. Only resident, config detail and description are copied; DateEntry keeps
				// its stored value.
				if (existingEventLog != null)
				{
					existingEventLog.ResidentId = eventLog.ResidentId;
					existingEventLog.ConfigDetailId = eventLog.ConfigDetailId;
					existingEventLog.Description = eventLog.Description;

					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				// The inner exception's message is preferred when present because it carries the
				// underlying cause of a wrapped exception.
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
				// FindAsync looks among the context's tracked entities before querying the
				// database.
				var existingEventLog = await Context.ActivityEventLog.FindAsync(id);

				if (existingEventLog != null)
				{
					Context.ActivityEventLog.Remove(existingEventLog);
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
				// ToList materializes the rows first, so the set can be changed while looping over
				// them.
				var residentEvents = Context.ActivityEventLog.Where(el => el.ResidentId == residentId).ToList();

				foreach(var residentEvent in residentEvents)
				{
					Context.ActivityEventLog.Remove(residentEvent);
					// Saving inside the loop commits each deletion on its own. An exception
					// partway leaves the earlier rows deleted and reports only that failure's
					// message.
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ActivityEventLogService.DeleteForResident", ex);
			}

			return errMsg;
		}

		#region Helpers

		/// <summary>
		/// Dates use the current culture's long date pattern and times its long time pattern. A
		/// missing resident yields the name N/A and ResidentId -1. ConfigDetail, its Phidget,
		/// ResponseType and ResponseTypeCategory are read without null checks, so they must exist
		/// and be loaded; the Include chains in the read methods load them.
		/// </summary>
		private static ActivityEventLogModel GetModel(ActivityEventLog el)
		{
			return new ActivityEventLogModel
			{
				Id = el.Id,
				ConfigDetailId = el.ConfigDetailId,
				Date = string.Format("{0:D}", el.DateEntry),
				Time = string.Format("{0:T}", el.DateEntry),
				Resident = el.Resident != null ? $"{el.Resident.FirstName} {el.Resident.LastName}" : "N/A",
				Description = el.Description,
				ResidentId = el.Resident?.Id ?? -1,
				PhidgetType = el.ConfigDetail.Phidget.Description,
				ActivityType = el.ConfigDetail.Description,
				ResponseTypeCategory = el.ConfigDetail.ResponseType.ResponseTypeCategory.Description,
				ResponseType = el.ConfigDetail.ResponseType.Description
			};
		}

		#endregion Helpers
	}
}
