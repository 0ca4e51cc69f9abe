/*
 * Carries social care check values: a level due value, a maximum installment count, and an
 * optional total cost and remaining balance.
 */
namespace Models.WorkFlow.ApiDto
{
    public class SocialCareEmpCheckDataModel
    {
        public double LevelDueValue { get; set; }
        public int MaxInstallmentsCount { get; set; }
        public double? TotalCost { get; set; }
        public double? RemainingBalance { get; set; }
    }
}
