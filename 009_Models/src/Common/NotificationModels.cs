using System;
using System.Collections.Generic;

namespace Models.Common
{
    /// <summary>
    /// An in-app notification (NotificationTypeCode is the e-mail template code that produced it)
    /// and the users who receive it.
    /// </summary>
    public class NotificationModel
    {
        public int NotificationTypeCode { get; set; }
        public int EntityCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string NotificationUrl { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreationDate { get; set; }
        public List<NotificationUserModel> NotificationUsers { get; set; } = new List<NotificationUserModel>();
    }

    public class NotificationUserModel
    {
        public int UserCode { get; set; }
        public bool IsReaded { get; set; }
    }

    /// <summary>
    /// An e-mail template; Body is a Razor template filled from one of the *Fields models.
    /// </summary>
    public class EmailTemplateModel
    {
        public int EmailTemplateTypeCode { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }

    /// <summary>
    /// E-mail templates of the appraisal service, by EmailTemplateTypeCode.
    /// </summary>
    public enum EmailTemplateCodes
    {
        KPIServicePeriodStarting = 1,
        AppApprovalEvaluationElementsEmployee = 2,
        NotifyPendingEvaluated = 3,
        NotifyCompletedEvaluated = 4
    }

    /// <summary>
    /// Fields of the mail asking managers to push the evaluation elements of a period.
    /// </summary>
    public class SendNotificationToMangerFields
    {
        public string EvaluationTypeAr { get; set; }
        public string EvaluationTypeEn { get; set; }
        public string PeriodFromDate { get; set; }
        public string PeriodToDate { get; set; }
    }

    /// <summary>
    /// Fields of the mails reminding employees of a pending or closing evaluation.
    /// </summary>
    public class SendNotificationToEvaluatioFields : SendNotificationToMangerFields
    {
    }

    /// <summary>
    /// ConfigParameter keys read by name.
    /// </summary>
    public static class ConfigKeys
    {
        public const string AppCalculationAttendancePoints = "AppCalculationAttendancePoints";
    }

    /// <summary>
    /// ConfigParameter categories (ConfigCategoryCode). Both services read the same mail keys,
    /// one under SYSParameter and one under EmailServerParameters, so the two are one category.
    /// </summary>
    public enum ConfigParameterCategories
    {
        SYSParameter = 1,
        EmailServerParameters = SYSParameter
    }

    /// <summary>
    /// The misspelt name some callers use for <see cref="ConfigParameterCategories"/>.
    /// </summary>
    public enum ConfigParameterCatgories
    {
        SYSParameter = (int)ConfigParameterCategories.SYSParameter
    }

    public class ProjectContractModel
    {
        public int ProjectContractCode { get; set; }
    }
}
