using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.Entities;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// Text resource service.
    /// </summary>
    public class TextResourceService : ServiceBase, ITextResourceService
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="context">DbContext</param>
        public TextResourceService(ABBYContext context) : base(context)
        {
        }

        /// <summary>
        /// Get all text resource.
        /// </summary>
        /// <returns>Returns all text resources.</returns>
        public async Task<IEnumerable<TextResource>> GetAll()
        {
            IEnumerable<TextResource> resources = null;

            // Only ApplicationException is caught and logged; other errors reach the caller.
            try
            {
                await Task.Run(() =>
                {
                    // The query is deferred, so the database is read when the caller enumerates,
                    // outside this try block.
                    resources = Context.TextResource.Include(r => r.TextResourceType).AsEnumerable<TextResource>();
                });
            }
            catch (ApplicationException aex)
            {
                ServiceBase.LogException("TextResourceService.GetAll", aex);
            }

            return resources;
        }

        /// <summary>
        /// Get text resource by id.
        /// </summary>
        /// <param name="id">ID of text resource.</param>
        /// <returns>Returns text resource with specified ID.</returns>
        public async Task<TextResource> GetById(int id)
        {
            TextResource resource = null;

            try
            {
                // The type is included so callers can read it without a second query; returns null
                // for an unknown id.
                resource = await Context.TextResource.Include(r => r.TextResourceType).FirstOrDefaultAsync(r => r.Id == id);
            }
            catch (ApplicationException aex)
            {
                ServiceBase.LogException("TextResourceService.GetById", aex);
            }

            return resource;
        }

        /// <summary>
        /// Get text resource by type id.
        /// </summary>
        /// <param name="typeId">Type ID of text resource.</param>
        /// <returns>Returns text resource with specified type ID.</returns>
        public async Task<TextResource> GetByType(short typeId)
        {
            TextResource resource = null;

            try
            {
                // If several resources share a type, an arbitrary one is returned, since no order
                // is applied; returns null when none match.
                resource = await Context.TextResource.Include(r => r.TextResourceType).FirstOrDefaultAsync(r => r.TextResourceTypeId == typeId);
            }
            catch (ApplicationException aex)
            {
                ServiceBase.LogException("TextResourceService.GetById", aex);
            }

            return resource;
        }

        /// <summary>
        /// Post text resource.
        /// </summary>
        /// <param name="resource">Text resource.</param>
        /// <returns>Returns new id or -1.</returns>
        public async Task<int> Post(TextResource resource)
        {
            // Stays -1 if the insert fails; otherwise it is replaced by the id the store generates
            // on save.
            int newId = -1;

            try
            {
                Context.TextResource.Add(resource);
                await Context.SaveChangesAsync();
                newId = resource.Id;
            }
            catch (Exception aex)
            {
                ServiceBase.LogException("TextResourceService.GetForDate", aex);
            }

            return newId;
        }

        /// <summary>
        /// Update text in resource.
        /// </summary>
        /// <param name="resources">Text resources.</param>
        /// <returns>Error message or success (null).</returns>
        public async Task<string> UpdateText(TextResourceText[] resources)
        {
            string errMsg = null;

            try
            {
                // A null array throws NullReferenceException, which is not caught here. An empty
                // array does nothing and returns null.
                foreach (var r in resources)
                {
                    // Matched by type id, not by resource id; only the first resource of each type
                    // is updated, and unknown types are skipped.
                    if (await Context.TextResource.FirstOrDefaultAsync(pt => pt.TextResourceTypeId == r.TextResourceTypeId) is TextResource dbResource)
                    {
                        dbResource.Text = r.Text;
                        // Each resource is saved on its own, so an error partway through keeps the
                        // changes already saved for earlier entries.
                        await Context.SaveChangesAsync();
                    }

                }
            }
            catch (Exception aex)
            {
                errMsg = aex.InnerException?.Message ?? aex.Message;
                ServiceBase.LogException("TextResourceService.UpdateDescriptions", aex);
            }

            return errMsg;
        }

        /// <summary>
        /// Delete text resource.
        /// </summary>
        /// <param name="id">ID of text resource.</param>
        /// <returns>Error message or success (null).</returns>
        public async Task<string> Delete(int id)
        {
            string errMsg = null;

            try
            {
                // A missing id is not an error and returns null.
                if (await Context.TextResource.FindAsync(id) is TextResource resource)
                {
                    Context.TextResource.Remove(resource);
                    await Context.SaveChangesAsync();
                }
            }
            catch (Exception aex)
            {
                errMsg = aex.InnerException?.Message ?? aex.Message;
                ServiceBase.LogException("TextResourceService.Delete", aex);
            }

            return errMsg;
        }
    }
}
