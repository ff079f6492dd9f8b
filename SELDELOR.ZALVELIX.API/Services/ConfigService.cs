/*
 * Reads and changes Config rows through the shared ABBYContext from ServiceBase. The detail reads
 * eager-load each Config's ConfigDetails, along with the Phidget, output, style and response-type
 * records those details point to. Activate makes one chosen Config the only active one, and
 * GetActiveDetails later reads that Config. Every method catches errors, logs them with
 * LogException under its own name and returns a fallback. The read methods fall back to null or 0,
 * Post to -1, and Put and Delete to an error message. The read methods catch only
 * ApplicationException, while Activate, Post, Put and Delete catch every Exception.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Threading.Tasks;
using System.Linq;
using SELDELOR.ZALVELIX.Entities;


namespace SELDELOR.ZALVELIX.API.Services
{
    public class ConfigService : ServiceBase, IConfigService
    {
        public ConfigService(ABBYContext context) : base(context)
        {
        }


        public async Task<IEnumerable<Config>> GetAll()
        {
            IEnumerable<Config> configs = null;

            try
            {
                // The lambda only composes the eager-loading query and stores it in configs. Rows
                // are fetched when the caller enumerates the result, so any failure during that
                // read happens outside this try block.
                await Task.Run(
                    () => configs = Context.Config
                        .Include(c => c.ConfigDetails)
                        .Include(c => c.ConfigDetails.Select(cd => cd.Phidget).Select(p => p.PhidgetType))
                        .Include(c => c.ConfigDetails.Select(cd => cd.PhidgetOutput))
                        .Include(c => c.ConfigDetails.Select(cd => cd.PhidgetStyleType))
                        .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType))
                        .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.ResponseTypeCategory))
                        .Include(c => c.ConfigDetails.Select(cd => cd.ResponseType).Select(p => p.InteractiveActivityType))
                );
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetAll", ex);
            }
            return configs;
        }

        public async Task<Config> GetById(int id)
        {
            Config config = null;
            try
            {
                // This query is the same as the one in GetDetails, loading the full ConfigDetails
                // graph. An unknown id gives null.
                config = await Context.Config
                    .Include(c=> c.ConfigDetails)
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.Phidget).Select(p=> p.PhidgetType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.PhidgetOutput))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.PhidgetStyleType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType).Select(p=> p.ResponseTypeCategory))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType).Select(p=> p.InteractiveActivityType))
                    .FirstOrDefaultAsync(el => el.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetById", ex);
            }
            return config;
        }

        public async Task<Config> GetByDescription(string description)
        {
            Config config = null;
            try
            {
                // No Include is applied here, so ConfigDetails and its related records are not
                // eager-loaded on the returned Config. A description that matches no row gives
                // null.
                config = await Context.Config.FirstOrDefaultAsync(c => c.Description == description);
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetByDescription", ex);
            }
            return config;
        }


        public async Task<Config> GetActiveDetails()
        {
            Config config = null;
            try
            {
                // The query has no ordering, so if several rows have IsActive set, which one is
                // returned is not fixed. Activate leaves only one row active. If no row is active,
                // the result is null.
                config = await Context.Config
                    .Include(c=> c.ConfigDetails)
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.Phidget).Select(p=> p.PhidgetType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.PhidgetOutput))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.PhidgetStyleType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType).Select(p=> p.ResponseTypeCategory))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType).Select(p=> p.InteractiveActivityType))
                    .FirstOrDefaultAsync(el => el.IsActive);
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetActiveDetails", ex);
            }
            return config;
        }

        public async Task<Config> GetDetails(int id)
        {
            Config config = null;
            try
            {
                config = await Context.Config
                    .Include(c=> c.ConfigDetails)
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.Phidget).Select(p=> p.PhidgetType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.PhidgetOutput))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.PhidgetStyleType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType).Select(p=> p.ResponseTypeCategory))
                    .Include(c=> c.ConfigDetails.Select(cd=> cd.ResponseType).Select(p=> p.InteractiveActivityType))
                    .FirstOrDefaultAsync(el => el.Id == id);
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetDetails", ex);
            }
            return config;
        }


        
        public async Task<int> GetCount()
        {
            var count = 0;
            try
            {
                // Count runs synchronously on a thread-pool thread, and 0 is returned if it throws
                // an ApplicationException.
                await Task.Run(() => count = Context.Config.Count());
            }
            catch (ApplicationException ex)
            {
                LogException("ConfigService.GetCount", ex);
            }
            return count;
        }

        public async Task<Config> Activate(int id)
        {
            Config config = null;
            try
            {
                // The context tracks the entity found here. When the loop below looks up the same
                // id, it gets this same instance, so the returned object shows IsActive set to
                // true.
                config = await  Context.Config.FindAsync(id);

                var configIds = Context.Config.Select(c => c.Id).ToArray();
                // When id is not among the stored ids, the method returns null before any row is
                // changed.
                if (configIds.All(cid => cid != id))
                {
                    return null;
                }

                // Every row is visited and compared against the target. For example, with ids 1, 2
                // and 3 and id 2, rows 1 and 3 get false and row 2 gets true.
                foreach (var configId in configIds)
                {
                    var eConfig = await Context.Config.FindAsync(configId);
                    if (eConfig == null)
                    {
                        throw new ApplicationException($"Config not found for id {configId}");
                    }
                    eConfig.IsActive = eConfig.Id == id;
                    // SaveChanges runs once per row, so each row's flag is committed before the
                    // next row is visited.
                    Context.SaveChanges();
                }
            }
            catch (Exception ex)
            {
                // After a failure here, the Config found at the start is still returned, even if
                // only some rows had their flag set.
                LogException("ConfigService.Activate", ex);
            }
            return config;
        }

        public async Task<int> Post(Config config)
        {
            var newId = -1;
            try
            {
                Context.Config.Add(config);

                await Context.SaveChangesAsync();
                // Id is read after the save so that any key the store generated is included. If
                // Add or the save throws, the method returns -1.
                newId = config.Id;
            }
            catch (Exception ex)
            {
                LogException("ConfigService.Post", ex);
            }
            return newId;
        }

        public async Task<string> Put(int id, Config config)
        {
            string errMsg = null;
            try
            {
                // An unknown id is skipped without an error, so it returns null just as a
                // successful update does.
                var e = await Context.Config.FirstOrDefaultAsync(el => el.Id == id);
                if (e != null)
                {
                    // Only Description and IsActiveEventLog are copied from the incoming Config.
                    // IsActive and ConfigDetails are not changed, and IsActive is set only through
                    // Activate.
                    e.Description = config.Description;
                    e.IsActiveEventLog = config.IsActiveEventLog;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, since that is
                // where a database-level cause would appear.
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ConfigService.Put", ex);
            }
            return errMsg;
        }

        public async Task<string> Delete(int id)
        {
            string errMsg = null;
            try
            {
                // A missing id means nothing is removed, and null is returned, the same as for a
                // successful delete.
                var e = await Context.Config.FindAsync(id);
                if (e != null)
                {
                    Context.Config.Remove(e);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ConfigService.Delete", ex);
            }
            return errMsg;
        }
    }
}
