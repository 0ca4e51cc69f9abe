using System;
using System.Collections.Generic;
using Models.Base;

namespace Models.WorkFlow
{
    /// <summary>
    /// An approval track of a request type: its ordered steps (WF_TrackDetail) and the levels,
    /// general types and nationalities it applies to. A default track is picked when no other
    /// matches; the bridge track is used for bridged vacations.
    /// </summary>
    public class TrackModel
    {
        public int? TrackId { get; set; }
        public string TrackName { get; set; }
        public string TrackNameEn { get; set; }
        public int RequestTypeId { get; set; }
        public string RequestTypeName { get; set; }
        public int? GeneralRequestTypeCode { get; set; }
        public int? VacationCode { get; set; }
        public int? TimePermissionCode { get; set; }
        public bool IsOrdered { get; set; }
        public bool IsDefault { get; set; }
        public bool IsBridge { get; set; }
        public bool IsClosed { get; set; }
        public bool IsMaxDays { get; set; }
        public int? MaxDaysCount { get; set; }
        public bool IgnoreDuplicateUser { get; set; }
        public bool IsUsedInPendingRequest { get; set; }
        public List<TrackDetailModel> WF_TrackDetail { get; set; } = new List<TrackDetailModel>();
        public List<TrackLevelsModel> WF_TrackLevels { get; set; }
        public List<TrackGeneralTypesModel> WF_TrackGeneralTypes { get; set; }
        public List<TrackNationalitiesModel> WF_TrackNationalities { get; set; }
    }

    /// <summary>
    /// A step of a track: a user type (or one user, UserId) that signs at StepNumber.
    /// UniqueId packs the step's settings for the track editor.
    /// </summary>
    public class TrackDetailModel
    {
        public int TrackDetailId { get; set; }
        public int TrackId { get; set; }
        public int StepNumber { get; set; }
        public int UserTypeId { get; set; }
        public string UserTypeName { get; set; }
        public int? UserId { get; set; }
        public bool Skippable { get; set; }
        public string UniqueId { get; set; }
    }

    public class TrackLevelsModel
    {
        public byte LevelCode { get; set; }
    }

    public class TrackGeneralTypesModel
    {
        public byte GeneralTypeCode { get; set; }
    }

    public class TrackNationalitiesModel
    {
        public int NationalityCode { get; set; }
    }

    /// <summary>
    /// Steps that replace a track's own steps for requests of MinDaysCount to MaxDaysCount days.
    /// </summary>
    public class TrackMaxDaysModel
    {
        public int TrackMaxDaysId { get; set; }
        public int TrackId { get; set; }
        public int? MinDaysCount { get; set; }
        public int? MaxDaysCount { get; set; }
        public bool LastRow { get; set; }
        public List<TrackMaxDaysDetailModel> WF_TrackMaxDaysDetail { get; set; } = new List<TrackMaxDaysDetailModel>();
    }

    public class TrackMaxDaysDetailModel
    {
        public int TrackMaxDaysDetailId { get; set; }
        public int TrackMaxDaysId { get; set; }
        public int StepNumber { get; set; }
        public int UserTypeId { get; set; }
        public string UserTypeName { get; set; }
        public int? UserId { get; set; }
        public bool Skippable { get; set; }
        public string UniqueId { get; set; }
    }

    /// <summary>
    /// Filters of the track and delegation lists (Sch*/Srch*); CurrentEmp* limit delegations to
    /// the current user's sections or to himself.
    /// </summary>
    public class SerchEmpTrackModel : QuickSearchModel
    {
        public bool IsClosed { get; set; }
        public int? SchRequestTypeId { get; set; }
        public int? SrchUserTypeCode { get; set; }
        public string SrchTrackRequestName { get; set; }
        public string SrchTrackRequestNameEn { get; set; }
        public int? SchEmployeeCode { get; set; }
        public int? SchEmployeeDelegationCode { get; set; }
        public DateTime? SchDelegationDateFrom { get; set; }
        public DateTime? SchDelegationDateTo { get; set; }
        public List<string> CurrentEmpSectionCode { get; set; }
        public int CurrentEmployeeCode { get; set; }
    }
}
