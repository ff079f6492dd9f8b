/*
 * Declares the asynchronous contract for MediaPathType entities: id-based create, read, update and
 * delete, a filter on a system flag, and a batch description update.
 */
using SELDELOR.Abby.API.Models;
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IMediaPathTypeService
    {
        Task<IEnumerable<MediaPathType>> GetAll();
        Task<MediaPathType> GetById(int id);
        /// <summary>
        /// Filters on a bool and returns a collection, both when it is true and when it is false.
        /// </summary>
        Task<IEnumerable<MediaPathType>> GetBySystem(bool isSystem);
        Task<int> Post(MediaPathType pathType);
        Task<string> Put(int id, MediaPathType pathType);
        /// <summary>
        /// Takes an array of MediaPathTypeDescription models with no id, so several path types
        /// change in one call.
        /// </summary>
        Task<string> UpdateDescriptions(MediaPathTypeDescription[] descriptions);
        Task<string> Delete(int id);
    }
}
