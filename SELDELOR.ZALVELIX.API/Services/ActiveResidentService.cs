/*
 * Reads and updates the active-resident setting through the shared context. Get always looks up
 * the row with key 1, and Update changes only ResidentId on the row with the given id. Errors are
 * logged; Update returns the message, with null meaning success or no matching row.
 */
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.Entities;
using System;
using System.Data.Entity;
using System.Threading.Tasks;

namespace SELDELOR.ZALVELIX.API.Services
{
    public class ActiveResidentService : ServiceBase, IActiveResidentService
    {
        public ActiveResidentService(ABBYContext context)
            : base(context)
        {
        }

        public async Task<ActiveResident> Get()
        {
            ActiveResident model = null;

            try
            {
                // Key 1 is fixed, so callers always get that one row, or null if it is missing.
                model = await Context.ActiveResident
                    .FindAsync(1);
            }
            catch (ApplicationException ex)
            {
                LogException("ActiveResidentService.Get", ex);
            }

            return model;
        }

        public async Task<string> Update(int id, ActiveResident activeResident)
        {
            string errMsg = null;

            try
            {
                var entity = await Context.ActiveResident.FindAsync(id);
                if (entity != null)
                {
                    entity.ResidentId = activeResident.ResidentId;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException("ActiveResidentService.Put", ex);
            }
            return errMsg;
        }
    }
}
