/*
 * Fields shown for a manpower budget request, extending RequestNotEmployeeFields with section and
 * position names in two languages, plus budget, year and period. Labels come from the vacation,
 * common and manpower budget resource sets.
 */
using System.ComponentModel.DataAnnotations;

namespace Models.WorkFlow.RecruitRequests.Dto
{
    public class ManpowerBudgetRequestFields : RequestNotEmployeeFields
    {

        [Display(ResourceType = typeof(Models.WorkFlow.Resources.VacationRequestRes), Name = "SectionNameLabel")]
        public string SectionName { get; set; }
        [Display(ResourceType = typeof(Models.WorkFlow.Resources.VacationRequestRes), Name = "SectionNameLabelAr")]
        public string SectionNameAr { get; set; }
        [Display(ResourceType = typeof(Models.WorkFlow.Resources.WFCommonRes), Name = "PositionNameLabel")]
        public string PositionName { get; set; }
        [Display(ResourceType = typeof(Models.WorkFlow.Resources.WFCommonRes), Name = "PositionNameArLabel")]
        public string PositionNameAr { get; set; }
        [Display(ResourceType = typeof(RecruitRequests.Resources.ManpowerBudgetRequestRes), Name = "BudgetLabel")]
        public string Budget { get; set; }
        [Display(ResourceType = typeof(RecruitRequests.Resources.ManpowerBudgetRequestRes), Name = "PYearLabel")]
        public string PYear { get; set; }
        [Display(ResourceType = typeof(RecruitRequests.Resources.ManpowerBudgetRequestRes), Name = "PeriodLabel")]
        public string Period { get; set; }
    }
}
