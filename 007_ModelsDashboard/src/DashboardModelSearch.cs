/*
 * Carries the filter values a dashboard query is built from: a date range, a year and month,
 * employee, department, location and section choices, and request, vacation, penalty and promotion
 * choices.
 */
using System;
using System.Collections.Generic;

namespace Models.Dashboard
{
    public class DashboardModelSearch
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string SectionCodes { get; set; }
        /// <summary>
        /// Nullable, so that no month chosen can be told apart from a chosen one; Year, by
        /// contrast, is a plain int that defaults to 0.
        /// </summary>
        public int? Month { get; set; }

        public int DaysMonthFrom { get; set; }
        public int DaysMonthTo { get; set; }

        public int RequiredDocumentTypeCode { get; set; }
        public int RequestTypeId { get; set; }
        public List<int> ListRequestTypeId { get; set; }

        public int EmployeeStausID { get; set; }
        public int UserCode { get; set; }
        public string EmployeeCodes { get; set; }
        public string EmployeeCodesFullOption { get; set; }
        public int Year { get; set; }
        public int TransactionTypeCode { get; set; }
        public string CountryCode { get; set; }

        public bool DeptPending { get; set; }
        public bool DeptAccepted { get; set; }
        public bool DeptRefused { get; set; }

        public List<string> srchDepartments { get; set; }

        /// <summary>
        /// Vacation codes, like the penalty codes below, appear as a list, a string and a single
        /// int; these are independent properties, and nothing here keeps them in step.
        /// </summary>
        public List<int> VacationCodes { get; set; }

        public string SrchLocations { get; set; }
        public string SrcVacationCode { get; set; }
        public int VacationCode { get; set; }

        public List<int> PenaltyCodes { get; set; }
        public string SrcPenaltyCode { get; set; }
        public int PenaltyCode { get; set; }


        public byte Sex { get; set; }
        public int? PromotionReasonCode { get; set; }

        public string SrcPromotionReasons { get; set; }
        public string SrcDepartmentCodes { get; set; }

        public string DepartmentCode { get; set; }

        public bool HaveEmployee { get; set; }
    }
}
