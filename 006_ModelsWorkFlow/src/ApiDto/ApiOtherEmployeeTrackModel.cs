/*
 * Carries an employee's track assignment for a request type, with an OtherCode and display names
 * for vacation, general request, permission, monthly effect and letter authentication entries.
 * Validation matches ApiEmployeeTrackModel: labels and messages come from EmployeeTrackRes, and
 * RequestTypeId and TrackId must be non-null. The lower-case isAdd, sectionCodes, statusId and
 * employeeCode fields repeat the fields of CustomSaveOtherEmployeeTrackModel.
 */
using System.ComponentModel.DataAnnotations;
using Models.Personal;
using Models.WorkFlow.Resources;

namespace Models.WorkFlow.ApiDto
{
    public class ApiOtherEmployeeTrackModel
    {
        public int? EmployeeTrackId { get; set; }
        [Display(ResourceType = typeof(EmployeeTrackRes), Name = "EmployeeNameLabel")]
        public int? EmployeeId { get; set; }
        [Display(ResourceType = typeof(EmployeeTrackRes), Name = "RequestType")]
        [Required(ErrorMessageResourceType = typeof(EmployeeTrackRes), ErrorMessageResourceName = "RequestTypeRequired")]
        public int? RequestTypeId { get; set; }
        [Display(ResourceType = typeof(EmployeeTrackRes), Name = "TrackName")]
        [Required(ErrorMessageResourceType = typeof(EmployeeTrackRes), ErrorMessageResourceName = "TrackRequired")]
        public int? TrackId { get; set; }
        public int? OtherCode { get; set; }
        public string EmployeeName { get; set; }
        public string RequestTypeName { get; set; }
        public string TrackName { get; set; }
        public string SectionName { get; set; }
        public string SectionCode { get; set; }
        public string VacationName { get; set; }
        public string GeneralRequestName { get; set; }
        public string PermissionName { get; set; }
        public string MonthlyEffectTypeName { get; set; }

        public bool isAdd { set; get; }
        public string sectionCodes { get; set; }
        public int statusId { get; set; }
        public int? employeeCode { get; set; }
        public string LetterAuthenticationName { set; get; }
        public virtual EmployeeModel Employee { get; set; }
        /// <summary>
        /// Unlike ApiEmployeeTrackModel, the nested request type and track here are
        /// ApiRequestTypeModel and ApiCompleteTrackModel.
        /// </summary>
        public virtual ApiRequestTypeModel RequestType { get; set; }
        public virtual ApiCompleteTrackModel Track { get; set; }
    }
}
