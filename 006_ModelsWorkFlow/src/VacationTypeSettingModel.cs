/*
 * Settings for one vacation type: names, abbreviation, workflow and display switches, and limits
 * on when and how often the vacation may be requested. It holds values only; nothing here checks a
 * request against them.
 */
using System;

namespace Models.WorkFlow
{
    public class VacationTypeSettingModel
    {
        /// <summary>
        /// Stored as a byte, so codes range from 0 to 255.
        /// </summary>
        public byte VacationCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string Abbreviation { get; set; }
        public Boolean WF_IsMultiSelect { get; set; }
        public Boolean HaveDifferentTrack { get; set; }
        public Boolean EffectInAppraisal { get; set; }
        public Boolean ShowVacationTime { get; set; }
        public Boolean ShowSalaryAdvanceRequired { get; set; }
        public Boolean ShowAirTicketRequired { get; set; }
        public Boolean ShowVisaRequired { get; set; }
        public bool CanSplitVacation { get; set; }
        /// <summary>
        /// The limit fields are nullable, so a type can leave any of them unset. HiringFromMonths
        /// is a double and can hold fractional months.
        /// </summary>
        public int? SubmitBeforRequestDate { get; set; }
        public int? SubmitAfterRequestDate { get; set; }
        public int? MustRequestBeforeDays { get; set; }
        public double? HiringFromMonths { get; set; }
        public int? GenderTypeCode { get; set; }
        public int? RepeatVacationTypeCode { get; set; }
        public int? RepeatVacationYearlyCount { get; set; }
        public int? CalcVacationYearlyFromTypeCode { get; set; }
        public Boolean IncludeWorkingHour { get; set; }
        public int? MaxDaysPerMonth { get; set; }
        public int? MaxDaysPerWeek { get; set; }
        public int? DayStartOfWeekCode { get; set; }
        public bool ReplacementEmployeeRequired { get; set; }
        public bool InsideVacationPlan { get; set; }
        public bool CantAddRequestForEmpHaveFingerPrint { get; set; }

        public bool DisplayInMovementVacations { get; set; }
        public bool IsMissionPlace { get; set; }
        public int Sequence { get; set; }
        public DateTime? VacationTillHolidayDate { get; set; }
        public string Description { get; set; }


    }
}
