/*
 * Contract for reading and changing sensor board type records, mapped to PhidgetTypeService in the
 * Unity container.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
    public interface IPhidgetTypeService
    {
        Task<IEnumerable<PhidgetType>> GetAll();
        Task<PhidgetType> GetById(int id);
        Task<int> Post(PhidgetType phidget);
        Task<string> Put(int id, PhidgetType phidget);

        Task<string> Delete(int id);
    }
}
