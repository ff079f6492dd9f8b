/*
 * Declares asynchronous create, read, update and delete operations for ControlType entities, each
 * single record addressed by an integer id.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IControlTypeService
    {
        Task<IEnumerable<ControlType>> GetAll();
        Task<ControlType> GetById(int id);
        Task<int> Post(ControlType control);
        Task<string> Put(int id, ControlType control);
        Task<string> Delete(int id);
    }
}
