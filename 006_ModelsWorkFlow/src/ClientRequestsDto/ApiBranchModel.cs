/*
 * Holds a branch reference: an optional numeric identifier with its English and Arabic names.
 */
namespace Models.WorkFlow.ClientRequestsDto
{
    public class ApiBranchModel
    {
        public int? BranchId { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }
}
