/*
 * Declares asynchronous create, read, update and delete operations for ControlStyleType entities,
 * each single record addressed by an integer id.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IControlStyleTypeService
    {
        Task<IEnumerable<ControlStyleType>> GetAll();
        Task<ControlStyleType> GetById(int id);
        Task<int> Post(ControlStyleType styleType);
        Task<string> Put(int id, ControlStyleType styleType);
        Task<string> Delete(int id);
    }
}
