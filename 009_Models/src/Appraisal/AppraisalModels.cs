using System;

namespace Models.Appraisal
{
    /// <summary>
    /// Which employees an evaluation type covers: code ranges (From/To), comma lists (*Codes) and
    /// date ranges of the employee record.
    /// </summary>
    public class EvaluationEmployeeSrch
    {
        public byte? FromLocationCode { get; set; }
        public byte? ToLocationCode { get; set; }
        public string FromDivisionCode { get; set; }
        public string ToDivisionCode { get; set; }
        public string FromDepartmentCode { get; set; }
        public string ToDepartmentCode { get; set; }
        public string FromSectionCode { get; set; }
        public string ToSectionCode { get; set; }
        public string FromPositionCode { get; set; }
        public string ToPositionCode { get; set; }
        public byte? FromLevelCode { get; set; }
        public byte? ToLevelCode { get; set; }
        public DateTime? FromHiringDate { get; set; }
        public DateTime? ToHiringDate { get; set; }
        public DateTime? FromContractDate { get; set; }
        public DateTime? ToContractDate { get; set; }
        public DateTime? FromProbationDate { get; set; }
        public DateTime? ToProbationDate { get; set; }
        public string LocationCodes { get; set; }
        public string DivisionCodes { get; set; }
        public string DepartmentCodes { get; set; }
        public string SectionCodes { get; set; }
        public string PositionCodes { get; set; }
        public string LevelCodes { get; set; }
        public bool IsActiveOnly { get; set; }
    }

    /// <summary>
    /// An evaluation type (appraisal.EvaluationType) and the employees it applies to: listed ones,
    /// everybody, or those matching its filter.
    /// </summary>
    public class EvaluationTypeModel : EvaluationEmployeeSrch
    {
        public int EvaluationTypeCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public bool IsSpecificEmployees { get; set; }
        public bool IsAllEmployees { get; set; }
        public bool IsRepeated { get; set; }
    }

    /// <summary>
    /// One period (StepNumber) of an evaluation type; Status 0 = not started.
    /// </summary>
    public class EvaluationPeriodModel
    {
        public int? EvaluationPeriodCode { get; set; }
        public int? EvaluationTypeCode { get; set; }
        public int StepNumber { get; set; }
        public byte? Status { get; set; }
        public DateTime? PeriodFromDate { get; set; }
        public DateTime? PeriodToDate { get; set; }
        public DateTime? StartNotificationDate { get; set; }
        public int? RepetitionRate { get; set; }
    }

    public class EvaluationTypeEmployeeModel
    {
        public int EmployeeCode { get; set; }
        public string DivisionCode { get; set; }
        public string DepartmentCode { get; set; }
        public string SectionCode { get; set; }
    }

    /// <summary>
    /// Date range of a repeated evaluation's step; DateType 1 hiring, 2 contract, 3 probation date.
    /// </summary>
    public class EvaluationRepeatDatesModel
    {
        public int DateType { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }

    /// <summary>
    /// One employee's evaluation in a period; Percentage is the sum of its categories' results.
    /// </summary>
    public class EmployeeEvaluationModel
    {
        public int EmployeeEvaluationCode { get; set; }
        public int EmployeeCode { get; set; }
        public int EvaluationTypeCode { get; set; }
        public int EvaluationPeriodCode { get; set; }
        public string DivisionCode { get; set; }
        public string DepartmentCode { get; set; }
        public string SectionCode { get; set; }
        public byte Status { get; set; }
        public double Percentage { get; set; }
        public bool NotEvaluated { get; set; }
        public int? CreatedBy { get; set; }
        public DateTime? CreationDate { get; set; }
        public string CreationDateHijri { get; set; }
        public string PositionName { get; set; }
        public string DepartmentName { get; set; }
        public string DivisionName { get; set; }
    }

    public class EmployeeEvaluationCategoryModel
    {
        public int EmployeeEvaluationCategoryCode { get; set; }
        public int EmployeeEvaluationCode { get; set; }
        public int AppraisalCategoryCode { get; set; }
        public double TargetPercentage { get; set; }
        public double ActualPercentage { get; set; }
        public double? CategoryWeightCompetency { get; set; }
        public double? CategoryWeightKpi { get; set; }
    }

    public class EmployeeEvaluationItemModel
    {
        public int EmployeeEvaluationCategoryCode { get; set; }
        public int EvaluatedByEmpCode { get; set; }
    }

    public class EvaluationTypeCategoryModel
    {
        public int AppraisalCategoryCode { get; set; }
        public int? AttendancePointSetupCode { get; set; }
    }

    public class EvaluationTypeElementCategoryModel
    {
        public bool IsSentToEmployees { get; set; }
    }

    /// <summary>
    /// Staff-incentive rules of an evaluation type: the weight of each evaluator group and the
    /// minimum number (or percentage, per *Type) of colleagues that must have evaluated.
    /// </summary>
    public class EvaluationTypeSetupModel
    {
        public double SubordinatesPercentage { get; set; }
        public double ColleaguesOfSameDepartmentPercentage { get; set; }
        public double ColleaguesOfOtherDepartmentPercentage { get; set; }
        public byte MinStaffEvalBySameDepartmentType { get; set; }
        public double MinPercentageStaffEvalBySameDepartment { get; set; }
        public bool PlacementGradesMinStaffEvalInSameDepartment { get; set; }
        public byte MinStaffEvalByOtherDepartmentType { get; set; }
        public double MinPercentageStaffEvalByOtherDepartment { get; set; }
        public bool PlacementGradesMinStaffEvalByOtherDepartment { get; set; }
    }

    public class NotifEvaluationStageModel
    {
        public bool IsSendToHr { get; set; }
    }

    public class AppraisalCategoryModel
    {
        public int? AppraisalCategoryCode { get; set; }
        public bool? IsCalculated { get; set; }
        public short? CalculationMethodCode { get; set; }
    }

    public class AppraisalCategoryTypeModel
    {
        public int AppraisalCategoryCode { get; set; }
        public short CategoryTypeCode { get; set; }
    }

    /// <summary>
    /// An evaluation given (EvaluatedByEmpCode) or received (EmployeeCode) in a category.
    /// </summary>
    public class IncentiveEmployeeEvaluation
    {
        public int EmployeeCode { get; set; }
        public int EmployeeEvaluationCode { get; set; }
        public int EvaluatedByEmpCode { get; set; }
        public int AppraisalCategoryCode { get; set; }
        public short CategoryTypeCode { get; set; }
    }

    public class AttendanceEmployeeEvaluation
    {
        public int EmployeeEvaluationCode { get; set; }
        public int EmployeeCode { get; set; }
        public int EmployeeEvaluationCategoryCode { get; set; }
    }

    /// <summary>
    /// Share of the attendance category's grade given to each kind of attendance event.
    /// </summary>
    public class AttendancePointSetupModel
    {
        public double PointVacationPercentage { get; set; }
        public double PointLatePercentage { get; set; }
        public double PointShortPercentage { get; set; }
        public double PointMissingFingerprintPercentage { get; set; }
        public double PointTimePermissionPercentage { get; set; }
        public double PointPenaltyPercentage { get; set; }
    }

    public class TimeAttendanceEvaluationModel
    {
        public int CategoryId { get; set; }
        public double Points { get; set; }
    }

    public class PromotionStatusModel
    {
        public int? PromotionStatusCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    /// <summary>
    /// Which evaluations the evaluation-data screen lists; a null field doesn't filter.
    /// </summary>
    public class PositionsAppraisalElementSrch
    {
        public int? EvaluationTypeCode { get; set; }
        public int? EvaluationPeriodCode { get; set; }
        public string DepartmentCode { get; set; }
        public string PositionCode { get; set; }
    }

    /// <summary>
    /// Evaluator levels (the unit an employee manages) and appraisal category types (who is
    /// evaluated); category codes 2 and 3 are the ones a department manager receives.
    /// </summary>
    public enum EvaluationInfoType
    {
        Employee = 0,
        Supervisor = 1,
        EmployeeSupervision = 2,
        ManagerOfDepartment = 16,
        DirectorOfDivision = 17,
        DirectorOfBranch = 18,
        DirectManager = 1,
        DirectSubordinates = 2,
        ColleaguesOfSameDepartment = 3,
        ColleaguesOfOtherDepartment = 4,
        customer = 5
    }

    /// <summary>
    /// Appraisal category types, as in <see cref="EvaluationInfoType"/>.
    /// </summary>
    public enum CategoryType
    {
        Subordinates = 1,
        Presidents = 2,
        ColleaguesOfSameDepartment = 3,
        ColleaguesOfOtherDepartment = 4
    }

    public enum ProcessCategoryCalMethod
    {
        StaffIncentive = 3
    }

    public enum EvaluationTypeSetupValue
    {
        Percentage = 1,
        Number = 2
    }

    /// <summary>
    /// Attendance evaluation categories (CategoryId of TimeAttendanceEvaluation).
    /// </summary>
    public enum AttendanceCategoryCodes
    {
        AttendanceAbsence = 1,
        AttendanceLate = 2,
        AttendanceShort = 3,
        AttendanceFingerprintAdd = 4,
        AttendanceFingerprintReduce = 5,
        AttendanceTimePermission = 6,
        AttendancePunishmentsRewards = 7
    }
}
