/*
 * Describes a row of the dbo.WF_EmployeeTrack table that links an employee id, a request type id
 * and a track id. Its labels and validation messages are taken from the EmployeeTrackRes
 * resources. Beside the ids it carries display names and the related RequestTypeModel and
 * TrackModel objects, so one instance can fill both a form and a listing.
 */
using Models.Base;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
namespace Models.WorkFlow {
    [Table("WF_EmployeeTrack", Schema = "dbo")]
    [PrimaryKey("EmployeeTrackId")]
    public class EmployeeTrackModel : IAuditModel {
        public int? EmployeeTrackId { get; set; }

        [Display(ResourceType = typeof(Resources.EmployeeTrackRes),
                Name = "EmployeeNameLabel")]
        public int? EmployeeId { get; set; }

        [Display(ResourceType = typeof(Resources.EmployeeTrackRes),
                Name = "RequestType")]
        [Required(ErrorMessageResourceType = typeof(Resources.EmployeeTrackRes), ErrorMessageResourceName = "RequestTypeRequired")]
        public int RequestTypeId { get; set; }

        /// <summary>
        /// TrackId is nullable, so the Required attribute rejects a missing track with the
        /// TrackRequired message.
        /// </summary>
        [Display(ResourceType = typeof(Resources.EmployeeTrackRes),
                Name = "TrackName")]
        [Required(ErrorMessageResourceType = typeof(Resources.EmployeeTrackRes), ErrorMessageResourceName = "TrackRequired")]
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

        public RequestTypeModel WF_RequestType { get; set; }
        public TrackModel WF_Track { get; set; }
    }
}
