/*
 * Reads and writes User rows through the shared ABBYContext. Lookups by id or username return null
 * when nothing matches or when an ApplicationException is caught. Post returns the new id, or -1
 * on failure. Put changes only the password. Put and Delete return null on success or on an
 * unknown id, and the failure message otherwise. Lookups include the id or username in their log
 * label.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
    public class UserService : ServiceBase, IUserService
    {
        public UserService(ABBYContext context) : base(context)
        {
        }

        public async Task<IEnumerable<User>> GetAll()
        {
            IEnumerable<User> users = null;

            try
            {
                await Task.Run(() =>
                {
                    // AsEnumerable leaves the query unrun, so every row is read only when the
                    // caller enumerates, outside this try.
                    users = Context.User.AsEnumerable();
                });
            }
            catch (ApplicationException ax)
            {
                LogException(nameof(UserService) + "." + nameof(GetAll), ax);
            }

            return users;
        }

        public async Task<User> GetById(int id)
        {
            User user = null;

            try
            {
                // FindAsync checks entities the context already tracks before querying.
                user = await Context.User.FindAsync(id);
            }
            catch (ApplicationException ax)
            {
                // The log label carries the argument, for example "UserService.GetById(id=5):
                // message".
                LogException(nameof(UserService) + $".{nameof(GetById)}(id={id})", ax);
            }

            return user;
        }

        public async Task<User> GetByUsername(string username)
        {
            User user = null;

            try
            {
                // The equality comparison is translated to SQL and runs in the database.
                user = await Context.User.FirstOrDefaultAsync(u => u.Username == username);
            }
            catch (ApplicationException ax)
            {
                LogException(nameof(UserService) + $".{nameof(GetByUsername)}(username={username})", ax);
            }

            return user;
        }

        public async Task<int> GetCount()
        {
            // users starts as an empty list, so Count gives 0 if the assignment never happens.
            IEnumerable<User> users = new List<User>();

            try
            {
                await Task.Run(() =>
                {
                    users = Context.User.AsEnumerable();
                });
            }
            catch (ApplicationException ax)
            {
                LogException(nameof(UserService) + "." + nameof(GetCount), ax);
            }

            // Count runs outside the try and enumerates the whole User set in memory, so a
            // database failure here reaches the caller.
            return users.Count();
        }

        public async Task<int> Post(User user)
        {
            // newId stays -1 when Add or SaveChangesAsync throws, and any exception is caught
            // here.
            var newId = -1;

            try
            {
                Context.User.Add(user);
                await Context.SaveChangesAsync();

                // id was updated after save
                newId = user.Id;
            }
            catch (Exception ax)
            {
                LogException(nameof(UserService) + "." + nameof(Post), ax);
            }

            return newId;
        }

        public async Task<string> Put(int id, User user)
        {
            string errMsg = null;

            try
            {
                var existingUser = await Context.User.FirstOrDefaultAsync(el => el.Id == id);
                if (existingUser != null)
                {
                    // Only Password is copied, and every other stored field keeps its value.
                    existingUser.Password = user.Password;

                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ax)
            {
                errMsg = ax.InnerException != null ? ax.InnerException.Message : ax.Message;

                LogException(nameof(UserService) + "." + nameof(Put), ax);
            }

            return errMsg;
        }

        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // An unknown id removes nothing and returns null, the same as a success.
                var existingUser = await Context.User.FindAsync(id);
                if (existingUser != null)
                {
                    Context.User.Remove(existingUser);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ax)
            {
                errMsg = ax.InnerException != null ? ax.InnerException.Message : ax.Message;

                LogException(nameof(UserService) + "." + nameof(Delete), ax);
            }

            return errMsg;
        }
    }
}
