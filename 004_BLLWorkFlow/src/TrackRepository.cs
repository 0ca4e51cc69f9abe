/*
 * Manages workflow tracks (WF_Track rows) and their child rows: approval steps, levels, general
 * types, nationalities, and max-days bands, each band with its own steps. One WorkFlowEntities
 * context is created in the constructor, shared by every method and disposed by Dispose. Reads
 * either project rows straight into TrackModel inside the query or load entities and convert them
 * with AutoMapper plus hand-built child lists. Writes first adjust the default and bridge flags of
 * sibling tracks of the same request type, then map the model back, call SaveChanges and store its
 * result in the inherited OperationResult. GetAll pages the filtered tracks and, for each row on
 * the page, asks CheckTrackUsedInPendingRequest, which builds a separate repository for that
 * request type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Base;
using BLL.Common;
using BLL.Personal;
using DAL.WorkFlow;
using Models.Common;
using Models.WorkFlow;
using DALTATOArchitectureBase.Paging;
using AutoMapper;
using Models.Base;
using Models.Personal;
using DALTATOArchitectureBase.ExtensionMethods;
using System.Data.Entity;

namespace BLL.WorkFlow
{
    /// <summary>
    /// Every method works through the single dbContext field, so entities loaded and changed in one
    /// call stay tracked by that context until it is disposed with this instance.
    /// </summary>
    public class TrackRepository : BaseRepository, IRepository<TrackModel, int>, IDisposable
    {
        /// <summary>
        /// The context is disposed only on an explicit Dispose call and only the first time; the
        /// flag is set even when disposing is false, so any later call leaves the context alone.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.dbContext.Dispose();
                }
            }
            this.disposed = true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool disposed;

        private readonly WorkFlowEntities dbContext;
        /// <summary>
        /// ConnectionString and LanguageId used further down are inherited members, since this
        /// class does not declare them; CheckTrackUsedInPendingRequest passes them on to the
        /// repositories it creates.
        /// </summary>
        public TrackRepository(string connectionString, Languages language) : base(connectionString, language)
        {
            dbContext = new WorkFlowEntities(connectionString);
        }

        /// <summary>
        /// Counts with GetTrackQueryable, then pages the projection from GetAllQueryable, which
        /// rebuilds the same filter, so both queries see identical rows and the paging step reuses
        /// the count instead of counting again.
        /// </summary>
        public PagingResult<TrackModel> GetAll(SerchEmpTrackModel searchModel, PagingRequest pagingRequest)
        {
            // A request without sort columns gets TrackNameEn descending; this writes into the
            // caller's PagingRequest object, so the caller sees the added sort afterwards.
            if (pagingRequest.Sort == null)
            {
                pagingRequest.Sort = new SortObject[1];
                pagingRequest.Sort[0] = new SortObject { ColumnName = "TrackNameEn", SortDirection = SortDirection.Descending };
            }

            var trackQueryable = GetTrackQueryable(searchModel);

            int count = trackQueryable.Count();

            // With no matching rows, the paging query and the per-row pending-request checks are
            // skipped entirely.
            if (count == 0) return new PagingResult<TrackModel>();
            var result = GetAllQueryable(searchModel).ToPagingResult(pagingRequest,count);
            // Runs only for the items on the current page; a null TrackId is passed as 0, and each
            // call constructs a request-type repository of its own.
            result.Items.ForEach(x => x.IsUsedInPendingRequest = CheckTrackUsedInPendingRequest(x.TrackId??0, x.RequestTypeId));
            return result;
        }

        /// <summary>
        /// Returns an unexecuted query, so callers can add paging or filters before it reaches the
        /// database; RequestTypeName takes the request type's RequestTypeName when the repository
        /// language is Arabic, otherwise RequestTypeNameEn.
        /// </summary>
        public IQueryable<TrackModel> GetAllQueryable(SerchEmpTrackModel searchModel)
        {
            var trackQueryable = GetTrackQueryable(searchModel);

            var result = trackQueryable.Select(p => new TrackModel
            {
                TrackId = p.TrackId,
                TrackName = p.TrackName,
                TrackNameEn = p.TrackNameEn,
                RequestTypeId = p.RequestTypeId,
                RequestTypeName = LanguageId == Languages.Arabic ? p.WF_RequestType.RequestTypeName : p.WF_RequestType.RequestTypeNameEn,
                IsOrdered = p.IsOrdered,
                IsDefault = p.IsDefault,
                IsMaxDays = p.IsMaxDays,
                IsClosed = p.IsClosed,
                IgnoreDuplicateUser = p.IgnoreDuplicateUser,
            });

            return result;
        }

        /// <summary>
        /// Return track IQueryable.
        /// </summary>
        private IQueryable<WF_Track> GetTrackQueryable(SerchEmpTrackModel employeeSearch)
        {
            // The base filter keeps only tracks whose request type has IsUsed set and whose
            // IsClosed equals the search flag, so one search lists either open or closed tracks,
            // never both.
            var result = dbContext.WF_Track.Where(x => x.WF_RequestType.IsUsed && x.IsClosed == employeeSearch.IsClosed)
                .AsQueryable();
            // Advanced search passes each filter to WhereIf with a non-null check of its search
            // field as the condition; names are compared with ==, so they must match exactly, and
            // the user type filter keeps tracks that have at least one step with that user type.
            if (!employeeSearch.IsQuickSearch)
                result = result
                    .WhereIf(employeeSearch.SchRequestTypeId!= null, x => x.RequestTypeId == employeeSearch.SchRequestTypeId.Value)
                    .WhereIf(employeeSearch.SrchUserTypeCode != null, x => x.WF_TrackDetail.Any(w => w.UserTypeId == employeeSearch.SrchUserTypeCode.Value))
                    .WhereIf(employeeSearch.SrchTrackRequestName != null, x => x.TrackName == employeeSearch.SrchTrackRequestName)
                    .WhereIf(employeeSearch.SrchTrackRequestNameEn != null, x => x.TrackNameEn == employeeSearch.SrchTrackRequestNameEn);
            else if (employeeSearch.IsQuickSearch && !string.IsNullOrEmpty(employeeSearch.SrchQuickSearch))
            {
                result = ApplayQuickSearch(employeeSearch, result);
            }
            return result;
        }


        /// <summary>
        /// Apply quick search.
        /// </summary>
        private IQueryable<WF_Track> ApplayQuickSearch(SerchEmpTrackModel search, IQueryable<WF_Track> listTrack)
        {
            // A track matches when either track name or the request type's RequestTypeName
            // contains the text, or when its id as text equals it; for "12" that means track 12 by
            // id, and track 120 only if one of those names contains "12".
            listTrack = listTrack.Where(p => p.TrackNameEn.Contains(search.SrchQuickSearch)
            || p.TrackName.Contains(search.SrchQuickSearch) || p.WF_RequestType.RequestTypeName.Contains(search.SrchQuickSearch) || p.TrackId.ToString() == search.SrchQuickSearch);
            return listTrack;
        }

        /// <summary>
        /// Get bridg track id.
        /// </summary>
        public int GetBridgeTrackId()
        {
            // Searches across all request types and returns the first track flagged IsBridge;
            // First throws when no track is a bridge.
            return dbContext.WF_Track.First(p => p.IsBridge).TrackId;
        }

        public int? GetSkippableMainTrack(int requestTypeId)
        {
            // Returns the id of the first track of that request type that allows skipping the main
            // track, or null when none does.
            if (dbContext.WF_Track.Any(p => p.AllowSkipMainTrack == true && p.RequestTypeId == requestTypeId))
                return dbContext.WF_Track.FirstOrDefault(
                    p => p.AllowSkipMainTrack == true && p.RequestTypeId == requestTypeId)?.TrackId;
            return null;
        }

        public TrackModel GetById(int id)
        {
            // Single throws when the id is missing; SecurityUser and UserType are included because
            // the step loop below reads their names for every step.
            var track = dbContext.WF_Track.Include(p => p.WF_TrackDetail)
                .Include(p => p.WF_TrackDetail.Select(s => s.UserType))
                .Include(p => p.WF_TrackDetail.Select(s => s.SecurityUser))
                .Include(p => p.WF_TrackLevels)
                .Include(p => p.WF_TrackGeneralTypes)
                .Include(p => p.WF_TrackNationalities)
                .Single(p => p.TrackId == id);
            // AutoMapper fills the scalar fields; the levels, general types and nationalities
            // lists are then rebuilt by hand so that each entry carries only its code.
            var model = Mapper.Map<WF_Track, TrackModel>(track);
            // The list is replaced only when rows exist; with no rows the model keeps whatever the
            // mapper put there, and the loop below adds nothing.
            if (track.WF_TrackLevels.Count > 0)
                model.WF_TrackLevels = new List<TrackLevelsModel>();
            foreach (var level in track.WF_TrackLevels)
            {
                var temp = new TrackLevelsModel();
                temp.LevelCode = level.LevelCode;
                model.WF_TrackLevels.Add(temp);
            }
            if (track.WF_TrackGeneralTypes.Count > 0)
                model.WF_TrackGeneralTypes = new List<TrackGeneralTypesModel>();
            foreach (var traksGeneraltyp in track.WF_TrackGeneralTypes)
            {
                var temp = new TrackGeneralTypesModel();
                temp.GeneralTypeCode = traksGeneraltyp.GeneralTypeCode;
                model.WF_TrackGeneralTypes.Add(temp);
            }
            if (track.WF_TrackNationalities.Count > 0)
                model.WF_TrackNationalities = new List<TrackNationalitiesModel>();
            foreach (var traksGeneraltyp in track.WF_TrackNationalities)
            {
                var temp = new TrackNationalitiesModel();
                temp.NationalityCode = traksGeneraltyp.NationalityCode;
                model.WF_TrackNationalities.Add(temp);
            }
            // Appends one TrackDetailModel per stored step to the list that the mapping left in
            // model.WF_TrackDetail, adding the display name and a composite UniqueId.
            foreach (var trackDetail in track.WF_TrackDetail)
            {
                var tt = new TrackDetailModel();
                tt.TrackId = trackDetail.TrackId;
                tt.StepNumber = trackDetail.StepNumber;
                tt.UserId = trackDetail.UserId;
                tt.UserTypeId = trackDetail.UserTypeId;
                tt.Skippable = trackDetail.Skippable;
                // Builds "UserTypeId_UserId_StepNumber,Skippable,RequestTypeId,IsRecommandOnly"
                // with a missing UserId written as 0; for user type 3, no user, step 2, not
                // skippable, request type 5 and recommend-only, it gives "3_0_2,False,5,True".
                tt.UniqueId = string.Format("{0},{1},{2},{3}", string.Format("{0}_{1}_{2}", trackDetail.UserTypeId, trackDetail.UserId ?? 0, trackDetail.StepNumber), trackDetail.Skippable, track.RequestTypeId,trackDetail.IsRecommandOnly);
                var name = LanguageId == Languages.Arabic ? trackDetail.UserType.Arabic_Name : trackDetail.UserType.Name;
                // Steps assigned to one specific user show the user type name followed by that
                // user's UserName in parentheses; every other step shows only the user type name.
                if (trackDetail.UserTypeId == (int)UserTypeEnum.Specific_User)
                {
                    tt.UserTypeName = name + "(" + trackDetail.SecurityUser.UserName + ")";

                }
                else
                {
                    tt.UserTypeName = name;
                }
                model.WF_TrackDetail.Add(tt);
            }









            return model;
        }

        /// <summary>
        /// Keeps at most one default track per request type and sub-code key before inserting. A
        /// new default clears the matching defaults, and a non-default track with a code that has
        /// no default yet becomes the default. Branches are tried in order, so a model with both a
        /// vacation code and a general type code only clears defaults with that vacation code.
        /// </summary>
        public int Add(TrackModel model)
        {
            // This branch covers a default track with no sub-code. Here model.VacationCode is
            // null, so the filter only clears defaults that also have no vacation code, no
            // general type code and no time permission code.
            if (model.IsDefault && model.GeneralRequestTypeCode == null && model.VacationCode == null && model.TimePermissionCode == null)
            {
                var VacationDefaultTracks = dbContext.WF_Track.Where(p => p.RequestTypeId == model.RequestTypeId).Where(p => p.IsDefault && p.GeneralRequestTypeCode == null && p.VacationCode == model.VacationCode && p.TimePermissionCode == null);

                // Cleared flags are only marked Modified here; they are written in the same
                // SaveChanges call as the insert below.
                foreach (var item in VacationDefaultTracks)
                {
                    item.IsDefault = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }
            else if (model.IsDefault && model.VacationCode != null)
            {
                // For a vacation-code default, every default of that request type with the same
                // vacation code is cleared, whatever its other codes are.
                var VacationDefaultTracks = dbContext.WF_Track.Where(p => p.RequestTypeId == model.RequestTypeId && p.IsDefault && p.VacationCode == model.VacationCode);


                foreach (var item in VacationDefaultTracks)
                {
                    item.IsDefault = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }
            else if (model.IsDefault && model.TimePermissionCode != null)
            {
                var VacationDefaultTracks = dbContext.WF_Track.Where(p => p.RequestTypeId == model.RequestTypeId && p.IsDefault && p.TimePermissionCode == model.TimePermissionCode);


                foreach (var item in VacationDefaultTracks)
                {
                    item.IsDefault = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }
            else if (model.IsDefault && model.GeneralRequestTypeCode != null)
            {
                var Defaulttracks = dbContext.WF_Track.Where(p => p.RequestTypeId == model.RequestTypeId && p.IsDefault && p.GeneralRequestTypeCode == model.GeneralRequestTypeCode);
                foreach (var item in Defaulttracks)
                {
                    item.IsDefault = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }
            else if (!model.IsDefault && model.VacationCode != null && !dbContext.WF_Track.Any(p => p.RequestTypeId == model.RequestTypeId && p.IsDefault && p.VacationCode == model.VacationCode))
            {
                model.IsDefault = true;
            }
            else if (!model.IsDefault && model.GeneralRequestTypeCode != null && !dbContext.WF_Track.Any(p => p.RequestTypeId == model.RequestTypeId && p.IsDefault && p.GeneralRequestTypeCode == model.GeneralRequestTypeCode))
            {
                model.IsDefault = true;
            }
            else if (!model.IsDefault && model.TimePermissionCode != null && !dbContext.WF_Track.Any(p => p.RequestTypeId == model.RequestTypeId && p.IsDefault && p.TimePermissionCode == model.TimePermissionCode))
            {
                model.IsDefault = true;
            }

            // Clears the bridge flag on every other bridge track of the same request type, so
            // after saving only the new track is the bridge for it.
            if (model.IsBridge)
            {
                var Bridgetracks = dbContext.WF_Track.Where(p => p.RequestTypeId == model.RequestTypeId && p.IsBridge);
                foreach (var item in Bridgetracks)
                {
                    item.IsBridge = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }

            // Mapping happens after the flag checks, so an automatic promotion to default is
            // stored with the new row.
            var track = Mapper.Map<TrackModel, WF_Track>(model);

            dbContext.WF_Track.Add(track);
            // The flag changes and the insert are saved together; the generated TrackId is read
            // from the entity after the save, and OperationResult holds the count of rows written.
            OperationResult = dbContext.SaveChanges();
            return track.TrackId;
        }

        /// <summary>
        /// Uses the same default and bridge rules as Add. tracksQuery excludes the edited track
        /// itself, so its own default or bridge flag is never cleared by these loops.
        /// </summary>
        public void Edit(TrackModel model)
        {
            var tracksQuery = dbContext.WF_Track.Where(p => (p.IsDefault || p.IsBridge) && p.RequestTypeId == model.RequestTypeId && p.TrackId != model.TrackId);
            if (model.IsDefault && model.GeneralRequestTypeCode == null && model.VacationCode == null && model.TimePermissionCode == null)
            {
                var VacationDefaultTracks = tracksQuery.Where(p => p.IsDefault && p.GeneralRequestTypeCode == null && p.VacationCode == model.VacationCode && p.TimePermissionCode == null);

                foreach (var item in VacationDefaultTracks)
                {
                    item.IsDefault = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }
            else if (model.IsDefault && model.VacationCode != null)
            {
                var VacationDefaultTracks = tracksQuery.Where(p => p.IsDefault && p.VacationCode == model.VacationCode);


                foreach (var item in VacationDefaultTracks)
                {
                    item.IsDefault = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }
            else if (model.IsDefault && model.TimePermissionCode != null)
            {
                var VacationDefaultTracks = tracksQuery.Where(p => p.IsDefault && p.TimePermissionCode == model.TimePermissionCode);


                foreach (var item in VacationDefaultTracks)
                {
                    item.IsDefault = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }
            else if (model.IsDefault && model.GeneralRequestTypeCode != null)
            {
                var Defaulttracks = tracksQuery.Where(p => p.IsDefault && p.GeneralRequestTypeCode == model.GeneralRequestTypeCode);
                foreach (var item in Defaulttracks)
                {
                    item.IsDefault = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }
            else if (!model.IsDefault && model.GeneralRequestTypeCode != null && !dbContext.WF_Track.Any(p => p.IsDefault && p.TrackId != model.TrackId && p.GeneralRequestTypeCode == model.GeneralRequestTypeCode))
            {
                model.IsDefault = true;
            }
            else if (!model.IsDefault && model.VacationCode != null && !dbContext.WF_Track.Any(p => p.IsDefault && p.TrackId != model.TrackId && p.VacationCode == model.VacationCode))
            {
                model.IsDefault = true;
            }
            else if (!model.IsDefault && model.TimePermissionCode != null && !dbContext.WF_Track.Any(p => p.IsDefault && p.TrackId != model.TrackId && p.TimePermissionCode == model.TimePermissionCode))
            {
                model.IsDefault = true;
            }

            if (model.IsBridge)
            {
                var Bridgetracks = tracksQuery.Where(p => p.IsBridge);
                foreach (var item in Bridgetracks)
                {
                    item.IsBridge = false;
                    dbContext.Entry(item).State = EntityState.Modified;
                }
            }

            // Entity Framework's SetValues copies matching scalar properties from the model onto
            // the loaded entity; child collections are not copied, so they are replaced by hand
            // below.
            var track = dbContext.WF_Track.Include(p => p.WF_TrackDetail)
                                          .Include(p => p.WF_TrackLevels)
                                          .Include(p => p.WF_TrackGeneralTypes)
                                          .Single(p => p.TrackId == model.TrackId);
            dbContext.Entry(track).CurrentValues.SetValues(model);

            // Every stored step is removed and the model's steps are added as new rows;
            // model.WF_TrackDetail is enumerated with no null check, so the caller must always
            // supply that list.
            dbContext.WF_TrackDetail.RemoveRange(track.WF_TrackDetail.Where(p => p.TrackId == model.TrackId));
            foreach (var trackDetail in model.WF_TrackDetail)
            {
                var detailTrack = Mapper.Map<TrackDetailModel, WF_TrackDetail>(trackDetail);
                track.WF_TrackDetail.Add(detailTrack);
            }
            // Levels, general types and nationalities follow the same remove-then-add pattern, but
            // a null list in the model just leaves the track with none of them.
            dbContext.WF_TrackLevels.RemoveRange(track.WF_TrackLevels.Where(p => p.TrackId == model.TrackId));
            if (model.WF_TrackLevels != null)
            {
                foreach (var trackLevels in model.WF_TrackLevels)
                {
                    var levelTrack = Mapper.Map<TrackLevelsModel, WF_TrackLevels>(trackLevels);
                    track.WF_TrackLevels.Add(levelTrack);
                }
            }
            dbContext.WF_TrackGeneralTypes.RemoveRange(track.WF_TrackGeneralTypes.Where(p => p.TrackId == model.TrackId));
            if (model.WF_TrackGeneralTypes != null)
            {
                foreach (var trackGeneralType in model.WF_TrackGeneralTypes)
                {
                    var trackGeneralTypess = Mapper.Map<TrackGeneralTypesModel, WF_TrackGeneralTypes>(trackGeneralType);
                    track.WF_TrackGeneralTypes.Add(trackGeneralTypess);
                }
            }
            dbContext.WF_TrackNationalities.RemoveRange(track.WF_TrackNationalities.Where(p => p.TrackId == model.TrackId));
            if (model.WF_TrackNationalities != null)
            {
                foreach (var trackNationalities in model.WF_TrackNationalities)
                {
                    var trackNationalitiess = Mapper.Map<TrackNationalitiesModel, WF_TrackNationalities>(trackNationalities);
                    track.WF_TrackNationalities.Add(trackNationalitiess);
                }
            }
            // Makes the context pick up the collection edits so they are written in the same
            // SaveChanges call as the flag changes on sibling tracks.
            dbContext.ChangeTracker.DetectChanges();
            OperationResult = dbContext.SaveChanges();
        }

        /// <summary>
        /// A track linked to any employee through WF_EmployeeTrack is not deleted: OperationResult
        /// is set to -1, nothing is removed, and callers can test for that value.
        /// </summary>
        public void Delete(int id)
        {
            var track = dbContext.WF_Track.Single(p => p.TrackId == id);
            // Counts the linked employee rows in the database through the collection query,
            // without loading them.
            var count = dbContext.Entry(track).Collection(b => b.WF_EmployeeTrack).Query().Count();
            if (count > 0)
            {
                OperationResult = -1;
            }
            else
            {
                if (dbContext.WF_TrackMaxDays.Any(p => p.TrackId == id))
                {
                    // The band ids are read into a list first so the detail filter can test
                    // membership against them, and band details are queued for removal before the
                    // bands they belong to.
                    var trackMaxDaysIdz = dbContext.WF_TrackMaxDays.Where(p => p.TrackId == id).Select(x => x.TrackMaxDaysId).ToList();
                    dbContext.WF_TrackMaxDaysDetail.RemoveRange(dbContext.WF_TrackMaxDaysDetail.Where(p => trackMaxDaysIdz.Contains(p.TrackMaxDaysId)));
                    dbContext.WF_TrackMaxDays.RemoveRange(dbContext.WF_TrackMaxDays.Where(p => p.TrackId == id));
                }

                dbContext.WF_TrackDetail.RemoveRange(dbContext.WF_TrackDetail.Where(p => p.TrackId == id));

                dbContext.WF_TrackLevels.RemoveRange(dbContext.WF_TrackLevels.Where(p => p.TrackId == id));

                dbContext.WF_TrackNationalities.RemoveRange(dbContext.WF_TrackNationalities.Where(p => p.TrackId == id));

                // All removals, the track included, are committed by one SaveChanges call.
                dbContext.WF_Track.Remove(track);


                OperationResult = dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// Duplicate track.
        /// </summary>
        /// <param name="trackId">track id</param>
        public int CopyTrack(int trackId)
        {
            // Duplicates a track: the original becomes closed and non-default, and a new track
            // gets copies of its steps, levels, general types, user notifications and max-days
            // bands. Returns the new id.
            var track = dbContext.WF_Track.Include(p => p.WF_TrackDetail)
                    .Include(p => p.WF_TrackLevels)
                    .Include(p => p.WF_TrackGeneralTypes)
                    .Include(p => p.WF_TrackMaxDays)
                    .Include(p => p.WF_UserTrackNotification)
                    .SingleOrDefault(p => p.TrackId == trackId);
            // The model is mapped before the flags change, so the copy keeps the original's
            // IsDefault and IsClosed values while the original is closed.
            var model = Mapper.Map<WF_Track, TrackModel>(track);
            if (track.IsDefault)
                track.IsDefault = false;
            track.IsClosed = true;
            dbContext.Entry(track).State = EntityState.Modified;
            model.TrackId = 0;
            foreach (var trackDetail in model.WF_TrackDetail)
            {
                trackDetail.TrackId = 0;
                trackDetail.TrackDetailId = 0;
            }

            // Child collections are rebuilt as fresh entities holding only data fields, with no
            // ids or track keys, so saving inserts new rows for the copy instead of moving the
            // original's rows.
            var newTrack = Mapper.Map<TrackModel, WF_Track>(model);
            newTrack.WF_TrackLevels = track.WF_TrackLevels.Select(p => new WF_TrackLevels { LevelCode = p.LevelCode }).ToList();
            newTrack.WF_TrackGeneralTypes = track.WF_TrackGeneralTypes.Select(p => new WF_TrackGeneralTypes { GeneralTypeCode = p.GeneralTypeCode }).ToList();
            newTrack.WF_UserTrackNotification = track.WF_UserTrackNotification.Select(p => new WF_UserTrackNotification { RequestTypeId = p.RequestTypeId, UserId = p.UserId, RecieveEmailNotifications = p.RecieveEmailNotifications, RecieveMobileNotifications = p.RecieveMobileNotifications }).ToList();
            newTrack.WF_TrackDetail = track.WF_TrackDetail.Select(p => new WF_TrackDetail { UserTypeId = p.UserTypeId, StepNumber = p.StepNumber, Skippable = p.Skippable, UserId = p.UserId, IsRecommandOnly = p.IsRecommandOnly }).ToList();
            dbContext.WF_Track.Add(newTrack);
            // This save writes both the closed original and the new track, which gives the copy
            // its generated TrackId before the bands are cloned.
            OperationResult = dbContext.SaveChanges();
            var newTrackId = newTrack.TrackId;
            // Bands need the new track id, so they are copied only after the first save and stored
            // by a second SaveChanges call; a track without bands skips this.
            if (track.WF_TrackMaxDays != null && track.WF_TrackMaxDays.Count > 0)
            {
                var TrackMaxDaysIdz = track.WF_TrackMaxDays.Select(x => x.TrackMaxDaysId).ToList();
                var TrackMaxDaysz = dbContext.WF_TrackMaxDays.Include(x => x.WF_TrackMaxDaysDetail).Where(x => TrackMaxDaysIdz.Contains(x.TrackMaxDaysId)).ToList();
                foreach (var item in TrackMaxDaysz)
                {
                    var trackMaxDaysModel = Mapper.Map<WF_TrackMaxDays, TrackMaxDaysModel>(item);
                    // Zeroed band and detail ids make every copied band and step an insert, and
                    // the band's TrackId points it at the copy.
                    trackMaxDaysModel.TrackMaxDaysId = 0;
                    trackMaxDaysModel.TrackId = newTrackId;
                    foreach (var trackMaxDaysDetailModel in trackMaxDaysModel.WF_TrackMaxDaysDetail)
                    {
                        trackMaxDaysDetailModel.TrackMaxDaysId = 0;
                        trackMaxDaysDetailModel.TrackMaxDaysDetailId = 0;
                    }
                    var newTrackMaxDays = Mapper.Map<TrackMaxDaysModel, WF_TrackMaxDays>(trackMaxDaysModel);
                    dbContext.WF_TrackMaxDays.Add(newTrackMaxDays);
                }
                OperationResult = dbContext.SaveChanges();
            }
            return newTrackId;
        }

        /// <summary>
        /// Checks a model before saving and returns a ValidationResult code. A default conflict
        /// means another track of the same request type is default with equal general type,
        /// vacation and time permission codes. A bridge conflict means another track of that
        /// request type is already a bridge; both conflicts together return the combined code.
        /// </summary>
        public int CheckTrackOptions(TrackModel model)
        {
            var defaultTrak = false;
            var bridgeTrak = false;
            if (model.IsDefault)
            {
                defaultTrak = dbContext.WF_Track.Any(p => p.IsDefault && p.RequestTypeId == model.RequestTypeId && p.TrackId != model.TrackId && p.GeneralRequestTypeCode == model.GeneralRequestTypeCode && p.VacationCode == model.VacationCode && p.TimePermissionCode == model.TimePermissionCode);
            }
            if (model.IsBridge)
            {
                bridgeTrak = dbContext.WF_Track.Any(p => p.IsBridge && p.RequestTypeId == model.RequestTypeId && p.TrackId != model.TrackId);
            }
            if (defaultTrak && bridgeTrak)
                return (int)ValidationResult.Another_Track_Has_Default_And_Bridge_Settings;
            else if (bridgeTrak)
                return (int)ValidationResult.Another_Track_Has_Bridge_Settings;
            else if (defaultTrak)
                return (int)ValidationResult.Another_Track_Has_Default_Settings;

            return (int)ValidationResult.Success;
        }

        /// <summary>
        /// Lists open tracks of a request type whose IsOverloadBudget equals the flag, carrying
        /// only the id and both names.
        /// </summary>
        public List<TrackModel> GetTracksByRequestType(int requestTypeId, bool isOverloadBudget)
        {
            var model =
                dbContext.WF_Track.Where(p => p.RequestTypeId == requestTypeId && p.IsOverloadBudget == isOverloadBudget && p.IsClosed != true)
                    .Select(p => new TrackModel
                    {
                        TrackId = p.TrackId,
                        TrackName = p.TrackName,
                        TrackNameEn = p.TrackNameEn
                    })
                    .ToList();
            return model;
        }
        /// <summary>
        /// Tracks of the request type marked as related to bonus appraisal, with id and names only;
        /// no IsClosed filter is applied.
        /// </summary>
        public List<TrackModel> GetAppraisalTracksByRequestType(int requestTypeId)
        {
            var model =
                dbContext.WF_Track.Where(p => p.RequestTypeId == requestTypeId && p.RelatedBonusAppraisal)
                    .Select(p => new TrackModel
                    {
                        TrackId = p.TrackId,
                        TrackName = p.TrackName,
                        TrackNameEn = p.TrackNameEn
                    })
                    .ToList();
            return model;
        }
        /// <summary>
        /// Same projection as above, for tracks marked as related to promotion increase.
        /// </summary>
        public List<TrackModel> GetAppraisalTracksPromotionByRequestType(int requestTypeId)
        {
            var model =
                dbContext.WF_Track.Where(p => p.RequestTypeId == requestTypeId && p.RelatedPromotionIncrease)
                    .Select(p => new TrackModel
                    {
                        TrackId = p.TrackId,
                        TrackName = p.TrackName,
                        TrackNameEn = p.TrackNameEn
                    })
                    .ToList();
            return model;
        }
        /// <summary>
        /// Returns the request type's default track, or the first track of that type when none is
        /// default, open or closed; the result is null when the request type has no tracks at all.
        /// </summary>
        public TrackModel GetTrackByRequestType(int requestTypeId)
        {
            var model = new TrackModel();
            var track = dbContext.WF_Track.Where(p => p.RequestTypeId == requestTypeId && p.IsDefault).FirstOrDefault();
            if (track != null)
            {
                model.TrackId = track.TrackId;
                model.TrackName = track.TrackName;
                model.TrackNameEn = track.TrackNameEn;
                return model;
            }
            else
            {
                model = dbContext.WF_Track.Where(p => p.RequestTypeId == requestTypeId).Select(p => new TrackModel
                {
                    TrackId = p.TrackId,
                    TrackName = p.TrackName,
                    TrackNameEn = p.TrackNameEn
                }).FirstOrDefault();

                return model;
            }


        }

        /// <summary>
        /// Lighter than GetById: steps carry their ids, user type, user and step number, but no
        /// display names or UniqueId, and levels or other child lists are not rebuilt.
        /// </summary>
        public TrackModel GetTrackById(int id)
        {
            var track = dbContext.WF_Track.Include(p => p.WF_TrackDetail)
                                          .Single(p => p.TrackId == id);
            var model = Mapper.Map<WF_Track, TrackModel>(track);

            foreach (var trackDetail in track.WF_TrackDetail)
            {
                var detailModel = new TrackDetailModel
                {
                    TrackDetailId = trackDetail.TrackDetailId,
                    TrackId = trackDetail.TrackId,
                    UserTypeId = trackDetail.UserTypeId,
                    UserId = trackDetail.UserId,
                    StepNumber = trackDetail.StepNumber,
                };
                model.WF_TrackDetail.Add(detailModel);
            }



            return model;
        }

        public List<LevelModel> GetLevelsByRequestType(Languages currentLanguage, int requestTypeId, int? trackId, DropDownTextKinds textKind)
        {
            // Collects the ids of the other open tracks of the request type; leaving out trackId
            // means a track being edited still sees its own levels as available.
            var requestTypeTrackId = dbContext.WF_Track.Where(p => p.RequestTypeId == requestTypeId && !p.IsClosed)
                                                       .WhereIf(trackId.HasValue, p => p.TrackId != trackId)
                                                       .Select(p => p.TrackId)
                                                       .ToList();
            // The codes are read into memory and then deduplicated, and the Levels query below
            // keeps only levels absent from them.
            var requestTypeLevelCodes = dbContext.WF_TrackLevels.Where(p => requestTypeTrackId.Contains(p.TrackId))
                                                 .Select(x => x.LevelCode).ToList().Distinct();

            // WithName keeps plain names; any other text kind prefixes Name and Arabic_Name with
            // the code, so level 5 named Manager shows as "5-Manager", while LevelName stays
            // unprefixed in both cases.
            if (textKind == DropDownTextKinds.WithName)
            {
                var model = dbContext.Levels.Where(p => !requestTypeLevelCodes.Contains(p.LevelCode))
                                       .Select(s => new LevelModel
                                       {
                                           LevelCode = s.LevelCode,
                                           Name = s.Name,
                                           Arabic_Name = s.Arabic_Name,
                                           LevelName = currentLanguage == Languages.Arabic ? s.Arabic_Name : s.Name,
                                       })
                                       .ToList();
                return model;
            }
            else
            {
                var model = dbContext.Levels.Where(p => !requestTypeLevelCodes.Contains(p.LevelCode))
                                       .Select(s => new LevelModel
                                       {
                                           LevelCode = s.LevelCode,
                                           Name = s.LevelCode + "-" + s.Name,
                                           Arabic_Name = s.LevelCode + "-" + s.Arabic_Name,
                                           LevelName = currentLanguage == Languages.Arabic ? s.Arabic_Name : s.Name,
                                       })
                                       .ToList();
                return model;
            }
        }

        public List<LevelModel> GetAllLevels(Languages currentLanguage)
        {
            var model = dbContext.Levels.Select(s => new LevelModel
                                                     {
                                                         LevelCode = s.LevelCode,
                                                         Name = s.Name,
                                                         Arabic_Name = s.Arabic_Name,
                                                         LevelName = currentLanguage == Languages.Arabic ? s.Arabic_Name : s.Name,
                                                     })
                                       .ToList();
            return model;
        }

        /// <summary>
        /// Add track Max days
        /// </summary>
        /// <param name="model">the track max days model</param>
        /// <returns>Id of the added record</returns>
        public int AddTrackMaxDays(TrackMaxDaysModel model)
        {
            var trackMaxDays = Mapper.Map<TrackMaxDaysModel, WF_TrackMaxDays>(model);

            dbContext.WF_TrackMaxDays.Add(trackMaxDays);

            OperationResult = dbContext.SaveChanges();
            return trackMaxDays.TrackMaxDaysId;
        }

        /// <summary>
        /// Edit track max days.
        /// </summary>
        /// <param name="model">the track max days model</param>
        public void EditTrackMaxDays(TrackMaxDaysModel model)
        {
            // Single throws when the band id is missing; the band's stored steps are all replaced
            // by the model's steps, and model.WF_TrackMaxDaysDetail must not be null.
            var trackMaxDays = dbContext.WF_TrackMaxDays.Include(p => p.WF_TrackMaxDaysDetail)
                                          .Single(p => p.TrackMaxDaysId == model.TrackMaxDaysId);
            dbContext.Entry(trackMaxDays).CurrentValues.SetValues(model);

            dbContext.WF_TrackMaxDaysDetail.RemoveRange(trackMaxDays.WF_TrackMaxDaysDetail.Where(p => p.TrackMaxDaysId == model.TrackMaxDaysId));
            foreach (var TrackMaxDaysDetail in model.WF_TrackMaxDaysDetail)
            {
                var detailTrackMaxDays = Mapper.Map<TrackMaxDaysDetailModel, WF_TrackMaxDaysDetail>(TrackMaxDaysDetail);
                trackMaxDays.WF_TrackMaxDaysDetail.Add(detailTrackMaxDays);
            }
            dbContext.ChangeTracker.DetectChanges();
            OperationResult = dbContext.SaveChanges();

        }

        /// <summary>
        /// Get track max days by id
        /// </summary>
        public TrackMaxDaysModel GetTrackMaxDaysById(int trackMaxDaysId)
        {
            var trackMaxDays = dbContext.WF_TrackMaxDays.Include(p => p.WF_TrackMaxDaysDetail)
                                          .Where(x => x.TrackMaxDaysId == trackMaxDaysId).FirstOrDefault();
            var trackMaxDaysModel = Mapper.Map<WF_TrackMaxDays, TrackMaxDaysModel>(trackMaxDays);
            var trackMaxDaysDetailModels = new List<TrackMaxDaysDetailModel>();
            foreach (var trackDetail in trackMaxDays.WF_TrackMaxDaysDetail)
            {
                var detailModel = new TrackMaxDaysDetailModel();
                detailModel.TrackMaxDaysId = trackDetail.TrackMaxDaysId;
                detailModel.StepNumber = trackDetail.StepNumber;
                detailModel.UserId = trackDetail.UserId;
                detailModel.UserTypeId = trackDetail.UserTypeId;
                detailModel.Skippable = trackDetail.Skippable;
                // This UniqueId has the order "UserTypeId,UserId,Skippable,StepNumber" with a
                // missing user written as 0, for example "3,0,False,2", unlike the track step key
                // built in GetById.
                detailModel.UniqueId = string.Format("{0},{1},{2},{3}", trackDetail.UserTypeId, trackDetail.UserId ?? 0, trackDetail.Skippable, trackDetail.StepNumber);
                var userType = dbContext.UserTypes.Where(x => x.UserTypeCode == trackDetail.UserTypeId).FirstOrDefault();
                var name = LanguageId == Languages.Arabic ? userType.Arabic_Name : userType.Name;
                if (trackDetail.UserTypeId == (int)UserTypeEnum.Specific_User)
                {
                    var securityUser = dbContext.SecurityUsers.Where(x => x.SecurityUserCode == trackDetail.UserId).FirstOrDefault();
                    detailModel.UserTypeName = name + "(" + securityUser.UserName + ")";
                }
                else
                {
                    detailModel.UserTypeName = name;
                }
                trackMaxDaysDetailModels.Add(detailModel);
            }
            trackMaxDaysModel.WF_TrackMaxDaysDetail = trackMaxDaysDetailModels;
            return trackMaxDaysModel;
        }

        /// <summary>
        /// Get track max days.
        /// </summary>
        /// <param name="trackId">track id</param>
        public List<TrackMaxDaysModel> GetTrackMaxDays(int trackId)
        {
            // Maps all bands of the track, with their steps, to models.
            var trackMaxDaysModelz = dbContext.WF_TrackMaxDays.Include(p => p.WF_TrackMaxDaysDetail).Where(x => x.TrackId == trackId).ToList(); 
            var trackMaxDaysModel = Mapper.Map<List<WF_TrackMaxDays>, List<TrackMaxDaysModel>>(trackMaxDaysModelz);
            // LastRow is true only for the band with the highest id; Max is computed again for
            // each band, and an empty list skips the lambda, so Max never runs on no bands.
            trackMaxDaysModel.ForEach(x =>
            {
                x.LastRow = trackMaxDaysModel.Max(b => b.TrackMaxDaysId) == x.TrackMaxDaysId;
            });
            return trackMaxDaysModel;
        }



        /// <summary>
        /// Get next min days count.
        /// </summary>
        /// <param name="trackId">track id</param>
        public int GetNextMinDaysCount(int trackId)
        {
            int? nextMiniDays = 0;
            bool isExistTrackMaxDay = dbContext.WF_TrackMaxDays.Any(x => x.TrackId == trackId);
            if (isExistTrackMaxDay)
            {
                // The latest band is chosen by highest TrackMaxDaysId, not by highest
                // MaxDaysCount, so the result assumes bands are created in increasing day order.
                nextMiniDays = dbContext.WF_TrackMaxDays.Where(x => x.TrackId == trackId).OrderByDescending(x => x.TrackMaxDaysId).FirstOrDefault().MaxDaysCount;
            }
            else
            {
                nextMiniDays = dbContext.WF_Track.Where(x => x.TrackId == trackId).FirstOrDefault().MaxDaysCount;
            }
            return (nextMiniDays ?? 0) + 1;
        }


        /// <summary>
        /// Delete track Max days.
        /// </summary>
        /// <param name="id">track max days Id</param>
        public void DeleteTrackMaxDays(int id)
        {
            // Single throws for an unknown id; the band's steps are queued for removal before the
            // band, and both are saved together.
            var trackMaxDays = dbContext.WF_TrackMaxDays.Single(p => p.TrackMaxDaysId == id);
            dbContext.WF_TrackMaxDaysDetail.RemoveRange(dbContext.WF_TrackMaxDaysDetail.Where(p => p.TrackMaxDaysId == id));
            dbContext.WF_TrackMaxDays.Remove(trackMaxDays);
            OperationResult = dbContext.SaveChanges();
        }

        /// <summary>
        /// Replaces the track's steps with those of the band covering daysCont, with both ends
        /// inclusive: with bands 1–10 and 11–20, a count of 10 picks the first band and 11 picks
        /// the second.
        /// </summary>
        public TrackModel OverrideTrackDetail(TrackModel track, int daysCont)
        {
            // Steps are cleared before the lookup, so when no band covers the day count the
            // returned track has WF_TrackDetail set to null rather than its original steps.
            track.WF_TrackDetail = null;
            var trackMaxDays = GetTrackMaxDays(track.TrackId ?? 0);
            if (trackMaxDays != null && trackMaxDays.Any(x => x.MinDaysCount <= daysCont && x.MaxDaysCount >= daysCont))
            {
                // When bands overlap, the first match in the order GetTrackMaxDays returned them
                // is used.
                var trackDetails = trackMaxDays.Where(x => x.MinDaysCount <= daysCont && x.MaxDaysCount >= daysCont).FirstOrDefault().WF_TrackMaxDaysDetail;

                var trackModelDetail = new List<TrackDetailModel>();
                foreach (var trackDetail in trackDetails)
                {
                    var detailModel = new TrackDetailModel();
                    detailModel.TrackId = track.TrackId ?? 0;
                    detailModel.StepNumber = trackDetail.StepNumber;
                    detailModel.UserId = trackDetail.UserId;
                    detailModel.UserTypeId = trackDetail.UserTypeId;
                    detailModel.Skippable = trackDetail.Skippable;
                    // Step keys and display names are built the same way as in
                    // GetTrackMaxDaysById, with a null track id written into each step as 0.
                    detailModel.UniqueId = string.Format("{0},{1},{2},{3}", trackDetail.UserTypeId, trackDetail.UserId ?? 0, trackDetail.Skippable, trackDetail.StepNumber);
                    var userType = dbContext.UserTypes.Where(x => x.UserTypeCode == trackDetail.UserTypeId).FirstOrDefault();
                    var name = LanguageId == Languages.Arabic ? userType.Arabic_Name : userType.Name;
                    if (trackDetail.UserTypeId == (int)UserTypeEnum.Specific_User)
                    {
                        var securityUser = dbContext.SecurityUsers.Where(x => x.SecurityUserCode == trackDetail.UserId).FirstOrDefault();
                        detailModel.UserTypeName = name + "(" + securityUser.UserName + ")";
                    }
                    else
                    {
                        detailModel.UserTypeName = name;
                    }
                    trackModelDetail.Add(detailModel);
                }
                track.WF_TrackDetail = trackModelDetail;
            }
            return track;
        }
        /// <summary>
        /// True when any track other than id, in any request type, allows skipping the main track;
        /// a null id checks every track.
        /// </summary>
        public bool CheckIfExistTrackAllowSkipPenaltyReq(int? id)
        {
            var exist = dbContext.WF_Track.WhereIf(id.HasValue, x => x.TrackId != id).Any(x => x.AllowSkipMainTrack);
            return exist;
        }
        /// <summary>
        /// Sends the question to the repository that owns the request type's requests, built with
        /// this repository's connection string and language; request types without their own case
        /// go to the master signature repository together with their request type id.
        /// </summary>
        public bool CheckTrackUsedInPendingRequest(int trackId, int requestTypeId)
        {
            bool isTrackUsed;

            switch (requestTypeId)
            {
                case (int)RequestTypesEnum.PermissionRequest:
                    var permissionRequest = new PermissionRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = permissionRequest.CheckHavePermissionRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.OverTimeRequest:
                    var overTimeRequest = new OverTimeRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = overTimeRequest.CheckHaveOverTimeRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.AirTicketRequest:
                    var airTicketRequest = new AirTicketRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = airTicketRequest.CheckHaveAirTicketRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.FingerPrintRequest:
                    var fingerPrintRequest = new FingerPrintRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = fingerPrintRequest.CheckHaveFingerPrintRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.NewHireRequest:
                    var newHireRequest = new NewHireRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = newHireRequest.CheckHaveNewHireRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.ResignationRequest:
                    var resignationRequest = new ResignationRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = resignationRequest.CheckHaveResignationRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.CasualRequest:
                    var casualRequest = new CasualRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = casualRequest.CheckHaveCasualRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.LoanRequest:
                    var loanRequest = new LoanRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = loanRequest.CheckHaveLoanRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.PromotionRequest:
                    var promotionRequestRepository = new PromotionRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = promotionRequestRepository.CheckHavePromotionRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.VacationRequest:
                    var vacationRequestRepository = new VacationRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = vacationRequestRepository.CheckHaveVacationRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.PenaltyRequest:
                    var penaltyRequestRepository = new PenaltyRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = penaltyRequestRepository.CheckHavePenaltyRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.ChangeDayoffRequest:
                    var changeDayoffRequestRepository = new ChangeDayoffRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = changeDayoffRequestRepository.CheckHaveChangeDayoffRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.OverTimeRequestFinalSignature:
                    var overTimeFinalSignature = new OverTimeRequestFinalSignatureRepository(ConnectionString, LanguageId);
                    isTrackUsed = overTimeFinalSignature.CheckHaveFinalApprovalForOvertimeRequestByTrackId(trackId);
                    break;
                // A switch matches by value whatever the order of its sections, so the cases
                // placed after default are still reached for their request types.
                default:
                    var masterRequestsSignatureRepository = new MasterRequestsSignatureRepository(ConnectionString, LanguageId);
                    isTrackUsed = masterRequestsSignatureRepository.CheckHavePendingRequestByTrackId(trackId, requestTypeId);
                    break;
                case (int)RequestTypesEnum.NewEmployeesRequest:
                    var newEmployeesRequestRepository = new NewEmployeesRequestRepository(ConnectionString, LanguageId);
                    isTrackUsed = newEmployeesRequestRepository.CheckHaveNewEmployeesRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.CompensationRequestForADayOfRest:
                    var compensationRequestRepository = new CompensationRequestForADayOfRestRepository(ConnectionString, LanguageId);
                    isTrackUsed = compensationRequestRepository.CheckHaveCompensationRequestForADayOfRestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.CompensationRequestFinalDayRestApp:
                    var compensationRequestFinalDayRestSignatureRepository = new CompensationRequestFinalDayRestSignatureRepository(ConnectionString, LanguageId);
                    isTrackUsed = compensationRequestFinalDayRestSignatureRepository.CheckHaveFinalApprovalForCompensationRequestByTrackId(trackId);
                    break;
                case (int)RequestTypesEnum.DisclaimerRequest:
                    var disclaimerRequestSignatureRepository = new DisclaimerRequestSignatureRepository(ConnectionString, LanguageId);
                    isTrackUsed = disclaimerRequestSignatureRepository.CheckHaveDisclaimerRequestByTrackId(trackId);
                    break;
            }

            return isTrackUsed;
        }
    }
}
