/*
 * Clears workflow request data from the database in a fixed sequence and reports which parts could
 * not be cleared. DeleteAllWorkflowData runs four steps in order. First, fixed lists of request
 * tables are deleted with plain SQL per request type. Next come the master request tables and
 * optional Academic tables, each deleted only where it exists, then the employee track tables, and
 * finally workflow notifications through the Entity Framework context. Each SQL group goes through
 * ExecuteQuery, which swallows its own error and records the group's request type id, while the
 * other steps add resource messages to a shared list. At the end the failed ids become localized
 * names joined with the messages into one text, and OperationResult is set to 2 for partial
 * failure or 1 for none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BLL.Common
{
    using Models.Common;
    using System.Text;
    using Models.Base.Resources;
    using Dapper;
    using System.Data.SqlClient;
    using System.Data;
    using BLL.Base;
    using DAL.Common;
    using DAL.Base45;
    using System.Data.Entity;
    using Models.Base;

    public class RebootWorkflowDatatRepository : BaseRepository
    {
        #region Properties
        #region Properties
        private bool _disposed;
        private readonly CommonEntities _dbContext;
        /// <summary>
        /// Kept so DeleteMasterRequests can build the module and config repositories in the same
        /// language.
        /// </summary>
        private Languages Language { get; set; }
        #endregion Properties
        #endregion Properties
        #region Constructors
        public RebootWorkflowDatatRepository(String connectionString, Languages language) : base(connectionString, language)
        {
            // Owned by this instance and released only through Dispose(true).
            _dbContext = new CommonEntities(connectionString);
            Language = language;
        }
        #endregion Constructors

        #region Override 
        /// <summary>
        /// The flag is set even when disposing is false, so after such a call a later Dispose(true)
        /// skips the context.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                if (disposing)
                {
                    this._dbContext.Dispose();
                }
            }
            this._disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion override

        /// <summary>
        /// errorMassage is written only when something failed or an exception escaped; on full
        /// success it keeps the caller's value.
        /// </summary>
        public void DeleteAllWorkflowData(ref string errorMassage)
        {


            try
            {

                // Collects the request type ids of table groups whose delete failed, from both the
                // plain and the master steps.
                List<int> listRequestType = new List<int>();
                List<string> erorrCollectionMasage = new List<string>();
                // The track-table and notification steps feed this value directly. DeleteMasterRequests
                // gets it by value, so its failures are read from the message list instead.
                int error = 0;

                // Runs first and takes no message list, so its failures show up only as ids in
                // listRequestType.
                DeleteNotMasterRequestTables(listRequestType);

                List<int> masterRequestTypes = new List<int>();
                // masterRequestTypes is replaced inside the call, so the ref is what brings the
                // new list back here.
                DeleteMasterRequests(erorrCollectionMasage, ref masterRequestTypes, error);
                // The message list is still empty before the master step, so any entry here came
                // from it and raises the flag.
                if (erorrCollectionMasage.Count > 0) error = 1;
                // Failed master groups join the plain ones so that both are named in the final
                // message.
                if (masterRequestTypes.Count > 0) listRequestType.AddRange(masterRequestTypes);

                // Each later step returns 1 on its own failure or passes the incoming value
                // through, so once set the flag stays set.
                error = DeleteEmployeeTrackTrales(erorrCollectionMasage, error);

                error = DeleteNotificationTable(erorrCollectionMasage, error);

                // Either a failed step or a failed table group turns the outcome into partial
                // success.
                if (error > 0 || listRequestType.Count > 0)
                {
                    if (listRequestType.Count > 0)
                    {
                        // Example: groups for request types 5 and 9 failed, so srt is "5,9" and
                        // the query filters IN (5,9). A type recorded twice still yields one name,
                        // because IN matches each row once.
                        var srt = string.Join(",", listRequestType);
                        StringBuilder strSql = new StringBuilder();
                        // The comparison runs on the server: a LanguageId of 1 selects
                        // RequestTypeName, any other value selects RequestTypeNameEn.
                        strSql.AppendLine(
                            $@" SELECT  CASE  WHEN {(int)LanguageId} = 1  THEN RequestTypeName  ELSE RequestTypeNameEn  END AS RequestTypeName ");
                        strSql.AppendLine(" FROM WF_RequestType ");
                        strSql.AppendLine(" WHERE RequestTypeId IN (" + srt + ")");
                        var reqCollection = DapperDataLayer.Query<string>(ConnectionString, strSql.ToString())
                            .ToList();
                        // Names are appended after the step messages, so the final text lists
                        // messages first, then request type names.
                        erorrCollectionMasage.AddRange(reqCollection);
                    }

                    // Example: messages A and B become A_B, which is the single argument to the
                    // resource format string.
                    errorMassage = string.Format(ValidationMessageRes.RebootSystemSavedSuccessWithErrorInSomeRows, String.Join("_", erorrCollectionMasage));
                    // 2 marks a run with some failures and 1 below a run with none; both overwrite
                    // the row count DeleteNotificationTable stored.
                    OperationResult = 2;
                }
                else
                {
                    OperationResult = 1;
                }
            }
            catch (Exception)
            {
                // Joining one empty string gives an empty argument, so the message carries no
                // detail, and OperationResult is left as the earlier steps set it.
                errorMassage = string.Format(ValidationMessageRes.RebootSystemSavedSuccessWithErrorInSomeRows, String.Join("_", ""));
            }
        }

        /// <summary>
        /// Each block names the tables of one request type and hands them to ExecuteQuery as one
        /// batch without existence checks, so a missing table fails the whole group and records
        /// that type. Some types appear in more than one block; each block is sent and recorded on
        /// its own.
        /// </summary>
        private void DeleteNotMasterRequestTables(List<int> listRequestType)
        {
            List<string> tableNams = new List<string>();

            // A block's statements run in list order within one batch.
            tableNams = new List<string>
            {
                "WF_PromotionRequestCondition",
                "WF_PromotionRequestDetail",
                "WF_PromotionRequestSignature",
                "WF_PromotionRequest",
            };
            // The cast gives the int that is recorded on failure and later looked up in
            // WF_RequestType.
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.PromotionRequest);

            tableNams = new List<string>
            {
                "WF_VacationRequestSignature",
                "WF_VacationRequestDetail",
                "WF_VacationRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.VacationRequest);
            tableNams = new List<string>
            {
                "WF_CasualRequestSignature",
                "WF_CasualRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.CasualRequest);
            tableNams = new List<string>
            {
                "WF_ChangeDayoffRequestSignature",
                "WF_ChangeDayoffRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.ChangeDayoffRequest);

            tableNams = new List<string>
            {
                "WF_Keeping",
                "WF_EmployeesExperiences",
                "WF_SalaryDetail",
                "WF_NewHireRequestFiles",
                "WF_NewHireRequestCondition",
                "WF_NewHireRequestSignature",
                "WF_NewHireRequestSignature",
                "WF_NewHireRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.NewHireRequest);

            tableNams = new List<string>
            {
                "WF_ResignationRequestSignature",
                "WF_ResignationRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.ResignationRequest);

            tableNams = new List<string>
            {
                "WF_PermissionRequestSignature",
                "WF_PermissionRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.PermissionRequest);

            tableNams = new List<string>
            {
                "WF_OverTimeRequestSignature",
                "WF_OverTimeRequestFinalSignature",
                "WF_OverTimeRequestDetails",
                "WF_OverTimeRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.OvertimeRequest);
            tableNams = new List<string>
            {
                "WF_CasualRequestSection",
                "WF_CasualRequestSignature",
                "WF_CasualRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.CasualRequest);

            tableNams = new List<string>
            {
                "WF_AirTicketOfferFile",
                "WF_AirTicketOffer",
                "WF_AirTicketRequestSignature",
                "WF_AirTicketRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.AirTicketRequest);

            tableNams = new List<string>
            {
                "WF_FingerPrintRequestSignature",
                "WF_FingerPrintRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.FingerPrintRequest);

            tableNams = new List<string>
            {
                "WF_LoanRequestSignature",
                "WF_LoanRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.LoanRequest);

            tableNams = new List<string>
            {
                "WF_PenaltyRequestSignature",
                "WF_PenaltyRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.PenaltyRequest);

            tableNams = new List<string>
            {
                "WF_StaffReplacement",
                "WF_NewEmployeesRequestSignature",
                "WF_NewEmployeesRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.NewEmployee);
            tableNams = new List<string>
            {
                "WF_ChangeDayoffRequestSignature",
                "WF_ChangeDayoffRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.ChangeDayoffRequest);

            tableNams = new List<string>
            {
                "WF_OverTimeSymphonyRequestSignature",
                "WF_OverTimeSymphonyRequest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.OvertimeRequest);
            tableNams = new List<string>
            {
                "WF_CompensationRequestForADayOfRestSignature",
                "WF_CompensationRequestFinalDayRestSignature",
                "WF_CompensationRequestForADayOfRest",
            };
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.OvertimeForRestDayRequest);
            tableNams = new List<string>
            {
                "WF_DisclaimerRequestSignature",
            };
            // This block holds only the signature table for its type.
            ExecuteQuery(listRequestType, tableNams, (int)DAL.WorkFlow.RequestTypes.DisclaimerRequest);

        }
        /// <summary>
        /// Both DELETE statements go to the server in one batch on a fresh connection. If it
        /// throws, the flag becomes 1 and the track-table message is added; otherwise the incoming
        /// flag comes back unchanged.
        /// </summary>
        private int DeleteEmployeeTrackTrales(List<string> erorrCollectionMasage, int error)
        {
            try
            {
                var strSql = new StringBuilder();
                strSql.AppendLine("Delete From WF_EmployeeTrack ");
                strSql.AppendLine("Delete From WF_OtherEmployeeTrack ");
                using (IDbConnection cn = new SqlConnection(ConnectionString))
                {
                    cn.Execute(strSql.ToString());
                }
            }
            catch (Exception)
            {
                error = 1;
                erorrCollectionMasage.Add(ValidationMessageRes.MsgCantDeleteEmployeeTrack);
            }

            return error;
        }

        /// <summary>
        /// Removes notifications whose type code belongs to an email template type of the WorkFlow
        /// module, together with their user rows.
        /// </summary>
        private int DeleteNotificationTable(List<string> erorrCollectionMasage, int error)
        {
            try
            {

                // The codes are loaded first as a plain list so the two queries below can use
                // Contains, which Entity Framework translates to an IN filter.
                List<int> lstNotificationTypeCode = _dbContext.EmailTemplateTypes.Where(p => p.AppModuleCode == (int)Models.WorkFlow.Modules.WorkFlow).Select(x => x.EmailTemplateTypeCode).ToList();



                // RemoveRange loads the matching rows into the context and marks them deleted;
                // nothing reaches the database until SaveChanges. User rows are matched through
                // their Notification navigation property.
                _dbContext.NotificationUsers.RemoveRange(_dbContext.NotificationUsers.Where(w => lstNotificationTypeCode.Contains(w.Notification.NotificationTypeCode)));

                _dbContext.Notifications.RemoveRange(_dbContext.Notifications.Where(w => lstNotificationTypeCode.Contains(w.NotificationTypeCode)));
                // Both removals commit in this one call; the row count stored here is overwritten
                // by DeleteAllWorkflowData unless an exception reaches its catch.
                OperationResult = _dbContext.SaveChanges();


            }
            catch (Exception)
            {
                error = 1;
                // Uses the same resource message as the track-table step, so the final text does
                // not tell the two apart.
                erorrCollectionMasage.Add(ValidationMessageRes.MsgCantDeleteEmployeeTrack);
            }

            return error;
        }
    
        /// <summary>
        /// Builds one batch of DELETE statements for the given tables and runs it on a new
        /// connection. Without isMasterB each table is deleted directly; with it each delete is
        /// wrapped in an INFORMATION_SCHEMA existence check, so an absent table is skipped instead
        /// of failing. Any exception is swallowed and only requestType is added to listRequestType;
        /// which table failed is not kept.
        /// </summary>
        private void ExecuteQuery(List<int> listRequestType, List<string> tableNams, int requestType, bool isMasterB = false)
        {
            try
            {
                var strSql = new StringBuilder();
                foreach (var table in tableNams)
                {
                    if (!isMasterB)
                        strSql.AppendLine("Delete From " + table + " ");
                    else
                    {
                        // Example: for WF_BonusesRequest this emits IF EXISTS (... TABLE_NAME =
                        // N'WF_BonusesRequest') BEGIN Delete From WF_BonusesRequest END. The check
                        // names no schema, so a table of that name in any schema satisfies it.
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'" + table + "') BEGIN Delete From  " + table + " END ");
                    }
                }
                using (IDbConnection cn = new SqlConnection(ConnectionString))
                {
                    cn.Execute(strSql.ToString());
                }
            }
            catch (Exception)
            {
                listRequestType.Add(requestType);
            }
        }
        /// <summary>
        /// Public, unlike the other steps, and it takes error by value, so callers learn of
        /// failures only through masterRequestTypes and the messages it adds.
        /// </summary>
        public void DeleteMasterRequests(List<string> erorrCollectionMasage, ref List<int> masterRequestTypes, int error)
        {
            try
            {
                // Replaces whatever list the caller passed, so ids from an earlier call never
                // carry over.
                masterRequestTypes = new List<int>();
                List<string> tableNams = new List<string>();
                tableNams = new List<string>
                {
                    "WF_NewJobRequestCondition",
                    "WF_NewJobRequest",
                };
                // Every call in this method passes true, so master tables absent from the database
                // are skipped rather than reported.
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.NewJobRequest, true);
                tableNams = new List<string>
                {
                    "WF_MonthlyEffectsRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.MonthlyEffectsRequest, true);
                tableNams = new List<string>
                {
                    "WF_BonusesRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.BonusesRequest, true);
                tableNams = new List<string>
                {
                    "WF_MaintenancesRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.MaintenancesRequest, true);
                tableNams = new List<string>
                {
                    "WF_VehiclesRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.VehiclesRequest, true);
                tableNams = new List<string>
                {
                    "WF_GeneralsRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.GeneralRequest, true);
                tableNams = new List<string>
                {
                    "WF_TransferRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.TransferRequest, true);
                tableNams = new List<string>
                {
                    "WF_StoreTransactionRequestsDetails",
                    "WF_StoreTransactionRequests",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.StoreTransactionRequest, true);
                tableNams = new List<string>
                {
                    "WF_ResidenceRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.ResidenceRequest, true);
                tableNams = new List<string>
                {
                    "WF_FinancialPaymentRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.FinancialPaymentRequest, true);
                tableNams = new List<string>
                {
                    "WF_FinancialPaymentHrRequestDetails",
                    "WF_FinancialPaymentHrRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.FinancialPaymentHrRequest, true);
                tableNams = new List<string>
                {
                    "WF_ChangeEmployeeDataRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.ChangeEmployeeDataRequest, true);
                tableNams = new List<string>
                {
                    "WF_ReimbursementRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.ReimbursementRequest, true);
                tableNams = new List<string>
                {
                    "WF_HireCandidateRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.HireCandidateRequest, true);
                tableNams = new List<string>
                {
                    "WF_TaskForceRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.TaskForceRequest, true);
                tableNams = new List<string>
                {
                    "WF_NewSectionDepartRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.NewSectionDepartRequest, true);
                tableNams = new List<string>
                {
                    "WF_ChangeSectionDepartRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.ChangeSectionDepartRequest, true);
                tableNams = new List<string>
                {
                    "WF_MedicalInsuranceRequestFamilyMember",
                    "WF_MedicalInsuranceRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.MedicalInsuranceRequest, true);
                tableNams = new List<string>
                {
                    "WF_ScholarshipRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.ScholarshipRequest, true);
                tableNams = new List<string>
                {
                    "WF_PrintBusinessCardRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.PrintBusinessCardRequest, true);
                tableNams = new List<string>
                {
                    "WF_BackToWorkRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.BackToWorkRequest, true);
                tableNams = new List<string>
                {
                    "WF_IntroductionletterRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.IntroductionletterRequest, true);
                tableNams = new List<string>
                {
                    "WF_MedicalInquiryRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.MedicalInquiryRequest, true);
                tableNams = new List<string>
                {
                    "WF_ReimbursementRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.ReimbursementRequest, true);
                tableNams = new List<string>
                {
                    "WF_TimeSheetRequestDetail",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.TimeSheetRequest, true);
                tableNams = new List<string>
                {
                    "WF_TargetRequest",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.TargetRequest, true);
                tableNams = new List<string>
                {
                    "WF_PurchasesRequestDetails",
                    "WF_PurchasesRequests",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.PurchasesRequest, true);
                tableNams = new List<string>
                {
                    "WF_ConslidatedPurchasesRequestDetails",
                    "WF_ConslidatedPurchasesRequests",
                };
                ExecuteQuery(masterRequestTypes, tableNams, (int)DAL.WorkFlow.RequestTypes.ConslidatedPurchasesRequest, true);
                // The Academic block has its own try, so its failure adds a message but does not
                // stop the master request tables below from being cleared.
                try
                {
                    var appModuleRepository = new AppModuleRepository(ConnectionString, Language);
                    var configParameterRepository = new ConfigParameterRepository(ConnectionString, Language);
                    // Only the codes of licensed modules are kept, for the Contains test below.
                    var modules = (from p in appModuleRepository.GetLicensedAppModules()
                                   select p.AppModuleCode)
                                   .ToList();
                    var isApiWorked = configParameterRepository.GetById("ApiWorked");
                    var strSql = new StringBuilder();
                    // Both must hold: the Academic module is licensed and the ApiWorked setting
                    // converts to true. For a text value, Convert.ToBoolean accepts only True or
                    // False in any case and throws on anything else, which lands in the catch
                    // below.
                    if (modules.Contains((int)Models.WorkFlow.Modules.Academic)
                        && Convert.ToBoolean(isApiWorked.ConfigValue)
                    )
                    {
                        // Same existence guard as ExecuteQuery's master mode, written out per
                        // table; T-SQL accepts Delete without From.
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_Awards') BEGIN Delete  Academic_Awards  END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_CoExtraCurricularActivitiesOutComeTypes') BEGIN Delete  Academic_CoExtraCurricularActivitiesOutComeTypes END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_CoExtraCurricularActivities') BEGIN Delete  Academic_CoExtraCurricularActivities  END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_PgsupervisionPublications') BEGIN Delete  Academic_PgsupervisionPublications  END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_Pgsupervision') BEGIN Delete  Academic_Pgsupervision  END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_Committees') BEGIN Delete  Academic_Committees END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_CoursesDoctors') BEGIN Delete  Academic_CoursesDoctors END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_GraduationProjects') BEGIN Delete  Academic_GraduationProjects  END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_ProfDevCommunityServices') BEGIN Delete  Academic_ProfDevCommunityServices  END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_Publications') BEGIN Delete  Academic_Publications END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_ResearchProfile') BEGIN Delete  Academic_ResearchProfile END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_ScientificActivities') BEGIN Delete  Academic_ScientificActivities  END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_Sponsers') BEGIN Delete  Academic_Sponsers  END ");
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'Academic_StructInstCapBuildExpansions') BEGIN Delete  Academic_StructInstCapBuildExpansions END ");
                        // All fourteen guarded statements run in one batch on a new connection.
                        using (IDbConnection cn = new SqlConnection(ConnectionString))
                        {
                            cn.Execute(strSql.ToString());
                        }
                    }
                }
                catch (Exception)
                {
                    error = 1;
                    // This message is fixed English text, not a resource string like the other
                    // step messages.
                    erorrCollectionMasage.Add("Error When DeLete Academic tabls Data");
                }


                try
                {
                    // The shared master request tables are cleared last, after every master
                    // request type group above.
                    tableNams = new List<string>
                    {
                        "WF_MasterRequestsSignature",
                        "WF_MasterRequestsFiles",
                        "WF_MasterRequestsCondition",
                        "WF_MasterRequests",
                    };
                    var strSql = new StringBuilder();
                    foreach (var table in tableNams)
                    {
                        // Same guarded form as ExecuteQuery with isMasterB true, built inline so a
                        // failure adds a message instead of a request type id.
                        strSql.AppendLine("IF EXISTS (SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = N'" + table + "') BEGIN Delete From  " + table + " END ");
                    }
                    using (IDbConnection cn = new SqlConnection(ConnectionString))
                    {
                        cn.Execute(strSql.ToString());
                    }
                }
                catch (Exception)
                {
                    error = 1;
                    erorrCollectionMasage.Add(ValidationMessageRes.MsgCantDeleteMasterReqTableData);
                }

            }
            catch (Exception)
            {
                // No message is added here, so a failure reaching this catch is visible to the
                // caller only through ids already placed in masterRequestTypes.
                error = 1;
            }
        }
    }
}
