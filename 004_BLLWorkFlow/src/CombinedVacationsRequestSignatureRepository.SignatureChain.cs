/*
 * Builds and stores the approval signature rows for combined vacation requests, their disclaimer
 * requests and their replacement employees by walking a workflow track's steps and resolving each
 * step to a concrete user. The two track-based save methods load a track and look up each step's
 * employee with GetEmployeeByUserType. Where GetDelegatorId returns a delegate, they use that
 * delegate instead. Ordered tracks resolve the first step strictly and then renumber the later
 * steps around any skipped ones, while unordered tracks treat every step alike. Resolved users are
 * appended to the caller's mail list, rows are written through a repository's AddRange, and
 * userIdz receives distinct user ids chosen through WhereIf. GetSignatureStepNumber reads back the
 * step of one stored signature.
 */
using BLL.Base;
using BLL.Personal;
using DAL.WorkFlow;
using Models.Base;
using Models.Base.Resources;
using Models.Personal;
using Models.WorkFlow;
using Models.WorkFlow.Resources;
using SSTArchitectureBase.ExtensionMethods;
using SSTWeb.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using IsolationLevel = System.Data.IsolationLevel;

namespace BLL.WorkFlow
{
    public partial class CombinedVacationsRequestSignatureRepository : BaseRepository, IWorkFlowSignatureRepository
    {
        /// <summary>
        /// Turns the disclaimer track into DisclaimerRequestSignatureModel rows and stores them.
        /// Rows are only built when isAdd is true, so with isAdd false nothing is written and true
        /// is returned after the checks. On the first unresolvable step it returns false with
        /// errorMessage set. lstMailAddresses is appended to rather than replaced, and userIdz is
        /// only reassigned when rows are saved.
        /// </summary>
        public bool SaveDisclaimerRequestSignatures(CombinedVacationsRequestModel model, bool isAdd,
            ref string errorMessage, ref List<EmployeeModel> lstMailAddresses, ref List<int> userIdz)
        {
            try
            {
                // A null DisclaimerTrackCode becomes 0 through GetValueOrDefault, so the lookup
                // still runs, with id 0.
                var track = new TrackRepository(ConnectionString, LanguageId).GetById(model.DisclaimerTrackCode.GetValueOrDefault());
                var employeeRepository = new EmployeeRepository(ConnectionString, LanguageId);
                //الويكلة العامة
                var empDelegation = new EmployeeDelegationRepositry(ConnectionString, LanguageId);

                var repDetailModels = new List<DisclaimerRequestSignatureModel>();
                // Counts the steps dropped so far; later rows subtract it from their StepNumber so
                // the stored steps stay consecutive. Example: for steps 1 to 4 where step 2 is
                // skippable and unresolved, skippable becomes 1, so step 3 is stored as 2 and step
                // 4 as 3.
                var skippable = 0;
                //سير المسار يكون حسب الدور
                if (track.IsOrdered)
                {
                    // Only the lowest-numbered step is resolved here. First throws if the track
                    // has no details, and the catch turns that into GeneralError.
                    var trackDetail = track.WF_TrackDetail.OrderBy(p => p.StepNumber).First();
                    var currentEmp = employeeRepository.GetEmployeeByUserType(model.EmployeeId, trackDetail.UserTypeId,
                        trackDetail.UserId, "", "");
                    // The first step of an ordered track has no skippable escape, so a missing
                    // user here fails the whole save.
                    if (currentEmp == null || currentEmp.UserId == 0)
                    {
                        errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                            trackDetail.UserTypeName);
                        return false;
                    }

                    //الويكلة العامة
                    var empDelegated = empDelegation.GetDelegatorId(model.AddDate, currentEmp.EmployeeCode,
                        RequestType.Disclaimer, model.EmployeeId);
                    // A delegation record with UserId 0 counts as a missing approver instead of
                    // falling back to the original employee.
                    if (empDelegated != null && empDelegated.UserId == 0)
                    {
                        errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                            trackDetail.UserTypeName);
                        return false;
                    }

                    // The delegate's activity is checked before the original employee's, so an
                    // inactive delegate reports MsgUserDelegatorNotActive even when the original
                    // employee is also inactive.
                    if (empDelegated != null && empDelegated.Active == 0)
                    {
                        errorMessage = string.Format(ValidationMessageRes.MsgUserDelegatorNotActive,
                            GetUserName(empDelegated.UserId), trackDetail.UserTypeName);
                        return false;
                    }

                    // The original employee must still be active even when an active delegate will
                    // sign in their place.
                    if (currentEmp.Active == 0)
                    {
                        errorMessage = string.Format(ValidationMessageRes.MsgUserNotActive,
                            GetUserName(currentEmp.UserId), trackDetail.UserTypeName);
                        return false;
                    }

                    // The delegate goes on the mail list when one exists, and this happens whether
                    // or not isAdd is true.
                    lstMailAddresses.Add(empDelegated ?? currentEmp);

                    if (isAdd)
                    {
                        //الويكلة العامة
                        var employeeCode = empDelegated?.UserId ?? currentEmp.UserId;
                        // The first step keeps its own StepNumber and is the only ordered row
                        // given Turn 0; every later step gets Turn 2.
                        repDetailModels.Add(new DisclaimerRequestSignatureModel
                        {
                            UserCode = employeeCode,
                            StepNumber = trackDetail.StepNumber,
                            Turn = 0,
                            Approved = 0,
                            RequestCode = (int)model.UnitNumber,
                            RequestTypeId = 11,
                            UserTypeCode = trackDetail.UserTypeId
                        });

                        // Later steps are taken in the collection's stored order without sorting.
                        // Each resolves against the requesting employee, and no delegation lookup
                        // is made for them.
                        foreach (var detailModel in track.WF_TrackDetail.Where(p => p.StepNumber > trackDetail.StepNumber))
                        {
                            var otherUser = employeeRepository.GetEmployeeByUserType(model.EmployeeId,
                                detailModel.UserTypeId, detailModel.UserId, "", "");

                            // A skippable step with no user raises skippable and adds no row; a
                            // required step aborts with its UserTypeName in the message.
                            if (otherUser == null || otherUser.UserId == 0)
                            {
                                if (detailModel.Skippable)
                                {
                                    skippable += 1;
                                    continue;
                                }

                                errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                                    detailModel.UserTypeName);
                                return false;
                            }

                            // Inactive users follow the same rule: a skippable step is dropped and
                            // renumbers the later ones, and a required step fails.
                            if (otherUser != null && otherUser.Active == 0)
                            {
                                if (detailModel.Skippable)
                                {
                                    skippable += 1;
                                    continue;
                                }

                                errorMessage = string.Format(ValidationMessageRes.MsgUserNotActive,
                                    GetUserName(otherUser.UserId), detailModel.UserTypeName);
                                return false;
                            }

                            // With IgnoreDuplicateUser set, a user who already holds a row is not
                            // added again, and skippable is not raised for that dropped step.
                            // Without the flag, the same user can appear at several steps.
                            if (otherUser != null && (!track.IgnoreDuplicateUser ||
                                                      !repDetailModels.Any(x => x.UserCode == otherUser.UserId)))
                            {
                                repDetailModels.Add(new DisclaimerRequestSignatureModel
                                {
                                    UserCode = otherUser.UserId,
                                    StepNumber = detailModel.StepNumber - skippable,
                                    Approved = 0,
                                    Turn = 2,
                                    RequestCode = (int)model.UnitNumber,
                                    RequestTypeId = 11,
                                    UserTypeCode = detailModel.UserTypeId
                                });
                            }

                        }
                    }
                }
                //سير المسار يكون بالتوازي (في وقت واحد)
                else
                {
                    // Unordered tracks resolve every step the same way, each with its own
                    // delegation lookup. Active is not checked for either the employee or the
                    // delegate here.
                    foreach (var trackDetail in track.WF_TrackDetail)
                    {
                        var currentEmp = employeeRepository.GetEmployeeByUserType(
                            model.EmployeeId, trackDetail.UserTypeId, trackDetail.UserId, "", "");
                        // Unlike the ordered path, even the first step in the collection can be
                        // skipped here when it is marked skippable.
                        if (currentEmp == null || currentEmp.UserId == 0)
                        {
                            if (trackDetail.Skippable)
                            {
                                skippable++;
                                continue;
                            }
                            errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                                trackDetail.UserTypeName);
                            return false;
                        }

                        //الويكلة العامة
                        var empDelegated = empDelegation.GetDelegatorId(model.AddDate, currentEmp.EmployeeCode,
                            RequestType.Disclaimer, model.EmployeeId);
                        // A delegation with UserId 0 counts as unresolved and can be skipped just
                        // like a missing user.
                        if (empDelegated != null && empDelegated.UserId == 0)
                        {
                            if (trackDetail.Skippable)
                            {
                                skippable++;
                                continue;
                            }
                            errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                                trackDetail.UserTypeName);
                            return false;
                        }

                        //الويكلة العامة
                        if (empDelegated != null && empDelegated.UserId > 0)
                        {
                            // A delegate with a positive UserId fully replaces the employee, both
                            // on the mail list and in the stored row.
                            currentEmp = empDelegated;
                        }

                        if (isAdd)
                        {
                            // In this path the mail list is filled only when isAdd is true.
                            lstMailAddresses.Add(currentEmp);
                            // Every parallel row gets Turn 0, and its StepNumber is shifted down
                            // by the steps skipped so far in collection order.
                            repDetailModels.Add(new DisclaimerRequestSignatureModel
                            {
                                UserCode = currentEmp.UserId,
                                StepNumber = trackDetail.StepNumber - skippable,
                                Approved = 0,
                                Turn = 0,
                                RequestCode = (int)model.UnitNumber,
                                RequestTypeId = 11,
                                UserTypeCode = trackDetail.UserTypeId
                            });
                        }
                    }
                }

                // Rows are written only when at least one was built. Otherwise true is returned
                // and userIdz keeps the value the caller passed in.
                if (repDetailModels.Any())
                {
                    var repository = new DisclaimerRequestSignatureRepository(ConnectionString, LanguageId);
                    repository.AddRange(repDetailModels);
                    // Computed after AddRange here. WhereIf receives track.IsOrdered together with
                    // a StepNumber 1 predicate, and Distinct collapses a user who holds several
                    // rows into one id.
                    userIdz = repDetailModels.WhereIf(track.IsOrdered, p => p.StepNumber == 1)
                        .Select(x => x.UserCode).Distinct().ToList();
                    // Success is read from the repository's OperationResult; a value of zero or
                    // less returns false without setting errorMessage.
                    return repository.OperationResult > 0;
                }

                return true;
            }
            catch (Exception exception)
            {
                // Any exception, including lookup failures and First on an empty track, is logged
                // in full and reported only as GeneralError. Entries already added to
                // lstMailAddresses stay there.
                LogInterface.WriteLog(exception.ToString(), LogInterface.LogCategory.Error, "Save Request Signatures Error");
                errorMessage = ValidationMessageRes.GeneralError;
                return false;
            }
        }

        /// <summary>
        /// Turns the vacation request's track into CombinedVacationsRequestSignatureModel rows and
        /// stores them, optionally replacing the request's earlier signatures. Rows are built when
        /// isAdd is true or when the replace flag is on, so an edit can rebuild the whole chain.
        /// Returns false with errorMessage on a failing step, on a track override that yields no
        /// details, or on any exception, and returns true when no rows were built.
        /// </summary>
        public bool SaveRequestSignatures(CombinedVacationsRequestModel vacationRequest, bool isAdd,bool sigISeleted, ref string errorMessage
            , ref List<EmployeeModel> lstMailAddresses, ref List<int> userIdz)
        {
            try
            {
                //لتحديد اذا كان عمل تعديل او لا

                var deleteSignatureAndAddInRequestModified = Convert.ToBoolean(AppBranchProperties.GetConfigParameter("WFDeleteSignatureAndAddInRequestModified").ConfigValue);

                if (sigISeleted)
                    deleteSignatureAndAddInRequestModified = true;

                var trackRepository = new TrackRepository(ConnectionString, LanguageId);
                TrackModel track;
                // Bridge requests ignore TrackCode and use the track id returned by
                // GetBridgeTrackId.
                if (vacationRequest.IsBridge)
                {
                    var id = trackRepository.GetBridgeTrackId();
                    track = trackRepository.GetById(id);
                }
                else
                {
                    track = trackRepository.GetById(vacationRequest.TrackCode);
                }

                // When the track caps the number of days and the request exceeds that cap,
                // OverrideTrackDetail supplies replacement details. For example, MaxDaysCount 10
                // with DaysCount 15 triggers it, but DaysCount 10 does not. A null WF_TrackDetail
                // afterwards means no track covers that length.
                if (track.IsMaxDays && track.MaxDaysCount < vacationRequest.DaysCount)
                {
                    track = trackRepository.OverrideTrackDetail(track, vacationRequest.DaysCount);
                    if (track.WF_TrackDetail == null)
                    {
                        errorMessage = CombinedVacationsRequestRes.VacationDaysCountNotHaveTrack;
                        return false;
                    }
                }
                var employeeRepository = new EmployeeRepository(ConnectionString, LanguageId);
                //الويكلة العامة
                var empDelegation = new EmployeeDelegationRepositry(ConnectionString, LanguageId);

                var repDetailModels = new List<CombinedVacationsRequestSignatureModel>();
                // Same renumbering counter as in the disclaimer save; it is only raised by skipped
                // steps after the first.
                var skippable = 0;
                //سير المسار يكون حسب الدور
                if (track.IsOrdered)
                {
                    // First throws on a track with no details, which ends in the catch as
                    // GeneralError.
                    var trackDetail = track.WF_TrackDetail.OrderBy(p => p.StepNumber).First();
                    var currentEmp = employeeRepository.GetEmployeeByUserType(vacationRequest.EmployeeId, trackDetail.UserTypeId,
                        trackDetail.UserId, "", "");
                    if (currentEmp == null || currentEmp.UserId == 0)
                    {
                        errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                            trackDetail.UserTypeName);
                        return false;
                    }

                    //الويكلة العامة
                    if (currentEmp != null)
                    {
                        // Here a positive delegate replaces currentEmp before the activity checks.
                        // The later currentEmp.Active test therefore examines the delegate, not
                        // the original employee.
                        var empDelegated = empDelegation.GetDelegatorId(vacationRequest.AddDate, currentEmp.EmployeeCode,
                            RequestType.Request, vacationRequest.EmployeeId);
                        if (empDelegated != null && empDelegated.UserId == 0)
                        {
                            errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                                trackDetail.UserTypeName);
                            return false;
                        }

                        if (empDelegated != null && empDelegated.UserId > 0)
                        {
                            currentEmp = empDelegated;
                        }

                        // Because currentEmp already points at the delegate, an inactive delegate
                        // is reported by this check before the one below runs.
                        if (empDelegated != null && empDelegated.Active == 0)
                        {
                            errorMessage = string.Format(ValidationMessageRes.MsgUserDelegatorNotActive,
                                GetUserName(empDelegated.UserId), trackDetail.UserTypeName);
                            return false;
                        }

                        if (currentEmp.Active == 0)
                        {
                            errorMessage = string.Format(ValidationMessageRes.MsgUserNotActive,
                             GetUserName(currentEmp.UserId), trackDetail.UserTypeName);
                            return false;

                        }

                    }

                    // Appended before the isAdd check, so an edit that does not rebuild signatures
                    // still yields a mail recipient.
                    lstMailAddresses.Add(currentEmp);


                    // An edit with the replace flag set rebuilds the full chain just like a new
                    // request.
                    if (isAdd || deleteSignatureAndAddInRequestModified)
                    {

                        if (currentEmp != null)
                        {
                            repDetailModels.Add(new CombinedVacationsRequestSignatureModel
                            {
                                UserId = currentEmp.UserId,
                                StepNumber = trackDetail.StepNumber,
                                Turn = 0,
                                Approved = 0,
                                VacationRequestId = vacationRequest.VacationRequestId.GetValueOrDefault(),
                                UserTypeCode = trackDetail.UserTypeId
                            });
                        }

                        // Later steps follow the same skip, renumber and IgnoreDuplicateUser rules
                        // as in SaveDisclaimerRequestSignatures. Rows are keyed by
                        // VacationRequestId, and a null id becomes 0.
                        foreach (var detailModel in track.WF_TrackDetail.Where(p => p.StepNumber > trackDetail.StepNumber))
                        {

                            var otherUser = employeeRepository.GetEmployeeByUserType(
                                vacationRequest.EmployeeId, detailModel.UserTypeId, detailModel.UserId, "", "");

                            if (otherUser == null || otherUser.UserId == 0)
                            {
                                if (detailModel.Skippable)
                                {
                                    skippable++;
                                    continue;
                                }

                                errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                                    detailModel.UserTypeName);
                                return false;
                            }

                            if (otherUser != null && otherUser.Active == 0)
                            {
                                if (detailModel.Skippable)
                                {
                                    skippable++;
                                    continue;
                                }

                                errorMessage = string.Format(ValidationMessageRes.MsgUserNotActive,GetUserName(otherUser.UserId),
                                       detailModel.UserTypeName);
                                return false;

                            }

                            if (otherUser != null && (!track.IgnoreDuplicateUser ||
                                                      !repDetailModels.Any(
                                                          x => x.UserId == otherUser.UserId)))
                            {
                                repDetailModels.Add(new CombinedVacationsRequestSignatureModel
                                {
                                    UserId = otherUser.UserId,
                                    StepNumber = detailModel.StepNumber - skippable,
                                    Approved = 0,
                                    Turn = 2,
                                    VacationRequestId = vacationRequest.VacationRequestId.GetValueOrDefault(),
                                    UserTypeCode = detailModel.UserTypeId
                                });
                            }


                        }
                    }
                }
                //سير المسار يكون بالتوازي (في وقت واحد)
                else
                {
                    // Unordered tracks resolve each step with its own delegation lookup and no
                    // Active check. The mail list is appended before the isAdd test, unlike the
                    // parallel disclaimer path.
                    foreach (var trackDetail in track.WF_TrackDetail)
                    {
                        var currentEmp = employeeRepository.GetEmployeeByUserType(
                            vacationRequest.EmployeeId, trackDetail.UserTypeId, trackDetail.UserId, "", "");
                        if (currentEmp == null || currentEmp.UserId == 0)

                        {
                            if (trackDetail.Skippable)
                            {
                                skippable++;
                                continue;
                            }

                            errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                                trackDetail.UserTypeName);
                            return false;
                        }

                        //الويكلة العامة
                        if (currentEmp != null)
                        {
                            // The delegation lookup uses RequestType.Request here, where the
                            // disclaimer save passes RequestType.Disclaimer.
                            var empDelegated = empDelegation.GetDelegatorId(vacationRequest.AddDate, currentEmp.EmployeeCode,
                                RequestType.Request, vacationRequest.EmployeeId);
                            if (empDelegated != null && empDelegated.UserId == 0)
                            {
                                if (trackDetail.Skippable)
                                {
                                    skippable++;
                                    continue;
                                }

                                errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                                    trackDetail.UserTypeName);
                                return false;
                            }

                            //الويكلة العامة
                            if (empDelegated != null && empDelegated.UserId > 0)
                            {
                                currentEmp = empDelegated;
                            }

                            lstMailAddresses.Add(currentEmp);

                            // StepNumber is shifted down by the skipped steps, and every row gets
                            // Turn 0, as in the parallel disclaimer path.
                            if (isAdd || deleteSignatureAndAddInRequestModified)
                            {
                                repDetailModels.Add(new CombinedVacationsRequestSignatureModel
                                {
                                    UserId = currentEmp.UserId,
                                    StepNumber = trackDetail.StepNumber - skippable,
                                    Approved = 0,
                                    Turn = 0,
                                    VacationRequestId = vacationRequest.VacationRequestId.GetValueOrDefault(),
                                    UserTypeCode = trackDetail.UserTypeId
                                });
                            }
                        }
                    }
                }

                // Old rows are only removed when new rows exist, so an edit that builds nothing
                // leaves the previous signatures untouched.
                if (repDetailModels.Any())
                {
                    
                    // A fresh repository instance on the same connection string and language
                    // writes the rows, separate from this instance.
                    var repository = new CombinedVacationsRequestSignatureRepository(ConnectionString, LanguageId);

                    //حذف التواقيع السابقة للطلب
                    if (!isAdd && deleteSignatureAndAddInRequestModified)
                        repository.RemoveRange(vacationRequest.UnitNumber);


                    // Computed before AddRange here. With an ordered track, WhereIf is given the
                    // StepNumber 1 predicate, so a first step renumbered only by an earlier skip
                    // can still match.
                    userIdz = repDetailModels.WhereIf(track.IsOrdered, p => p.StepNumber == 1).Select(x => x.UserId).Distinct().ToList();

                    // RemoveRange runs before AddRange, so on an edit the previous signatures for
                    // UnitNumber are cleared before the new chain is inserted.
                    repository.AddRange(repDetailModels);

                    // Zero or a negative OperationResult returns false with errorMessage left
                    // unchanged.
                    return repository.OperationResult > 0;
                }

                return true;
            }
            catch (Exception exception)
            {
                // Logged under the same label as the disclaimer save, so the log text alone does
                // not tell the two methods apart.
                LogInterface.WriteLog(exception.ToString(), LogInterface.LogCategory.Error, "Save Request Signatures Error");
                errorMessage = ValidationMessageRes.GeneralError;
                return false;
            }
        }

        /// <summary>
        /// Places the replacement employee, or their delegate, in front of the request's track as a
        /// StepNumber 0 signature, followed by every track step as a Turn 2 row. Unlike
        /// SaveRequestSignatures, bridge and max-days track selection are not applied: the track is
        /// always loaded from TrackCode, and only when rows are being built. The return rules match
        /// the other save methods.
        /// </summary>
        public bool SaveReplacementEmployee(CombinedVacationsRequestModel vacationRequest,bool isAdd, bool sigISeleted, ref string errorMessage, ref List<EmployeeModel> lstMailAddresses, ref List<int> userIdz)
        {
            try
            {

                //لتحديد اذا كان عمل تعديل او لا

                var deleteSignatureAndAddInRequestModified = Convert.ToBoolean(AppBranchProperties.GetConfigParameter("WFDeleteSignatureAndAddInRequestModified").ConfigValue);

                // sigISeleted again forces a rebuild on edit, whatever the config value says.
                if (sigISeleted)
                    deleteSignatureAndAddInRequestModified = true;

                var employeeRepository = new EmployeeRepository(ConnectionString, LanguageId);
                //الويكلة العامة
                var empDelegation = new EmployeeDelegationRepositry(ConnectionString, LanguageId);

                var skippable = 0;

                // The replacement is looked up by ReplacementEmployeeCode with user type 0 and
                // user id 0; a null code becomes 0.
                var currentEmp = employeeRepository.GetEmployeeByUserType(
                           vacationRequest.ReplacementEmployeeCode.GetValueOrDefault(), 0, 0, "", "");
                if (currentEmp == null || currentEmp.UserId == 0)

                {
                    errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                    currentEmp?.Name);
                    return false;
                }


                //الويكلة العامة
                var empDelegated = empDelegation.GetDelegatorId(vacationRequest.AddDate, currentEmp.EmployeeCode,
                    RequestType.Request, vacationRequest.EmployeeId);
                // A delegation with UserId 0 fails the save, and there is no skippable escape for
                // the replacement.
                if (empDelegated != null && empDelegated.UserId == 0)
                {

                    errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                    currentEmp.Name);
                    return false;
                }

                // Both the delegate and the replacement must be active. These messages use
                // ReplacementEmployeeCodeLabel where the track methods use a step's UserTypeName.
                if (empDelegated != null && empDelegated.Active == 0)
                {
                    errorMessage = string.Format(ValidationMessageRes.MsgUserDelegatorNotActive,
                        GetUserName(empDelegated.UserId),VacationRequestRes.ReplacementEmployeeCodeLabel);
                    return false;
                }

                if (currentEmp.Active == 0)
                {
                    errorMessage = string.Format(ValidationMessageRes.MsgUserNotActive,
                     GetUserName(currentEmp.UserId), VacationRequestRes.ReplacementEmployeeCodeLabel);
                    return false;

                }


                // The delegate, when present, receives the mail instead of the replacement.
                lstMailAddresses.Add(empDelegated ?? currentEmp);


                if (isAdd || deleteSignatureAndAddInRequestModified)
                {
                    var repDetailModels = new List<CombinedVacationsRequestSignatureModel>();
                    var employeeCode = empDelegated?.UserId ?? currentEmp.UserId;
                    // StepNumber 0, with no UserTypeCode set, places this row before step 1 of the
                    // track.
                    repDetailModels.Add(new CombinedVacationsRequestSignatureModel
                    {
                        UserId = employeeCode,
                        StepNumber = 0,
                        Turn = 0,
                        Approved = 0,
                        VacationRequestId = vacationRequest.VacationRequestId.GetValueOrDefault()
                    });


                    var trackRepository = new TrackRepository(ConnectionString, LanguageId);

                    // Loaded only inside this block, so a request that builds no rows never reads
                    // its track.
                    var track = trackRepository.GetById(vacationRequest.TrackCode);                    

                    // Every track step, including the first, resolves against the requesting
                    // employee with no delegation lookup. Because IgnoreDuplicateUser also
                    // compares against the replacement's row, a replacement who is also a track
                    // approver is not added twice when the flag is set.
                    foreach (var detailModel in track.WF_TrackDetail)
                    {

                        var otherUser = employeeRepository.GetEmployeeByUserType(
                            vacationRequest.EmployeeId, detailModel.UserTypeId, detailModel.UserId, "", "");

                        // A skippable step with no user is dropped and shifts later StepNumbers
                        // down; a required step fails with its UserTypeName.
                        if (otherUser == null || otherUser.UserId == 0)
                        {
                            if (detailModel.Skippable)
                            {
                                skippable++;
                                continue;
                            }

                            errorMessage = string.Format(ValidationMessageRes.EmployeeInTrackNotFound,
                                detailModel.UserTypeName);
                            return false;
                        }

                        if (otherUser != null && otherUser.Active == 0)
                        {
                            if (detailModel.Skippable)
                            {
                                skippable++;
                                continue;
                            }

                            errorMessage = string.Format(ValidationMessageRes.MsgUserNotActive, GetUserName(otherUser.UserId),
                                   detailModel.UserTypeName);
                            return false;

                        }

                        if (otherUser != null && (!track.IgnoreDuplicateUser ||
                                                  !repDetailModels.Any(
                                                      x => x.UserId == otherUser.UserId)))
                        {
                            repDetailModels.Add(new CombinedVacationsRequestSignatureModel
                            {
                                UserId = otherUser.UserId,
                                StepNumber = detailModel.StepNumber - skippable,
                                Approved = 0,
                                Turn = 2,
                                VacationRequestId = vacationRequest.VacationRequestId.GetValueOrDefault(),
                                UserTypeCode = detailModel.UserTypeId
                            });
                        }


                    }

                    // The replacement row is always in the list by this point, so this branch is
                    // always taken within the enclosing block.
                    if (repDetailModels.Any())
                    {
                        var repository = new CombinedVacationsRequestSignatureRepository(ConnectionString, LanguageId);

                        //حذف التواقيع السابقة للطلب

                        if (!isAdd && deleteSignatureAndAddInRequestModified)
                            repository.RemoveRange(vacationRequest.UnitNumber);


                        // With an ordered track, the StepNumber 0 predicate narrows userIdz to the
                        // replacement row.
                        userIdz = repDetailModels.WhereIf(track.IsOrdered, p => p.StepNumber == 0).Select(x => x.UserId).Distinct().ToList();

                        repository.AddRange(repDetailModels);

                        return repository.OperationResult > 0;
                    }
                }

                // Reached only when neither isAdd nor the replace flag is set, in which case only
                // the mail list was changed.
                return true;
            }
            catch (Exception exception)
            {
                // Failures are logged under their own label and returned as GeneralError.
                LogInterface.WriteLog(exception.ToString(), LogInterface.LogCategory.Error, "Save Replacement Employee Error");
                errorMessage = ValidationMessageRes.GeneralError;
                return false;
            }
        }

        /// <summary>
        /// Queries WF_VacationRequestSignature directly through _dbContext. SingleOrDefault yields
        /// 0 when no signature has the given id and throws when more than one matches, and there is
        /// no catch here.
        /// </summary>
        public int GetSignatureStepNumber(long signatureCode)
        {
            return _dbContext.WF_VacationRequestSignature.Where(p =>
                p.VacationRequestSignatureId == signatureCode).Select(p => p.StepNumber).SingleOrDefault();
        }
    }
}
