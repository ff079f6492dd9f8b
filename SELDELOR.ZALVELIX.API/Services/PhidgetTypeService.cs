/*
 * Reads and writes PhidgetType rows through the context inherited from ServiceBase, with one
 * awaited database call per method. Writes save immediately with SaveChangesAsync. Put and Delete
 * report failure as an exception message, where null means success or no matching row.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// Data service for hardware sensor board types; every method logs a caught exception and
    /// returns a fallback instead of throwing. The reads catch only ApplicationException, so other
    /// exception types propagate from them to the caller.
    /// </summary>
    public class PhidgetTypeService : ServiceBase, IPhidgetTypeService
    {
        public PhidgetTypeService(ABBYContext context) : base(context)
        {
        }

        public async Task<IEnumerable<PhidgetType>> GetAll()
        {
            IEnumerable<PhidgetType> phidgets = null;
            try
            {
                await Task.Run(() =>
                {
                    // This assigns the set itself, so no query runs here; rows are fetched when
                    // the caller enumerates the result, outside this try block.
                    phidgets = Context.PhidgetType;
                });
            }
            catch (ApplicationException ex)
            {
                LogException("PhidgetTypeService.GetAll", ex);
            }
            return phidgets;
        }

        public async Task<PhidgetType> GetById(int id)
        {
            PhidgetType phidget = null;
            try
            {
                // Returns null both when no row has this id and when an ApplicationException was
                // logged.
                phidget = await Context.PhidgetType.FirstOrDefaultAsync(p => p.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("PhidgetTypeService.GetById", ex);
            }
            return phidget;
        }

        public async Task<int> Post(PhidgetType phidget)
        {
            // -1 is returned when an exception is logged before the id is read back.
            var newId = -1;
            try
            {
                Context.PhidgetType.Add(phidget);
                await Context.SaveChangesAsync();
                // Id is read after the save so that any key the save assigns is the value
                // returned.
                newId = phidget.Id;
            }
            catch (Exception ex)
            {
                LogException("PhidgetTypeService.Post", ex);
            }
            return newId;
        }

        public async Task<string> Put(int id, PhidgetType phidget)
        {
            string errMsg = null;
            try
            {
                var model = await Context.PhidgetType.FirstOrDefaultAsync(p => p.Id == id);
                if (model != null)
                {
                    // Only Description is copied and other fields of the incoming object are
                    // ignored; a missing id saves nothing and returns null.
                    model.Description = phidget.Description;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message when one exists, falling back to the outer
                // message.
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("PhidgetTypeService.Put", ex);
            }
            return errMsg;
        }

        public async Task<string> Delete(int id)
        {
            string errMsg = null;
            try
            {
                // FindAsync looks up by primary key and can return an entity the context already
                // tracks without running a query.
                var model = await Context.PhidgetType.FindAsync(id);
                if (model != null)
                {
                    Context.PhidgetType.Remove(model);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("PhidgetTypeService.Delete", ex);
            }
            return errMsg;
        }
    }
}
