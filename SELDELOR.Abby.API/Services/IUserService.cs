/*
 * Declares asynchronous create, read, update and delete operations for User entities, plus lookup
 * by username and a count.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IUserService
    {
        Task<IEnumerable<User>> GetAll();
        Task<User> GetById(int id);
        Task<User> GetByUsername(string username);
        /// <summary>
        /// Returns a count alone, without loading any User records.
        /// </summary>
        Task<int> GetCount();
        Task<int> Post(User user);
        Task<string> Put(int id, User user);
        Task<string> Delete(int id);
    }
}
