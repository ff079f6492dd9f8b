using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// User roles service.
    /// </summary>
    public class RoleService : ServiceBase, IRoleService
    {
        /// <summary>
        /// Ctor 
        /// </summary>
        /// <param name="context"></param>
        public RoleService(ABBYContext context) : base(context)
        {
        }

        /// <summary>
        /// Get all roles.
        /// </summary>
        /// <returns>Returns all roles.</returns>
        public async Task<IEnumerable<Role>> GetAll()
        {
            IEnumerable<Role> roles = null;

            // Only ApplicationException is caught, so database and other exceptions reach the
            // caller rather than being logged here.
            try
            {
                await Task.Run(() =>
                {
                    // Only the DbSet reference is assigned here, so no query runs inside Task.Run;
                    // the rows are read later, when the caller enumerates the result.
                    roles = Context.Role;
                });
            }
            catch (ApplicationException aex)
            {
                ServiceBase.LogException("RoleService.GetAll", aex);
            }

            return roles;
        }

        /// <summary>
        /// Get role by id.
        /// </summary>
        /// <param name="id">ID of role.</param>
        /// <returns>Returns role.</returns>
        public async Task<Role> GetById(int id)
        {
            Role role = null;

            try
            {
                // Returns null when no role has this id; callers must test for null.
                role = await Context.Role.FirstOrDefaultAsync(r => r.Id == id);
            }
            catch (ApplicationException aex)
            {
                ServiceBase.LogException("RoleService.GetById", aex);
            }

            return role;
        }

        /// <summary>
        /// Post new role.
        /// </summary>
        /// <param name="role">Role to add.</param>
        /// <returns>Returns new id of role or -1.</returns>
        public async Task<int> Post(Role role)
        {
            // -1 is what the caller receives when the insert fails, because the catch leaves this
            // value unchanged.
            int newId = -1;

            try
            {
                Context.Role.Add(role);
                await Context.SaveChangesAsync();
                // The key is read only after SaveChangesAsync, which is when Entity Framework
                // fills in a store-generated id.
                newId = role.Id;
            }
            catch (Exception aex)
            {
                ServiceBase.LogException("RoleService.Post", aex);
            }

            return newId;
        }

        /// <summary>
        /// Put udpated role.
        /// </summary>
        /// <param name="id">ID of role.</param>
        /// <param name="role">Updated role.</param>
        /// <returns>Error message or success (null).</returns>
        public async Task<string> Put(int id, Role role)
        {
            string errMsg = null;

            try
            {
                // An unknown id changes nothing and still returns null, the same as a successful
                // update.
                if (await Context.Role.FirstOrDefaultAsync(r => r.Id == id) is Role dbRole)
                {
                    // Description is the only field copied from the incoming role; any other
                    // values it carries are ignored.
                    dbRole.Description = role.Description;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception aex)
            {
                // The inner exception's message is preferred because it usually holds the
                // underlying database error.
                errMsg = aex.InnerException?.Message ?? aex.Message;
                ServiceBase.LogException("RoleService.Put", aex);
            }

            return errMsg;
        }

        /// <summary>
        /// Delete role.
        /// </summary>
        /// <param name="id">ID of role.</param>
        /// <returns>Error message or success (null).</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync checks entities the context already tracks before querying; a missing
                // id returns null as if the delete had succeeded.
                if (await Context.Role.FindAsync(id) is Role role)
                {
                    Context.Role.Remove(role);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception aex)
            {
                errMsg = aex.InnerException?.Message ?? aex.Message;
                ServiceBase.LogException("RoleService.Delete", aex);
            }
  
            return errMsg;
        }
    }
}
