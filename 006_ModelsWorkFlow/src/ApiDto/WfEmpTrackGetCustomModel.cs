/*
 * Returns an employee's placement for track lookups. It holds whether a record exists, the cost
 * center, department, division, level, location, position and section codes with their names, and
 * the hiring date in Gregorian and Hijri form. It also holds the general type, the previous
 * section code, a budget overload flag and the assigned track id and name.
 */
using System;

namespace Models.WorkFlow.ApiDto
{
    public class WfEmpTrackGetCustomModel
    {
        public bool IsExist { get; set; }
        public string CostCenterName { get; set; }
        public string CostCenter { get; set; }
        public string DepartmentCode { get; set; }
        public string DepartmentName { get; set; }
        public DateTime? HiringDate { get; set; }
        public string HiringDateHijri { get; set; }
        public string DivisionCode { get; set; }
        public string DivisionName { get; set; }
        public byte? LevelCode { get; set; }
        public string LevelName { get; set; }
        public byte? LocationCode { get; set; }
        public string LocationName { get; set; }
        public string PositionCode { get; set; }
        public string PositionName { get; set; }
        public string SectionCode { get; set; }
        public string SectionName { get; set; }
        public string GeneralTypeName { get; set; }
        public byte? GeneralTypeCode { get; set; }
        public string OldSectionCode { get; set; }
        public bool IsOverloadBudget { get; set; }
        public int? TrackId { get; set; }
        public string TrackName { get; set; }
    }
}
