/*
 * Reads and writes media-file records kept in two Entity Framework tables, one public and one per
 * resident, and shapes them into API models. Each read picks its table from an isResident flag or
 * from a resident id where 0 means public. It queries with the navigation properties its mapper
 * reads, then converts the rows in one of two ways. MapFromPublic or MapFromResident builds full
 * models; MapBaseFromPublic or MapBaseFromResident builds flat records. Grouped views pass the
 * full models to GroupByResponseType, GetResponseTypeMedia or GroupByMediaResponseTypes. Reads
 * catch only ApplicationException, log it and return null, while Post, PostWithThumbnail, Put and
 * Delete catch every exception and report failure as -1 or as error text.
 */
using SELDELOR.ZALVELIX.API.Models;
using SELDELOR.ZALVELIX.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace SELDELOR.ZALVELIX.API.Services
{
    /// <summary>
    /// The class declares no fields of its own; every query and write goes through the Context
    /// supplied by ServiceBase, and the mapping and grouping helpers are static, so each call
    /// stands on its own.
    /// </summary>
    public class MediaFileService : ServiceBase, IMediaFileService
    {
        /// <summary>
        /// Hands the EF context to ServiceBase, which exposes it as Context and provides the
        /// LogException used in every catch block here.
        /// </summary>
        public MediaFileService(ABBYContext context) : base(context)
        { }

        /// <summary>
        /// Returns every file of one table as full models. Callers receive null both when the query
        /// throws an ApplicationException and when nothing was assigned, so null is the failure
        /// signal rather than an empty list.
        /// </summary>
        public async Task<IEnumerable<MediaFileModel>> GetAll(bool isResident = false)
        {
            // Left null unless the task body assigns it, so a logged ApplicationException yields a
            // null result.
            IEnumerable<MediaFileModel> models = null;
            try
            {
                // The query is built with AsEnumerable and run synchronously, so it is placed on a
                // thread-pool task to give the method an awaitable shape.
                await Task.Run(() =>
                {
                    // isResident defaults to false, so calls that omit it read the public table.
                    if (!isResident)
                    {
                        // The Includes load the path type, response type, both categories and the
                        // thumbnail; MapFromPublic reads the path-type and response-type chains
                        // without null checks, so those navigations must be present on each row.
                        var list = Context.PublicMediaFile
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.PublicThumbnail).AsEnumerable();

                        models = list.Select(MapFromPublic);
                    }
                    else
                    {
                        // Resident rows also include Resident, because MapFromResident copies its
                        // FirstName.
                        var data = Context.ResidentMediaFile
                                .Include(mf => mf.Resident)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.ResidentThumbnail).AsEnumerable();

                        models = data.Select(MapFromResident);
                    }
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetAll(isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// Looks up one record by primary key in the table chosen by isResident. It returns null
        /// when no row matches, because the mappers turn a null row into null, and also when an
        /// ApplicationException is logged.
        /// </summary>
        public async Task<MediaFileModel> GetById(int id, bool isResident = false)
        {
            MediaFileModel model = null;
            try
            {
                if (!isResident)
                {
                    // FirstOrDefaultAsync runs the query asynchronously itself, so no Task.Run
                    // wrapper is used here as it is in the list methods.
                    var data = await Context.PublicMediaFile
                        .Include(mf => mf.MediaPathType)
                        .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                        .Include(mf => mf.ResponseType)
                        .Include(mf => mf.ResponseType.ResponseTypeCategory)
                        .Include(mf => mf.PublicThumbnail)
                        .FirstOrDefaultAsync(mf => mf.Id == id);

                    // A missing row arrives here as null and MapFromPublic passes it through as
                    // null.
                    model = MapFromPublic(data);
                }
                else
                {
                    var data = await Context.ResidentMediaFile
                            .Include(mf => mf.Resident)
                            .Include(mf => mf.MediaPathType)
                            .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                            .Include(mf => mf.ResponseType)
                            .Include(mf => mf.ResponseType.ResponseTypeCategory)
                            .Include(mf => mf.ResidentThumbnail)
                            .FirstOrDefaultAsync(mf => mf.Id == id);

                    model = MapFromResident(data);
                }
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetById(id={id}, isResident={isResident})", ex);
            }
            return model;
        }

        /// <summary>
        /// Finds a file by its combination of path type, response type and filename rather than by
        /// id, adding the resident as a condition when residentId is not 0. A residentId of 0
        /// selects the public table, the same rule Post and Put use, so a flat record's own
        /// ResidentId can be passed straight in. Returns the flat record, or null when nothing
        /// matches.
        /// </summary>
        public async Task<MediaFileBase> GetDeleted(int residentId, short mediaPathTypeId, int responseTypeId, string filename)
        {
            MediaFileBase model = null;
            try
            {
                // 0 is the public marker throughout the class; MapBaseFromPublic writes ResidentId
                // 0 for the same reason.
                if (residentId == 0)
                {
                    // Only scalar columns are compared and MapBaseFromPublic reads no navigation
                    // property, so no Includes are needed.
                    var data = await Context.PublicMediaFile
                        .FirstOrDefaultAsync(mf => mf.MediaPathTypeId == mediaPathTypeId && mf.ResponseTypeId == responseTypeId && mf.Filename == filename);

                    model = MapBaseFromPublic(data);
                }
                else
                {
                    // The resident branch also matches ResidentId, so a row with the same path,
                    // response type and name under another resident is not returned.
                    var data = await Context.ResidentMediaFile
                            .FirstOrDefaultAsync(mf => mf.ResidentId == residentId && mf.MediaPathTypeId == mediaPathTypeId && mf.ResponseTypeId == responseTypeId && mf.Filename == filename);

                    model = MapBaseFromResident(data);
                }
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetById(residentId={residentId})", ex);
            }
            return model;
        }

        /// <summary>
        /// Loads every public and every resident row as flat records and returns them as one
        /// sequence, public entries first. Public entries carry ResidentId 0 and resident entries
        /// their owner's id, which is how callers tell the two apart.
        /// </summary>
        public async Task<IEnumerable<MediaFileBase>> GetCombinedBase()
        {
            IEnumerable<MediaFileBase> models = null;
            try
            {
                await Task.Run(() =>
                {
                    // Both tables are read in full into arrays; the Base mappers use only scalar
                    // columns, so no joins are added.
                    var publicdata = Context.PublicMediaFile.ToArray();
                    var residentdata = Context.ResidentMediaFile.ToArray();

                    // Union, unlike Concat, also drops any element that MediaFileBase's equality
                    // treats as equal to one already yielded.
                    models = publicdata.Select(MapBaseFromPublic).Union(residentdata.Select(MapBaseFromResident));
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetCombinedBase()", ex);
            }
            return models;
        }

        /// <summary>
        /// Flat records for one whole table, without the joins that the Include chains in GetAll
        /// add.
        /// </summary>
        public async Task<IEnumerable<MediaFileBase>> GetAllBase(bool isResident = false)
        {
            IEnumerable<MediaFileBase> models = null;
            try
            {
                await Task.Run(() =>
                {
                    if (!isResident)
                    {
                        // ToArray runs the query inside the task before mapping begins.
                        var data = Context.PublicMediaFile.ToArray();

                        models = data.Select(MapBaseFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.ToArray();

                        models = data.Select(MapBaseFromResident);
                    }
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetAllBase(isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// Primary-key lookup that returns the flat record. The result is null when the id is
        /// absent from the chosen table or when an ApplicationException is logged.
        /// </summary>
        public async Task<MediaFileBase> GetBaseById(int id, bool isResident = false)
        {
            MediaFileBase model = null;
            try
            {
                if (!isResident)
                {
                    var data = await Context.PublicMediaFile.FirstOrDefaultAsync(mf => mf.Id == id);

                    model = MapBaseFromPublic(data);
                }
                else
                {
                    var data = await Context.ResidentMediaFile.FirstOrDefaultAsync(mf => mf.Id == id);

                    model = MapBaseFromResident(data);
                }
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetBaseById(id={id}, isResident={isResident})", ex);
            }
            return model;
        }

        /// <summary>
        /// Same output shape as GetAll, but only rows with IsLinked set are returned; the IsLinked
        /// test is part of the database query, not applied after loading.
        /// </summary>
        public async Task<IEnumerable<MediaFileModel>> GetLinked(bool isResident = false)
        {
            IEnumerable<MediaFileModel> models = null;
            try
            {
                await Task.Run(() =>
                {
                    if (!isResident)
                    {
                        // Where comes before the Includes; EF still applies the Includes to the
                        // filtered query.
                        var list = Context.PublicMediaFile.Where(mf => mf.IsLinked)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.PublicThumbnail).AsEnumerable();

                        models = list.Select(MapFromPublic);
                    }
                    else
                    {
                        var list = Context.ResidentMediaFile.Where(mf => mf.IsLinked)
                                .Include(mf => mf.Resident)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.ResidentThumbnail).AsEnumerable();

                        models = list.Select(MapFromResident);
                    }
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetLinked(isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// Loads every file of one table as full models and nests them by response type and then by
        /// path type through GroupByResponseType. For example, files with (response 2, path 5),
        /// (response 1, path 3) and (response 2, path 4) yield two groups. Response 1 holds path 3,
        /// and response 2 holds paths 4 and 5, ordered by their Path strings.
        /// </summary>
        public async Task<IEnumerable<ResponseTypeMediaFiles>> GetResponseTypeGroups(bool isResident = false)
        {
            IEnumerable<ResponseTypeMediaFiles> models = null;
            try
            {
                await Task.Run(() =>
                {
                    // Holds the mapped models from whichever branch ran, so one grouping call
                    // serves both tables.
                    IEnumerable<MediaFileModel> list;
                    if (!isResident)
                    {
                        var data = Context.PublicMediaFile
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.PublicThumbnail).AsEnumerable();

                        list = data.Select(MapFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile
                                .Include(mf => mf.Resident)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.ResidentThumbnail).AsEnumerable();

                        list = data.Select(MapFromResident);
                    }

                    // The grouping itself reads only the mapped models, not the entities.
                    models = GroupByResponseType(list);
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetResponseTypeGroups(isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// Builds the grouped view for a single file: it appears as a one-element group under its
        /// response type, with a single path entry.
        /// </summary>
        public async Task<ResponseTypeMediaFiles> GetResponseTypeGroup(int id, bool isResident = false)
        {
            ResponseTypeMediaFiles model = null;
            try
            {
                // Declared outside the branches so the grouping step below can handle either
                // table's result.
                MediaFileModel mediaFile;
                if (!isResident)
                {
                    var data = await Context.PublicMediaFile
                        .Include(mf => mf.MediaPathType)
                        .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                        .Include(mf => mf.ResponseType)
                        .Include(mf => mf.ResponseType.ResponseTypeCategory)
                        .Include(mf => mf.PublicThumbnail)
                        .FirstOrDefaultAsync(mf => mf.Id == id);

                    mediaFile = MapFromPublic(data);
                }
                else
                {
                    var data = await Context.ResidentMediaFile
                            .Include(mf => mf.Resident)
                            .Include(mf => mf.MediaPathType)
                            .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                            .Include(mf => mf.ResponseType)
                            .Include(mf => mf.ResponseType.ResponseTypeCategory)
                            .Include(mf => mf.ResidentThumbnail)
                            .FirstOrDefaultAsync(mf => mf.Id == id);

                    mediaFile = MapFromResident(data);
                }

                // The null check keeps a missing row from reaching GroupByResponseType, which
                // reads ResponseType.Id on every element. With a single file the grouping yields
                // exactly one ResponseTypeMediaFiles, and FirstOrDefault takes it.
                model = mediaFile == null ? null : GroupByResponseType(new MediaFileModel[] { mediaFile }).FirstOrDefault();
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetResponseTypeGroup(id={id}, isResident={isResident})", ex);
            }
            return model;
        }

        /// <summary>
        /// Returns the files of one response type grouped only by path type, through
        /// GetResponseTypeMedia, so the result has no response-type level and its groups are
        /// ordered by path-type id.
        /// </summary>
        public async Task<IEnumerable<MediaPathTypeFiles>> GetForResponseType(int responseTypeId, bool isResident = false)
        {
            IEnumerable<MediaPathTypeFiles> models = null;
            try
            {
                await Task.Run(() =>
                {
                    IEnumerable<MediaFileModel> list;
                    if (!isResident)
                    {
                        // The response-type filter runs in the database before the rows are
                        // mapped.
                        var data = Context.PublicMediaFile.Where(mf => mf.ResponseTypeId == responseTypeId)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory).AsEnumerable();

                        list = data.Select(MapFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.Where(mf => mf.ResponseTypeId == responseTypeId)
                                .Include(mf => mf.Resident)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory).AsEnumerable();

                        list = data.Select(MapFromResident);
                    }

                    // All rows already share responseTypeId, so grouping by path type is the only
                    // level still needed.
                    models = GetResponseTypeMedia(list);
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetForResponseType(responseTypeId={responseTypeId}, isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// Keeps the files of one path type and then groups them by response type. Every file
        /// shares that path type, so each response-type group holds a single path entry.
        /// </summary>
        public async Task<IEnumerable<ResponseTypeMediaFiles>> GetForMediaPathType(short mediaPathTypeId, bool isResident = false)
        {
            IEnumerable<ResponseTypeMediaFiles> models = null;
            try
            {
                await Task.Run(() =>
                {
                    IEnumerable<MediaFileModel> list;
                    if (!isResident)
                    {
                        var data = Context.PublicMediaFile.Where(mf => mf.MediaPathTypeId == mediaPathTypeId)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.PublicThumbnail).AsEnumerable();

                        list = data.Select(MapFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.Where(mf => mf.MediaPathTypeId == mediaPathTypeId)
                                .Include(mf => mf.Resident)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.ResidentThumbnail).AsEnumerable(); ;

                        list = data.Select(MapFromResident);
                    }

                    // The same grouping is used as in GetResponseTypeGroups; the filter above only
                    // narrows its input.
                    models = GroupByResponseType(list);
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetForMediaPathType(mediaPathTypeId={mediaPathTypeId}, isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// Finds a flat record by path type and filename alone. In the resident table the owner is
        /// not part of the match, so when several rows share the path and name, the one returned is
        /// whichever the database yields first. GetSingleByPath adds the owner as a condition.
        /// </summary>
        public async Task<MediaFileBase> GetForPath(short mediaPathTypeId, string filename, bool isResident = false)
        {
            MediaFileBase model = null;
            try
            {
                if (!isResident)
                {
                    // No ordering is applied, so FirstOrDefaultAsync takes the first row as the
                    // database returns it.
                    var data = await Context.PublicMediaFile
                        .FirstOrDefaultAsync(mf => mf.MediaPathTypeId == mediaPathTypeId && mf.Filename == filename);

                    model = MapBaseFromPublic(data);
                }
                else
                {
                    var data = await Context.ResidentMediaFile
                                .FirstOrDefaultAsync(mf => mf.MediaPathTypeId == mediaPathTypeId && mf.Filename == filename);

                    model = MapBaseFromResident(data);
                }
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetForPath(filename={filename}, mediaPathTypeId={mediaPathTypeId}, isResident={isResident})", ex);
            }
            return model;
        }

        /// <summary>
        /// Like GetForPath, but it returns the full model and chooses the table from residentId
        /// rather than a flag, with 0 meaning public.
        /// </summary>
        public async Task<MediaFileModel> GetSingleByPath(short mediaPathTypeId, int residentId, string filename)
        {
            MediaFileModel model = null;
            try
            {
                // The same 0-means-public rule as GetDeleted and Post.
                if (residentId == 0)
                {
                    var data = await Context.PublicMediaFile
                        .Include(mf => mf.MediaPathType)
                        .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                        .Include(mf => mf.ResponseType)
                        .Include(mf => mf.ResponseType.ResponseTypeCategory)
                        .Include(mf => mf.PublicThumbnail)
                        .FirstOrDefaultAsync(mf => mf.MediaPathTypeId == mediaPathTypeId && mf.Filename == filename);

                    model = MapFromPublic(data);
                }
                else
                {
                    // The extra ResidentId condition ties the lookup to one owner.
                    var data = await Context.ResidentMediaFile
                            .Include(mf => mf.Resident)
                            .Include(mf => mf.MediaPathType)
                            .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                            .Include(mf => mf.ResponseType)
                            .Include(mf => mf.ResponseType.ResponseTypeCategory)
                            .Include(mf => mf.ResidentThumbnail)
                            .FirstOrDefaultAsync(mf => mf.MediaPathTypeId == mediaPathTypeId && mf.Filename == filename && mf.ResidentId == residentId);

                    model = MapFromResident(data);
                }
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetSingleByPath(filename={filename}, mediaPathTypeId={mediaPathTypeId}, residentId={residentId})", ex);
            }
            return model;
        }

        /// <summary>
        /// Returns the id of every row in the chosen table that has the given path type and
        /// filename. In the resident table this includes matching rows belonging to different
        /// residents.
        /// </summary>
        public async Task<IEnumerable<int>> GetIdsForPath(short mediaPathTypeId, string filename, bool isResident = false)
        {
            IEnumerable<int> ids = null;
            try
            {
                await Task.Run(() =>
                {
                    IEnumerable<MediaFileModel> list;
                    if (!isResident)
                    {
                        // Including MediaPathType.MediaPathTypeCategory loads both levels of that
                        // chain, and likewise for the response type, so separate Includes of the
                        // parent navigations are not needed here.
                        var data = Context.PublicMediaFile.Include(mf => mf.MediaPathType.MediaPathTypeCategory).Include(mf => mf.ResponseType.ResponseTypeCategory).Where(mf => mf.MediaPathTypeId == mediaPathTypeId && mf.Filename == filename).AsEnumerable();

                        list = data.Select(MapFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.Include(mf => mf.Resident).Include(mf => mf.MediaPathType.MediaPathTypeCategory).Include(mf => mf.ResponseType.ResponseTypeCategory).Where(mf => mf.MediaPathTypeId == mediaPathTypeId && mf.Filename == filename).AsEnumerable();

                        list = data.Select(MapFromResident);
                    }

                    // ToArray forces the query, the mapping and the id projection to run inside
                    // the task, so the returned ids are already materialized.
                    ids = list.Select(x => x.Id).ToArray();
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetIdsForPath(filename={filename}, mediaPathTypeId={mediaPathTypeId}, isResident={isResident})", ex);
            }
            return ids;
        }

        /// <summary>
        /// Filters on the related MediaPathType's IsSystem flag, which EF turns into a join in the
        /// SQL, and then groups the results like GetResponseTypeGroups.
        /// </summary>
        public async Task<IEnumerable<ResponseTypeMediaFiles>> GetBySystem(bool isSystem, bool isResident = false)
        {
            IEnumerable<ResponseTypeMediaFiles> models = null;
            try
            {
                await Task.Run(() =>
                {
                    IEnumerable<MediaFileModel> list;
                    if (!isResident)
                    {
                        // The condition reads a navigation property inside the query; it is
                        // translated to SQL and does not depend on the Includes that follow.
                        var data = Context.PublicMediaFile.Where(mf => mf.MediaPathType.IsSystem == isSystem)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.PublicThumbnail).AsEnumerable();

                        list = data.Select(MapFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.Where(mf => mf.MediaPathType.IsSystem == isSystem)
                                .Include(mf => mf.Resident)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.ResidentThumbnail).AsEnumerable();

                        list = data.Select(MapFromResident);
                    }

                    models = GroupByResponseType(list);
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetBySystem(isSystem={isSystem}, isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// GetResponseTypeGroups restricted to rows whose IsLinked flag is set.
        /// </summary>
        public async Task<IEnumerable<ResponseTypeMediaFiles>> GetLinkedResponseTypeGroups(bool isResident = false)
        {
            IEnumerable<ResponseTypeMediaFiles> models = null;
            try
            {
                await Task.Run(() =>
                {
                    IEnumerable<MediaFileModel> list;
                    if (!isResident)
                    {
                        var data = Context.PublicMediaFile.Where(mf => mf.IsLinked)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.PublicThumbnail).AsEnumerable();

                        list = data.Select(MapFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.Where(mf => mf.IsLinked)
                                .Include(mf => mf.Resident)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.ResidentThumbnail).AsEnumerable();

                        list = data.Select(MapFromResident);
                    }

                    models = GroupByResponseType(list);
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetLinkedResponseTypeGroups(isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// Finds linked rows that have one path type and filename, and returns only the first
        /// response-type group. Groups come out ordered by response-type id, so if matching rows
        /// fall under response types 3 and 7, the result holds those of 3. In the resident table,
        /// rows of every resident are combined. The result is null when nothing matches.
        /// </summary>
        public async Task<ResponseTypeMediaFiles> GetLinkedResponseTypeByPath(short mediaPathTypeId, string filename, bool isResident = false)
        {
            ResponseTypeMediaFiles model = null;
            try
            {
                await Task.Run(() =>
                {
                    IEnumerable<MediaFileModel> list;
                    if (!isResident)
                    {
                        var data = Context.PublicMediaFile.Where(mf => mf.IsLinked && mf.MediaPathTypeId == mediaPathTypeId && mf.Filename == filename)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.PublicThumbnail).AsEnumerable();

                        list = data.Select(MapFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.Where(mf => mf.IsLinked && mf.MediaPathTypeId == mediaPathTypeId && mf.Filename == filename)
                                .Include(mf => mf.Resident)
                                .Include(mf => mf.MediaPathType)
                                .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                                .Include(mf => mf.ResponseType)
                                .Include(mf => mf.ResponseType.ResponseTypeCategory)
                                .Include(mf => mf.ResidentThumbnail).AsEnumerable();

                        list = data.Select(MapFromResident);
                    }
                    // FirstOrDefault on the ordered array picks the group with the lowest
                    // response-type id.
                    model = GroupByResponseType(list).FirstOrDefault();
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetLinkedResponseTypeByPath(filename={filename}, mediaPathTypeId={mediaPathTypeId}, isResident={isResident})", ex);
            }
            return model;
        }

        /// <summary>
        /// Returns linked rows of one response type and filename as bare items. Each item carries
        /// only Id, MediaPathTypeId and Filename, and its other members keep their default values.
        /// </summary>
        public async Task<IEnumerable<MediaFileItem>> GetForResponseTypeFilename(int responseTypeId, string filename, bool isResident = false)
        {
            IEnumerable<MediaFileItem> models = null;
            try
            {
                await Task.Run(() =>
                {
                    IEnumerable<MediaFileModel> list;
                    if (!isResident)
                    {
                        // IsLinked, the response type and the filename are all tested in the
                        // database query.
                        var data = Context.PublicMediaFile.Include(mf => mf.MediaPathType.MediaPathTypeCategory).Include(mf => mf.ResponseType.ResponseTypeCategory).Where(mf => mf.IsLinked && mf.ResponseTypeId == responseTypeId && mf.Filename == filename).AsEnumerable();

                        list = data.Select(MapFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.Include(mf => mf.Resident).Include(mf => mf.MediaPathType.MediaPathTypeCategory).Include(mf => mf.ResponseType.ResponseTypeCategory).Where(mf => mf.IsLinked && mf.ResponseTypeId == responseTypeId && mf.Filename == filename).AsEnumerable();

                        list = data.Select(MapFromResident);
                    }

                    // MediaPathTypeId comes from the mapped MediaPathType, whose Id the mapper
                    // copied from the row's MediaPathTypeId column.
                    models = list.Select(mf => new SELDELOR.ZALVELIX.API.Models.MediaFileItem { Id = mf.Id, MediaPathTypeId = mf.MediaPathType.Id, Filename = mf.Filename });
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetForResponseTypeFilename(filename={filename}, responseTypeId={responseTypeId}, isResident={isResident})", ex);
            }
            return models;
        }

        /// <summary>
        /// Flat records that have a thumbnail set. Rows whose thumbnail foreign key is null are
        /// excluded in the query itself.
        /// </summary>
        public async Task<IEnumerable<MediaFileBase>> GetThumbnailedOnly(bool isResident = false)
        {
            IEnumerable<MediaFileBase> models = null;
            try
            {
                await Task.Run(() =>
                {
                    if (!isResident)
                    {
                        // The null test on the foreign-key column is translated to SQL, so
                        // unthumbnailed rows are never loaded.
                        var data = Context.PublicMediaFile.Where(mf => mf.PublicThumbnailId != null).ToArray();

                        models = data.Select(MapBaseFromPublic);
                    }
                    else
                    {
                        var data = Context.ResidentMediaFile.Where(mf => mf.ResidentThumbnailId != null).ToArray();

                        models = data.Select(MapBaseFromResident);
                    }
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetAllBase(isResident={isResident})", ex);
            }
            return models;
        }


        /// <summary>
        /// Builds one resident's three-level view: the resident, then its response types, then the
        /// path types under each with their files. The result is null when the resident owns no
        /// files or an ApplicationException is logged.
        /// </summary>
        public async Task<ResidentResponseTypesMediaFiles> GetResponseGroupsForResident(int residentId)
        {
            ResidentResponseTypesMediaFiles model = null;
            try
            {
                await Task.Run(() =>
                {
                    // Get Resident media files
                    var data = Context.ResidentMediaFile.Where(mf => mf.ResidentId == residentId)
                            .Include(mf => mf.Resident)
                            .Include(mf => mf.MediaPathType)
                            .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                            .Include(mf => mf.ResponseType)
                            .Include(mf => mf.ResponseType.ResponseTypeCategory)
                            .Include(mf => mf.ResidentThumbnail).AsEnumerable();


                    // Filtering by residentId leaves at most one resident group after grouping,
                    // which FirstOrDefault then takes; a resident with no files gives null.
                    var list = data.Select(MapFromResident);

                    // Group results
                    model = GroupByMediaResponseTypes(list).FirstOrDefault();
                }
               );
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetResponseGroupsForResident(residentId={residentId})", ex);
            }
            return model;
        }

        /// <summary>
        /// One resident's files of one response type, grouped by path type through
        /// GetResponseTypeMedia and ordered by path-type id.
        /// </summary>
        public async Task<IEnumerable<MediaPathTypeFiles>> GetForResidentResponseType(int residentId, int responseTypeId)
        {
            IEnumerable<MediaPathTypeFiles> models = null;
            try
            {
                await Task.Run(() =>
                {
                    // ToArray loads the matching rows inside the task before they are mapped.
                    var data = Context.ResidentMediaFile.Where(mf => mf.ResidentId == residentId && mf.ResponseTypeId == responseTypeId)
                            .Include(mf => mf.Resident)
                            .Include(mf => mf.MediaPathType)
                            .Include(mf => mf.MediaPathType.MediaPathTypeCategory)
                            .Include(mf => mf.ResponseType)
                            .Include(mf => mf.ResponseType.ResponseTypeCategory).ToArray();


                    var list = data.Select(MapFromResident);

                    models = GetResponseTypeMedia(list);
                });
            }
            catch (ApplicationException ex)
            {
                LogException($"MediaFileService.GetForResidentResponseType(residentId={residentId}, responseTypeId={responseTypeId})", ex);
            }
            return models;
        }



        /// <summary>
        /// Copies a public row and its loaded related entities into a new MediaFileModel graph.
        /// Public rows have no owner, so they get a Resident with Id 0 and the name Community
        /// Playlist, keeping Resident non-null for consumers of the model. MediaPathType,
        /// ResponseType and both categories are read without checks; only the thumbnail is optional
        /// and maps to null when absent.
        /// </summary>
        private static MediaFileModel MapFromPublic(PublicMediaFile mf)
        {
            // Passing null through as null is what lets every FirstOrDefaultAsync lookup report
            // "not found" without a separate test.
            if (mf == null)
                return null;

            return new MediaFileModel
            {
                Id = mf.Id,
                Filename = mf.Filename,
                Title = mf.Title,
                DateAdded = mf.DateAdded,
                IsLinked = mf.IsLinked,
                Resident = new Resident
                {
                    Id = 0,
                    FirstName = "Community Playlist"
                },
                MediaPathType = new MediaPathType
                {
                    Id = mf.MediaPathTypeId,
                    Path = mf.MediaPathType.Path,
                    Description = mf.MediaPathType.Description,
                    ShortDescription = mf.MediaPathType.ShortDescription,
                    IsSystem = mf.MediaPathType.IsSystem,
                    IsSharable = mf.MediaPathType.IsSharable,
                    MediaPathTypeCategory = new MediaPathTypeCategory
                    {
                        Id = mf.MediaPathType.MediaPathTypeCategoryId,
                        Description = mf.MediaPathType.MediaPathTypeCategory.Description
                    }
                },
                ResponseType = new ResponseType
                {
                    Id = mf.ResponseTypeId,
                    Description = mf.ResponseType.Description,
                    ResponseTypeCategory = new ResponseTypeCategory
                    {
                        Id = mf.ResponseType.ResponseTypeCategoryId,
                        Description = mf.ResponseType.ResponseTypeCategory.Description
                    }
                },
                Thumbnail = mf.PublicThumbnail == null ? null : new Thumbnail
                {
                    Id = mf.PublicThumbnail.Id,
                    Image = mf.PublicThumbnail.Image
                }
            };
        }

        /// <summary>
        /// Flattens a public row to its foreign-key ids and scalar fields and reads no navigation
        /// property, which is why the Base queries need no Includes. ResidentId 0 marks the record
        /// as public, the same value that Post and Put test when choosing the public table.
        /// </summary>
        private static MediaFileBase MapBaseFromPublic(PublicMediaFile mf)
        {
            if (mf == null)
                return null;

            return new MediaFileBase
            {
                Id = mf.Id,
                ResidentId = 0, // Public
                MediaPathTypeId = mf.MediaPathTypeId,
                ResponseTypeId = mf.ResponseTypeId,
                Filename = mf.Filename,
                Title = mf.Title,
                IsLinked = mf.IsLinked,
                ThumbnailId = mf.PublicThumbnailId
            };
        }

        /// <summary>
        /// Nests full models two levels deep: first by ResponseType.Id, then within each group by
        /// MediaPathType.Id. Each header is copied from the first member of its group, and the
        /// response-type header carries only Id and Description. Path groups are ordered by their
        /// Path string, and response groups by id. For example, path types 1 with Path "b" and 2
        /// with Path "a" appear as 2 then 1. ToArray builds the outer array immediately.
        /// </summary>
        private static IEnumerable<ResponseTypeMediaFiles> GroupByResponseType(IEnumerable<MediaFileModel> mediaList)
        {
            return mediaList.GroupBy(rt => rt.ResponseType.Id).Select(mediaFiles => new
            {
                ResponseType = mediaFiles.First().ResponseType,
                MediaFiles = mediaFiles
            }).Select(mf => new ResponseTypeMediaFiles
            {
                ResponseType = new ResponseTypeModel
                {
                    Id = mf.ResponseType.Id,
                    Description = mf.ResponseType.Description
                },
                Paths = mf.MediaFiles.GroupBy(pt => pt.MediaPathType.Id).Select(files => new
                {
                    MediaPathType = files.First().MediaPathType,
                    Files = files
                }).Select(pt => new MediaPathTypeFiles
                {
                    MediaPathType = new MediaPathTypeModel
                    {
                        Id = pt.MediaPathType.Id,
                        Category = pt.MediaPathType.MediaPathTypeCategory.Description,
                        Path = pt.MediaPathType.Path,
                        Description = pt.MediaPathType.Description,
                        ShortDescription = pt.MediaPathType.ShortDescription,
                        IsSystem = pt.MediaPathType.IsSystem,
                        IsSharable = pt.MediaPathType.IsSharable
                    },
                    Files = pt.Files.Select(f => new MediaFileItem
                    {
                        Id = f.Id,
                        Path = f.MediaPathType.Path,
                        Filename = f.Filename,
                        Title = f.Title,
                        Thumbnail = f.Thumbnail == null ? null : new Thumbnail
                        {
                            Id = f.Thumbnail.Id,
                            Image = f.Thumbnail.Image
                        },
                        IsLinked = f.IsLinked,
                        DateAdded = f.DateAdded
                    })
                }).OrderBy(o => o.MediaPathType.Path)
            }).OrderBy(o => o.ResponseType.Id).ToArray();
        }

        /// <summary>
        /// A one-level form of the grouping: files are grouped by path type, and the groups are
        /// ordered by path-type id rather than by Path string as in GroupByResponseType. No ToArray
        /// is applied, so the grouping is evaluated again each time the result is enumerated.
        /// </summary>
        private static IEnumerable<MediaPathTypeFiles> GetResponseTypeMedia(IEnumerable<MediaFileModel> mediaList)
        {
            var response = mediaList.GroupBy(pmf => pmf.MediaPathType.Id).Select(files => new
            {
                MediaPathType = files.First().MediaPathType,
                Files = files
            }).Select(pt => new MediaPathTypeFiles
            {
                MediaPathType = new MediaPathTypeModel
                {
                    Id = pt.MediaPathType.Id,
                    Category = pt.MediaPathType.MediaPathTypeCategory.Description,
                    Path = pt.MediaPathType.Path,
                    Description = pt.MediaPathType.Description,
                    ShortDescription = pt.MediaPathType.ShortDescription,
                    IsSystem = pt.MediaPathType.IsSystem,
                    IsSharable = pt.MediaPathType.IsSharable
                },
                Files = pt.Files.Select(f => new MediaFileItem
                {
                    Id = f.Id,
                    Path = f.MediaPathType.Path,
                    Filename = f.Filename,
                    Title = f.Title,
                    Thumbnail = f.Thumbnail == null ? null : new Thumbnail
                    {
                        Id = f.Thumbnail.Id,
                        Image = f.Thumbnail.Image
                    },
                    IsLinked = f.IsLinked,
                    DateAdded = f.DateAdded
                })
            }).OrderBy(o => o.MediaPathType.Id);

            return response;
        }

        /// <summary>
        /// Builds a new public entity from the flat record so it can be added to the context.
        /// ResidentId is not carried over because the public entity has no such column, and the
        /// thumbnail is linked by id only.
        /// </summary>
        private static PublicMediaFile MapToPublic(MediaFileBase mf)
        {
            return new PublicMediaFile
            {
                Id = mf.Id,
                MediaPathTypeId = mf.MediaPathTypeId,
                ResponseTypeId = mf.ResponseTypeId,
                Filename = mf.Filename,
                Title = mf.Title,
                IsLinked = mf.IsLinked,
                PublicThumbnailId = mf.ThumbnailId
            };
        }

        /// <summary>
        /// Instead of a thumbnail id, this overload attaches a new PublicThumbnail holding the
        /// supplied image. Adding the file therefore also inserts the thumbnail row, and EF sets
        /// the key relationship during the save. mf.Thumbnail must be non-null, or reading its
        /// Image throws, which PostWithThumbnail reports as -1.
        /// </summary>
        private static PublicMediaFile MapToPublic(MediaFileBaseThumbnail mf)
        {
            return new PublicMediaFile
            {
                Id = mf.Id,
                MediaPathTypeId = mf.MediaPathTypeId,
                ResponseTypeId = mf.ResponseTypeId,
                Filename = mf.Filename,
                Title = mf.Title,
                IsLinked = mf.IsLinked,
                PublicThumbnail = new PublicThumbnail { Image = mf.Thumbnail.Image }
            };
        }

        /// <summary>
        /// Mirrors MapFromPublic for resident rows. The Resident is built from the row's ResidentId
        /// and the loaded Resident's FirstName, so every query using this mapper must Include
        /// Resident; only those two resident members are copied.
        /// </summary>
        private static MediaFileModel MapFromResident(ResidentMediaFile mf)
        {
            if (mf == null)
                return null;

            return new MediaFileModel
            {
                Id = mf.Id,
                Filename = mf.Filename,
                Title = mf.Title,
                DateAdded = mf.DateAdded,
                IsLinked = mf.IsLinked,
                Resident = new Resident
                {
                    Id = mf.ResidentId,
                    FirstName = mf.Resident.FirstName
                },
                MediaPathType = new MediaPathType
                {
                    Id = mf.MediaPathTypeId,
                    Path = mf.MediaPathType.Path,
                    Description = mf.MediaPathType.Description,
                    ShortDescription = mf.MediaPathType.ShortDescription,
                    IsSystem = mf.MediaPathType.IsSystem,
                    IsSharable = mf.MediaPathType.IsSharable,
                    MediaPathTypeCategory = new MediaPathTypeCategory
                    {
                        Id = mf.MediaPathType.MediaPathTypeCategoryId,
                        Description = mf.MediaPathType.MediaPathTypeCategory.Description
                    }
                },
                ResponseType = new ResponseType
                {
                    Id = mf.ResponseTypeId,
                    Description = mf.ResponseType.Description,
                    ResponseTypeCategory = new ResponseTypeCategory
                    {
                        Id = mf.ResponseType.ResponseTypeCategoryId,
                        Description = mf.ResponseType.ResponseTypeCategory.Description
                    }
                },
                Thumbnail = mf.ResidentThumbnail == null ? null : new Thumbnail
                {
                    Id = mf.ResidentThumbnail.Id,
                    Image = mf.ResidentThumbnail.Image
                }
            };
        }

        /// <summary>
        /// Produces a flat resident record that carries the owner's id, with ResidentThumbnailId
        /// exposed as ThumbnailId; no navigation property is read.
        /// </summary>
        private static MediaFileBase MapBaseFromResident(ResidentMediaFile mf)
        {
            if (mf == null)
                return null;

            return new MediaFileBase
            {
                Id = mf.Id,
                ResidentId = mf.ResidentId,
                MediaPathTypeId = mf.MediaPathTypeId,
                ResponseTypeId = mf.ResponseTypeId,
                Filename = mf.Filename,
                Title = mf.Title,
                IsLinked = mf.IsLinked,
                ThumbnailId = mf.ResidentThumbnailId
            };
        }

        /// <summary>
        /// Three-level nesting for resident views: by resident id, then response-type id, then
        /// path-type id. Every level is ordered by id, and the outer level is turned into an array.
        /// Unlike GroupByResponseType, path groups here are ordered by id rather than by Path
        /// string, and each response type carries its category. Resident fields are copied from the
        /// first file's Resident, which holds whatever MapFromResident put there.
        /// </summary>
        private static IEnumerable<ResidentResponseTypesMediaFiles> GroupByMediaResponseTypes(IEnumerable<MediaFileModel> mediaList)
        {
            var response = mediaList.GroupBy(m => m.Resident.Id).Select(files => new
            {
                Resident = files.First().Resident,
                Files = files
            }).Select(x => new ResidentResponseTypesMediaFiles
            {
                Resident = new ResidentModel
                {
                    Id = x.Resident.Id,
                    FirstName = x.Resident.FirstName,
                    LastName = x.Resident.LastName,
                    Gender = x.Resident.Gender,
                    GameDifficultyLevel = x.Resident.GameDifficultyLevel
                },
                MediaResponseTypes = x.Files.GroupBy(rt => rt.ResponseType.Id).Select(mediaFiles => new
                {
                    ResponseType = mediaFiles.First().ResponseType,
                    MediaFiles = mediaFiles
                }).Select(mf => new ResponseTypeMediaFiles
                {
                    ResponseType = new ResponseTypeModel
                    {
                        Id = mf.ResponseType.Id,
                        Description = mf.ResponseType.Description,
                        ResponseTypeCategory = new ResponseTypeCategoryModel
                        {
                            Id = mf.ResponseType.ResponseTypeCategory.Id,
                            Description = mf.ResponseType.ResponseTypeCategory.Description
                        }
                    },
                    Paths = mf.MediaFiles.GroupBy(pt => pt.MediaPathType.Id).Select(files => new
                    {
                        MediaPathType = files.First().MediaPathType,
                        Files = files
                    }).Select(rmf => new MediaPathTypeFiles
                    {
                        MediaPathType = new MediaPathTypeModel
                        {
                            Id = rmf.MediaPathType.Id,
                            Category = rmf.MediaPathType.MediaPathTypeCategory.Description,
                            Path = rmf.MediaPathType.Path,
                            Description = rmf.MediaPathType.Description,
                            ShortDescription = rmf.MediaPathType.ShortDescription,
                        },
                        Files = rmf.Files.Select(f => new MediaFileItem
                        {
                            Id = f.Id,
                            Filename = f.Filename,
                            Title = f.Title,
                            Path = f.MediaPathType.Path,
                            Thumbnail = f.Thumbnail == null ? null : new Thumbnail
                            {
                                Id = f.Thumbnail.Id,
                                Image = f.Thumbnail.Image
                            },
                            IsLinked = f.IsLinked,
                            DateAdded = f.DateAdded
                        })
                    }).OrderBy(o => o.MediaPathType.Id)
                }).OrderBy(o => o.ResponseType.Id)
            }).OrderBy(o => o.Resident.Id).ToArray();

            return response;
        }

        /// <summary>
        /// The resident counterpart of the first MapToPublic. It keeps ResidentId as the owner key
        /// and links the thumbnail by id.
        /// </summary>
        private static ResidentMediaFile MapToResident(MediaFileBase mf)
        {
            return new ResidentMediaFile
            {
                Id = mf.Id,
                ResidentId = mf.ResidentId,
                Filename = mf.Filename,
                Title = mf.Title,
                IsLinked = mf.IsLinked,
                MediaPathTypeId = mf.MediaPathTypeId,
                ResponseTypeId = mf.ResponseTypeId,
                ResidentThumbnailId = mf.ThumbnailId
            };
        }

        /// <summary>
        /// Creates a new ResidentThumbnail from the supplied image, so it is inserted together with
        /// the file. mf.Thumbnail must be non-null.
        /// </summary>
        private static ResidentMediaFile MapToResident(MediaFileBaseThumbnail mf)
        {
            return new ResidentMediaFile
            {
                Id = mf.Id,
                ResidentId = mf.ResidentId,
                Filename = mf.Filename,
                Title = mf.Title,
                IsLinked = mf.IsLinked,
                MediaPathTypeId = mf.MediaPathTypeId,
                ResponseTypeId = mf.ResponseTypeId,
                ResidentThumbnail = new ResidentThumbnail { Image = mf.Thumbnail.Image }
            };
        }

        /// <summary>
        /// Returns the new id, or -1 if an exception was caught.
        /// </summary>
        public async Task<int> Post(MediaFileBase mediaFile)
        {
            // The -1 remains only when an exception is caught, because a completed save replaces
            // it with the entity's Id.
            var newId = -1;
            // A ResidentId of 0 on the input routes the record to the public table; any other
            // value routes it to the resident table under that owner.
            try
            {
                // Is the file associated with public or resident
                if (mediaFile.ResidentId == 0)
                {
                    // Public
                    var publicMediaFile = MapToPublic(mediaFile);
                    // Add only marks the entity for insertion; nothing reaches the database until
                    // SaveChangesAsync.
                    Context.PublicMediaFile.Add(publicMediaFile);
                    await Context.SaveChangesAsync();
                    // Read after SaveChangesAsync, which is when a database-generated key is
                    // written back to the entity; before the save, Id holds the value MapToPublic
                    // copied from the input.
                    newId = publicMediaFile.Id;
                }
                else
                {
                    // Resident
                    var residentMediaFile = MapToResident(mediaFile);
                    Context.ResidentMediaFile.Add(residentMediaFile);
                    await Context.SaveChangesAsync();
                    newId = residentMediaFile.Id;
                }
            }
            catch (Exception ex)
            {
                // Every exception type is caught here, unlike the read methods, so callers learn
                // of a failure only through the -1.
                LogException("MediaFileService.Post", ex);
            }
            return newId;
        }

        /// <summary>
        /// Follows the same flow as Post, but the thumbnail row is created from the supplied image
        /// in the same SaveChangesAsync call. EF saves both rows in one transaction, so either both
        /// are stored or neither is. Returns the new file id, or -1 after a logged exception.
        /// </summary>
        public async Task<int> PostWithThumbnail(MediaFileBaseThumbnail mediaFile)
        {
            // -1 is the failure value, as in Post.
            var newId = -1;
            try
            {
                // Is the file associated with public or resident
                if (mediaFile.ResidentId == 0)
                {
                    // Public
                    var publicMediaFile = MapToPublic(mediaFile);
                    Context.PublicMediaFile.Add(publicMediaFile);
                    await Context.SaveChangesAsync();
                    // The thumbnail's own generated id is set on the attached PublicThumbnail, but
                    // only the file id is returned.
                    newId = publicMediaFile.Id;
                }
                else
                {
                    // Resident
                    var residentMediaFile = MapToResident(mediaFile);
                    Context.ResidentMediaFile.Add(residentMediaFile);
                    await Context.SaveChangesAsync();
                    newId = residentMediaFile.Id;
                }
            }
            catch (Exception ex)
            {
                LogException("MediaFileService.PostWithThumbnail", ex);
            }
            return newId;
        }

        /// <summary>
        /// Updates only the Title and thumbnail id of the row whose key is id. mediaFile.ResidentId
        /// only selects the table, and the other fields of mediaFile are not applied. Returns null
        /// on success and also when no row has that id; returns an error message when the lookup or
        /// save throws.
        /// </summary>
        public async Task<string> Put(int id, MediaFileBase mediaFile)
        {
            // null stands for success; a non-null value is the message of the exception that was
            // caught.
            string errMsg = null;
            try
            {
                // Is the file associated with public or resident
                if (mediaFile.ResidentId == 0)
                {
                    // Public
                    var publicMediaFile = await Context.PublicMediaFile.FindAsync(id);
                    // A missing row is skipped without a save, and the method still returns null.
                    if (publicMediaFile != null)
                    {
                        publicMediaFile.PublicThumbnailId = mediaFile.ThumbnailId;
                        publicMediaFile.Title = mediaFile.Title;
                        // FindAsync returns a tracked entity, so the two assignments are detected
                        // as changes and written as an update.
                        await Context.SaveChangesAsync();
                    }
                }
                else
                {
                    // Resident
                    var residentMediaFile = await Context.ResidentMediaFile.FindAsync(id);
                    if (residentMediaFile != null)
                    {
                        residentMediaFile.ResidentThumbnailId = mediaFile.ThumbnailId;
                        residentMediaFile.Title = mediaFile.Title;
                        await Context.SaveChangesAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred because EF reports database failures,
                // such as a rejected thumbnail foreign key, wrapped in an outer exception with a
                // more general message.
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException($"MediaFileService.Put", ex);
            }
            return errMsg;
        }

        /// <summary>
        /// Removes one row from the table chosen by isResident. Returns null both when the row was
        /// deleted and when it did not exist, and returns the error text otherwise.
        /// </summary>
        public async Task<string> Delete(int id, bool isResident = false)
        {
            string errMsg = null;
            try
            {
                // Is the file associated with public or resident
                if (!isResident)
                {
                    // Public
                    var publicMediaFile = await Context.PublicMediaFile.FindAsync(id);
                    if (publicMediaFile != null)
                    {
                        // Remove needs a tracked entity, which is why the row is loaded with
                        // FindAsync first.
                        Context.PublicMediaFile.Remove(publicMediaFile);
                        await Context.SaveChangesAsync();
                    }
                }
                else
                {
                    // Resident
                    var residentMediaFile = await Context.ResidentMediaFile.FindAsync(id);
                    if (residentMediaFile != null)
                    {
                        Context.ResidentMediaFile.Remove(residentMediaFile);
                        await Context.SaveChangesAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // Uses the same error-text rule as Put: the inner message when present, otherwise
                // the outer one.
                errMsg = ex.InnerException?.Message ?? ex.Message;
                LogException($"MediaFileService.Delete(id={id}, isResident={isResident})", ex);
            }
            return errMsg;
        }
    }
}
