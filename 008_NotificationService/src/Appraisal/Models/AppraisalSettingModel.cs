/*
 * Evaluation names, year and responsible KPI user of one setting; a ResponsibleKPIUserId of 0 or
 * less adds nobody.
 */
namespace NotificationService.Appraisal.Models
{
    public class AppraisalSettingModel
    {
        public string Arabic_Name { get; set; }

        public string Name { get; set; }

        public int PYear { get; set; }
        public int ResponsibleKPIUserId { get; set; }
    }
}
