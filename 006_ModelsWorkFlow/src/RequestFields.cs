/*
 * Empty classes that differ only by type, since no class here declares a member. Forty-one of
 * them, from CombinedVacationsRequestFields through SocialCareRequestFields, derive from
 * RequestFields, which is neither abstract nor sealed and so can be created directly.
 */
namespace Models.WorkFlow
{
    /// <summary>
    /// Base of the per-request-type field sets offered as dynamic fields in notification
    /// templates; RequestNotEmployeeFields is the base for requests that are not about an employee.
    /// </summary>
    public class RequestFields
    {
    }

    /// <summary>
    /// RequestNotEmployeeFields has no base class besides object, so it is not a RequestFields: a
    /// variable, parameter or collection typed RequestFields cannot hold it.
    /// </summary>
    public class RequestNotEmployeeFields
    {
    }

    /// <summary>
    /// Each derived class adds nothing to RequestFields, so any of them can be passed where a
    /// RequestFields is expected, and telling them apart takes a type check.
    /// </summary>
    public class CombinedVacationsRequestFields : RequestFields
    {
    }

    public class PermissionRequestFields : RequestFields
    {
    }

    public class OverTimeRequestFields : RequestFields
    {
    }

    public class ResignationRequestFields : RequestFields
    {
    }

    public class CasualRequestFields : RequestFields
    {
    }

    public class LoanRequestFields : RequestFields
    {
    }

    public class PromotionRequestFields : RequestFields
    {
    }

    public class MaintenanceRequestFields : RequestFields
    {
    }

    public class PenaltyRequestFields : RequestFields
    {
    }

    public class NewEmployeesRequestFields : RequestFields
    {
    }

    public class BonusRequestFields : RequestFields
    {
    }

    public class VehicleRequestFields : RequestFields
    {
    }

    public class GeneralRequestFields : RequestFields
    {
    }

    public class CompensationRequestDayFields : RequestFields
    {
    }

    public class PurchasesRequestFields : RequestFields
    {
    }

    public class FinancialPaymentRequestFields : RequestFields
    {
    }

    public class FinancialPaymentHrRequestFields : RequestFields
    {
    }

    public class NewSectionDepartRequestFields : RequestFields
    {
    }

    public class ScholarshipRequestFields : RequestFields
    {
    }

    public class PrintBusinessCardRequestFields : RequestFields
    {
    }

    public class BackToWorkRequestFields : RequestFields
    {
    }

    public class IntroductionLetterRequestFields : RequestFields
    {
    }

    public class MedicalInquiryRequestFields : RequestFields
    {
    }

    public class ReimbursementRequestFields : RequestFields
    {
    }

    public class HireCandidateRequestFields : RequestFields
    {
    }

    public class TaskForceRequestFields : RequestFields
    {
    }

    public class TimeSheetRequestFields : RequestFields
    {
    }

    public class TargetRequestFields : RequestFields
    {
    }

    public class DisclaimerRequestFields : RequestFields
    {
    }

    public class ChangeDayoffRequestFields : RequestFields
    {
    }

    public class RequisitionFormRequestFields : RequestFields
    {
    }

    public class TransferRequestFields : RequestFields
    {
    }

    public class NewJobRequestFields : RequestFields
    {
    }

    public class MonthlyEffectsRequestFields : RequestFields
    {
    }

    public class StoreRequestFields : RequestFields
    {
    }

    public class ResidenceRequestFields : RequestFields
    {
    }

    public class ChangeEmployeeDataRequestFields : RequestFields
    {
    }

    public class ChangeSectionDepartRequestFields : RequestFields
    {
    }

    public class MedicalInsuranceRegisterRequestFields : RequestFields
    {
    }

    /// <summary>
    /// Separate from PurchasesRequestFields; the two share no base but RequestFields, so neither
    /// can stand in for the other.
    /// </summary>
    public class ConslidatedPurchasesRequestFields : RequestFields
    {
    }

    /// <summary>
    /// Like every class here it has only the implicit public parameterless constructor, so it can
    /// be created with new and no arguments.
    /// </summary>
    public class SocialCareRequestFields : RequestFields
    {
    }
}
