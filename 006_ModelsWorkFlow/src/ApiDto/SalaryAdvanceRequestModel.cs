/*
 * Links a master request code to a follow-up request code, with the linked master request object.
 */
namespace Models.WorkFlow.ApiDto
{
    public class SalaryAdvanceRequestModel
    {
        public int MasterRequestCode { get; set; }
        public int FollowRequestCode { get; set; }
        public virtual MasterRequestsModel WF_MasterRequests { get; set; }
    }
}
