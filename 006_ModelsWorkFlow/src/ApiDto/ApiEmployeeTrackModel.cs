/*
 * Carries one employee's assignment to a workflow track for a request type. It holds display names
 * for grids and nested employee, request type and track objects. The Display and Required
 * attributes take their labels and error messages from the EmployeeTrackRes resources. Model
 * validation therefore rejects a record whose RequestTypeId or TrackId is null.
 */
using Models.Personal;
using Models.WorkFlow.Resources;
using System.ComponentModel.DataAnnotations;

namespace Models.WorkFlow.ApiDto
{
    public class ApiEmployeeTrackModel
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
        public int? UserId { get; set; }
        public byte? Active { get; set; }
        public int? HRStatusCode { get; set; }
        public string EmployeeName { get; set; }
        public string UserName { get; set; }
        public int? GroupId { get; set; }
        public string RequestTypeName { get; set; }
        public string TrackName { get; set; }
        public bool IsOverloadBudget { get; set; }
        public string SectionName { get; set; }
        public string SectionCode { get; set; }
        public bool isAdd { set; get; }
        public virtual EmployeeModel Employee { get; set; }
        public virtual RequestTypeModel RequestType { get; set; }
        public virtual ApiTrackModel Track { get; set; }
    }
}
