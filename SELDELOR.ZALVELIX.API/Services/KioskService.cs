namespace SELDELOR.ZALVELIX.API.Services
{
    using System;
    using System.Data.Entity;
    using System.Linq;
    using System.Threading.Tasks;

    using SELDELOR.ZALVELIX.Entities;

    /// <summary>  
    /// KioskService class provides methods
    /// via properties of an instance of ABBYContext (db) to 
    /// perform CRUD functions with the Kiosk
    /// class in the database. Function calls are wrapped in a try...catch
    /// and any errors written to SystemEventLog file and to
    /// the database. The class inherits ServiceBase which serves
    /// as a base and allows common processes to be refactored into
    /// functions at that level and then be applied across all services.
    /// </summary>  
    public class KioskService : ServiceBase, IKioskService
    {
        ///<inheritdoc cref="KioskService"/>  
        public KioskService(ABBYContext context) : base(context) { }

        ///<inheritdoc cref="KioskService"/>  
        public async Task<Kiosk> Get()
        {
            Kiosk model = null;

            try
            {
                // The kiosk table is treated as holding one row; FirstOrDefaultAsync takes
                // whichever comes first and returns null if empty.
                model = await Context.Kiosk
                    .Include(k => k.KioskTagIds)
                    .FirstOrDefaultAsync();
            }
            catch (ApplicationException ex)
            {
                LogException("KioskService.Get", ex);
            }

            return model;
        }

        ///<inheritdoc cref="KioskService"/>  
        public async Task<string> Put(Kiosk kiosk)
        {
            string errMsg = null;

            try
            {
                // Every KioskTagId row is deleted, not only those of this kiosk; the removals are
                // saved with the kiosk below, so without a kiosk row the tags stay.
                foreach (KioskTagId t in Context.KioskTagId.ToArray())
                {
                    Context.KioskTagId.Remove(t);
                }

                Kiosk model = await Context.Kiosk.FirstOrDefaultAsync();

                // With no kiosk row nothing is written and null is returned.
                if (model != null)
                {
                    model.Name = kiosk.Name;
                    model.KioskId = kiosk.KioskId;
                    model.LanguageId = kiosk.LanguageId;
                    model.Identifier = kiosk.Identifier;
                    model.HubSerialNumber = kiosk.HubSerialNumber;
                    model.Facility = kiosk.Facility;
                    // New KioskTagId objects with only TagId are built so incoming Ids are not
                    // reused; a null KioskTagIds on the input throws here.
                    model.KioskTagIds = kiosk.KioskTagIds
                        .Select(t => new KioskTagId { TagId = t.TagId })
                        .ToArray();

                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    errMsg = ex.InnerException.Message;
                }
                else
                {
                    errMsg = ex.Message;
                }

                LogException("KioskService.Put", ex);
            }

            return errMsg;
        }

        ///<inheritdoc cref="KioskService"/>  
        public async Task<string> PutToken(string accessToken, DateTime expiryDate)
        {
            string errMsg = null;

            try
            {
                // The token goes onto the single kiosk row; if none exists the call does nothing
                // and returns null.
                Kiosk model = await Context.Kiosk.FirstOrDefaultAsync();

                if (model != null)
                {
                    model.AccessToken = accessToken;
                    model.TokenExpiryDate = expiryDate;
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception ex)
            {
                if (ex.InnerException != null)
                {
                    errMsg = ex.InnerException.Message;
                }
                else
                {
                    errMsg = ex.Message;
                }

                LogException("KioskService.PutToken", ex);
            }

            return errMsg;
        }
    }
}
