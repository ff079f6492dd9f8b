/*
 * Declares asynchronous create, read, update and delete operations for Resident entities, along
 * with lookup by key card id and an existence check.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IResidentService
    {
        Task<IEnumerable<Resident>> GetAll();
        Task<Resident> GetById(int id);
        /// <summary>
        /// Looks up a resident by key card id instead of by resident id.
        /// </summary>
        Task<Resident> GetByKeyCardId(int keyCardId);
        /// <summary>
        /// Returns only a bool, so callers can check an id without loading the Resident.
        /// </summary>
        Task<bool> ResidentExists(int id);
        Task<int> Post(Resident resident);
        Task<string> Put(int id, Resident resident);
        Task<string> Delete(int id);
    }
}
