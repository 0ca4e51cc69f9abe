/*
 * Gathers the optional extra values that a request update may carry for different request types.
 * These are vehicle cost, contract renewal code and dates, new job section, housing building, room
 * type and number, and social care cost. They also include transfer cost center, project, unit and
 * task codes, the finger-area flag, time sheet details and monthly effect values. Nullable fields
 * can stay null, while ProjectCode and AddEmployeeToFingerArea default to 0 and false.
 */
using System;
using System.Collections.Generic;

namespace Models.WorkFlow.ApiDto
{
    public class ApiUpdateRequestExtraPropertyModel
    {
        public double? VehicleRequestVehicleCost { get; set; }
        public byte? RenewContractRequestRenewContractCode { get; set; }
        public DateTime? RenewContractRequestRenewContractFromDate { get; set; }
        public DateTime? RenewContractRequestRenewContractToDate { get; set; }
        public string NewJobRequestSectionCode { get; set; }
        public string HousingEmployeeRequestBuildingCode { get; set; }
        public string HousingEmployeeRequestRoomStaffTypeCode { get; set; }
        public string HousingEmployeeRequestRoomNumber { get; set; }
        public float? SocialCareRequestCost { get; set; }
        public string TransferRequestCostCenter { get; set; }
        public int ProjectCode { get; set; }
        public string UnitCode { get; set; }
        public string PositionTaskCode { get; set; }
        public bool AddEmployeeToFingerArea { get; set; }
        public List<ApiUpdateTimeSheetRequestDetailReqPropertyModel> TimeSheetRequestDetailReqProperty { get; set; }
        public ApiUpdateMonthlyEffectReqPropertyModel UpdateMonthlyEffectReqProperty { get; set; }
    }
    internal class ApiTestModel
    {
    }
}
