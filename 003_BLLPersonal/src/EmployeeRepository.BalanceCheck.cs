/*
 * Reads leave-balance figures for one employee and year, and resolves the name of the foundation
 * an employee belongs to. GetEmployeeBalanceCheck reads four display flags from configuration. It
 * builds a SELECT over the VacationDue table with twelve-month totals per category, plus per-month
 * combined columns in which each disabled category is replaced by a FLOAT zero. It runs the query
 * through Dapper and returns the first mapped row. GetEmployeeFoundation walks
 * EmployeeLaborOffices, then Establishments, then Foundations through the shared _dbContext, and
 * picks the English or Arabic name by LanguageId. Both methods catch every exception and hand back
 * their starting default instead of throwing.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using AutoMapper;
using BLL.Base;
using BLL.Common;
using DAL.Common;
using DAL.Personal;
using Models.Base;
using Models.Common;
using Models.Personal;
using System.Text;
using Dapper;
using System.Data.SqlClient;
using DAL.Base45;
using DALTATOWeb.Helper;
using DALTATO.Utilities;

namespace BLL.Personal
{
    public partial class EmployeeRepository : BaseRepository, IRepository<EmployeeModel, int>, IDisposable
    {
        /// <summary>
        /// Builds and runs one SQL query for the row matching employeeCode and pYear. The row is
        /// returned as a VacationDueModel with the raw VacationDue columns plus the computed
        /// totals. Both arguments are sent as query parameters. Under SQL Server's default
        /// ANSI_NULLS setting, a null argument compares as unknown, so no row matches and the
        /// result is null.
        /// </summary>
        public VacationDueModel GetEmployeeBalanceCheck(int? employeeCode, int? pYear)
        {
            
                // The starting value is what the caller gets when anything inside the try throws.
                // A query that runs but finds no row overwrites it with null from FirstOrDefault.
                // So a failure yields an empty model, while a missing row yields null.
                VacationDueModel result = new VacationDueModel();
            // The try covers the configuration reads, opening the connection and the query. Any
            // exception from these is swallowed, and the method returns the empty model created
            // above.
            try
            {
                // The configuration repository is built from this repository's own
                // ConnectionString and LanguageId.
                ConfigParameterRepository cfgBll = new ConfigParameterRepository(this.ConnectionString, this.LanguageId);
                // Each ConfigValue goes through Convert.ToBoolean. A value it can't turn into a
                // boolean throws, and the catch below turns that into the empty model. The four
                // flags decide only which categories enter the per-month Due, Consume, Discount
                // and Balance columns; the twelve-month Total_ columns ignore them.
                bool showAnnual = Convert.ToBoolean(cfgBll.GetById("WFShowAnnualBalance").ConfigValue);
                bool showDayOff = Convert.ToBoolean(cfgBll.GetById("WFShowDayoffBalance").ConfigValue);
                bool showHoliday = Convert.ToBoolean(cfgBll.GetById("WFShowHolidayBalance").ConfigValue);
                bool showFourth = Convert.ToBoolean(cfgBll.GetById("WFVacShowOtherBalance").ConfigValue);
                // The balance query uses the connection string from
                // CommonFunctions.GetConnectionStringByConfig, not this.ConnectionString used for
                // the configuration reads. The connection is left closed. Dapper's Query opens a
                // closed connection for the call and closes it afterwards, and the using block
                // disposes it.
                using (IDbConnection conn = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    
                    // Each AppendLine puts a fragment on its own line. Every fragment after the
                    // first begins with a comma, so the fragments join into one SELECT list.
                    StringBuilder strQuery = new StringBuilder();
                    
                    // SELECT * brings every VacationDue column. Each Total_ column then adds that
                    // category's twelve monthly columns. In SQL, adding a NULL gives NULL, so a
                    // single NULL month makes that whole yearly total NULL.
                    strQuery.AppendLine("SELECT *,[Annual01]+[Annual02]+[Annual03]+[Annual04]+[Annual05]+[Annual06]+[Annual07]+[Annual08]+[Annual09]+[Annual10]+[Annual11]+[Annual12] as Total_Annual");
                    strQuery.AppendLine(",[DiscountAnnual01]+[DiscountAnnual02]+[DiscountAnnual03]+[DiscountAnnual04]+[DiscountAnnual05]+[DiscountAnnual06]+[DiscountAnnual07]+[DiscountAnnual08]+[DiscountAnnual09]+[DiscountAnnual10]+[DiscountAnnual11]+[DiscountAnnual12] as Total_DiscountAnnual");
                    strQuery.AppendLine(",[ConsumeAnnual01]+[ConsumeAnnual02]+[ConsumeAnnual03]+[ConsumeAnnual04]+[ConsumeAnnual05]+[ConsumeAnnual06]+[ConsumeAnnual07]+[ConsumeAnnual08]+[ConsumeAnnual09]+[ConsumeAnnual10]+[ConsumeAnnual11]+[ConsumeAnnual12] as Total_ConsumeAnnual");
                    strQuery.AppendLine(",[Dayoff01]+[Dayoff02]+[Dayoff03]+[Dayoff04]+[Dayoff05]+[Dayoff06]+[Dayoff07]+[Dayoff08]+[Dayoff09]+[Dayoff10]+[Dayoff11]+[Dayoff12] as Total_Dayoff");
                    strQuery.AppendLine(",[DiscountDayoff01]+[DiscountDayoff02]+[DiscountDayoff03]+[DiscountDayoff04]+[DiscountDayoff05]+[DiscountDayoff06]+[DiscountDayoff07]+[DiscountDayoff08]+[DiscountDayoff09]+[DiscountDayoff10]+[DiscountDayoff11]+[DiscountDayoff12] as Total_DiscountDayoff");
                    strQuery.AppendLine(",[ConsumeDayoff01]+[ConsumeDayoff02]+[ConsumeDayoff03]+[ConsumeDayoff04]+[ConsumeDayoff05]+[ConsumeDayoff06]+[ConsumeDayoff07]+[ConsumeDayoff08]+[ConsumeDayoff09]+[ConsumeDayoff10]+[ConsumeDayoff11]+[ConsumeDayoff12] as Total_ConsumeDayoff");
                    strQuery.AppendLine(",[Holiday01]+[Holiday02]+[Holiday03]+[Holiday04]+[Holiday05]+[Holiday06]+[Holiday07]+[Holiday08]+[Holiday09]+[Holiday10]+[Holiday11]+[Holiday12] as Total_Holiday");
                    // Column order in the SELECT list doesn't matter here, because Dapper maps
                    // result columns to model properties by name.
                    strQuery.AppendLine(",[Fourth01]+[Fourth02]+[Fourth03]+[Fourth04]+[Fourth05]+[Fourth06]+[Fourth07]+[Fourth08]+[Fourth09]+[Fourth10]+[Fourth11]+[Fourth12] as Total_Fourth");
                    strQuery.AppendLine(",[DiscountHoliday01]+[DiscountHoliday02]+[DiscountHoliday03]+[DiscountHoliday04]+[DiscountHoliday05]+[DiscountHoliday06]+[DiscountHoliday07]+[DiscountHoliday08]+[DiscountHoliday09]+[DiscountHoliday10]+[DiscountHoliday11]+[DiscountHoliday12] as Total_DiscountHoliday");
                    strQuery.AppendLine(",[DiscountFourth01]+[DiscountFourth02]+[DiscountFourth03]+[DiscountFourth04]+[DiscountFourth05]+[DiscountFourth06]+[DiscountFourth07]+[DiscountFourth08]+[DiscountFourth09]+[DiscountFourth10]+[DiscountFourth11]+[DiscountFourth12] as Total_DiscountFourth");
                    strQuery.AppendLine(",[ConsumeHoliday01]+[ConsumeHoliday02]+[ConsumeHoliday03]+[ConsumeHoliday04]+[ConsumeHoliday05]+[ConsumeHoliday06]+[ConsumeHoliday07]+[ConsumeHoliday08]+[ConsumeHoliday09]+[ConsumeHoliday10]+[ConsumeHoliday11]+[ConsumeHoliday12] as Total_ConsumeHoliday");
                    strQuery.AppendLine(",[ConsumeFourth01]+[ConsumeFourth02]+[ConsumeFourth03]+[ConsumeFourth04]+[ConsumeFourth05]+[ConsumeFourth06]+[ConsumeFourth07]+[ConsumeFourth08]+[ConsumeFourth09]+[ConsumeFourth10]+[ConsumeFourth11]+[ConsumeFourth12] as Total_ConsumeFourth");
                    
                    
                    
                    // Combined due days for month 1. Each category adds its column when its flag
                    // is on, or CAST(0 AS FLOAT) when it is off. With the Annual flag off, the
                    // fragment starts with "+CAST(0 AS FLOAT)" right after the comma. The leading
                    // "+" is a unary plus, so the expression stays valid. Example: Annual01=10,
                    // Dayoff01=2, Holiday01=1, Fourth01=3 with the holiday flag off gives 10+2+0+3
                    // = 15 as Due_Total_1.
                    strQuery.AppendLine("," + ((showAnnual ? "Annual01" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff01] AS FLOAT)": "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday01] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth01] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_1 "));
                    // Months 2 to 12 repeat the month 1 pattern. Only the two-digit column suffix
                    // and the Due_Total_N alias change.
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual02]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff02] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday02] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth02] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_2"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual03]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff03] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday03] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth03] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_3"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual04]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff04] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday04] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth04] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_4"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual05]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff05] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday05] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth05] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_5"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual06]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff06] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday06] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth06] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_6"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual07]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff07] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday07] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth07] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_7"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual08]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff08] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday08] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth08] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_8"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual09]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff09] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday09] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth09] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_9"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual10]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff10] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday10] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth10] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_10"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual11]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff11] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday11] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth11] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_11"));
                    strQuery.AppendLine("," + ((showAnnual ? "[Annual12]" : "+CAST(0 AS FLOAT)") + (showDayOff ? "+CAST([Dayoff12] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([Holiday12] AS FLOAT)" : "+ CAST(0 AS FLOAT)") + (showFourth ? "+CAST([Fourth12] AS FLOAT)" : "+CAST(0 AS FLOAT)") + " as Due_Total_12"));
                    
                    // Combined consumed days per month, with the same flag rule as the due
                    // columns. Example: ConsumeAnnual01=4, ConsumeDayoff01=1 with only those two
                    // flags on gives 4+1+0+0 = 5 as Consume_Total_1. The extra spaces inside the
                    // CAST fragments don't change the SQL.
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual01]":"+CAST(0 AS FLOAT ) ") + (showDayOff?"+CAST([ConsumeDayoff01] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday01] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth? " +CAST([ConsumeFourth01] AS FLOAT )" : "+CAST(0 AS FLOAT )")+" as Consume_Total_1" ));
                    // Months 2 to 12 of the consumed group follow month 1, changing only the
                    // suffix and the alias number.
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual02]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff02] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday02] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth02] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_2"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual03]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff03] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday03] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth03] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_3"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual04]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff04] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday04] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth04] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_4"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual05]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff05] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday05] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth05] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_5"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual06]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff06] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday06] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth06] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_6"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual07]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff07] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday07] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth07] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_7"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual08]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff08] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday08] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth08] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_8"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual09]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff09] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday09] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth09] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_9"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual10]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff10] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday10] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth10] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_10"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual11]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff11] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday11] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth11] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_11"));
                    strQuery.AppendLine("," + ((showAnnual ? "[ConsumeAnnual12]" : "+CAST(0 AS FLOAT ) ") + (showDayOff ? "+CAST([ConsumeDayoff12] AS FLOAT )" : "+ CAST(0 AS FLOAT)") + (showHoliday ? "+CAST([ConsumeHoliday12] AS FLOAT )" : "+CAST(0 AS FLOAT)") + (showFourth ? " +CAST([ConsumeFourth12] AS FLOAT )" : "+CAST(0 AS FLOAT )") + " as Consume_Total_12"));
                    
                    // Combined discounted days per month, with the same flag rule. "CAST (0 AS
                    // FLOAT)" with a space before the parenthesis and "[DiscountFourth01]AS"
                    // without one are both accepted by T-SQL.
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual01]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff01] AS FLOAT )" :"+CAST(0 AS FLOAT ) ")+ (showHoliday? "+CAST([DiscountHoliday01] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth01]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_1"));
                    // Months 2 to 12 of the discount group follow month 1, changing only the
                    // suffix and the alias number.
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual02]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff02] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday02] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth02]AS FLOAT )" : "+CAST (0 AS FLOAT) ") + " as Discount_Total_2"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual03]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff03] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday03] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth03]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_3"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual04]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff04] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday04] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth04]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_4"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual05]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff05] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday05] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth05]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_5"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual06]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff06] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday06] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth06]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_6"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual07]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff07] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday07] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth07]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_7"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual08]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff08] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday08] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth08]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_8"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual09]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff09] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday09] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth09]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_9"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual10]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff10] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday10] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth10]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_10"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual11]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff11] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday11] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth11]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_11"));
                    strQuery.AppendLine("," + ((showAnnual ? "[DiscountAnnual12]" : "+CAST(0 AS FLOAT) ") + (showDayOff ? "+CAST([DiscountDayoff12] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showHoliday ? "+CAST([DiscountHoliday12] AS FLOAT )" : "+CAST(0 AS FLOAT ) ") + (showFourth ? "+CAST([DiscountFourth12]AS FLOAT )" : "+CAST (0 AS FLOAT) ")+ " as Discount_Total_12"));
                    
                    // Combined balance per month. Unlike the three groups above, the balance
                    // columns are not wrapped in CAST. With every flag on, the sum keeps the
                    // columns' own SQL type. If any flag is off, a FLOAT zero joins the sum, and
                    // SQL Server's type precedence makes the result float. Example:
                    // AnnualBalance01=6, DayoffBalance01=1 with the holiday and fourth flags off
                    // gives 6+1+0+0 = 7 as Total_Balance_1.
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance01]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+ [DayoffBalance01]" : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance01]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance01]" : "+CAST (0 AS FLOAT )")+" as Total_Balance_1"));
                    // Months 2 to 12 of the balance group follow month 1. The trailing space
                    // inside "+[DayoffBalance02] " has no effect on the SQL.
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance02]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance02] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance02]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance02]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_2"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance03]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance03] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance03]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance03]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_3"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance04]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance04] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance04]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance04]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_4"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance05]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance05] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance05]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance05]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_5"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance06]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance06] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance06]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance06]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_6"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance07]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance07] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance07]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance07]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_7"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance08]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance08] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance08]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance08]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_8"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance09]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance09] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance09]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance09]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_9"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance10]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance10] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance10]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance10]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_10"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance11]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance11] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance11]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance11]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_11"));
                    strQuery.AppendLine("," + ((showAnnual ? "[AnnualBalance12]" : "+CAST(0 AS FLOAT )") + (showDayOff ? "+[DayoffBalance12] " : "+CAST(0 AS FLOAT)") + (showHoliday ? "+[HolidayBalance12]" : "+CAST(0 AS FLOAT )") + (showFourth ? "+[FourthBalance12]" : "+CAST (0 AS FLOAT )") + " as Total_Balance_12"));
                   
                    // Every computed column above reads from this single table, so all totals come
                    // from the same row.
                    strQuery.AppendLine("FROM [dbo].[VacationDue]");
                    // @employeeCode and @pYear are bound by Dapper from the anonymous object's
                    // property names. Renaming either C# parameter without changing these
                    // placeholders would leave the SQL parameters unbound. Nothing orders the
                    // result, so if several rows share the same employee and year, which one comes
                    // first is unspecified.
                    strQuery.AppendLine("where [dbo].[VacationDue].[EmployeeCode] = @employeeCode and [dbo].[VacationDue].[PYear] =@pYear");

                    // The arguments after the parameters are: no transaction, buffered reading,
                    // the default command timeout, and the default command type, which is text.
                    // With buffering, every matching row is read into memory before FirstOrDefault
                    // takes the first one. Columns with no matching VacationDueModel property are
                    // ignored by Dapper's mapping.
                    result = conn.Query<VacationDueModel>(strQuery.ToString(), new { employeeCode, pYear }, null, true, null, null).FirstOrDefault();
                }
            }        
            catch (Exception)
            {
                
            }
            // Returns the mapped row, null when no row matched, or the empty model created at the
            // start if an exception was swallowed.
            return result;
        }

        /// <summary>
        /// Finds the foundation name for an employee in three chained lookups. The first gets the
        /// employee's labor-office row and its EstablishmentCode. The second uses that code to get
        /// the establishment and its FoundationCode. The third uses that code to get the
        /// foundation's name. Each FirstOrDefault is its own database query. If several
        /// labor-office rows exist for the employee, the first one returned is used.
        /// </summary>
        public string GetEmployeeFoundation(int employeeCode)
        {
            // The empty string is the result for every failure path. foundation is only assigned
            // after all three lookups succeed.
            string foundation = string.Empty;
            // If any lookup finds no row, FirstOrDefault returns null. Reading a property from it
            // throws NullReferenceException, which lands in the catch below.
            try
            {
              // EstablishmentCode is nullable, and its value is passed unchanged into the
              // establishment lookup on the next line.
              int? EstablishmentCode = _dbContext.EmployeeLaborOffices.FirstOrDefault(p => (p.EmployeeCode == employeeCode)).EstablishmentCode; 
                int? FoundationCode = _dbContext.Establishments.FirstOrDefault(p => (p.EstablishmentCode == EstablishmentCode)).FoundationCode; 
                // English selects Name, and every other language selects Arabic_Name. Only the
                // chosen branch queries Foundations, so this line makes one database round trip,
                // not two. Example: with LanguageId set to Languages.English and a foundation row
                // whose Name is filled, that Name is returned.
                foundation= this.LanguageId == Languages.English ? _dbContext.Foundations.FirstOrDefault(p => (p.FoundationCode == FoundationCode)).Name : _dbContext.Foundations.FirstOrDefault(p => (p.FoundationCode == FoundationCode)).Arabic_Name; 
           
            }
            catch (Exception )
            {
                
                // foundation is assigned only as the last step of the try, so when an exception
                // occurs it is still the empty string here.
                return foundation;
            }
            // Reached only when all three lookups found a row. Returns the selected name column as
            // read, which may itself be null if that column is empty in the database.
            return foundation;
        }
    }
}
