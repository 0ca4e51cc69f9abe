/*
 * Fields shown for a task-force request, extending RequestFields with the task-force period,
 * source and target branch names, and target section and department names in English and Arabic,
 * plus a salary. Labels come from TransferRequestRes through Display attributes.
 */
using Models.Base.Resources;
using Models.WorkFlow.Resources;
using System.ComponentModel.DataAnnotations;

namespace Models.WorkFlow.ClientRequestsDto
{
    public class ClientTaskForceRequestFields : RequestFields
    {

        [Display(ResourceType = typeof(TransferRequestRes), Name = "TaskForceFromDateLabel")]
        public string TaskForceFromDate { get; set; }
        [Display(ResourceType = typeof(TransferRequestRes), Name = "TaskForceToDateLabel")]
        public string TaskForceToDate { get; set; }

        [Display(ResourceType = typeof(TransferRequestRes), Name = "TransferBranchEnLabel")]
        public string BranchName { get; set; }
        [Display(ResourceType = typeof(TransferRequestRes), Name = "TransferBranchArLabel")]
        public string BranchArabicName { get; set; }
        [Display(ResourceType = typeof(TransferRequestRes), Name = "TransferToBranchEnLabel")]
        public string ToBranchName { get; set; }
        [Display(ResourceType = typeof(TransferRequestRes), Name = "TransferToBranchArLabel")]
        public string ToBranchArabicName { get; set; }

        [Display(ResourceType = typeof(TransferRequestRes), Name = "ToSectionEnLabel")]
        public string ToSectionName { get; set; }
        [Display(ResourceType = typeof(TransferRequestRes), Name = "ToSectionArLabel")]
        public string ToSectionArabicName { get; set; }
        [Display(ResourceType = typeof(TransferRequestRes), Name = "ToDepartmentEnLabel")]
        public string ToDepartmentName { get; set; }
        [Display(ResourceType = typeof(TransferRequestRes), Name = "ToDepartmentArLabel")]
        public string ToDepartmentArabicName { get; set; }

        /// <summary>
        /// Salary has no Display attribute, so label helpers fall back to the property name.
        /// </summary>
        public decimal Salary { get; set; }
    }
}
