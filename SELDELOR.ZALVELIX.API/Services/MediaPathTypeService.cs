using SELDELOR.ZALVELIX.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Web;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// Implements the MediaPathType service REST interface.  Provides CRUD operations for the MediaPathType entity.
    /// </summary>
    public class MediaPathTypeService : ServiceBase, IMediaPathTypeService
    {
        /// <summary>
        /// The context is supplied by the caller, and every query and save in this class goes
        /// through that one instance.
        /// </summary>
        public MediaPathTypeService(ABBYContext context) : base(context) { }

        /// <summary>
        /// Returns a collection comprising all the MediaPathType entities defined in the database
        /// </summary>
        public async Task<IEnumerable<MediaPathType>> GetAll()
        {
            // Stays null only if the catch below runs. Callers then get null rather than an empty
            // sequence.
            IEnumerable<MediaPathType> pathTypes = null;

            try
            {
                // The lambda only builds a deferred query and does not read the database. Rows are
                // fetched when the caller enumerates the result, so errors at that point are
                // raised outside this try block.
                await Task.Run(() =>
                {
                    // Include makes each MediaPathType arrive with its MediaPathTypeCategory
                    // loaded when the query is enumerated.
                    pathTypes = Context.MediaPathType.Include(pt => pt.MediaPathTypeCategory);
                });
            }
            catch (ApplicationException ex)
            {
                // Only ApplicationException is caught here. Any other exception type propagates to
                // the caller.
                LogException("MediaPathTypeService.GetAll", ex);
            }

            return pathTypes;
        }

        /// <summary>
        /// Returns the MediaPathType entity having the specified Id
        /// </summary>
        /// <param name="id">The Id of the entity to be returned</param>
        public async Task<MediaPathType> GetById(int id)
        {
            MediaPathType pathType = null;

            try
            {
                // FirstOrDefaultAsync runs the query at once. An unknown id gives null, and so
                // does a caught exception, so callers cannot tell the two apart.
                pathType = await Context.MediaPathType.Include(pt => pt.MediaPathTypeCategory)
                    .FirstOrDefaultAsync(pt => pt.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("MediaPathTypeService.GetById", ex);
            }

            return pathType;
        }

        /// <summary>
        /// Returns the MediaPathType entities whose IsSystem flag matches the specified value
        /// </summary>
        /// <param name="isSystem">The IsSystem value of the entities to be returned</param>
        public async Task<IEnumerable<MediaPathType>> GetBySystem(bool isSystem)
        {
            // The query built below is deferred, like GetAll. The IsSystem filter is applied in
            // the database when the caller enumerates the result.
            IEnumerable<MediaPathType> pathTypes = null;

            try
            {
                await Task.Run(() =>
                {
                    pathTypes = Context.MediaPathType.Include(pt => pt.MediaPathTypeCategory)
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
        /// Adds a new record to the MediaPathType entity using the values contained in the supplied object.
        /// </summary>
        /// <param name="pathType">A MediaPathType entity populated with values which are to be added to the datbase</param>
        public async Task<int> Post(MediaPathType pathType)
        {
            // -1 is returned when an exception is caught before the Id is read back.
            int newId = -1;

            try
            {
                Context.MediaPathType.Add(pathType);
                await Context.SaveChangesAsync();
                // The Id is read after SaveChangesAsync, so it holds the value assigned by the
                // database on insert.
                newId = pathType.Id;
            }
            catch (Exception ex)
            {
                LogException("MediaPathTypeService.Post", ex);
            }

            return newId;
        }

        /// <summary>
        /// Updates the record contained in the MediaPathType entity which has the specified id.  The values used to 
        /// populate the record are taken from the supplied MediaPathType.
        /// </summary>
        /// <param name="id">The id of the record to be updated</param>
        /// <param name="pathType">A MediaPathType entity containing the data used to update the record</param>
        /// <returns>An error message if any, or null if the update was successful</returns>
        public async Task<string> Put(int id, MediaPathType pathType)
        {
            string errMsg = null;

            try
            {
                // If no record has this id, nothing is saved and the method still returns null,
                // exactly as it does on success.
                var dbPathType = await Context.MediaPathType.FirstOrDefaultAsync(pt => pt.Id == id);

                if (dbPathType != null)
                {
                    // Only Description is copied from the supplied entity. Every other field,
                    // including the supplied entity's Id, is ignored.
                    dbPathType.Description = pathType.Description;
                    await Context.SaveChangesAsync();
                }
            }
            catch(Exception ex)
            { 
                // The inner exception's message is preferred when one exists. Only one level is
                // unwrapped.
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message; 
                LogException("MediaPathTypeService.Put", ex);
            }

            return errMsg;
        }

        /// <summary>
        /// Updates the MediaPathType records whose ids match those of the supplied descriptions.  The values used to 
        /// populate the records are taken from the supplied MediaPathTypeDescription instances.
        /// </summary>
        /// <param name="descriptions">A collection of MediaPathTypeDescription instances containing the data used to update the MediaPathType records</param>
        /// <returns>An error message if any, or null if the update was successful</returns>
        public async Task<string> UpdateDescriptions(Models.MediaPathTypeDescription[] descriptions)
        {
            string errMsg = null;

            try
            {
                // An empty array makes no database calls and returns null. Ids with no matching
                // record are skipped without any message.
                foreach(var d in descriptions)
                {
                    var dbPathType = await Context.MediaPathType.FirstOrDefaultAsync(pt => pt.Id == d.Id);

                    if (dbPathType != null)
                    {
                        dbPathType.Description = d.Description;
                        dbPathType.ShortDescription = d.ShortDescription;
                        dbPathType.LongDescription = d.LongDescription;
                        dbPathType.SummaryLabel = d.SummaryLabel;
                        dbPathType.SummaryLabelPlural = d.SummaryLabelPlural;
                        dbPathType.SortOrder = d.SortOrder;
                        
                        // Changes are saved once per item, not once for the batch. If a later item
                        // fails, the items before it remain saved. For example, with three items
                        // where the third fails, the first two stay updated.
                        await Context.SaveChangesAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                // The log tag reads "PutDescriptions", not this method's name. Search logs for
                // that tag.
                LogException("MediaPathTypeService.PutDescriptions", ex);
            }

            return errMsg;
        }


        /// <summary>
        /// Deletes the record contained in the MediaPathType entity which has the specified id.
        /// </summary>
        /// <param name="id">The id of the record to be deleted</param>
        /// <returns>An error message if any, or null if the deletion was successful</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync first checks entities already tracked by this context and only queries
                // the database if none is found. A missing id is treated as success.
                var pathType = await Context.MediaPathType.FindAsync(id);
                
                if (pathType != null)
                {
                    Context.MediaPathType.Remove(pathType);
                    // If other rows reference this record, the outcome depends on the database's
                    // delete rules; a failure is returned as the error message.
                    await Context.SaveChangesAsync();
                }
            }
            catch(Exception ex)
            {
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                LogException("MediaPathTypeService.Delete", ex);
            }

            return errMsg;
        }
    }
}
