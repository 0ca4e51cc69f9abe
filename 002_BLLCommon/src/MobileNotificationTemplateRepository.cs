/*
 * Reads and writes mobile notification template rows through an Entity Framework context that each
 * repository instance creates and owns, converting between entities and models with AutoMapper's
 * static Mapper. The query methods return mapped models. Add, Edit and Delete each save at once
 * and store the SaveChanges count in the inherited OperationResult. The context is released only
 * through Dispose, so each instance should be disposed after use. A separate lookup turns a
 * request type number into a fresh, empty fields object for that kind of request.
 */
using AutoMapper;
using BLL.Base;
using DAL.Common;
using Models.Base;
using Models.Common;
using Models.WorkFlow;
using DALTATOArchitectureBase.Paging;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using DALTATOArchitectureBase.ExtensionMethods;

namespace BLL.Common
{
    public class MobileNotificationTemplateRepository : BaseRepository, IRepository<MobileNotificationTemplateModel, int>, IDisposable
    {
        /// <summary>
        /// Set at the end of Dispose(bool) so that a second Dispose call does not dispose the
        /// context again.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// One context serves every method for the repository's lifetime, so entities loaded by one
        /// call stay tracked and are reused by later calls on the same instance.
        /// </summary>
        private readonly CommonEntities dbContext;

        /// <summary>
        /// The same connection string goes to the base class and to the context this repository
        /// owns.
        /// </summary>
        public MobileNotificationTemplateRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            dbContext = new CommonEntities(connectionString);
        }

        /// <summary>
        /// The context is only released when disposing is true, which is how the public Dispose
        /// calls it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                    dbContext.Dispose();
            }
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector that no finalization is needed, since the resources are
            // already released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The request type filter is passed to WhereIf with the condition requestTypeCode != null,
        /// so a null code leaves the table unfiltered. The paged query result is then mapped as a
        /// whole into a model PagingResult.
        /// </summary>
        public PagingResult<MobileNotificationTemplateModel> GetAll(PagingRequest pagingRequest, int? requestTypeCode)
        {
            var query = (dbContext.MobileNotificationTemplates).WhereIf(requestTypeCode != null, p => p.RequestTypeCode == requestTypeCode)
                .ToPagingResult(pagingRequest);
            var mobileNotificationTemplatesRsult = Mapper.Map<PagingResult<MobileNotificationTemplateModel>>(query);
            return mobileNotificationTemplatesRsult;
        }

        /// <summary>
        /// Loads the whole table into memory with no filter or paging before mapping.
        /// </summary>
        public List<MobileNotificationTemplateModel> GetAll()
        {
            var mobileNotificationTemplates = dbContext.MobileNotificationTemplates.ToList();
            var mobileNotificationTemplatesRsult = Mapper.Map<List<MobileNotificationTemplateModel>>(mobileNotificationTemplates);
            return mobileNotificationTemplatesRsult;
        }
        public MobileNotificationTemplateModel GetById(int id)
        {
            // Single throws when no template has this code, and also when more than one does.
            var mobileNotificationTemplate = (from p in dbContext.MobileNotificationTemplates where p.MobileNotificationTemplateCode == id select p).Single();
            return Mapper.Map<MobileNotificationTemplate, MobileNotificationTemplateModel>(mobileNotificationTemplate);
        }

        public MobileNotificationTemplateModel GetTemplateByNotificationTypeForRequest(int notificationType, int requestTypeCode)
        {
            // FirstOrDefault has no ordering, so if several templates share the notification type
            // and request type, any one of them may come back. If none matches, the entity is null
            // and that null is what gets mapped.
            var mobileNotificationTemplate = (from p in dbContext.MobileNotificationTemplates where p.MobileNotificationTypeCode == notificationType && p.RequestTypeCode == requestTypeCode select p).FirstOrDefault();
            return Mapper.Map<MobileNotificationTemplate, MobileNotificationTemplateModel>(mobileNotificationTemplate);
        }

        /// <summary>
        /// After SaveChanges the entity holds its saved key. When the database generates the key,
        /// the method returns the new code.
        /// </summary>
        public int Add(MobileNotificationTemplateModel model)
        {
            var mobileNotificationTemplate = Mapper.Map<MobileNotificationTemplateModel, MobileNotificationTemplate>(model);
            dbContext.MobileNotificationTemplates.Add(mobileNotificationTemplate);
            OperationResult = dbContext.SaveChanges();
            return mobileNotificationTemplate.MobileNotificationTemplateCode;
        }

        public void Edit(MobileNotificationTemplateModel model)
        {
            // Loads the tracked entity and then copies every model property whose name matches an
            // entity property onto it. Only values that differ are marked as modified, so
            // SaveChanges writes just those.
            var mobileNotificationTemplate = (from p in dbContext.MobileNotificationTemplates where p.MobileNotificationTemplateCode == model.MobileNotificationTemplateCode select p).Single();
            dbContext.Entry(mobileNotificationTemplate).CurrentValues.SetValues(model);
            OperationResult = dbContext.SaveChanges();
            // SaveChanges returns 0 when the model matched the stored row. The count is raised to
            // 1 so that an edit that changed nothing still leaves OperationResult nonzero.
            if (OperationResult == 0)
                OperationResult = 1;
        }
        public void Delete(int id)
        {
            // Single throws if the code is missing, so nothing is removed or saved in that case.
            var mobileNotificationTemplate = (from p in dbContext.MobileNotificationTemplates where p.MobileNotificationTemplateCode == id select p).Single();
            dbContext.MobileNotificationTemplates.Remove(mobileNotificationTemplate);
            OperationResult = dbContext.SaveChanges();
        }

        /// <summary>
        /// Returns every notification type row with no filter, mapped one to one into models.
        /// </summary>
        public List<MobileNotificationTypeModel> GetMobileNotificationTypes()
        {
            var MobileNotificationTypes = dbContext.MobileNotificationTypes.ToList();
            var MobileNotificationTypesResult = Mapper.Map<List<MobileNotificationType>, List<MobileNotificationTypeModel>>(MobileNotificationTypes);
            return MobileNotificationTypesResult;
        }

        /// <summary>
        /// Builds a new, empty fields object whose class depends on the request type. It is
        /// returned as object, so callers must check its runtime type. Several request types share
        /// one class. For example, CompDayRequest, CompensationRequest and OvertimeCompensation all
        /// yield CompensationRequestDayFields.
        /// </summary>
        public object GetDynamicFieldsByRequestType(int requestType)
        {
            object dynamicField;
            switch (requestType)
            {
                case (int)WFRequestType.CombinedVacation:
                    dynamicField = new CombinedVacationsRequestFields();
                    break;
                case (int)WFRequestType.Permission:
                    dynamicField = new PermissionRequestFields();
                    break;
                // Both overtime request types fall through to the same OverTimeRequestFields
                // class.
                case (int)WFRequestType.OvertimeRequest:
                case (int)WFRequestType.OverTimeRequestByEmployee:
                    dynamicField = new OverTimeRequestFields();
                    break;
                case (int)WFRequestType.AirTickets:
                    dynamicField = new AirTicketRequestFields();
                    break;
                case (int)WFRequestType.FingerPrintRequest:
                    dynamicField = new FingerPrintRequestFields();
                    break;
                case (int)WFRequestType.NewHireRequest:
                    dynamicField = new NewHireRequestFields();
                    break;
                case (int)WFRequestType.Resignation:
                    dynamicField = new ResignationRequestFields();
                    break;
                case (int)WFRequestType.CasualRequest:
                    dynamicField = new CasualRequestFields();
                    break;
                case (int)WFRequestType.LoanRequest:
                    dynamicField = new LoanRequestFields();
                    break;
                case (int)WFRequestType.Promotion:
                    dynamicField = new PromotionRequestFields();
                    break;
                case (int)WFRequestType.Maintenance:
                    dynamicField = new MaintenanceRequestFields();
                    break;
                case (int)WFRequestType.PenaltyRequest:
                    dynamicField = new PenaltyRequestFields();
                    break;
                case (int)WFRequestType.NewEmployees:
                    dynamicField = new NewEmployeesRequestFields();
                    break;
                case (int)WFRequestType.Bonus:
                    dynamicField = new BonusRequestFields();
                    break;
                case (int)WFRequestType.Vehicle:
                    dynamicField = new VehicleRequestFields();
                    break;
                case (int)WFRequestType.GeneralRequest:
                    dynamicField = new GeneralRequestFields();
                    break;
                case (int)WFRequestType.CompensationRequest:
                    dynamicField = new CompensationRequestDayFields();
                    break;
                case (int)WFRequestType.Purchases:
                    dynamicField = new PurchasesRequestFields();
                    break;
                case (int)WFRequestType.FinancialPayment:
                    dynamicField = new FinancialPaymentRequestFields();
                    break;
                case (int)WFRequestType.FinancialPaymentHr:
                    dynamicField = new FinancialPaymentHrRequestFields();
                    break;
                case (int)WFRequestType.NewSectionDepart:
                    dynamicField = new NewSectionDepartRequestFields();
                    break;
                case (int)WFRequestType.Scholarship:
                    dynamicField = new ScholarshipRequestFields();
                    break;
                case (int)WFRequestType.PrintBusinessCard:
                    dynamicField = new PrintBusinessCardRequestFields();
                    break;
                case (int)WFRequestType.BackToWork:
                    dynamicField = new BackToWorkRequestFields();
                    break;
                case (int)WFRequestType.IntroductionLetter:
                    dynamicField = new IntroductionLetterRequestFields();
                    break;
                case (int)WFRequestType.MedicalInquiry:
                    dynamicField = new MedicalInquiryRequestFields();
                    break;
                case (int)WFRequestType.Reimbursement:
                    dynamicField = new ReimbursementRequestFields();
                    break;
                case (int)WFRequestType.HireCandidate:
                    dynamicField = new HireCandidateRequestFields();
                    break;
                case (int)WFRequestType.TaskForce:
                    dynamicField = new TaskForceRequestFields();
                    break;
                case (int)WFRequestType.TimeSheet:
                    dynamicField = new TimeSheetRequestFields();
                    break;
                // IndividualDevelopment uses TargetRequestFields, a class whose name does not
                // follow the request type name.
                case (int)WFRequestType.IndividualDevelopment:
                    dynamicField = new TargetRequestFields();
                    break;
                case (int)WFRequestType.DisclaimerRequest:
                    dynamicField = new DisclaimerRequestFields();
                    break;
                case (int)WFRequestType.ChangeDayOff:
                    dynamicField = new ChangeDayoffRequestFields();
                    break;
                case (int)WFRequestType.CompDayRequest:
                    dynamicField = new CompensationRequestDayFields();
                    break;
                case (int)WFRequestType.OvertimeCompensation:
                    dynamicField = new CompensationRequestDayFields();
                    break;
                case (int)WFRequestType.RequisitionForm:
                    dynamicField = new RequisitionFormRequestFields();
                    break;
                case (int)WFRequestType.Transfer:
                    dynamicField = new TransferRequestFields();
                    break;
                case (int)WFRequestType.NewJob:
                    dynamicField = new NewJobRequestFields();
                    break;
                case (int)WFRequestType.MonthlyEffects:
                    dynamicField = new MonthlyEffectsRequestFields();
                    break;
                case (int)WFRequestType.Inventory:
                    dynamicField = new StoreRequestFields();
                    break;
                case (int)WFRequestType.EmployeeHousing:
                    dynamicField = new ResidenceRequestFields();
                    break;
                case (int)WFRequestType.ChangeEmployeeData:
                    dynamicField = new ChangeEmployeeDataRequestFields();
                    break;
                case (int)WFRequestType.ChangeSectionDepart:
                    dynamicField = new ChangeSectionDepartRequestFields();
                    break;
                // Registering a new insured employee and updating that employee's data share one
                // fields class.
                case (int)WFRequestType.MedicalInsuranceRegisterEmployee:
                    dynamicField = new MedicalInsuranceRegisterRequestFields();
                    break;
                case (int)WFRequestType.MedicalInsuranceUpdateRegisterEmployeeData:
                    dynamicField = new MedicalInsuranceRegisterRequestFields();
                    break;
                case (int)WFRequestType.ConslidatedPurchases:
                    dynamicField = new ConslidatedPurchasesRequestFields();
                    break;
                case (int)WFRequestType.SocialCareInfo:
                    dynamicField = new SocialCareRequestFields();
                    break;
                // An unlisted request type yields a plain object with no properties rather than
                // null, so callers never receive null from this method.
                default:
                    dynamicField = new object();
                    break;
            }
            return dynamicField;
        }
    }
}
