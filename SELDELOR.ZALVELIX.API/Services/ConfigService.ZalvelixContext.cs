/*
 * Reads and writes system Config rows through the Context inherited from ServiceBase, which every
 * method here uses. Most reads eager-load each config's ConfigDetails along with their control,
 * style and response types; GetByDescription loads only the config row. Activate sets the chosen
 * config's IsActive flag and clears it on every other config, which GetActiveDetails relies on to
 * find the active one. Errors are logged through LogException and reported as a null, -1, 0 or
 * error-message result. Several methods catch only ApplicationException, so other exception types
 * reach their callers.
 */
using SELDELOR.Zalvelix.API.Services.Interfaces;
using SELDELOR.Zalvelix.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace SELDELOR.Zalvelix.API.Services
{
    /// <summary>
    /// To handle CRUD of System Config
    /// </summary>
    public class ConfigService : ServiceBase, IConfigService
    {
        /// <summary>
        /// Constructor that injects the context instance.
        /// </summary>
        /// <param name="context">The SELDELOR context instance.</param>
        public ConfigService(ZalvelixContext context) : base(context)
        {
        }

        /// <summary>
        /// Getting list of configs
        /// </summary>
        /// <returns>IEnumerable of Config</returns>
        public async Task<IEnumerable<Config>> GetAll()
        {
            // Stays null if building the query throws an ApplicationException, and the caller then
            // receives null.
            IEnumerable<Config> configs = null;
            try
            {
                await Task.Run(() =>
                {
                    // Only the query is composed here, because LINQ defers execution. The database
                    // is read when the caller enumerates the result, after this method has
                    // returned, so errors raised at that point are not caught below.
                    configs = Context.Config
                    .Include(c => c.ConfigDetails)
                    .Include(c => c.ConfigDetails.Select(cd => cd.ControlType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ControlStyleType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.ResponseTypeCategory))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.InteractiveActivityType));
                });
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetAll", ex);
            }
            return configs;
        }

        /// <summary>
        /// Getting config details by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Config</returns>
        public async Task<Config> GetById(int id)
        {
            Config config = null;
            try
            {
                // Loads the config with the given id, its details, and each detail's ControlType,
                // ControlStyleType and ResponseType. It also loads each response type's category
                // and interactive activity type. The result is null when no row matches.
                config = await Context.Config
                    .Include(c => c.ConfigDetails)
                    .Include(c => c.ConfigDetails.Select(cd => cd.ControlType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ControlStyleType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.ResponseTypeCategory))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.InteractiveActivityType))
                    .FirstOrDefaultAsync(el => el.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetById", ex);
            }
            return config;
        }

        /// <summary>
        /// Getting config details by description
        /// </summary>
        /// <param name="description"></param>
        /// <returns>Config</returns>
        public async Task<Config> GetByDescription(string description)
        {
            Config config = null;
            try
            {
                // Matches Description exactly and uses no Includes, so ConfigDetails are not
                // eager-loaded here. If several configs share a description, the query has no
                // ordering, so which one is returned is not fixed.
                config = await Context.Config.FirstOrDefaultAsync(c => c.Description == description);
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetByDescription", ex);
            }
            return config;
        }

        /// <summary>
        /// Getting active config details
        /// </summary>
        /// <returns>Config</returns>
        public async Task<Config> GetActiveDetails()
        {
            Config config = null;
            try
            {
                // Returns the first config flagged IsActive, with the same navigation graph as
                // GetById. After Activate completes, exactly one config carries the flag; the
                // result is null when none does.
                config = await Context.Config
                    .Include(c => c.ConfigDetails)
                    .Include(c => c.ConfigDetails.Select(cd => cd.ControlType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ControlStyleType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.ResponseTypeCategory))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.InteractiveActivityType))
                    .FirstOrDefaultAsync(el => el.IsActive);
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetActiveDetails", ex);
            }
            return config;
        }

        /// <summary>
        /// Getting config details for specific id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Config</returns>
        public async Task<Config> GetDetails(int id)
        {
            Config config = null;
            try
            {
                // Same query and result as GetById, including null for an unknown id.
                config = await Context.Config
                    .Include(c => c.ConfigDetails)
                    .Include(c => c.ConfigDetails.Select(cd => cd.ControlType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ControlStyleType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.ResponseTypeCategory))
                    .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.InteractiveActivityType))
                    .FirstOrDefaultAsync(el => el.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetDetails", ex);
            }
            return config;
        }

        /// <summary>
        /// Getting total record count
        /// </summary>
        /// <returns>Int</returns>
        public async Task<int> GetCount()
        {
            // Zero is also returned when counting throws an ApplicationException, so that result
            // looks the same as an empty table.
            int count = 0;
            try
            {
                await Task.Run(() =>
                {
                    // Count runs synchronously on a thread-pool thread inside Task.Run.
                    count = Context.Config.Count();
                });
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetCount", ex);
            }
            return count;
        }

        /// <summary>
        /// Activating config detail
        /// </summary>
        /// <param name="id"></param>
        /// <returns>Config</returns>
        public async Task<Config> Activate(int id)
        {
            Config config = null;
            try
            {
                // This entity is fetched first and returned at the end. FindAsync returns the
                // tracked instance, so the loop below updates this same object and the result
                // shows IsActive as true.
                config = await Context.Config.FindAsync(id);
                // Takes a snapshot of every config id. It is used both to check that the requested
                // id exists and to visit every row.
                int[] configIds = Context.Config.Select(c => c.Id).ToArray();
                // An unknown id returns null before any row is changed.
                if (!Array.Exists(configIds, cid => (cid == id)))
                {
                    return null;
                }
                foreach (int configId in configIds)
                {
                    Config c = await Context.Config.FindAsync(configId);
                    if (c == null)
                    {
                        throw new ApplicationException($"Config not found for id {configId}");
                    }
                    // Example: with ids 1, 2 and 3 and id 2, rows 1 and 3 are set to false and row
                    // 2 is set to true.
                    c.IsActive = (c.Id == id);
                    // Each row is saved on its own, so three rows mean three separate saves. If
                    // one save throws, rows saved before it keep their new values, and the
                    // exception is logged rather than rethrown.
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                LogException("ConfigService.GetDetails", ex);
            }
            return config;
        }

        /// <summary>
        /// Saving new config detail
        /// </summary>
        /// <param name="config"></param>
        /// <returns>Int</returns>
        public async Task<int> Post(Config config)
        {
            // Stays -1 when the insert throws, because no key is read in that case.
            int newId = -1;
            try
            {
                Context.Config.Add(config);
                await Context.SaveChangesAsync();
                // The key is read from the entity only after the save has completed.
                newId = config.Id;
            }
            catch (Exception ex)
            {
                LogException("ConfigService.Post", ex);
            }
            return newId;
        }

        /// <summary>
        /// Updating config detail for specific id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="config"></param>
        /// <returns>String</returns>
        public async Task<string> Put(int id, Config config)
        {
            string errMsg = null;
            try
            {
                // Only Description and IsActiveEventLog are copied onto the stored row; IsActive
                // and the details are left unchanged. An unknown id changes nothing and still
                // returns null, the same result as a successful update.
                Config foundConfig = await Context.Config.FirstOrDefaultAsync(el => el.Id == id);
                if (foundConfig != null)
                {
                    foundConfig.Description = config.Description;
                    foundConfig.IsActiveEventLog = config.IsActiveEventLog;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when there is one, otherwise the outer
                // message, and returns it to the caller.
                errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogException("ConfigService.Put", ex);
            }
            return errMsg;
        }

        /// <summary>
        /// Deleting config details for specific id
        /// </summary>
        /// <param name="id"></param>
        /// <returns>String</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;
            try
            {
                // A missing id is not treated as an error: nothing is removed and null is
                // returned.
                Config config = await Context.Config.FindAsync(id);
                if (config != null)
                {
                    Context.Config.Remove(config);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogException("ConfigService.Delete", ex);
            }
            return errMsg;
        }

        /// <summary>
        /// To Truncate table
        /// </summary>
        /// <returns>string</returns>
        public async Task<string> Truncate()
        {
            string errMsg = null;
            try
            {
                await Task.Run(() =>
                {
                    // All rows are deleted first, so the reseed below runs against an empty table.
                    Context.Database.ExecuteSqlCommand("DELETE FROM [dbo].[Configs]");
                    // Resets the identity counter so that keys for later inserts restart from the
                    // seed instead of continuing after the old maximum.
                    Context.Database.ExecuteSqlCommand("DBCC CHECKIDENT ('[dbo].[Configs]', RESEED, 0);");
                });
            }
            catch (ApplicationException ex)
            {
                // Only ApplicationException is caught here; other exception types, such as
                // failures of the SQL commands themselves, propagate to the caller of Truncate.
                errMsg = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
                LogException("ConfigDetailService.Truncate", ex);
            }
            return errMsg;
        }
    }
}
