/*
 * One employee appraisal period row: its own code plus the period and setting codes it refers to.
 */
namespace NotificationService.Appraisal.Models
{
    public class AppraisalEmployeeperiodModel
    {
        public int AppraisalEmployeeperiodCode { get; set; }
        public int AppraisalperiodCode { get; set; }
        public int AppraisalSettingCode { get; set; }
    }
}
