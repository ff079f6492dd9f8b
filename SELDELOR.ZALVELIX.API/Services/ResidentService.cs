using SELDELOR.ZALVELIX.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// Implements the Resident service REST interface.  Provides CRUD operations for the Resident entity.
    /// </summary>
    public class ResidentService : ServiceBase, IResidentService
    {
        /// <summary>
        /// All queries and saves below go through this injected context instance.
        /// </summary>
        public ResidentService(ABBYContext context) : base(context) { }

        /// <summary>
        /// Returns a collection comprising all the Resident entities defined in the database
        /// </summary>
        public async Task<IEnumerable<Resident>> GetAll()
        {
            IEnumerable<Resident> residents = null;

            try
            {
                await Task.Run(() =>
                {
                    // The DbSet is returned unevaluated. Residents are read from the database when
                    // the caller enumerates the result.
                    residents = Context.Resident;
                });
            }
            catch (ApplicationException ex)
            {
                LogException("ResidentService.GetAll", ex);
            }

            return residents;
        }

        /// <summary>
        /// Returns the Resident entity having the specified Id
        /// </summary>
        /// <param name="id">The Id of the Resident entity to be returned</param>
        public async Task<Resident> GetById(int id)
        {
            Resident resident = null;

            try
            {
                resident = await Context.Resident.FirstOrDefaultAsync(el => el.Id == id);
            }
            catch (ApplicationException ex)
            {
                // The id is included in the log tag, so a failing lookup can be traced to the
                // exact id.
                LogException(String.Format("ResidentService.GetById(id={0})", id), ex);
            }

            return resident;
        }

        /// <summary>
        /// Returns the Resident entity having the specified first name, last name, and gender
        /// </summary>
        public async Task<Resident> GetByNameGender(string firstName, string lastName, string gender)
        {
            IEnumerable<Resident> residents = null;

            try
            {
                await Task.Run(() =>
                {
                    // All three values must match exactly, and the comparison follows the database
                    // collation.
                    residents = Context.Resident.Where(r => r.FirstName == firstName && r.LastName == lastName && r.Gender == gender);
                });
            }
            catch (ApplicationException ex)
            {
                LogException("ResidentService.GetByNameGender", ex);
            }

            // FirstOrDefault is where the query actually runs, and it is outside the try block. If
            // several residents match, which one is returned is not defined because no ordering is
            // given.
            return residents?.FirstOrDefault();
        }

        /// <summary>
        /// Determines whether a Resident with the given Id exists
        /// </summary>
        public async Task<bool> ResidentExists(int id)
        {
            try
            {
                // An id of 0 returns false without querying the database.
                if (id == 0)
                    return false;

                var resident = await Context.Resident.FindAsync(id);
                // FindAsync also finds residents tracked by this context that are not saved yet.
                return resident != null ? true : false;
            }
            catch (ApplicationException ex)
            {
                LogException("ResidentService.ResidentExists", ex);
                // A caught ApplicationException is reported as "not found", so callers cannot tell
                // an error from a missing resident.
                return false;
            }
        }

        /// <summary>
        /// Adds a new record to the Resident database table using the values contained in the supplied Resident object
        /// </summary>
        /// <param name="resident">A Resident entity populated with values which are to be added to the Resident database table</param>
        public async Task<int> Post(Resident resident)
        {
            int newId = -1;

            try
            {
                // Any DateCreated or DateUpdated value the client sends is overwritten. These are
                // two separate local-time DateTime.Now calls, so the stored values can differ by a
                // few ticks.
                resident.DateCreated = DateTime.Now;
                resident.DateUpdated = DateTime.Now;
                Context.Resident.Add(resident);
                await Context.SaveChangesAsync();
                // The Id is read after the save, once the database has assigned it.
                newId = resident.Id;
            }
            catch (Exception ex)
            {
                LogException("ResidentService.Post", ex);
            }

            return newId;
        }

        /// <summary>
        /// Updates the record in the Resident entity which has the specified id.  The values used to populate the record are
        /// taken from the supplied Resident.
        /// </summary>
        /// <param name="id">The id of the record to be updated</param>
        /// <param name="resident">A Resident entity containing the values used to update the record</param>
        /// <returns>An error message if any, or null if the update was successful</returns>
        public async Task<string> Put(int id, Resident resident)
        {
            string errMsg = null;

            try
            {
                // A missing id returns null, the same as a successful update.
                var res = await Context.Resident.FirstOrDefaultAsync(el => el.Id == id);
                if (res != null)
                {
                    // Only these fields are copied from the request. DateCreated and any field not
                    // listed here keep their stored values.
                    res.FirstName = resident.FirstName;
                    res.LastName = resident.LastName;
                    res.Gender = resident.Gender;
                    res.LanguageId = resident.LanguageId;
                    res.BluetoothBeaconId = resident.BluetoothBeaconId;
                    res.UWBTagId = resident.UWBTagId;
                    res.GameDifficultyLevel = resident.GameDifficultyLevel;
                    res.ProfilePicture = resident.ProfilePicture;
                    // DateUpdated uses local server time, matching Post.
                    res.DateUpdated = DateTime.Now;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                LogException("ResidentService.Put", ex);
            }

            return errMsg;
        }

        /// <summary>
        /// Deletes the record contained in the Resident entity which has the specified id.
        /// </summary>
        /// <param name="id">The id of the record to be deleted</param>
        /// <returns>An error message if any, or null if the deletion was successful</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // FindAsync checks tracked entities first. An unknown id is treated as success.
                var resident = await Context.Resident.FindAsync(id);
                if (resident != null)
                {
                    Context.Resident.Remove(resident);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                errMsg = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                LogException("ResidentService.Delete", ex);
            }

            return errMsg;
        }
    }
}
