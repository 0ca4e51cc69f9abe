/*
 * Plain property bags for API output with no behaviour: the track and employee models each carry
 * two name strings, null until set, and the other classes here declare no members.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiTrackModel
    {
        public string TrackName { get; set; }
        public string TrackNameEn { get; set; }
    }

    public class ApiEmployeeModel
    {
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    // Records that the API models only carry as navigations.
    public class ApiCompleteTrackModel
    {
    }

    public class ApiReimbursementRequestModel
    {
    }

    public class ApiResidenceRequestViewModel
    {
    }

    public class ApiStoreTransactionRequestsModel
    {
    }

    public class ApiUpdateTimeSheetRequestDetailReqPropertyModel
    {
    }
}
