/*
 * Reads and writes ResponseType rows. Full reads eager-load ResponseTypeCategory and
 * InteractiveActivityType. GetRandomTypes filters on IsRandom and returns full entities.
 * GetRotationalTypes filters on IsRotational and projects each row to a ResponseTypeItem with only
 * Id and Description. Every read returns a deferred query assigned inside Task.Run, so execution
 * happens when the caller enumerates. Writes convert exceptions into -1 or a message.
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
	/// <summary>
	/// Contract that ResponseTypeService implements. Only GetRotationalTypes returns the
	/// ResponseTypeItem model instead of the entity.
	/// </summary>
	public interface IResponseTypeService
	{
		Task<IEnumerable<ResponseType>> GetAll();
		Task<ResponseType> GetById(int id);
		Task<IEnumerable<ResponseType>> GetRandomTypes();
		Task<IEnumerable<ResponseTypeItem>> GetRotationalTypes();
		Task<int> Post(ResponseType responseType);
		Task<string> Put(int id, ResponseType responseType);
		Task<string> Delete(int id);
	}

	public class ResponseTypeService : ServiceBase, IResponseTypeService
	{
		public ResponseTypeService(AbbyContext context) : base(context) { }

		public async Task<IEnumerable<ResponseType>> GetAll()
		{
			IEnumerable<ResponseType> responseTypes = null;
			try
			{
				await Task.Run(() => {
					// Both related entities are requested so that callers can read them without
					// further queries. The query runs once it is enumerated.
					responseTypes = Context.ResponseType
						.Include(rt => rt.ResponseTypeCategory)
						.Include(rt => rt.InteractiveActivityType);
				});
			}
			catch (ApplicationException ex)
			{
				LogException("ResponseTypeService.GetAll", ex);
			}

			return responseTypes;
		}

		public async Task<ResponseType> GetById(int id)
		{
			ResponseType responseType = null;
			try
			{
				responseType = await Context.ResponseType
					.Include(rt => rt.ResponseTypeCategory)
					.Include(rt => rt.InteractiveActivityType)
					.FirstOrDefaultAsync(rt => rt.Id == id);
			}
			catch (ApplicationException ex)
			{
				LogException("ResponseTypeService.GetById", ex);
			}

			return responseType;
		}

		public async Task<IEnumerable<ResponseType>> GetRandomTypes()
		{
			IEnumerable<ResponseType> responseTypes = null;
			try
			{
				await Task.Run(() => {
					// Only rows with IsRandom set are kept, and they come back with the same two
					// includes as GetAll.
					responseTypes = Context.ResponseType
						.Include(rt => rt.ResponseTypeCategory)
						.Include(rt => rt.InteractiveActivityType)
						.Where(rt => rt.IsRandom);
				});
			}
			catch (ApplicationException ex)
			{
				LogException("ResponseTypeService.GetRandomTypes", ex);
			}

			return responseTypes;
		}

		public async Task<IEnumerable<ResponseTypeItem>> GetRotationalTypes()
		{
			IEnumerable<ResponseTypeItem> models = null;
			try
			{
				await Task.Run(() => {
					var query = Context.ResponseType
						.Include(rt => rt.ResponseTypeCategory)
						.Include(rt => rt.InteractiveActivityType)
						.Where(rt => rt.IsRotational);

					// The projection copies just Id and Description, so the two Include calls
					// above contribute nothing to the items. Data in the related entities never
					// reaches the caller through this method.
					models = query.Select(rt =>
						new ResponseTypeItem
						{
							Id = rt.Id,
							Description = rt.Description
						});
				});
			}
			catch (ApplicationException ex)
			{
				LogException("ResponseTypeService.GetRotationalTypes", ex);
			}

			return models;
		}

		/// <summary>
		/// Returns the id assigned by SaveChangesAsync, or -1 if an exception is thrown.
		/// </summary>
		public async Task<int> Post(ResponseType responseType)
		{
			int newId = -1;

			try
			{
				Context.ResponseType.Add(responseType);
				await Context.SaveChangesAsync();
				newId = responseType.Id;
			}
			catch (Exception ex)
			{
				LogException("ResponseTypeService.Post", ex);
			}

			return newId;
		}

		public async Task<string> Put(int id, ResponseType responseType)
		{
			string errMsg = null;
			try
			{
				// Only Description is updated. Category, activity type and the random and
				// rotational flags keep their stored values.
				var selected = await Context.ResponseType.FirstOrDefaultAsync(rt => rt.Id == id);

				if (selected != null)
				{
					selected.Description = responseType.Description;
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				// The inner exception's message is preferred, falling back to the outer one when
				// there is no inner exception.
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ResponseTypeService.Put", ex);
			}

			return errMsg;
		}

		public async Task<string> Delete(int id)
		{
			string errMsg = null;
			try
			{
				// An id that is not found produces no save and a null result.
				var selected = await Context.ResponseType.FindAsync(id);

				if (selected != null)
				{
					Context.ResponseType.Remove(selected);
					await Context.SaveChangesAsync();
				}
			}
			catch (Exception ex)
			{
				errMsg = ex.InnerException?.Message ?? ex.Message;
				LogException("ResponseTypeService.Delete", ex);
			}

			return errMsg;
		}
	}
}
