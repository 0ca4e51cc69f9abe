/*
 * Exercises the workflow request and signature models in memory, with no database. Each case
 * builds the server-side Api model and its ApiClient counterpart the same way and expects
 * identical results. The cases cover the factories that stamp creator, modifier, canceller and
 * signer with a fixed time and Hijri string, and the edit lock. They also cover the pending
 * approver and display names derived from loaded navigations, time-sheet totals, resource-backed
 * labels, and the validation attributes on track models and Hijri dates. Shared builders produce
 * one signed and two waiting signers, so the pending and approval cases read from the same list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Models.Base;
using Models.WorkFlow;
using Models.WorkFlow.ApiDto;
using Models.WorkFlow.ClientRequestsDto;
using Models.WorkFlow.RecruitRequests.Dto;
using Models.WorkFlow.RecruitRequests.Resources;
using Xunit;

namespace Tests
{
    public class ModelsWorkFlowTests
    {
        /// <summary>
        /// A fixed time with hour 14 makes the signature time checkable as 14:05:09 and lets the
        /// date assertions compare exactly.
        /// </summary>
        private static readonly DateTime At = new DateTime(2024, 3, 5, 14, 5, 9);

        // Signer 1 has signed; signers 2 and 3 are still waiting (Turn 0, Approved 0).
        private static ApiSecurityUserModel User(int code) => new ApiSecurityUserModel
        {
            SecurityUserCode = code, UserName = "user" + code, Name = "User " + code, Arabic_Name = "مستخدم " + code,
            EmployeeCodeNavigation = new Models.BasicData.EmployeeModel { Name = "Emp " + code, Arabic_Name = "موظف " + code }
        };

        /// <summary>
        /// The order matters for the pending approver: users 2 and 3 both wait, and the expected
        /// pending signer is user 2, the first of them.
        /// </summary>
        private static List<ApiMasterRequestsSignatureModel> Signatures() => new List<ApiMasterRequestsSignatureModel>
        {
            new ApiMasterRequestsSignatureModel { UserCode = 1, Turn = 1, Approved = 1, UserCodeNavigation = User(1) },
            new ApiMasterRequestsSignatureModel { UserCode = 2, Turn = 0, Approved = 0, UserCodeNavigation = User(2) },
            new ApiMasterRequestsSignatureModel { UserCode = 3, Turn = 0, Approved = 0, UserCodeNavigation = User(3) },
        };

        /// <summary>
        /// Copies the same three signers into the client type, sharing the same user objects, so
        /// both models see identical data.
        /// </summary>
        private static List<ApiClientMasterRequestsSignatureModel> ClientSignatures() => Signatures().ConvertAll(s =>
            new ApiClientMasterRequestsSignatureModel { UserCode = s.UserCode, Turn = s.Turn, Approved = s.Approved, UserCodeNavigation = s.UserCodeNavigation });

        [Theory]
        [InlineData(null, 0)]
        [InlineData(42, 42)]
        public void CreateFactory_StartsDraftStampedWithClientTime(int? employeeCode, int expectedEmployee)
        {
            // Uses creator 7 and an optional employee code. A null employee code comes back as 0,
            // as the tuple below expects.
            var api = ApiMasterRequestsModel.CreateFactory(7, employeeCode, At, "1445/08/24");
            var client = ApiClientMasterRequestsModel.CreateFactory(7, employeeCode, At, "1445/08/24");
            foreach (var r in new[] { (api.MainType, api.DepartmentApproval, api.CreatedBy, api.CreationDate, api.RequestDate, api.CreationDateHijri, api.RequestDateHijri, api.EmployeeCode),
                                      (client.MainType, client.DepartmentApproval, client.CreatedBy, client.CreationDate, client.RequestDate, client.CreationDateHijri, client.RequestDateHijri, client.EmployeeCode) })
            {
                // Both drafts start with MainType and DepartmentApproval 0, with creation and
                // request date set to the passed time and both Hijri dates set to the passed
                // string.
                Assert.Equal(((byte)0, (byte)0, 7, At, (DateTime?)At, "1445/08/24", "1445/08/24", (int?)expectedEmployee), r);
            }
        }

        [Theory]
        [InlineData(7, 0, 0, Languages.ar, false, "مسار")]
        [InlineData(7, 0, 0, Languages.English, false, "Track")]
        [InlineData(8, 0, 0, Languages.Arabic, true, "مسار")]
        [InlineData(7, 1, 0, Languages.Arabic, true, "مسار")]
        [InlineData(7, 0, 1, Languages.English, true, "Track")]
        [InlineData(7, 0, 2, Languages.English, true, "Track")]
        public void SetFactoryBeforeEdit_StampsModifierAndLocksUnlessCreatorsUntouchedDraft(int user, byte mainType, byte approved, Languages language, bool cantEdit, string trackName)
        {
            // The Arabic and English track names differ, so the chosen language shows in
            // TrackName. Languages.ar and Languages.Arabic both pick the Arabic name.
            var track = new ApiTrackModel { TrackName = "مسار", TrackNameEn = "Track" };
            // A single signature carries the approval state. Approved values of 1 and 2 both lock
            // the request.
            var api = new ApiMasterRequestsModel { CreatedBy = 7, MainType = mainType, TrackCodeNavigation = track, WfMasterRequestsSignatures = new List<ApiMasterRequestsSignatureModel> { new ApiMasterRequestsSignatureModel { Approved = approved } } };
            var client = new ApiClientMasterRequestsModel { CreatedBy = 7, MainType = mainType, TrackCodeNavigation = track, WfMasterRequestsSignatures = new List<ApiClientMasterRequestsSignatureModel> { new ApiClientMasterRequestsSignatureModel { Approved = approved } } };

            // Only user 7, on a MainType 0 request whose signature is still 0, stays editable.
            // Another user, MainType 1 or any approval sets CantEdit.
            api.SetFactoryBeforeEdit(user, At, "1445/08/24", language);
            client.SetFactoryBeforeEdit(user, At, "1445/08/24", language);

            // Besides setting the lock, the call stamps ModifiedBy, ModificationDate and
            // ModificationDateHijri, and leaves EmployeeCode at 0 although the test never set it.
            Assert.Equal((cantEdit, trackName, (int?)user, (DateTime?)At, "1445/08/24", (int?)0), (api.CantEdit, api.TrackName, api.ModifiedBy, api.ModificationDate, api.ModificationDateHijri, api.EmployeeCode));
            Assert.Equal((cantEdit, trackName, (int?)user, (DateTime?)At, "1445/08/24", (int?)0), (client.CantEdit, client.TrackName, client.ModifiedBy, client.ModificationDate, client.ModificationDateHijri, client.EmployeeCode));
        }

        [Fact]
        public void CreateFactoryForCancelRequest_PointsAtCancelledRequestWithCancellersStamp()
        {
            var api = new ApiMasterRequestsModel { MasterRequestCode = 1, CreatedBy = 2 };
            var client = new ApiClientMasterRequestsModel { MasterRequestCode = 1, CreatedBy = 2 };
            // The existing code 1 and creator 2 are overwritten: the new request points at request
            // 55 and is stamped with canceller 9. The client overload also takes a section code.
            api.CreateFactoryForCancelRequest(55, 9, At, "1445/08/24");
            client.CreateFactoryForCancelRequest(55, 9, At, "1445/08/24", "0101");
            Assert.Equal(((int?)55, 9, At, "1445/08/24"), (api.MasterRequestCode, api.CreatedBy, api.CreationDate, api.CreationDateHijri));
            Assert.Equal(((int?)55, 9, At, "1445/08/24", "0101"), (client.MasterRequestCode, client.CreatedBy, client.CreationDate, client.CreationDateHijri, client.SectionCode));
        }

        [Theory]
        [InlineData(0, 0, true, "Emp 2", "موظف 2", 2)]
        [InlineData(0, 1, true, "User 2", "مستخدم 2", 2)]
        [InlineData(1, 0, true, "", "", null)]
        [InlineData(0, 0, false, null, null, null)]
        public void PendingApprover_IsFirstWaitingSigner(byte departmentApproval, byte displayUserName, bool anyWaiting, string name, string nameAr, int? code)
        {
            var type = new ApiRequestTypeModel { DisplayUserName = displayUserName };
            // GetRange(0, 1) keeps only signer 1, who has signed, so nobody is left waiting.
            var signatures = anyWaiting ? Signatures() : Signatures().GetRange(0, 1);
            var clientSignatures = anyWaiting ? ClientSignatures() : ClientSignatures().GetRange(0, 1);
            var api = new ApiMasterRequestsModel { DepartmentApproval = departmentApproval, RequestTypeCodeNavigation = type, WfMasterRequestsSignatures = signatures };
            var client = new ApiClientMasterRequestsModel { DepartmentApproval = departmentApproval, RequestTypeCodeNavigation = type, WfMasterRequestsSignatures = clientSignatures };

            // With DepartmentApproval 0, waiting user 2 is named by the employee name, or by the
            // user's own name when DisplayUserName is 1. DepartmentApproval 1 gives empty strings
            // and no code, and with no waiter the names are null. HaveAnyApproval is true
            // throughout because signer 1 approved.
            Assert.Equal((name, nameAr, code, true), (api.UserPendingName, api.UserPendingNameAr, api.UserPendingCode, api.HaveAnyApproval));
            Assert.Equal((name, nameAr, code, true), (client.UserPendingName, client.UserPendingNameAr, client.UserPendingCode, client.HaveAnyApproval));
        }

        [Fact]
        public void HaveAnyApproval_IsFalseWithoutSignaturesOrWhenAllPending()
        {
            // Having no signature list at all counts as no approval rather than failing.
            Assert.False(new ApiMasterRequestsModel().HaveAnyApproval);
            // GetRange(1, 2) leaves only the two waiting signers, so nothing is approved.
            Assert.False(new ApiMasterRequestsModel { WfMasterRequestsSignatures = Signatures().GetRange(1, 2) }.HaveAnyApproval);
            // Without signatures the pending name is an empty string, unlike the null of the
            // no-waiter case above.
            Assert.Equal(string.Empty, new ApiMasterRequestsModel().UserPendingName);
            Assert.Null(new ApiClientMasterRequestsModel().UserPendingCode);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void DisplayNames_ComeFromNavigationsAndAreEmptyWhenNotLoaded(bool loaded)
        {
            // When loaded, DepartmentApprovalName takes the status's English name and
            // DepartmentApprovalNameAr its Arabic name. When the navigations are null, each
            // display name is an empty string.
            var status = loaded ? new ApiRequestStatusModel { RequestStatusName = "معتمد", RequestStatusNameEn = "Approved" } : null;
            var employee = loaded ? new Models.BasicData.EmployeeModel { Name = "Ali", Arabic_Name = "علي" } : null;
            var api = new ApiMasterRequestsModel
            {
                WfRequestStatus = status, EmployeeCodeNavigation = employee,
                CostCenterNavigation = loaded ? new WFCostCenterModel { Name = "Sales", Arabic_Name = "المبيعات" } : null
            };
            // The client model takes an ApiEmployeeModel where the Api model takes an
            // EmployeeModel, and only the Api model's cost center is checked below.
            var client = new ApiClientMasterRequestsModel
            {
                WfRequestStatus = status,
                EmployeeCodeNavigation = loaded ? new ApiEmployeeModel { Name = "Ali", Arabic_Name = "علي" } : null
            };
            // CreatedByUser reads the signer's own Name ("User 4"), not the linked employee's
            // name.
            var signature = new ApiMasterRequestsSignatureModel { UserCodeNavigation = loaded ? User(4) : null };
            var clientSignature = new ApiClientMasterRequestsSignatureModel { UserCodeNavigation = loaded ? User(4) : null };

            string[] expected = loaded
                ? new[] { "Approved", "معتمد", "Ali", "علي", "User 4", "مستخدم 4" }
                : new[] { "", "", "", "", "", "" };
            Assert.Equal(expected, new[] { api.DepartmentApprovalName, api.DepartmentApprovalNameAr, api.EmployeeName, api.EmployeeNameAr, signature.CreatedByUser, signature.CreatedByUserAr });
            Assert.Equal(expected, new[] { client.DepartmentApprovalName, client.DepartmentApprovalNameAr, client.EmployeeName, client.EmployeeNameAr, clientSignature.CreatedByUser, clientSignature.CreatedByUserAr });
            Assert.Equal(loaded ? ("Sales", "المبيعات") : ("", ""), (api.CostCenterNameEn, api.CostCenterNameAr));
        }

        [Theory]
        [InlineData(new double[0], new int[0], 0d, 0)]
        [InlineData(new[] { 2.5, 4 }, new[] { 3, 5 }, 6.5, 3)]
        public void TimeSheetTotals_SumAmountsAndTakeFirstCalculationCode(double[] amounts, int[] codes, double total, int code)
        {
            // TimeSheetAmount sums the detail amounts (2.5 + 4 = 6.5), and
            // TimeSheetCalculatedByCode takes the first detail's code (3, not 5). An empty list
            // gives 0 and 0.
            var request = new ApiMasterRequestsModel { TimeSheetRequestDetail = new List<TimeSheetRequestDetailModel>() };
            for (var i = 0; i < amounts.Length; i++)
                request.TimeSheetRequestDetail.Add(new TimeSheetRequestDetailModel { Amount = amounts[i], CalculatedByCode = codes[i] });
            Assert.Equal((total, code), (request.TimeSheetAmount, request.TimeSheetCalculatedByCode));
            // A model whose detail list was never set also yields 0 and 0.
            Assert.Equal((0d, 0), (new ApiMasterRequestsModel().TimeSheetAmount, new ApiMasterRequestsModel().TimeSheetCalculatedByCode));
        }

        [Fact]
        public void SignatureFactories_SetKeysThenStampTheSigner()
        {
            // Only the two keys are set: UserCode stays 0 and Turn stays null until the signer is
            // stamped.
            var api = ApiMasterRequestsSignatureModel.CreateFactory(3, 10);
            var client = ApiClientMasterRequestsSignatureModel.CreateFactory(3, 10);
            Assert.Equal((3, 10, 0, (int?)null), (api.MasterRequestSignatureCode, api.MasterRequestCode, api.UserCode, api.Turn));
            Assert.Equal((3, 10, 0, (int?)null), (client.MasterRequestSignatureCode, client.MasterRequestCode, client.UserCode, client.Turn));

            // Stamping sets the date, the time as 24-hour text, the Hijri date, signer 7, Turn 1
            // and request type 12.
            api.SetFactorBeforeSaveSig(At, "1445/08/24", 7, 12);
            client.SetFactorBeforeSaveSig(At, "1445/08/24", 7, 12);
            Assert.Equal(((DateTime?)At, "14:05:09", "1445/08/24", 7, (int?)1, 12), (api.SignatureDate, api.SignatureTime, api.SignatureDateHijri, api.UserCode, api.Turn, api.RequestTypeCode));
            Assert.Equal(((DateTime?)At, "14:05:09", "1445/08/24", 7, (int?)1, 12), (client.SignatureDate, client.SignatureTime, client.SignatureDateHijri, client.UserCode, client.Turn, client.RequestTypeCode));
        }

        [Theory]
        [InlineData(0, "user5 - Emp 5", "user5 - موظف 5")]
        [InlineData(1, "user5 - User 5", "user5 - مستخدم 5")]
        public void SignatureUserName_ShowsEmployeeNameWhenRequestTypeSaysSo(byte displayUserName, string name, string nameAr)
        {
            var type = new ApiRequestTypeModel { DisplayUserName = displayUserName };
            // UserName joins the login name and a display name with " - ". DisplayUserName 0 uses
            // the employee name and 1 uses the user's own name, with the request type reached
            // through the master request navigation.
            var api = new ApiMasterRequestsSignatureModel { UserCodeNavigation = User(5), MasterRequestCodeNavigation = new ApiMasterRequestsModel { RequestTypeCodeNavigation = type } };
            var client = new ApiClientMasterRequestsSignatureModel { UserCodeNavigation = User(5), MasterRequestCodeNavigation = new ApiClientMasterRequestsModel { RequestTypeCodeNavigation = type } };
            Assert.Equal((name, nameAr), (api.UserName, api.UserNameAr));
            Assert.Equal((name, nameAr), (client.UserName, client.UserNameAr));
            // With no navigations the name is empty, not null.
            Assert.Equal(string.Empty, new ApiMasterRequestsSignatureModel().UserName);
        }

        [Fact]
        public void SignatureHelpers_StatusInverseAndRequestDates()
        {
            var status = new ApiRequestStatusModel { RequestStatusName = "مرفوض", RequestStatusNameEn = "Refused" };
            // StatusName is the Arabic status name and StatusNameEn the English one.
            Assert.Equal(("مرفوض", "Refused"), (new ApiMasterRequestsSignatureModel { WfRequestStatus = status }.StatusName, new ApiMasterRequestsSignatureModel { WfRequestStatus = status }.StatusNameEn));
            // A RecommendationTypeCode of 2 blanks StatusName even when a status is loaded.
            Assert.Equal("", new ApiMasterRequestsSignatureModel { WfRequestStatus = status, RecommendationTypeCode = 2 }.StatusName);
            // Without a status, the English name is null rather than empty.
            Assert.Null(new ApiMasterRequestsSignatureModel().StatusNameEn);
            // IsInverse is true for any non-empty inverse comment and false for an empty one.
            Assert.True(new ApiMasterRequestsSignatureModel { SignatureCommentInverse = "x" }.IsInverse);
            Assert.False(new ApiMasterRequestsSignatureModel { SignatureCommentInverse = "" }.IsInverse);

            var requestDate = new DateTime(2024, 1, 2);
            // The signature exposes its master request's request and creation dates.
            var signature = new ApiMasterRequestsSignatureModel { MasterRequestCodeNavigation = new ApiMasterRequestsModel { RequestDate = requestDate, CreationDate = At } };
            var clientSignature = new ApiClientMasterRequestsSignatureModel { MasterRequestCodeNavigation = new ApiClientMasterRequestsModel { RequestDate = requestDate, CreationDate = At } };
            Assert.Equal((requestDate, At, requestDate, At), (signature.MasterRequestDate, signature.MasterCreationDate, clientSignature.MasterRequestDate, clientSignature.MasterCreationDate));

            // Air-ticket signatures pass through the ticket's from date, to date and creation date
            // the same way.
            var ticket = new AirTicketRequestSignatureModel { AirTicketRequestCodeNavigation = new AirTicketRequestModel { TicketFromDate = requestDate, TicketToDate = requestDate.AddDays(9), CreationDate = At } };
            Assert.Equal((requestDate, requestDate.AddDays(9), At), (ticket.TicketFromDate, ticket.TicketToDate, ticket.CreationDate));

            // Without the navigation the dates fall back to the current time.
            var before = DateTime.Now;
            // Reading the clock before and after the call makes the fallback to the current time
            // testable without a fixed clock.
            var unloaded = new AirTicketRequestSignatureModel();
            Assert.InRange(unloaded.TicketToDate, before, DateTime.Now);
            Assert.InRange(new ApiMasterRequestsSignatureModel().MasterRequestDate, before, DateTime.Now);
            Assert.InRange(new ApiClientMasterRequestsSignatureModel().MasterCreationDate, before, DateTime.Now);
        }

        [Theory]
        [InlineData(true, 0, true)]
        [InlineData(true, 1, false)]
        [InlineData(true, 2, false)]
        [InlineData(false, 0, false)]
        public void CanTakeAction_OnlyWhenEditingBeforeAnyApproval(bool isEdit, byte approved, bool expected)
        {
            // The grid model takes HaveAnyApproval as a plain value, while the client model works
            // it out from its signatures. Both allow actions only while editing a request that
            // nobody has approved.
            var grid = new WfMasterRequestOutPutGridModel { IsEdit = isEdit, HaveAnyApproval = approved != 0 };
            var client = new ApiClientMasterRequestsModel { IsEdit = isEdit, WfMasterRequestsSignatures = new List<ApiClientMasterRequestsSignatureModel> { new ApiClientMasterRequestsSignatureModel { Approved = approved } } };
            Assert.Equal((expected, expected), (grid.CanTakeAction, client.CanTakeAction));
        }

        [Theory]
        [InlineData("BudgetLabel", "Budget")]
        [InlineData("PYearLabel", "Year")]
        [InlineData("PeriodRequired", "Period is Required")]
        [InlineData("BudgetRange", "Must be Less than or Equal on {1}")]
        public void ManpowerBudgetRequestRes_ReadsStringsFromItsResources(string key, string text)
        {
            // The strings are static properties, read here by reflection, and must match the
            // resource manager's text. The {1} placeholder comes back as literal text.
            Assert.Equal(text, typeof(ManpowerBudgetRequestRes).GetProperty(key).GetValue(null));
            Assert.Equal(text, ManpowerBudgetRequestRes.ResourceManager.GetString(key));
        }

        [Fact]
        public void ManpowerBudgetRequestFields_LabelsResolveThroughResources()
        {
            // GetName is used rather than the Name property, so a resource-backed label yields its
            // text rather than its key.
            string Label(string property) => typeof(ManpowerBudgetRequestFields).GetProperty(property).GetCustomAttribute<DisplayAttribute>().GetName();
            Assert.Equal(("Budget", "Year", "Period"), (Label("Budget"), Label("PYear"), Label("Period")));
        }

        [Fact]
        public void EmployeeTracks_RequireTheirRequestType()
        {
            // Both track types fail validation when only TrackId is set, with exactly one error,
            // on RequestTypeId.
            foreach (var track in new object[] { new ApiEmployeeTrackModel { TrackId = 1 }, new ApiOtherEmployeeTrackModel { TrackId = 1 } })
            {
                var errors = new List<System.ComponentModel.DataAnnotations.ValidationResult>();
                // The last argument asks the validator to check every validation attribute, not
                // only Required.
                Assert.False(Validator.TryValidateObject(track, new ValidationContext(track), errors, true));
                Assert.Equal("RequestTypeId", Assert.Single(Assert.Single(errors).MemberNames));
            }
        }

        [Theory]
        [InlineData(null, true)]
        [InlineData("1445/09/01", true)]
        [InlineData("01-09-1445", true)]
        [InlineData("1445/13/01", false)]
        [InlineData("1445/09/31", false)]
        [InlineData("2024-03-05T00:00", false)]
        public void HijriDate_AcceptsExistingHijriDates(string value, bool valid)
        {
            // Null passes, and both year-first with slashes and day-first with dashes pass. Month
            // 13 fails, as does day 31, since Hijri months have at most 30 days. A Gregorian ISO
            // timestamp also fails.
            Assert.Equal(valid, new HijriDateAttribute().IsValid(value));
        }
    }
}
