using SELDELOR.ZALVELIX.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// Provides CRUD operations for the Phidget entity.
    /// </summary>
    public class PhidgetService : ServiceBase, IPhidgetService
    {
        /// <summary>
        /// Every operation in this class uses the injected context.
        /// </summary>
        public PhidgetService(ABBYContext context) : base(context) { }

        /// <summary>
        /// Returns a collection comprising all the Phidget entities defined in the database
        /// </summary>
        public async Task<IEnumerable<Phidget>> GetAll()
        {
            IEnumerable<Phidget> phidgets = null;

            try
            {
                await Task.Run(() =>
                {
                    // This builds a deferred query that includes PhidgetType. It runs when the
                    // caller enumerates it, which is outside this try block.
                    phidgets = Context.Phidget.Include(p => p.PhidgetType);
                });
            }
            catch (ApplicationException ex)
            {
                LogException("PhidgetService.GetAll", ex);
            }

            return phidgets;
        }

        /// <summary>
        /// Returns the Phidget entity having the specified Id
        /// </summary>
        /// <param name="id">The Id of the Phidget entity to be returned</param>
        public async Task<Phidget> GetById(int id)
        {
            Phidget phidget = null;

            try
            {
                // Returns null for an unknown id and also after a caught ApplicationException.
                phidget = await Context.Phidget.Include(pt => pt.PhidgetType)
                    .FirstOrDefaultAsync(p => p.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("PhidgetService.GetById", ex);
            }

            return phidget;
        }

        /// <summary>
        /// Adds a new record to the Phidget entity using the values contained in the supplied object.
        /// </summary>
        /// <param name="phidget">A Phidget entity populated with values which are to be added to the datbase</param>
        public async Task<int> Post(Phidget phidget)
        {
            // -1 is returned if an exception is caught before the new Id is read.
            int newId = -1;

            try
            {
                Context.Phidget.Add(phidget);
                await Context.SaveChangesAsync();
                newId = phidget.Id;
            }
            catch (Exception ex)
            {
                LogException("PhidgetService.Post", ex);
            }

            return newId;
        }

        /// <summary>
        /// Updates the record contained in the Phidget entity which has the specified id.  The values used to 
        /// populate the record are taken from the supplied Phidget.
        /// </summary>
        /// <param name="id">The id of the record to be updated</param>
        /// <param name="phidget">A Phidget entity containing the data used to update the record</param>
        /// <returns>An error message if any, or null if the update was successful</returns>
        public async Task<string> Put(int id, Phidget phidget)
        {
            string errMsg = null;

            try
            {
                // An unknown id is not reported. The method returns null just as it does on
                // success.
                var dbPhidget = await Context.Phidget.FirstOrDefaultAsync(p => p.Id == id);
                
                if (dbPhidget != null)
                {
                    // Description is the only field copied. PhidgetType and other values stay
                    // unchanged.
                    dbPhidget.Description = phidget.Description;
                    await Context.SaveChangesAsync();
                }
            }
            catch(Exception ex)
            { 
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message; 
                LogException("PhidgetService.Put", ex);
            }

            return errMsg;
        }

        /// <summary>
        /// Deletes the record contained in the Phidget entity which has the specified id.
        /// </summary>
        /// <param name="id">The id of the record to be deleted</param>
        /// <returns>An error message if any, or null if the deletion was successful</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // Deleting an id that does not exist returns null without any error.
                var phidget = await Context.Phidget.FindAsync(id);
                
                if (phidget != null)
                {
                    Context.Phidget.Remove(phidget);
                    await Context.SaveChangesAsync();
                }
            }
            catch(Exception ex)
            {
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                LogException("PhidgetService.Delete", ex);
            }

            return errMsg;
        }
    }
}
