/*
 * Reads and updates MediaPathType rows, eager-loading each row's MediaPathTypeCategory on every
 * read. Single edits go through Put, which changes only Description. Batch text and sort edits go
 * through UpdateDescriptions, which takes MediaPathTypeDescription models keyed by Id. Failures
 * are logged and turned into null, -1, or a message string, depending on the method's return type.
 */
using SELDELOR.Abby.API.Models;
using SELDELOR.Abby.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
	public class MediaPathTypeService : ServiceBase, IMediaPathTypeService
	{
		public MediaPathTypeService(AbbyContext context) : base(context) { }

		public async Task<IEnumerable<MediaPathType>> GetAll()
		{
			IEnumerable<MediaPathType> pathTypes = null;
			try
			{
				await Task.Run(() => {
					// Include asks for the category to be loaded with each path type. The query
					// itself stays deferred and runs when the caller enumerates the result,
					// outside this try block.
					pathTypes = Context.MediaPathType.Include(pt => pt.MediaPathTypeCategory);
				});
			}
			catch (ApplicationException ex)
			{
				LogException("MediaPathTypeService.GetAll", ex);
			}

			return pathTypes;
		}

		public async Task<MediaPathType> GetById(int id)
		{
			MediaPathType pathType = null;

			try
			{
				pathType = await Context.MediaPathType
					.Include(pt => pt.MediaPathTypeCategory)
					.FirstOrDefaultAsync(pt => pt.Id == id);
			}
			catch (ApplicationException ex)
			{
				LogException("MediaPathTypeService.GetById", ex);
			}

			return pathType;
		}

		public async Task<IEnumerable<MediaPathType>> GetBySystem(bool isSystem)
		{
			IEnumerable<MediaPathType> pathTypes = null;

			try
			{
				await Task.Run(() => {
					// The filter keeps rows whose IsSystem equals the argument, so passing false
					// returns only the non-system types. The captured isSystem is applied when the
					// query is enumerated.
					pathTypes = Context.MediaPathType
						.Include(pt => pt.MediaPathTypeCategory)
						.Where(pt => pt.IsSystem == isSystem);
				});
			}
			catch (ApplicationException ex)
			{
				LogException("MediaPathTypeService.GetBySystem", ex);
			}

			return pathTypes;
		}

		/// <summary>
		/// Returns the id the database gave the new row. Returns -1 if saving throws.
		/// </summary>
		public async Task<int> Post(MediaPathType pathType)
		{
			int newId = -1;
			try
			{
				Context.MediaPathType.Add(pathType);
				await Context.SaveChangesAsync();
				newId = pathType.Id;
			}
			catch (Exception ex)
			{
				LogException("MediaPathTypeService.Post", ex);
			}

			return newId;
		}

		public async Task<string> Put(int id, MediaPathType pathType)
		{
			string errMsg = null;
			try
			{
				// Put changes Description alone; the short, long, summary and sort fields stay as
				// they are.
				var dbPathType = await Context.MediaPathType.FirstOrDefaultAsync(pt => pt.Id == id);

				if (dbPathType != null)
				{
					dbPathType.Description = pathType.Description;
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("MediaPathTypeService.Put", ex);
			}

			return errMsg;
		}

		/// <summary>
		/// Each entry is matched by Id, and entries with unknown ids are skipped. Every matched row
		/// is saved on its own. If a later save throws, the earlier rows remain saved and only that
		/// failure's message comes back. A null array throws at the foreach and returns that
		/// message. An empty array returns null without saving.
		/// </summary>
		public async Task<string> UpdateDescriptions(MediaPathTypeDescription[] descriptions)
		{
			string errMsg = null;
			try
			{
				foreach(var d in descriptions) {
					var dbPathType = await Context.MediaPathType.FirstOrDefaultAsync(pt => pt.Id == d.Id);

					if (dbPathType != null)
					{
						dbPathType.Description = d.Description;
						dbPathType.ShortDescription = d.ShortDescription;
						dbPathType.LongDescription = d.LongDescription;
						dbPathType.SummaryLabel = d.SummaryLabel;
						dbPathType.SummaryLabelPlural = d.SummaryLabelPlural;
						// SortOrder is overwritten as well, so callers must send the intended
						// order even when they only change text.
						dbPathType.SortOrder = d.SortOrder;
						await Context.SaveChangesAsync();
					}
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				// The log tag here reads PutDescriptions, so log searches for this method must use
				// that name.
				LogException("MediaPathTypeService.PutDescriptions", ex);
			}

			return errMsg;
		}

		public async Task<string> Delete(int id)
		{
			string errMsg = null;
			try
			{
				// A missing id saves nothing and still returns null.
				var dbPathType = await Context.MediaPathType.FindAsync(id);

				if (dbPathType != null)
				{
					Context.MediaPathType.Remove(dbPathType);
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("MediaPathTypeService.Delete", ex);
			}

			return errMsg;
		}
	}
}
