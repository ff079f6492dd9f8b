/*
 * Provides create, read, update and delete for config details over the shared ABBYContext. Both
 * read methods eagerly load the phidget with its type, the output, the style type, and the
 * response type with its category and interactive activity type, so callers receive the full
 * entity graph. Post returns the new id or -1. Put and Delete return null on success or the error
 * message. Reads return null when a caught exception is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data.Entity;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
	public class ConfigDetailService : ServiceBase, IConfigDetailService
	{
		public ConfigDetailService(ABBYContext context) : base(context)
		{ }

		public async Task<IEnumerable<ConfigDetail>> GetAll()
		{
			IEnumerable<ConfigDetail> details = null;

			try
			{
				await Task.Run(() =>
				{
					// AsEnumerable does not run the query here; it runs when the caller enumerates
					// the returned sequence.
					details = Context.ConfigDetail.Include(cd => cd.Phidget).Include(cd => cd.Phidget.PhidgetType)
						.Include(cd => cd.PhidgetOutput).Include(cd => cd.PhidgetStyleType).Include(cd => cd.ResponseType).Include(cd => cd.ResponseType.ResponseTypeCategory)
						.Include(cd => cd.ResponseType.InteractiveActivityType).AsEnumerable();
				});
			}
			catch (ApplicationException ex)
			{
				LogException("ConfigDetailService.GetAll", ex);
			}

			return details;
		}

		public async Task<ConfigDetail> GetById(int id)
		{
			ConfigDetail detail = null;

			try
			{
				// Returns null when no row has this id.
				detail = await Context.ConfigDetail.Include(cd => cd.Phidget).Include(cd => cd.Phidget.PhidgetType)
						.Include(cd => cd.PhidgetOutput).Include(cd => cd.PhidgetStyleType).Include(cd => cd.ResponseType).Include(cd => cd.ResponseType.ResponseTypeCategory)
						.Include(cd => cd.ResponseType.InteractiveActivityType).FirstOrDefaultAsync(el => el.Id == id);
			}
			catch (ApplicationException ex)
			{
				LogException("ConfigDetailService.GetById", ex);
			}

			return detail;
		}

		public async Task<int> Post(ConfigDetail detail)
		{
			var newId = -1;

			try
			{
				Context.ConfigDetail.Add(detail);
				await Context.SaveChangesAsync();

				// After a successful save, EF has filled detail.Id with the key the database
				// assigned.
				newId = detail.Id;
			}
			catch (Exception ex)
			{
				LogException("ConfigDetailService.Post", ex);
			}

			return newId;
		}

		public async Task<string> Put(int id, ConfigDetail detail)
		{
			string errMsg = null;

			try
			{
				var existingDetail = await Context.ConfigDetail.FirstOrDefaultAsync(el => el.Id == id);

				// Only the foreign keys, description and location are copied. An unknown id is
				// skipped and still returns null.
				if (existingDetail != null)
				{
					existingDetail.PhidgetId = detail.PhidgetId;
					existingDetail.Description = detail.Description;
					existingDetail.Location = detail.Location;
					existingDetail.PhidgetStyleTypeId = detail.PhidgetStyleTypeId;
					existingDetail.ResponseTypeId = detail.ResponseTypeId;
					existingDetail.PhidgetOutputId = detail.PhidgetOutputId;

					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ConfigDetailService.Put", ex);
			}

			return errMsg;
		}

		public async Task<string> Delete(int id)
		{
			string errMsg = null;

			try
			{
				// FindAsync checks the context's tracked entities before querying the database.
				var existingDetail = await Context.ConfigDetail.FindAsync(id);

				if (existingDetail != null)
				{
					Context.ConfigDetail.Remove(existingDetail);
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				// The inner exception's message is preferred when present because it carries the
				// underlying cause.
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ConfigDetailService.Delete", ex);
			}

			return errMsg;
		}
	}
}
