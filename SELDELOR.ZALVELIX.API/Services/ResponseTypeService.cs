using SELDELOR.ZALVELIX.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// Provides CRUD operations for the ResponseType entity.
    /// </summary>
    public class ResponseTypeService : ServiceBase, IResponseTypeService
    {
        /// <summary>
        /// All queries and saves in this class share the injected context.
        /// </summary>
        public ResponseTypeService(ABBYContext context) : base(context) { }

        /// <summary>
        /// Returns a collection comprising all the ResponseType entities defined in the database
        /// </summary>
        public async Task<IEnumerable<ResponseType>> GetAll()
        {
            IEnumerable<ResponseType> responseTypes = null;

            try
            {
                await Task.Run(() =>
                {
                    // The query is deferred, with both navigation properties included. It runs
                    // when the caller enumerates it, so errors at that point are not caught here.
                    responseTypes = Context.ResponseType.Include(rt => rt.ResponseTypeCategory)
                        .Include(rt => rt.InteractiveActivityType);
                });
            }
            catch (ApplicationException ex)
            {
                LogException("ResponseTypeService.GetAll", ex);
            }

            return responseTypes;
        }

        /// <summary>
        /// Returns the ResponseType entity having the specified Id
        /// </summary>
        /// <param name="id">The Id of the ResponseType entity to be returned</param>
        public async Task<ResponseType> GetById(int id)
        {
            ResponseType responseType = null;

            try
            {
                // Returns null both for an unknown id and after a caught ApplicationException.
                responseType = await Context.ResponseType.Include(rt => rt.ResponseTypeCategory)
                    .Include(rt => rt.InteractiveActivityType)
                    .FirstOrDefaultAsync(rt => rt.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("ResponseTypeService.GetById", ex);
            }

            return responseType;
        }

        /// <summary>
        /// Returns the ResponseType entities flagged as random
        /// </summary>
        public async Task<IEnumerable<ResponseType>> GetRandomTypes()
        {
            IEnumerable<ResponseType> responseTypes = null;

            try
            {
                await Task.Run(() =>
                {
                    // Only rows whose IsRandom flag is true are returned. The filter runs in the
                    // database when the caller enumerates the result.
                    responseTypes = Context.ResponseType.Include(rt => rt.ResponseTypeCategory)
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

        /// <summary>
        /// Returns the Id and Description of the ResponseType entities flagged as rotational
        /// </summary>
        public async Task<IEnumerable<Models.ResponseTypeItem>> GetRotationalTypes()
        {
            IEnumerable<Models.ResponseTypeItem> models = null;

            try
            {
                await Task.Run(() =>
                {
                    // The projection to ResponseTypeItem keeps only Id and Description. Because of
                    // that projection, the Include calls do not add related data to the result.
                    models = Context.ResponseType.Include(rt => rt.ResponseTypeCategory)
                        .Include(rt => rt.InteractiveActivityType)
                        .Where(rt => rt.IsRotational)
                        .Select(rt => new Models.ResponseTypeItem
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
        /// Adds a new record to the ResponseType entity using the values contained in the supplied object.
        /// </summary>
        /// <param name="responseType">A ResponseType entity populated with values which are to be added to the database</param>
        public async Task<int> Post(ResponseType responseType)
        {
            // -1 is returned if an exception is caught before the generated Id is read.
            int newId = -1;

            try
            {
                Context.ResponseType.Add(responseType);
                await Context.SaveChangesAsync();
                // The Id holds the database-assigned value once SaveChangesAsync completes.
                newId = responseType.Id;
            }
            catch (Exception ex)
            {
                LogException("ResponseTypeService.Post", ex);
            }

            return newId;
        }

        /// <summary>
        /// Updates the description of the ResponseType record which has the specified id.
        /// </summary>
        /// <param name="id">The id of the record to be updated</param>
        /// <param name="responseType">A ResponseType entity containing the data used to update the record</param>
        /// <returns>An error message if any, or null if the update was successful</returns>
        public async Task<string> Put(int id, ResponseType responseType)
        {
            string errMsg = null;

            try
            {
                // A missing id produces no save, and the method returns null just as it does on
                // success.
                var dbResponseType = await Context.ResponseType.FirstOrDefaultAsync(rt => rt.Id == id);

                if (dbResponseType != null)
                {
                    // Only Description is copied. Category, activity type and the IsRandom and
                    // IsRotational flags stay unchanged.
                    dbResponseType.Description = responseType.Description;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                LogException("ResponseTypeService.Put", ex);
            }

            return errMsg;
        }

        /// <summary>
        /// Deletes the ResponseType record which has the specified id.
        /// </summary>
        /// <param name="id">The id of the record to be deleted</param>
        /// <returns>An error message if any, or null if the deletion was successful</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync returns a tracked instance if one exists. A missing id leads to a null
                // return with no error.
                var responseType = await Context.ResponseType.FindAsync(id);

                if (responseType != null)
                {
                    Context.ResponseType.Remove(responseType);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                LogException("ResponseTypeService.Delete", ex);
            }

            return errMsg;
        }
    }
}
