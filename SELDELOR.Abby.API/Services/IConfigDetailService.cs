/*
 * Declares asynchronous create, read, update and delete operations for ConfigDetail entities, plus
 * a bulk Truncate.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IConfigDetailService
    {
        Task<IEnumerable<ConfigDetail>> GetAll();
        Task<ConfigDetail> GetById(int id);
        Task<int> Post(ConfigDetail configDetail);
        Task<string> Put(int id, ConfigDetail configDetail);
        Task<string> Delete(int id);
        /// <summary>
        /// Takes no arguments, unlike Delete, which names one record by id.
        /// </summary>
        Task<string> Truncate();
    }
}
