using SELDELOR.ZALVELIX.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// Provides CRUD operations for the PhidgetStyleType entity.
    /// </summary>
    public class PhidgetStyleTypeService : ServiceBase, IPhidgetStyleTypeService
    {
        /// <summary>
        /// All queries and saves in this class share the injected context.
        /// </summary>
        public PhidgetStyleTypeService(ABBYContext context) : base(context) { }

        /// <summary>
        /// Returns a collection comprising all the PhidgetStyleType entities defined in the database
        /// </summary>
        public async Task<IEnumerable<PhidgetStyleType>> GetAll()
        {
            IEnumerable<PhidgetStyleType> styleTypes = null;

            try
            {
                await Task.Run(() =>
                {
                    // The DbSet itself is returned, so the whole table is read when the caller
                    // enumerates it, outside this try block.
                    styleTypes = Context.PhidgetStyleType;
                });
            }
            catch (ApplicationException ex)
            {
                LogException("PhidgetStyleTypeService.GetAll", ex);
            }

            return styleTypes;
        }

        /// <summary>
        /// Returns the the PhidgetStyleType entity having the specified Id
        /// </summary>
        /// <param name="id">The Id of the PhidgetStyleType entity to be returned</param>
        public async Task<PhidgetStyleType> GetById(int id)
        {
            PhidgetStyleType styleType = null;

            try
            {
                // Returns null both when no record has this id and when an ApplicationException is
                // caught.
                styleType = await Context.PhidgetStyleType.FirstOrDefaultAsync(p => p.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("PhidgetStyleTypeService.GetById", ex);
            }

            return styleType;
        }

        /// <summary>
        /// Adds a new record to the PhidgetStyleType entity using the values contained in the supplied object.
        /// </summary>
        /// <param name="styleType">A PhidgetStyleType entity populated with values which are to be added to the datbase</param>
        public async Task<int> Post(PhidgetStyleType styleType)
        {
            // This value is returned only if the catch below runs before the database Id is read
            // back.
            int newId = -1;

            try
            {
                Context.PhidgetStyleType.Add(styleType);
                await Context.SaveChangesAsync();
                // The Id is only available after SaveChangesAsync, once the database has assigned
                // it.
                newId = styleType.Id;
            }
            catch (Exception ex)
            {
                LogException("PhidgetStyleTypeService.Post", ex);
            }

            return newId;
        }

        /// <summary>
        /// Updates the record contained in the PhidgetStyleType entity which has the specified id.  The values used to 
        /// populate the record are taken from the supplied PhidgetStyleType.
        /// </summary>
        /// <param name="id">The id of the record to be updated</param>
        /// <param name="styleType">A PhidgetStyleType entity containing the data used to update the record</param>
        /// <returns>An error message if any, or null if the update was successful</returns>
        public async Task<string> Put(int id, PhidgetStyleType styleType)
        {
            string errMsg = null;

            try
            {
                // A missing id leads to no save and a null return, the same as success.
                var dbStyleType = await Context.PhidgetStyleType.FirstOrDefaultAsync(p => p.Id == id);
                
                if (dbStyleType != null)
                {
                    // Only Description is updated. Any other values on the supplied entity are
                    // ignored.
                    dbStyleType.Description = styleType.Description;
                    await Context.SaveChangesAsync();
                }
            }
            catch(Exception ex)
            { 
                // Only one level of InnerException is unwrapped to build the message.
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message; 
                LogException("PhidgetStyleTypeService.Put", ex);
            }

            return errMsg;
        }

        /// <summary>
        /// Deletes the record contained in the PhidgetStyleType entity which has the specified id.
        /// </summary>
        /// <param name="id">The id of the record to be deleted</param>
        /// <returns>An error message if any, or null if the deletion was successful</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync returns an entity this context already tracks before it queries the
                // database.
                var styleType = await Context.PhidgetStyleType.FindAsync(id);
                
                if (styleType != null)
                {
                    Context.PhidgetStyleType.Remove(styleType);
                    await Context.SaveChangesAsync();
                }
            }
            catch(Exception ex)
            {
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                LogException("PhidgetStyleTypeService.Delete", ex);
            }

            return errMsg;
        }
    }
}
