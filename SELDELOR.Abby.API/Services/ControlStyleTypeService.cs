/*
 * Reads and writes ControlStyleType rows through the Context inherited from ServiceBase, logging
 * failures with LogException and returning a fallback value instead of throwing. The read methods
 * catch only ApplicationException and return null. Post returns -1 on any exception. Put and
 * Delete return null when nothing failed, or an exception message when something did.
 */
using SELDELOR.Abby.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
	public class ControlStyleTypeService : ServiceBase, IControlStyleTypeService
	{
		public ControlStyleTypeService(AbbyContext context) : base(context) { }

		public async Task<IEnumerable<ControlStyleType>> GetAll()
		{
			IEnumerable<ControlStyleType> styleTypes = null;
			try
			{
				// Context.ControlStyleType is a deferred query, so Task.Run only assigns it. The
				// rows are fetched when the caller enumerates them, and database errors raised
				// then fall outside this try block.
				await Task.Run(() => {
					styleTypes = Context.ControlStyleType;
				});
			}
			catch (ApplicationException ex)
			{
				LogException("ControlStyleTypeService.GetAll", ex);
			}

			return styleTypes;
		}

		public async Task<ControlStyleType> GetById(int id)
		{
			ControlStyleType styleType = null;
			try
			{
				styleType = await Context.ControlStyleType.FirstOrDefaultAsync(p => p.Id == id);
			}
			catch (ApplicationException ex)
			{
				LogException("ControlStyleTypeService.GetById", ex);
			}

			return styleType;
		}

		public async Task<int> Post(ControlStyleType styleType)
		{
			int newId = -1;
			try
			{
				Context.ControlStyleType.Add(styleType);
				await Context.SaveChangesAsync();
				newId = styleType.Id;
			}
			catch (Exception ex)
			{
				LogException("ControlStyleTypeService.Post", ex);
			}

			return newId;
		}

		/// <summary>
		/// Only Description is copied onto the tracked row. An unknown id saves nothing and returns
		/// null, the same result as a successful update.
		/// </summary>
		public async Task<string> Put(int id, ControlStyleType styleType)
		{
			string errMsg = null;
			try
			{
				var selected = await Context.ControlStyleType.FirstOrDefaultAsync(el => el.Id == id);

				if (selected != null)
				{
					selected.Description = styleType.Description;
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ControlStyleTypeService.Put", ex);
			}

			return errMsg;
		}

		public async Task<string> Delete(int id)
		{
			string errMsg = null;
			try
			{
				// FindAsync checks entities already tracked by the context before querying, so a
				// row loaded earlier on this context needs no database round trip.
				var selected = await Context.ControlStyleType.FindAsync(id);

				if (selected != null)
				{
					Context.ControlStyleType.Remove(selected);
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ControlStyleTypeService.Delete", ex);
			}

			return errMsg;
		}
	}
}
