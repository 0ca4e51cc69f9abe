namespace Models.Common
{
    /// <summary>
    /// One employee's vacation balances for a period: P* opening, T* closing and Due* monthly
    /// accrual of the annual, day-off, holiday and other vacations.
    /// </summary>
    public class VacationsBalancesModel
    {
        public int EmployeeCode { get; set; }
        public int PYear { get; set; }
        public int Period { get; set; }
        public double? PAnnual { get; set; }
        public double? TAnnual { get; set; }
        public double? DueAnnual { get; set; }
        public double? PDayOff { get; set; }
        public double? TDayOff { get; set; }
        public double? DueDayOff { get; set; }
        public double? PHolidays { get; set; }
        public double? THolidays { get; set; }
        public double? DueHolidays { get; set; }
        public double? POther { get; set; }
        public double? TOther { get; set; }
        public double? DueOther { get; set; }
    }

    /// <summary>
    /// Vacation balance kinds by their VacationCollectCode.
    /// </summary>
    public enum VacationCollectTypes
    {
        Annual = 1,
        DayOff = 2,
        Holiday = 3,
        Other = 8
    }

    /// <summary>
    /// How a balance date is chosen (config values VacBalanceCalcPeriod and the like). Each rule has
    /// one value per vacation kind setting, in the order plain, holiday, annual, other, day off.
    /// </summary>
    public enum VacationBalanceCalcPeriod
    {
        EndOfLastYear = 8,
        EndOfRequestMonth = 9,
        EndofPreviousMonth = 10,
        FromRequestDateForwards = 28,
        UntilVacationEndDate = 29,
        EndOfLastYearEndOfHolidayYear = 35,
        EndRequestMonthHolidayYear = 36,
        EndOfPreviousMonthHolidayYear = 37,
        FromRequestDateForwardsHolidayYear = 38,
        UntilVacationEndDateHolidayYear = 39,
        EndOfLastYearEndOfAnnualYear = 40,
        EndOfRequestMonthAnnualyear = 41,
        EndOfPreviousMonthAnnualyear = 42,
        FromRequestDateForwardsAnnualyear = 43,
        UntilVacationEndDateAnnualyear = 44,
        EndOfLastYearEndOfOtherYear = 45,
        EndOfRequestMonthOtherYear = 46,
        EndOfPreviousMonthOtherYear = 47,
        FromRequestDateForwardsOtherYear = 48,
        UntilVacationEndDateOtherYear = 49,
        EndOfLastYearEndOfDayOffYear = 89
    }
}
