/*
 * Gathers shared lookup and helper queries for the workflow, payroll and inventory screens. Most
 * methods run one SQL read against the base repository's connection string, through Dapper or the
 * DapperDataLayer helper. They return the rows as they are, or map entity rows to model types with
 * the static AutoMapper mapper. The closing-period methods read from a connection string taken
 * from configuration instead. The only write is the email notification log insert.
 */
using BLL.Base;
using Dapper;
using DAL.Base45;
using DAL.Common;
using Models.Base;
using Models.WorkFlow;
using Models.BasicData;
using Models.Common;
using Models.ConsolidatedDashboard;
using Models.Personal;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ReportParameterModel = Models.Common.ReportParameterModel;
using System.Net.Http;
using DAL.WorkFlow;
using DALTATOArchitectureBase;
using AutoMapper;

namespace BLL.Common
{
    public class CommonFunctionRepository : BaseRepository
    {
        private bool _disposed = false;
        /// <summary>
        /// Context built in the constructor from the same connection string the base repository
        /// keeps.
        /// </summary>
        readonly CommonEntities _dbContext;

        /// <summary>
        /// The connection string and language go to BaseRepository, whose ConnectionString property
        /// most queries below use.
        /// </summary>
        public CommonFunctionRepository(string connectionString, Languages language) : base(connectionString, language)
        {
            _dbContext = new CommonEntities(connectionString);
        }

        public bool CheckMeasureSettingAssHaveTargetRequest(List<int> masureSettingAssignationCodes)
        {
            // The codes become a comma list placed directly inside in(...), for example [4, 9]
            // gives "4,9", so callers should pass at least one code.
            var masureSettingAssignationCodesStr = string.Join(",", masureSettingAssignationCodes.Select(n => n.ToString()).ToArray());
            var masterRequestCodes = new List<int>();
            using (IDbConnection connection = new SqlConnection(base.ConnectionString))
            {
                var reuestMasterQuery = $@" select MasterRequestCode from [dbo].[WF_TargetRequest]"+
              $"where [MeasureSettingAssignationCode] in({masureSettingAssignationCodesStr}) ";

                masterRequestCodes = connection.Query<int>(reuestMasterQuery.ToString(), null).ToList();

            }
            // Only whether a row exists matters; the returned request codes are not used further.
            var isExist = masterRequestCodes.Any();
            return isExist;
        }

        public InvStoresModel GetStoreById(int storeCode)
        {
            // FirstOrDefault yields null when no store has this code, and that null is what goes
            // to the mapper.
            var store = DapperDataLayer.Query<INV_Stores>(base.ConnectionString,
                $"select * from INV_Stores where StoreCode = {storeCode}",null)
                                                              .FirstOrDefault();
            return AutoMapper.Mapper.Map<INV_Stores, InvStoresModel>(store);
        }

        /// <summary>
        /// Reads the latest closed period in two steps, the highest year and then the highest
        /// period within that year. For rows (2022,12) and (2023,3) this gives year 2023 and period
        /// 3, not period 12.
        /// </summary>
        public ClosingModel GetMaxClosingYearMonthByConfig(bool isGetStartPeriodTransaction = false)
        {
            try
            {
                int pyear = 0;
                byte period = 0;
                using (IDbConnection connection = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var reportQuery = new StringBuilder();
                    reportQuery.AppendLine("Select max(PYear) from Closing ");
                    pyear = connection.Query<int>(reportQuery.ToString()).FirstOrDefault();
                    var periodQuery = new StringBuilder();
                    periodQuery.AppendLine("Select max(period) from Closing where PYear=@year ");
                    period = connection.Query<byte>(periodQuery.ToString(), new
                    {
                        year = pyear
                    }).FirstOrDefault();
                }

                var closingParmeters = new ClosingModel
                {
                    PYear = pyear,
                    Period = period
                };
                // When asked, the WFStartPeriodTransaction config value is used as a day of the
                // month to build CloseDate. For example year 2023, period 3 and value 15 give 15
                // March 2023.
                if(isGetStartPeriodTransaction)
                {
                    using (IDbConnection connection = new SqlConnection(base.ConnectionString))
                    {
                        var reportQuery = new StringBuilder();
                        reportQuery.AppendLine("SELECT configvalue FROM ConfigParameter WHERE ConfigKey = N'WFStartPeriodTransaction'");
                        var startPeriodTransaction = connection.Query<int>(reportQuery.ToString()).FirstOrDefault();
                        closingParmeters.StartPeriodTransaction = startPeriodTransaction;
                        // The DateTime constructor throws if the period or day is out of range,
                        // for example day 0 when the config row is missing. The catch below then
                        // turns that into a null result.
                        closingParmeters.CloseDate = new DateTime(pyear, period, startPeriodTransaction);
                    }
                }
                return closingParmeters;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Picks the same latest period as the two-step method with one TOP 1 query ordered by year
        /// and then period, descending. It returns null when Closing has no rows, and it has no
        /// try/catch, so errors reach the caller.
        /// </summary>
        public ClosingModel GetMaxClosingYearMonth()
        {
            const string closingParmetersQuery = @"
        SELECT TOP 1 PYear, period 
        FROM Closing 
        ORDER BY PYear DESC, period DESC";

            var closingParmeters = DapperDataLayer.Query<ClosingModel>(
                    CommonFunctions.GetConnectionStringByConfig(),
                    closingParmetersQuery, null)
                .FirstOrDefault();

            return closingParmeters;
        }


        /// <summary>
        /// Uses the MultiClose table when the salary has extra calculations and Closing otherwise.
        /// Nullable reads let an empty table fall back to the current year and month instead of
        /// failing.
        /// </summary>
        public ClosingModel GetMaxClosingYearMonthForMyEmpSalaryDetail(bool salHaveMoreCalc)
        {
            try
            {

                // The table name is taken only from the two literals below, chosen by the flag.
                var objClosing = "";
                if (salHaveMoreCalc)
                    objClosing = "MultiClose";
                else
                    objClosing = "Closing";

                using (IDbConnection connection = new SqlConnection(CommonFunctions.GetConnectionStringByConfig()))
                {
                    var reportQuery = new StringBuilder();
                    reportQuery.AppendLine("Select max(PYear) from " + objClosing + " ");
                    var pyear = connection.Query<int?>(reportQuery.ToString()).FirstOrDefault();

                    var periodQuery = new StringBuilder();
                    periodQuery.AppendLine("Select max(period) from " + objClosing + " where PYear=@year ");
                    var period = connection.Query<byte?>(periodQuery.ToString(), new
                    {
                        year = pyear
                    }).FirstOrDefault();

                    // Each fallback applies on its own, so a found year can still be paired with
                    // the current month if no period value comes back.
                    if (pyear == null)
                        pyear = DateTime.Now.Year;
                    if (period == null)
                        period = (byte)DateTime.Now.Month;

                    var closingParmeters = new ClosingModel
                    {
                        PYear = pyear.GetValueOrDefault(),
                        Period = period.GetValueOrDefault()
                    };
                    return closingParmeters;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Any exception is caught and dropped, so a failed log insert never reaches the caller.
        /// CreationDate comes from the server's GETDATE(), not from the model.
        /// </summary>
        public void SaveEmailNotificationLog(EmailNotificationLogDto model)
        {
            try
            {
                // Only a true status is stored as 1; false, or null if the property is nullable,
                // is stored as 0.
                var status = model.Status == true ? 1 : 0;
                var query = new StringBuilder();
                query.AppendLine("insert into EmailNotificationLog");
                query.AppendLine("([TransactionCode],[ToUsers] ,[CCUsers] ,[Status] ,[ErrorMessage],[AppModuleCode],[RequestTypeId] ,[CreationDate],[CreatedBy])  values");
                query.AppendLine("(@TransactionCode,@ToUsers ,@CCUsers ,@Status,@ErrorMessage,@AppModuleCode,@RequestTypeId ,GETDATE(),@CreatedBy)");
                using (IDbConnection connection = new SqlConnection(base.ConnectionString))
                {
                    var queryExecute = connection.Execute(query.ToString(), new
                    {
                        model.TransactionCode,
                        model.ToUsers,
                        model.CCUsers,
                        Status = status,
                        model.ErrorMessage,
                        model.AppModuleCode,
                        model.RequestTypeId,
                        model.CreatedBy
                    });
                }
            }
            catch (Exception)
            {
            }
        }

        public List<Models.WorkFlow.LookUpModel> GetEstablishment()
        {
            // EstablishmentCode is aliased to LookUpCode so the rows fill the generic lookup
            // model.
            return DapperDataLayer.Query<Models.WorkFlow.LookUpModel>(base.ConnectionString, "select EstablishmentCode as LookUpCode,Name as Name,Arabic_Name as Arabic_Name from Establishments", null).ToList();
        }

        /// <summary>
        /// Uses the connection string passed in, not the base one, so it can read ResidenceTypes
        /// from another database.
        /// </summary>
        public List<ResidenceTypeFromPayrollModel> GetResidenceTypes(string connectionString)
        {
            var residenceTypeFromPayrollCollection = new List<ResidenceTypeFromPayrollModel>();
            using (IDbConnection connection = new SqlConnection(connectionString))
            {
                var reportQuery = $@"select * from [dbo].[ResidenceTypes] ";

                residenceTypeFromPayrollCollection= connection.Query<ResidenceTypeFromPayrollModel>(reportQuery.ToString()).ToList();
            }
            return residenceTypeFromPayrollCollection;
        }

        /// <summary>
        /// Returns the names of requested items the store cannot cover, wrapped as "(A / C)", or an
        /// empty string when every line is covered. For example, requests A qty 5 (balance 3), B
        /// qty 2 (balance 10) and C (not stocked) give "(A / C)".
        /// </summary>
        public string GetItemsNotMatchQuantity(int storeCode, IEnumerable<StoreTransactionRequestsDetailsModel> requisitionFormRequestDetailsModelList)
        {
            var storeItems =
              DapperDataLayer.Query<DAL.WorkFlow.INV_StoreItemsData>(base.ConnectionString, $"select * from INV_StoreItemsData where StoreCode ={storeCode}", null)
                  .ToList();
            // Reuses the input if it is already an array, so the sequence is enumerated only once.
            var model = requisitionFormRequestDetailsModelList as StoreTransactionRequestsDetailsModel[] ?? requisitionFormRequestDetailsModelList.ToArray();
            // This is a left join: each request line is kept, and fk is null when the store has no
            // row for the item. ItemCode is cast to int? to match the nullable store key.
            var joinLinqRes = model.GroupJoin(storeItems, pk => (int?)pk.ItemCode, fk => fk.ItemCode, (pk, fk) => new { pk, fk })
                .SelectMany(x => x.fk.DefaultIfEmpty(), (x, y) => new { x.pk, fk = y }).ToList();

            // A null ActualBalance counts as 0. Lines are compared one at a time, so two lines for
            // the same item are not summed, and a name can appear twice.
            var result = (from p in joinLinqRes
                          where p.fk == null || p.fk.ActualBalance.GetValueOrDefault() < p.pk.Quantity
                          select p.pk.ItemName);
            var notMatchItems = result as string[] ?? result.ToArray();
            string returnResult = notMatchItems.Any() ? "(" + string.Join(" / ", notMatchItems) + ")" : string.Empty;
            return returnResult;
        }
        public List<HealthInsuranceTypeModel> GetHealthInsuranceTypes()
        {
            return DapperDataLayer.Query<HealthInsuranceTypeModel>(base.ConnectionString,
                "select HealthInsuranceTypeCode , Name , Arabic_Name  from HealthInsuranceTypes", null).ToList();
        }

        public List<VendorModel> GetVendors()
        {
            // Vendor entity rows are mapped to the model list in one call.
            var vendorCollection = DapperDataLayer.Query<WF_Vendor>(base.ConnectionString, "select * from WF_Vendor", null).ToList();
            return AutoMapper.Mapper.Map<List<WF_Vendor>, List<VendorModel>>(vendorCollection);
        }
        public List<InvStoresModel> GetStores()
        {
            // All stores are returned unfiltered; an empty table gives an empty list.
            var storesCollection = DapperDataLayer.Query<INV_Stores>(base.ConnectionString, "select * from INV_Stores", null).ToList();
            return AutoMapper.Mapper.Map<List<INV_Stores>, List<InvStoresModel>>(storesCollection);
        }

        public List<CustomerModel> GetCustomers()
        {
            // Customer entity rows are mapped to the model list in the same way.
            var customerCollection = DapperDataLayer.Query<WF_Customer>(base.ConnectionString, "select * from WF_Customer", null).ToList();
            return AutoMapper.Mapper.Map<List<WF_Customer>, List<CustomerModel>>(customerCollection);
        }
        public List<InvItemsModel> GetItemsByStoreCode(int? storeCode = null)
        {
            var itemsCollection = new List<INV_Items>();
            // A null code fails the comparison, so null or a non-positive code takes the
            // unfiltered branch. That branch returns items across all stores, one row per store
            // that stocks the item.
            if (storeCode > 0 && storeCode != null)
            {
                itemsCollection = DapperDataLayer.Query<INV_Items>(base.ConnectionString, $"SELECT i.* FROM INV_StoreItemsData s INNER JOIN INV_Items i ON s.ItemCode = i.ItemCode WHERE  s.StoreCode = {storeCode};", null).ToList();
            }
            else
            {
                itemsCollection = DapperDataLayer.Query<INV_Items>(base.ConnectionString, "SELECT i.* FROM INV_StoreItemsData s INNER JOIN INV_Items i ON s.ItemCode = i.ItemCode;", null).ToList();
            }

            // Item entities are mapped to the inventory item model list.
            return AutoMapper.Mapper.Map<List<INV_Items>, List<InvItemsModel>>(itemsCollection);
        }

        public InvItemsModel GetItem(int itemCode)
        {
            // A missing item code makes FirstOrDefault pass null to the mapper.
            var item = DapperDataLayer.Query<INV_Items>(base.ConnectionString,
                $"select * from INV_Items where itemcode = {itemCode} ",null)
                .FirstOrDefault();
            return AutoMapper.Mapper.Map<INV_Items, InvItemsModel>(item);
        }

        public List<InvItemUnitsModel> GetUnits(int? itemCode)
        {
            var unitCollection = new List<INV_ItemUnits>();
            // A positive item code returns only that item's unit through its UnitCode. Null or
            // non-positive returns every unit.
            if (itemCode > 0 && itemCode != null)
            {
                unitCollection = DapperDataLayer.Query<INV_ItemUnits>(base.ConnectionString,
                    $"SELECT u.*  FROM INV_Items i INNER JOIN INV_ItemUnits u ON i.UnitCode =u.UnitCode  WHERE i.ItemCode = {itemCode};",null).ToList();
            }
            else
            {
                unitCollection = DapperDataLayer.Query<INV_ItemUnits>(base.ConnectionString,
                    "SELECT * FROM INV_ItemUnits",null).ToList();
            }
            return AutoMapper.Mapper.Map<List<INV_ItemUnits>, List<InvItemUnitsModel>>(unitCollection);
        }

        public InvItemUnitsModel GetAllUnits(int unitCode)
        {
            // Returns the single unit with this UnitCode. When no unit matches, null is passed to
            // the mapper.
            var itemUnitsVendor = DapperDataLayer.Query<INV_ItemUnits>(base.ConnectionString,
                $"select * from INV_ItemUnits where UnitCode ={unitCode}",null)
                .FirstOrDefault();
            return AutoMapper.Mapper.Map<INV_ItemUnits, InvItemUnitsModel>(itemUnitsVendor);
        }

        public VendorModel GetVendorsById(int vendorCode)
        {
            // Looks up one vendor by its code with the same FirstOrDefault-then-map pattern as the
            // store and item lookups.
            var vendor = DapperDataLayer.Query<WF_Vendor>(base.ConnectionString,
                $"select * from WF_Vendor where VendorCode ={vendorCode}",null)
                .FirstOrDefault();
            return AutoMapper.Mapper.Map<WF_Vendor, VendorModel>(vendor);
        }
    }
}
