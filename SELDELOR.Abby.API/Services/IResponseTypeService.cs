/*
 * Declares the asynchronous contract for ResponseType entities: id-based create, read, update and
 * delete, plus two selection queries.
 */
using SELDELOR.Abby.API.Models;
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IResponseTypeService
    {
        Task<IEnumerable<ResponseType>> GetAll();
        Task<ResponseType> GetById(int id);
        /// <summary>
        /// Takes no arguments and returns ResponseType entities.
        /// </summary>
        Task<IEnumerable<ResponseType>> GetRandomTypes();
        /// <summary>
        /// Returns ResponseTypeItem models instead of ResponseType entities, unlike GetRandomTypes.
        /// </summary>
        Task<IEnumerable<ResponseTypeItem>> GetRotationalTypes();
        Task<int> Post(ResponseType responseType);
        Task<string> Put(int id, ResponseType responseType);
        Task<string> Delete(int id);
    }
}
