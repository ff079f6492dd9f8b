/*
 * Reads and writes UserRole rows through the shared ABBYContext, loading each row with its User
 * and Role. Reads return null when an ApplicationException is caught. Post returns the new id, or
 * -1 on failure. Put and Delete return null on success or on an unknown id, and the failure
 * message otherwise. Each caught failure is logged with the class and method name.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
    public class UserRoleService : ServiceBase, IUserRoleService
    {
        public UserRoleService(ABBYContext context) : base(context)
        {
        }

        public async Task<IEnumerable<UserRole>> GetAll()
        {
            IEnumerable<UserRole> userRoles = null;

            try
            {
                await Task.Run(() =>
                {
                    // AsEnumerable does not run the query, so the database is hit when the caller
                    // enumerates the result, outside this try; Task.Run only moves the query
                    // building to a pool thread.
                    userRoles = Context.UserRole.Include(el => el.User).Include(el => el.Role).AsEnumerable();
                });
            }
            catch (ApplicationException ax)
            {
                // Only ApplicationException is caught here, and other exceptions pass to the
                // caller.
                LogException(nameof(UserRoleService) + "." + nameof(GetAll), ax);
            }

            return userRoles;
        }

        public async Task<UserRole> GetById(int id)
        {
            UserRole userRole = null;

            try
            {
                // Include loads User and Role in the same query, and the result is null if no row
                // has this id.
                userRole = await Context.UserRole.Include(el => el.User)
                    .Include(el => el.Role)
                    .FirstOrDefaultAsync(ur => ur.Id == id);
            }
            catch (ApplicationException ax)
            {
                LogException(nameof(UserRoleService) + "." + nameof(GetById), ax);
            }

            return userRole;
        }

        public async Task<IEnumerable<UserRole>> GetByUser(int userId)
        {
            IEnumerable<UserRole> userRoles = null;

            try
            {
                await Task.Run(() =>
                {
                    // Returns the filtered query unrun, so it runs, and can fail, only when
                    // enumerated.
                    userRoles = Context.UserRole.Include(el => el.User)
                        .Include(el => el.Role)
                        .Where(ur => ur.UserId == userId);
                });
            }
            catch (ApplicationException ax)
            {
                LogException(nameof(UserRoleService) + "." + nameof(GetByUser), ax);
            }

            return userRoles;
        }

        public async Task<int> Post(UserRole userRole)
        {
            // newId stays -1 when Add or SaveChangesAsync throws, and any exception type is caught
            // here.
            var newId = -1;

            try
            {
                Context.UserRole.Add(userRole);
                await Context.SaveChangesAsync();

                // id was updated after save
                newId = userRole.Id;
            }
            catch (Exception ax)
            {
                LogException(nameof(UserRoleService) + "." + nameof(Post), ax);
            }

            return newId;
        }

        public async Task<string> Put(int id, UserRole userRole)
        {
            string errMsg = null;

            try
            {
                var existingUserRole = await Context.UserRole.FirstOrDefaultAsync(el => el.Id == id);
                if (existingUserRole != null)
                {
                    // Only UserId and RoleId are copied. An unknown id changes nothing and returns
                    // null, just as a success does.
                    existingUserRole.UserId = userRole.UserId;
                    existingUserRole.RoleId = userRole.RoleId;

                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ax)
            {
                // One level of inner exception is read, and its message is what the caller
                // receives.
                errMsg = ax.InnerException != null ? ax.InnerException.Message : ax.Message;

                LogException(nameof(UserRoleService) + "." + nameof(Put), ax);
            }

            return errMsg;
        }

        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync looks in the context's tracked entities before querying the database.
                var existingUserRole = await Context.UserRole.FindAsync(id);
                if (existingUserRole != null)
                {
                    Context.UserRole.Remove(existingUserRole);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ax)
            {
                errMsg = ax.InnerException != null ? ax.InnerException.Message : ax.Message;

                LogException(nameof(UserRoleService) + "." + nameof(Delete), ax);
            }

            return errMsg;
        }
    }
}
