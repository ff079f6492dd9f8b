/*
 * Declares the asynchronous contract for TextResource entities: reads by id or by a short type id,
 * creation, a batch text update and deletion by id.
 */
using SELDELOR.Abby.API.Models;
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface ITextResourceService
    {
        Task<IEnumerable<TextResource>> GetAll();
        Task<TextResource> GetById(int id);
        /// <summary>
        /// Returns a single TextResource for a type id, not a collection.
        /// </summary>
        Task<TextResource> GetByType(short typeId);
        Task<int> Post(TextResource resource);
        /// <summary>
        /// Takes an array of TextResourceText models and stands in for the id-based Put that the
        /// other services offer.
        /// </summary>
        Task<string> UpdateText(TextResourceText[] resources);
        Task<string> Delete(int id);
    }
}
