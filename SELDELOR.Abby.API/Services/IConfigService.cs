/*
 * Declares the asynchronous contract for Config entities. It covers lookups by id or description,
 * detail and count queries, activating a config by id, and post, put, delete and truncate writes.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IConfigService
    {
        Task<IEnumerable<Config>> GetAll();
        Task<Config> GetById(int id);
        Task<Config> GetByDescription(string description);
        /// <summary>
        /// Takes no id, unlike GetDetails.
        /// </summary>
        Task<Config> GetActiveDetails();
        Task<Config> GetDetails(int id);
        Task<int> GetCount();
        /// <summary>
        /// Returns the Config itself rather than the status string that Put and Delete return.
        /// </summary>
        Task<Config> Activate(int id);
        Task<int> Post(Config config);
        Task<string> Put(int id, Config config);
        Task<string> Delete(int id);
        Task<string> Truncate();
    }
}
