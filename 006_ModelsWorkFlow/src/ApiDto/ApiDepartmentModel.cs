/*
 * Carries one department's string code, its English and Arabic names, the code of its division, an
 * optional closed flag, sort text and an optional manager code.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiDepartmentModel
    {
        public string DepartmentCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
        public string DivisionCode { get; set; }
        public bool? Closed { get; set; }
        public string TempSort { get; set; }
        public int? ManagerCode { get; set; }
    }
}
