/*
 * Pairs a workflow track with a cost center code in one result.
 */
namespace Models.WorkFlow.ApiDto
{
    public class TrackAndCostCenterCustomModel
    {
        public ApiTrackModel trackNavigation { get; set; }
        public string CostCenter { get; set; }
    }
}
