/*
 * Plain models for the workflow module: an air-ticket request's dates, a time-sheet line, a cost
 * center, a lookup entry and a request type, along with a set of classes that declare no members.
 * The classes hold no logic and none refers to another. Every caption comes in two languages: Name
 * with Arabic_Name, or RequestTypeName with RequestTypeNameEn.
 */
using System;

namespace Models.WorkFlow
{
    /// <summary>
    /// An air-ticket request as its signatures read it: the ticket dates and when it was created.
    /// </summary>
    public class AirTicketRequestModel
    {
        /// <summary>
        /// Both ticket dates and CreationDate are non-nullable DateTime, so a value never set reads
        /// as DateTime.MinValue rather than null, and code reading it can't tell "unset" from a
        /// date.
        /// </summary>
        public DateTime TicketFromDate { get; set; }
        public DateTime TicketToDate { get; set; }
        public DateTime CreationDate { get; set; }
    }

    /// <summary>
    /// One line of a time-sheet request: the amount and how it is calculated.
    /// </summary>
    public class TimeSheetRequestDetailModel
    {
        /// <summary>
        /// CalculatedByCode is a bare int with no enum tied to it here, so any value is accepted.
        /// Amount is a double, so adding many lines can carry binary rounding error.
        /// </summary>
        public int CalculatedByCode { get; set; }
        public double Amount { get; set; }
    }

    public class WFCostCenterModel
    {
        /// <summary>
        /// Arabic_Name sits next to Name as the second caption of the same cost center, the same
        /// pairing LookUpModel uses.
        /// </summary>
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    public class LookUpModel
    {
        /// <summary>
        /// LookUpCode is the entry's key, with Name and Arabic_Name as its two captions.
        /// </summary>
        public int LookUpCode { get; set; }
        public string Name { get; set; }
        public string Arabic_Name { get; set; }
    }

    // Workflow records that the models above only carry as navigations.
    public class MasterRequestsModel
    {
    }

    public class RequestTypeModel
    {
        /// <summary>
        /// An id can be cast to WFRequestType, which names every value from 1 to 48.
        /// RequestTypesEnum skips some ids, such as 12 and 15, so a cast to it can give an unnamed
        /// value.
        /// </summary>
        public int RequestTypeId { get; set; }
        public string RequestTypeName { get; set; }
        /// <summary>
        /// Here the En suffix marks the English caption and the unsuffixed name holds the other
        /// language. This is the reverse of the Name/Arabic_Name pattern in the classes above.
        /// </summary>
        public string RequestTypeNameEn { get; set; }
    }

    public class SaveAirTicketModel
    {
    }

    public class MasterRequestsSignatureFileModel
    {
    }

    public class MasterRequestsConditionModel
    {
    }

    public class TypeResidencyFeesModel
    {
    }

    public class ResidenceTypeModel
    {
    }

    public class FinancialPaymentTypeModel
    {
    }

    public class FollowRequestSalaryAdvanceOutPutGridModel
    {
    }

    public class RecommendationTypeModel
    {
    }

    public class RequestTypeSubContractGroupModel
    {
    }

    public class AssignmentRequestModel
    {
    }

    public class BackToWorkRequestModel
    {
    }

    public class BonusRequestModel
    {
    }

    public class ChangeEmployeeDataRequestModel
    {
    }

    public class ChangeSectionDepartRequestModel
    {
    }

    public class ConslidatedPurchasesRequestModel
    {
    }

    public class EmployeeDelegationRequestModel
    {
    }

    public class FinancialPaymentHrRequestModel
    {
    }

    public class FinancialPaymentRequestModel
    {
    }

    public class GeneralsRequestModel
    {
    }

    public class HireCandidateRequestModel
    {
    }

    public class HousingEmployeeRequestModel
    {
    }

    public class IntroductionLetterRequestModel
    {
    }

    public class JobOfferRequestModel
    {
    }

    public class MaintenancesRequestModel
    {
    }

    public class ManpowerBudgetRequestModel
    {
    }

    public class MedicalInquiryRequestModel
    {
    }

    public class MedicalInsuranceRegisterRequestModel
    {
    }

    public class MonthlyEffectsRequestModel
    {
    }

    public class NewJobRequestModel
    {
    }

    public class NewSectionDepartRequestModel
    {
    }

    public class PrintBusinessCardRequestModel
    {
    }

    public class PurchasesRequestDetailsModel
    {
    }

    public class PurchasesRequestModel
    {
    }

    public class RenewContractRequestModel
    {
    }

    public class ScholarshipRequestModel
    {
    }

    public class SocialCareRequestModel
    {
    }

    public class TargetRequestModel
    {
    }

    public class TaskForceRequestModel
    {
    }

    public class TransferRequestModel
    {
    }

    public class VehiclesRequestModel
    {
    }
}
