/*
 * Declares the asynchronous contract for InteractiveActivityType entities: the usual id-based
 * create, read, update and delete, plus a batch update of descriptions.
 */
using SELDELOR.Abby.API.Models;
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IInteractiveActivityTypeService
    {
        Task<IEnumerable<InteractiveActivityType>> GetAll();
        Task<InteractiveActivityType> GetById(int id);
        Task<int> Post(InteractiveActivityType activityType);
        Task<string> Put(int id, InteractiveActivityType activityType);
        /// <summary>
        /// Takes an array of InteractiveActivityTypeDescription models and no id, so several types
        /// can be changed in one call, unlike Put.
        /// </summary>
        Task<string> UpdateDescriptions(InteractiveActivityTypeDescription[] descriptions);
        Task<string> Delete(int id);
    }
}
