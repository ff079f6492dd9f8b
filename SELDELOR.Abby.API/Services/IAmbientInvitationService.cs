/*
 * Declares asynchronous create, read, update and delete operations for AmbientInvitation entities,
 * with single records addressed by an integer id.
 */
using SELDELOR.Abby.Entities;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SELDELOR.Abby.API.Services
{
    public interface IAmbientInvitationService
    {
        Task<IEnumerable<AmbientInvitation>> GetAll();
        Task<AmbientInvitation> GetById(int id);
        /// <summary>
        /// Post returns an int, while Put and Delete return a string.
        /// </summary>
        Task<int> Post(AmbientInvitation invitation);
        Task<string> Put(int id, AmbientInvitation invitation);
        Task<string> Delete(int id);
    }
}
