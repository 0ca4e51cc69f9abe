namespace NotificationService.Appraisal.Models
{
    using System;

    /// <summary>
    /// Row of a period-detail query; KPIToDate is never earlier than the run date because the query
    /// filters on it.
    /// </summary>
    public class AppraisalSettingPeriodModel
    {
        public string Arabic_Name { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Nullable; an absent date is formatted as the DateTime default in the e-mail.
        /// </summary>
        public DateTime? KPIFromDate { get; set; }

        public DateTime? KPIToDate { get; set; }

        /// <summary>
        /// Gets and sets SubEvaluationCode foreign key
        /// </summary>
        public int SubEvaluationCode { get; set; }

        /// <summary>
        /// Gets and sets AppraisalSettingCode foreign key
        /// </summary>
        public int AppraisalSettingCode { get; set; }
    }
}
