/*
 * Stores and reads thumbnail images kept in two separate tables, public and resident, and shows
 * both through the shared Thumbnail shape, which carries only Id and Image. Every method chooses
 * the table from the isResident flag: false or omitted means public, true means resident, and
 * GetAll alone also accepts null to read both tables. GetById returns null when no row matches or
 * an ApplicationException is caught, while writes return -1 or an error string. Failures are
 * logged through ServiceBase.LogException with the method name and argument values, and each
 * change is saved as soon as it is made.
 */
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
    /// Thumbnail service.
    /// </summary>
    public class ThumbnailService : ServiceBase, IThumbnailService
    {
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="context">DbContext</param>
        public ThumbnailService(ABBYContext context) : base(context)
        {
        }

        /// <summary>
        /// Get all thumbnails.
        /// </summary>
        /// <param name="isResident">True if resident.</param>
        /// <returns>Returns all thumbnails.</returns>
        public async Task<IEnumerable<Thumbnail>> GetAll(bool? isResident)
        {
            // Stays null if the lambda throws an ApplicationException; any other exception type is
            // not caught here and reaches the caller.
            IEnumerable<Thumbnail> thumbnails = null;

            try
            {
                // The Select calls on the context sets build deferred queries, so this lambda only
                // composes them, and the database is read when the caller enumerates the result,
                // outside this try block.
                await Task.Run(() =>
                {
                    if (isResident != null)
                    {
                        // The cast cannot fail because null was ruled out just above; false reads
                        // PublicThumbnail and true reads ResidentThumbnail.
                        if ((bool)isResident is var resident && resident == false)
                        {

                            thumbnails = Context.PublicThumbnail.Select(pt =>
                                new Thumbnail
                                {
                                    Id = pt.Id,
                                    Image = pt.Image
                                });
                        }
                        else
                        {
                            thumbnails = Context.ResidentThumbnail.Select(rt =>
                                new Thumbnail
                                {
                                    Id = rt.Id,
                                    Image = rt.Image
                                });
                        }
                    }
                    else
                    {
                        var publicThumbnails = Context.PublicThumbnail.Select(pt =>
                            new Thumbnail
                            {
                                Id = pt.Id,
                                Image = pt.Image
                            });

                        var residentThumbnails = Context.ResidentThumbnail.Select(rt =>
                            new Thumbnail
                            {
                                Id = rt.Id,
                                Image = rt.Image
                            });

                        // Union drops rows that match in both Id and Image, so an identical pair
                        // from the two tables appears once. Rows that share an Id but have
                        // different images both remain, because Ids come from separate tables.
                        thumbnails = publicThumbnails.Union(residentThumbnails);
                    }
                });
            }
            catch (ApplicationException aex)
            {
                string isRes = nameof(isResident);
                // Writes the flag as "isResident=True", "isResident=False", or "isResident=" when
                // it is null, giving for example "ThumbnailService.GetAll(isResident=)".
                string member = string.Format("{0}={1}", isRes, isResident);

                ServiceBase.LogException(string.Format("{0}.{1}({2})", nameof(ThumbnailService), nameof(GetAll), member), aex);
            }

            return thumbnails;
        }

        /// <summary>
        /// Get thuimbnial by id.
        /// </summary>
        /// <param name="id">ID of thumbnail.</param>
        /// <param name="isResident">True if resident.</param>
        /// <returns>Returns thumbnail by specified ID.</returns>
        public async Task<Thumbnail> GetById(int id, bool isResident = false)
        {
            Thumbnail thumbnail = null;

            try
            {
                // With the default of false, a caller that passes only an id reads the public
                // table.
                if (isResident is false)
                {
                    // FindAsync looks up the primary key and checks entities the context already
                    // tracks first. An id that is missing leaves thumbnail null.
                    if (await Context.PublicThumbnail.FindAsync(id) is PublicThumbnail pt)
                    {
                        thumbnail = new Thumbnail()
                        {
                            Id = pt.Id,
                            Image = pt.Image
                        };
                    }
                }
                else
                {
                    if (await Context.ResidentThumbnail.FindAsync(id) is ResidentThumbnail rt)
                    {
                        thumbnail = new Thumbnail()
                        {
                            Id = rt.Id,
                            Image = rt.Image
                        };
                    }
                }
            }
            catch (ApplicationException aex)
            {
                // Produces log text such as "ThumbnailService.GetById(id=5, isResident=False)".
                string idMember = string.Format("{0}={1}", nameof(id), id);
                string isResidentMember = string.Format("{0}={1}", nameof(isResident), isResident);

                ServiceBase.LogException(string.Format("{0}.{1}({2}, {3})", nameof(ThumbnailService), nameof(GetById), idMember, isResidentMember), aex);
            }

            return thumbnail;
        }

        /// <summary>
        /// Post new thumbnail.
        /// </summary>
        /// <param name="thumbnail">Thumbnail to insert.</param>
        /// <param name="isResident">True if resident.</param>
        /// <returns>Returns new id of thumbnail or -1.</returns>
        public async Task<int> Post(Thumbnail thumbnail, bool isResident = false)
        {
            int newId = -1;

            try
            {
                if (isResident is false)
                {
                    // Only Image is copied, so any Id on the incoming thumbnail is ignored and the
                    // database assigns the key.
                    PublicThumbnail publicThumbnail = new PublicThumbnail()
                    {
                        Image = thumbnail.Image
                    };

                    Context.PublicThumbnail.Add(publicThumbnail);
                    await Context.SaveChangesAsync();
                    // The generated key is filled in only after SaveChangesAsync completes, so it
                    // must be read after the save.
                    newId = publicThumbnail.Id;
                }
                else
                {
                    ResidentThumbnail residentThumbnail = new ResidentThumbnail()
                    {
                        Image = thumbnail.Image
                    };

                    Context.ResidentThumbnail.Add(residentThumbnail);
                    await Context.SaveChangesAsync();
                    newId = residentThumbnail.Id;
                }
            }
            catch (Exception aex)
            {
                // This catch takes every exception type, unlike the read methods, so any failure
                // in either branch returns -1.
                string member = string.Format("{0}={1}", nameof(isResident), isResident);

                ServiceBase.LogException(string.Format("{0}.{1}({2})", nameof(ThumbnailService), nameof(Post), member), aex);
            }

            return newId;
        }

        /// <summary>
        /// Put updated thumbnail.
        /// </summary>
        /// <param name="id">ID of thumbnail.</param>
        /// <param name="thumbnail">Updated thumbnail.</param>
        /// <param name="isResident">True if resident.</param>
        /// <returns>Error message or success (null).</returns>
        public async Task<string> Put(int id, Thumbnail thumbnail, bool isResident = false)
        {
            string errMsg = null;

            try
            {
                if (isResident is false)
                {
                    // An id that does not exist changes nothing and still returns null, the same
                    // result as a successful update.
                    if (await Context.PublicThumbnail.FindAsync(id) is PublicThumbnail pt)
                    {
                        pt.Image = thumbnail.Image;
                        await Context.SaveChangesAsync();
                    }
                }
                else
                {
                    if (await Context.ResidentThumbnail.FindAsync(id) is ResidentThumbnail rt)
                    {
                        rt.Image = thumbnail.Image;
                        await Context.SaveChangesAsync();
                    }
                }
            }
            catch (Exception aex)
            {
                // Uses the inner exception's message when there is one, and the outer message
                // otherwise.
                errMsg = aex.InnerException?.Message ?? aex.Message;

                string idMember = string.Format("{0}={1}", nameof(id), id);
                string isResidentMember = string.Format("{0}={1}", nameof(isResident), isResident);

                ServiceBase.LogException(string.Format("{0}.{1}({2}, {3})", nameof(ThumbnailService), nameof(Put), idMember, isResidentMember), aex);
            }

            return errMsg;
        }

        /// <summary>
        /// Delete thumbnail.
        /// </summary>
        /// <param name="id">ID of thumbnail.</param>
        /// <param name="isResident">True if resident.</param>
        /// <returns>Error message or success (null).</returns>
        public async Task<string> Delete(int id, bool isResident = false)
        {
            string errMsg = null;

            try
            {
                // Tests for true first, unlike the other methods, but the mapping is the same:
                // true removes from ResidentThumbnail and false from PublicThumbnail.
                if (isResident is true)
                {
                    if (await Context.ResidentThumbnail.FindAsync(id) is ResidentThumbnail rt)
                    {
                        Context.ResidentThumbnail.Remove(rt);
                        await Context.SaveChangesAsync();
                    }
                }
                else
                {
                    if (await Context.PublicThumbnail.FindAsync(id) is PublicThumbnail pt)
                    {
                        Context.PublicThumbnail.Remove(pt);
                        await Context.SaveChangesAsync();
                    }
                }
            }
            catch (Exception aex)
            {
                // A missing id never reaches this catch; it returns null just like a successful
                // delete.
                errMsg = aex.InnerException?.Message ?? aex.Message;

                string idMember = string.Format("{0}={1}", nameof(id), id);
                string isResidentMember = string.Format("{0}={1}", nameof(isResident), isResident);

                ServiceBase.LogException(string.Format("{0}.{1}({2}, {3})", nameof(ThumbnailService), nameof(Delete), idMember, isResidentMember), aex);
            }

            return errMsg;
        }
    }
}
