/*
 * Reads and writes ControlType rows through the shared Context, with the interface below declaring
 * the operations. Reads give back null on an ApplicationException, and any other exception type
 * propagates to the caller. Writes catch every exception: Post turns it into -1, and Put and
 * Delete turn it into a message string.
 */
using SELDELOR.Abby.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
	/// <summary>
	/// Contract that ControlTypeService implements. Put and Delete return null when no exception
	/// occurred, including when the id matched no row.
	/// </summary>
	public interface IControlTypeService
	{
		Task<IEnumerable<ControlType>> GetAll();
		Task<ControlType> GetById(int id);
		Task<int> Post(ControlType control);
		Task<string> Put(int id, ControlType control);
		Task<string> Delete(int id);
	}

	public class ControlTypeService : ServiceBase, IControlTypeService
	{
		public ControlTypeService(AbbyContext context) : base(context) { }

		public async Task<IEnumerable<ControlType>> GetAll()
		{
			IEnumerable<ControlType> controls = null;
			try
			{
				// Only the query object is assigned here. It runs later, when the caller
				// enumerates controls, so errors at that point are not caught by this method.
				await Task.Run(() => {
					controls = Context.ControlType;
				});
			}
			catch (ApplicationException ex)
			{
				LogException("ControlTypeService.GetAll", ex);
			}

			return controls;
		}

		public async Task<ControlType> GetById(int id)
		{
			ControlType control = null;
			try
			{
				control = await Context.ControlType.FirstOrDefaultAsync(c => c.Id == id);
			}
			catch (ApplicationException ex)
			{
				LogException("ControlTypeService.GetById", ex);
			}

			return control;
		}

		/// <summary>
		/// Returns the id assigned by SaveChangesAsync, or -1 if the save throws.
		/// </summary>
		public async Task<int> Post(ControlType control)
		{
			int newId = -1;
			try
			{
				Context.ControlType.Add(control);
				await Context.SaveChangesAsync();
				newId = control.Id;
			}
			catch (Exception ex)
			{
				LogException("ControlTypeService.Post", ex);
			}

			return newId;
		}

		public async Task<string> Put(int id, ControlType control)
		{
			string errMsg = null;
			try
			{
				// A missing id leaves selControl null, and the method returns null without saving
				// anything.
				var selControl = await Context.ControlType.FirstOrDefaultAsync(c => c.Id == id);

				if (selControl != null)
				{
					// Description is the only field Put transfers; any other values on the
					// incoming control are ignored.
					selControl.Description = control.Description;
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				// Only one level of InnerException is read. If the cause is nested deeper, the
				// message comes from the first wrapped exception rather than the innermost one.
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ControlTypeService.Put", ex);
			}

			return errMsg;
		}

		public async Task<string> Delete(int id)
		{
			string errMsg = null;
			try
			{
				// Delete of an id that does not exist is a no-op and returns null, the same as a
				// successful delete.
				var selControl = await Context.ControlType.FindAsync(id);

				if (selControl != null)
				{
					Context.ControlType.Remove(selControl);
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ControlTypeService.Delete", ex);
			}

			return errMsg;
		}
	}
}
