/*
 * Pairs a status id with two names, which ApiMasterRequestsModel shows as its Arabic and English
 * approval labels.
 */
namespace Models.WorkFlow.ApiDto
{
    public class ApiRequestStatusModel
    {
        #region ==== Properties =====
        public byte RequestStatusId { get; set; }
        public string RequestStatusName { get; set; }
        public string RequestStatusNameEn { get; set; }

        #endregion
    }
}
