/*
 * Carries a section's string code with its English and Arabic names.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiSectionModel
    {
        public string SectionCode { get; set; }
        public string Name { get; set; }
        public string ArabicName { get; set; }
    }
}
