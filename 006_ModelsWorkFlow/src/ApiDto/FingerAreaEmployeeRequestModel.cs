/*
 * Carries a finger-area request tied to a master request. It holds the checkpoint log, optional
 * project and unit codes, the area and position task codes, whether to add the employee to the
 * area, and the fingerprint date with its time in a separate string.
 */
using System;

namespace Models.WorkFlow.ApiDto
{
    public class FingerAreaEmployeeRequestModel
    {
        public int MasterRequestCode { get; set; }
        public int FingerAreaCheckPointLogCode { get; set; }
        public int? ProjectCode { get; set; }
        public int? UnitCode { get; set; }
        public int FingerAreaCode { get; set; }
        public string PositionTaskCode { get; set; }
        public bool AddEmployeeToFingerArea { get; set; }
        public DateTime FingerPrintDate { get; set; }
        public string FingerPrintTime { get; set; }
        public virtual MasterRequestsModel WF_MasterRequests { get; set; }
    }
}
