/*
 * Declares asynchronous create, read, update and delete operations for Thumbnail models, each
 * taking an isResident flag.
 */
using SELDELOR.Abby.API.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IThumbnailService
    {
        /// <summary>
        /// The flag here is a nullable bool with no default, so callers must pass true, false or
        /// null, while the other methods default to false.
        /// </summary>
        Task<IEnumerable<Thumbnail>> GetAll(bool? isResident);
        Task<Thumbnail> GetById(int id, bool isResident = false);
        Task<int> Post(Thumbnail thumbnail, bool isResident = false);
        Task<string> Put(int id, Thumbnail thumbnail, bool isResident = false);
        Task<string> Delete(int id, bool isResident = false);
    }
}
