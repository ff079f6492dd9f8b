/*
 * Declares asynchronous create, read, update and delete operations for Role entities, each single
 * record addressed by an integer id.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IRoleService
    {
        Task<IEnumerable<Role>> GetAll();
        Task<Role> GetById(int id);
        Task<int> Post(Role role);
        Task<string> Put(int id, Role role);
        Task<string> Delete(int id);
    }
}
