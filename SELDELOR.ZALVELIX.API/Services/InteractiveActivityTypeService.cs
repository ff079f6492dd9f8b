/*
 * Reads, creates, updates and deletes InteractiveActivityType rows through the Context inherited
 * from ServiceBase, logging failures with its LogException. Reads return a single type or the
 * whole unfiltered set, and the update paths change only the Description of rows that already
 * exist. UpdateDescriptions applies a batch of id and description pairs one row at a time. Post
 * returns the new key or -1, and the other write methods return null on completion or an exception
 * message on failure.
 */
namespace SELDELOR.ZALVELIX.API.Services
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;

    using SELDELOR.ZALVELIX.API.Models;
    using SELDELOR.ZALVELIX.Entities;

    /// <summary>  
    /// InteractiveActivityTypeService class provides methods
    /// via properties of an instance of ABBYContext (db) to 
    /// perform functions with the InteractiveActivityType
    /// class in the database. Function calls are wrapped in a try...catch
    /// and any errors written to SystemEventLog file and to
    /// the database. The class inherits ServiceBase which serves
    /// as a base and allows common processes to be refactored into
    /// functions at that level and then be applied across all services.
    /// </summary>  
    public class InteractiveActivityTypeService : ServiceBase, IInteractiveActivityTypeService
    {
        ///<inheritdoc cref="InteractiveActivityTypeService"/>  
        public InteractiveActivityTypeService(ABBYContext context) : base(context) { }

        ///<inheritdoc cref="InteractiveActivityTypeService"/>  
        public async Task<IEnumerable<InteractiveActivityType>> GetAll()
        {
            IEnumerable<InteractiveActivityType> activityTypes = null;

            try
            {
                await Task.Run(() =>
                {
                    // Hands back the DbSet itself with no filter or order. Rows are read only when
                    // the caller enumerates it, so any database error occurs there rather than in
                    // this catch.
                    activityTypes = Context.InteractiveActivityType;
                });
            }
            catch (ApplicationException ex)
            {
                // Only ApplicationException is caught; other exception types propagate to the
                // caller.
                LogException("InteractiveActivityTypeService.GetAll", ex);
            }

            return activityTypes;
        }

        ///<inheritdoc cref="InteractiveActivityTypeService"/>  
        public async Task<InteractiveActivityType> GetById(int id)
        {
            InteractiveActivityType activityType = null;

            try
            {
                // Null when no row has this id or when a logged ApplicationException occurred.
                activityType = await Context.InteractiveActivityType
                    .FirstOrDefaultAsync(el => el.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("InteractiveActivityTypeService.GetById", ex);
            }

            return activityType;
        }

        ///<inheritdoc cref="InteractiveActivityTypeService"/>  
        public async Task<int> Post(InteractiveActivityType activityType)
        {
            int newId = -1;

            try
            {
                Context.InteractiveActivityType.Add(activityType);
                await Context.SaveChangesAsync();
                // Holds the database-generated key once SaveChangesAsync completes; if the insert
                // throws, this line is skipped and -1 is returned.
                newId = activityType.Id;
            }
            catch (Exception ex)
            {
                LogException("InteractiveActivityTypeService.Post", ex);
            }

            return newId;
        }

        ///<inheritdoc cref="InteractiveActivityTypeService"/>  
        public async Task<string> Put(int id, InteractiveActivityType activityType)
        {
            string errMsg = null;

            try
            {
                InteractiveActivityType model = await Context.InteractiveActivityType
                    .FirstOrDefaultAsync(el => el.Id == id);

                if (model != null)
                {
                    // Description is the only field copied from the input; an unknown id changes
                    // nothing and still returns null.
                    model.Description = activityType.Description;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    errMsg = ex.InnerException.Message;
                }
                else
                {
                    errMsg = ex.Message;
                }

                LogException("InteractiveActivityTypeService.Put", ex);
            }

            return errMsg;
        }

        ///<inheritdoc cref="InteractiveActivityTypeService"/>  
        public async Task<string> UpdateDescriptions(InteractiveActivityTypeDescription[] descriptions)
        {
            string errMsg = null;

            try
            {
                // A null array throws inside the try, so its message is returned rather than
                // thrown.
                foreach (InteractiveActivityTypeDescription d in descriptions)
                {
                    InteractiveActivityType model = await Context.InteractiveActivityType
                        .FirstOrDefaultAsync(a => a.Id == d.Id);

                    // Ids with no matching row are skipped without any error.
                    if (model != null)
                    {
                        model.Description = d.Description;
                        // Each description is saved on its own. If one save fails the loop stops,
                        // earlier changes stay saved and later ones are not applied, and the
                        // returned message describes only that failure.
                        await Context.SaveChangesAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    errMsg = ex.InnerException.Message;
                }
                else
                {
                    errMsg = ex.Message;
                }

                // Logged under the name PutDescriptions rather than UpdateDescriptions.
                LogException("InteractiveActivityTypeService.PutDescriptions", ex);
            }

            return errMsg;
        }

        ///<inheritdoc cref="InteractiveActivityTypeService"/>  
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // Returns an entity the context already tracks if there is one, otherwise queries
                // by key. An unknown id leaves this null, so nothing is removed and null is
                // returned.
                InteractiveActivityType activityType = await Context.InteractiveActivityType.FindAsync(id);

                if (activityType != null)
                {
                    // Removing a type still referenced by event log entries may fail at the
                    // database; that error is returned here.
                    Context.InteractiveActivityType.Remove(activityType);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    errMsg = ex.InnerException.Message;
                }
                else
                {
                    errMsg = ex.Message;
                }

                LogException("InteractiveActivityTypeService.Delete", ex);
            }

            return errMsg;
        }
    }
}
