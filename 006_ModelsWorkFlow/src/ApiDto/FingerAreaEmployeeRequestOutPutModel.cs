/*
 * Holds the finger-area request fields of FingerAreaEmployeeRequestModel without the fingerprint
 * date, time or linked master request.
 */
namespace Models.WorkFlow.ApiDto
{
    public class FingerAreaEmployeeRequestOutPutModel
    {
        public int MasterRequestCode { get; set; }
        public int FingerAreaCheckPointLogCode { get; set; }
        public int? ProjectCode { get; set; }
        public int? UnitCode { get; set; }
        public int FingerAreaCode { get; set; }
        public string PositionTaskCode { get; set; }
        public bool AddEmployeeToFingerArea { get; set; }
    }
}
