/*
 * Manages Resident rows and declares the operations in IResidentService. Reads return null or
 * false when an ApplicationException is caught. Post stamps both timestamps, and Put refreshes
 * DateUpdated only, leaving DateCreated as set at insert. GetByKeyCardId finds a resident by key
 * card rather than by primary key. ResidentExists answers presence without returning the row.
 */
using SELDELOR.Abby.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
	/// <summary>
	/// Contract that ResidentService implements. Put and Delete return null on success or a message
	/// on failure.
	/// </summary>
	public interface IResidentService
	{
		Task<IEnumerable<Resident>> GetAll();
		Task<Resident> GetById(int id);
		Task<Resident> GetByKeyCardId(int keyCardId);
		Task<bool> ResidentExists(int id);
		Task<int> Post(Resident resident);
		Task<string> Put(int id, Resident resident);
		Task<string> Delete(int id);
	}

	public class ResidentService : ServiceBase, IResidentService
	{
		public ResidentService(AbbyContext context) : base(context) { }

		public async Task<IEnumerable<Resident>> GetAll()
		{
			IEnumerable<Resident> residents = null;

			try
			{
				await Task.Run(() => {
					// The query is deferred and runs when the caller enumerates it, outside this
					// method's error handling.
					residents = Context.Resident;
				});
			}
			catch (ApplicationException ex)
			{
				LogException("ResidentService.GetAll", ex);
			}

			return residents;
		}

		public async Task<Resident> GetById(int id)
		{
			Resident resident = null;
			try
			{
				resident = await Context.Resident
					.FirstOrDefaultAsync(el => el.Id == id);
			}
			catch (ApplicationException ex)
			{
				// The id is put into the log tag so the failing lookup can be identified, for
				// example ResidentService.GetById(id=7).
				LogException(string.Format("ResidentService.GetById(id={0})", id), ex);
			}
			return resident;
		}

		public async Task<Resident> GetByKeyCardId(int keyCardId)
		{
			IEnumerable<Resident> residents = null;
			try
			{
				await Task.Run(() => {
					// Only the filter is built inside Task.Run. The query executes at the
					// FirstOrDefault in the return statement, outside the try, so a database error
					// there reaches the caller. No ordering is applied, so if several residents
					// share a KeyCardId, which one is returned is not fixed.
					residents = Context.Resident
						.Where(r => r.KeyCardId == keyCardId);
				});
			}
			catch (ApplicationException ex)
			{
				LogException("ResidentService.GetByKeyCardId", ex);
			}

			return residents?.FirstOrDefault();
		}

		public async Task<bool> ResidentExists(int id)
		{
			try
			{
				// An id of 0 returns false without a database call.
				if (id == 0) return false;
				return (await Context.Resident.FindAsync(id) != null);
			}
			catch (ApplicationException ex)
			{
				LogException("ResidentService.ResidentExists", ex);
				return false;
			}
		}

		/// <summary>
		/// Sets both timestamps to the same local time before insert. Returns the new id, or -1 on
		/// an exception.
		/// </summary>
		public async Task<int> Post(Resident resident)
		{
			int newId = -1;
			try
			{
				// DateTime.Now is local time, so stored values depend on the server's time zone.
				resident.DateCreated = DateTime.Now;
				resident.DateUpdated = DateTime.Now;
				Context.Resident.Add(resident);
				await Context.SaveChangesAsync();
				newId = resident.Id;
			}
			catch (Exception ex)
			{
				LogException("ResidentService.Post", ex);
			}

			return newId;
		}

		public async Task<string> Put(int id, Resident resident)
		{
			string errMsg = null;
			try
			{
				var selResident = await Context.Resident.FirstOrDefaultAsync(el => el.Id == id);

				if (selResident != null)
				{
					// Put copies these profile fields onto the tracked row. Id and DateCreated are
					// left unchanged, and an unknown id returns null without saving.
					selResident.FirstName = resident.FirstName;
					selResident.LastName = resident.LastName;
					selResident.Gender = resident.Gender;
					selResident.LanguageId = resident.LanguageId;
					selResident.KeyCardId = resident.KeyCardId;
					selResident.GameDifficultyLevel = resident.GameDifficultyLevel;
					selResident.ProfilePicture = resident.ProfilePicture;
					selResident.DateUpdated = DateTime.Now;

					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ResidentService.Put", ex);
			}

			return errMsg;
		}

		public async Task<string> Delete(int id)
		{
			string errMsg = null;

			try
			{
				// Removing a resident that other rows reference may fail at SaveChangesAsync. In
				// that case the message is returned instead of thrown.
				var selResident = await Context.Resident.FindAsync(id);

				if (selResident != null)
				{
					Context.Resident.Remove(selResident);
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ResidentService.Delete", ex);
			}

			return errMsg;
		}
	}
}
