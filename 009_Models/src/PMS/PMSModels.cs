namespace Models.PMS
{
    /// <summary>
    /// Fields of the mail sent when a KPI period of an appraisal setting starts.
    /// </summary>
    public class ServiceAppraisalStartingFields
    {
        public string EvaluationName { get; set; }
        public string EvaluationNameAR { get; set; }
        public string PYear { get; set; }
        public string PeriodName { get; set; }
        public string PeriodNameAR { get; set; }
        public string KPIFromDate { get; set; }
        public string KPIToDate { get; set; }
    }
}
