/*
 * Declares asynchronous create, read, update and delete operations for UserRole entities, plus a
 * lookup of a user's roles.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IUserRoleService
    {
        Task<IEnumerable<UserRole>> GetAll();
        Task<UserRole> GetById(int id);
        /// <summary>
        /// Returns a collection, since one user id can match several UserRole records.
        /// </summary>
        Task<IEnumerable<UserRole>> GetByUser(int userId);
        Task<int> Post(UserRole userRole);
        Task<string> Put(int id, UserRole userRole);
        Task<string> Delete(int id);
    }
}
