/*
 * Plain holder for one dashboard category label: English and Arabic text, a sort sequence, area,
 * controller and action names, a required privilege ID, and visibility and main flags.
 */
namespace Models.Dashboard
{
    public class DashboardCategoryLabelModel
    {
        public int DashboardCategoryLabelCode { get; set; }
        public int DashboardCategoryCode { get; set; }
        public string LabelEn { get; set; }
        public string LabelAr { get; set; }
        public int Sequence { get; set; }
        public string AreaName { get; set; }
        public string ControllerName { get; set; }
        public string ActionName { get; set; }
        public int SecurityPrivilegeID { get; set; }
        public bool IsVisable { get; set; }
        public bool IsMain { get; set; }

    }
}
