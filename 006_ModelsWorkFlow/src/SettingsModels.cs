/*
 * Data models for the attendance and workflow settings screens. They cover finger areas with their
 * map points, project links and employee assignments, plus lookup types for overtime, time
 * permissions, letters, task force directions, project contracts and branch databases. The finger
 * area types share FingerAreaCode as the key that ties an area to its project contracts and
 * employees. The employee-side types carry an EmployeeCode with a list of area codes. None of the
 * types declares a method; each only holds property values.
 */
using System;
using System.Collections.Generic;
using Models.Base;

namespace Models.WorkFlow
{
    /// <summary>
    /// A finger area (polygon of at least three points) where employees may register attendance.
    /// </summary>
    public class FingerAreaModel
    {
        /// <summary>
        /// Nullable, so the model can carry an area without a code. The detail, employee and lookup
        /// models below use a plain int code instead.
        /// </summary>
        public int? FingerAreaCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string ShortName { get; set; }
        public string AreaCode { get; set; }
        public bool IsVisible { get; set; }
        public int SerialNo { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreationDate { get; set; }
        /// <summary>
        /// Vertices of the area as latitude/longitude pairs, kept in list order. The list has no
        /// initializer, so it is null until set.
        /// </summary>
        public List<FingerAreaPointModel> FingerAreaPoints { get; set; }
        /// <summary>
        /// Links the area to project contracts. Each row's ProjectContractCode is the same key that
        /// ProjectsContractModel carries.
        /// </summary>
        public List<FingerAreaProjectDetailModel> FingerAreaProjectDetails { get; set; }
        /// <summary>
        /// A plain int list with no initializer, so it stays null unless filled.
        /// </summary>
        public List<int> ListRemovedEmployeesFromArea { get; set; }
    }

    public class FingerAreaPointModel
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class FingerAreaProjectDetailModel
    {
        public int FingerAreaCode { get; set; }
        public int ProjectContractCode { get; set; }
    }

    /// <summary>
    /// Finger area list filters; Status 1 shows visible areas, 2 hidden ones.
    /// </summary>
    public class FingerAreaProjectsSerchModel : QuickSearchModel
    {
        public string SrchName { get; set; }
        public string SrchArabicName { get; set; }
        public string SrchAreaCode { get; set; }
        /// <summary>
        /// Nullable, so an unset Status is a third value beside the 1 and 2 in the summary.
        /// </summary>
        public int? Status { get; set; }
    }

    public class FingerAreaCodeAndShortNameModel
    {
        public int FingerAreaCode { get; set; }
        public string Name { get; set; }
    }

    public class FingerAreaCheckPointLogModel
    {
        public int FingerAreaCode { get; set; }
    }

    /// <summary>
    /// One area and employee pair. FingerAreaEmployeesPostModel holds the same pairing as one
    /// employee with many area codes.
    /// </summary>
    public class FingerAreaEmployeeModel
    {
        public int FingerAreaCode { get; set; }
        public int EmployeeCode { get; set; }
    }

    public class FingerAreaEmployeesPostModel
    {
        public int EmployeeCode { get; set; }
        public List<int> FingerAreaCodes { get; set; }
    }

    /// <summary>
    /// Joins an employee's names, position code and section code with a list of finger area codes.
    /// </summary>
    public class EmployeeFingerAreaModel
    {
        public int EmployeeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string PositionCode { get; set; }
        public string SectionCode { get; set; }
        public List<int> FingerAreaCodes { get; set; }
    }

    /// <summary>
    /// Employee filters of the finger area screens; SrchFingerAreaStatus 2 keeps employees
    /// without an area.
    /// </summary>
    public class EmployeeSearchModel
    {
        public int? EmpCode { get; set; }
        /// <summary>
        /// Not nullable, so it defaults to 0 when no value is given, which is distinct from the 2
        /// in the summary.
        /// </summary>
        public int SrchFingerAreaStatus { get; set; }
        public int? SchFingerArea { get; set; }
        public List<string> SrchSectionCodeLst { get; set; }
        public string SrchDepartmentCode { get; set; }
        public string SrchDivisionCode { get; set; }
        /// <summary>
        /// A byte, so location codes fit only the range 0 to 255.
        /// </summary>
        public byte? SrchLocationCode { get; set; }
    }

    /// <summary>
    /// An overtime type with its pay factor and the factor added to the leave balance.
    /// </summary>
    public class OvertimeTypeModel
    {
        public int OvertimeTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        /// <summary>
        /// Nullable TimeSpans, so either bound of the time range can be absent.
        /// </summary>
        public TimeSpan? FromTime { get; set; }
        public TimeSpan? ToTime { get; set; }
        public double? Factor { get; set; }
        public double? BalanceFactor { get; set; }
    }

    public class TimePermissionsTypeModel
    {
        public int TimePermissionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string PermissionTypeName { get; set; }
        /// <summary>
        /// These flags are nullable bools, so null is kept apart from false and each flag has three
        /// states.
        /// </summary>
        public bool? ReasonRequired { get; set; }
        public bool? EffectInAppraisal { get; set; }
        public bool? HaveOverTime { get; set; }
        public bool? HaveDifferentTrack { get; set; }
        public bool? ShowInVacationsRequest { get; set; }
        public bool? IncludeWorkingHour { get; set; }
        public int? HiringFromMonths { get; set; }
    }

    public class LetterAuthorityModel
    {
        public int LetterAuthorityCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class letterTypeModel
    {
        public int letterTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class TaskForceDirectionModel
    {
        public int TaskForceDirectionCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class ProjectsContractModel
    {
        public int ProjectContractCode { get; set; }
        public int ContractCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    /// <summary>
    /// A branch database of the client (Branches table of the client database).
    /// </summary>
    public class BranchViewModel
    {
        public int BranchId { get; set; }
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string _password { get; set; }
    }
}
