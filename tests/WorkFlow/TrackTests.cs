/*
 * Tests the approval-track repository. A track has ordered steps (WF_TrackDetail), level links
 * (WF_TrackLevels) and day ranges whose own steps can replace the track's steps for a given number
 * of days. The tests also cover default and bridge settings per request type, copying, the
 * appraisal and skippable tracks, and the checks for tracks still used by pending requests. Rows
 * are seeded through the base class's Track helper or direct SQL. Results are read back through
 * new repositories from Repo or by SQL counts. Track ids stay in the 41xxx range.
 */
using System.Collections.Generic;
using System.Linq;
using BLL.WorkFlow;
using DALTATOArchitectureBase.Paging;
using Models.Base;
using Models.WorkFlow;
using Tests.Database;
using Xunit;

namespace Tests.WorkFlow
{
    /// <summary>Approval tracks: steps, levels, day ranges, defaults and pending requests (codes 41xxx).</summary>
    public class TrackTests : WorkFlowDb
    {
        public TrackTests(SqlServerFixture db) : base(db) { }

        /// <summary>
        /// Each call returns a new repository. Tests that read OperationResult keep one instance in
        /// a variable.
        /// </summary>
        TrackRepository Repo() => new TrackRepository(Cs, Languages.English);

        /// <summary>
        /// Builds an ordered track with a single step, user 40002 as user type 3, linked to level
        /// 111. WF_TrackDetail is filled by a collection initializer, which adds to a list that the
        /// TrackModel constructor must already have created.
        /// </summary>
        static TrackModel Model(string name, int requestType = 9, bool isDefault = false) => new TrackModel
        {
            TrackName = name, TrackNameEn = name, RequestTypeId = requestType, IsOrdered = true, IsDefault = isDefault,
            WF_TrackDetail = { new TrackDetailModel { StepNumber = 1, UserTypeId = 3, UserId = 40002 } },
            WF_TrackLevels = new List<TrackLevelsModel> { new TrackLevelsModel { LevelCode = 111 } }
        };

        [Fact]
        public void AddGetEditDelete_KeepTheStepsLevelsAndNames()
        {
            var repo = Repo();
            int id = repo.Add(Model("Add41"));
            var track = Repo().GetById(id);
            var step = Assert.Single(track.WF_TrackDetail);
            // The step's display name and its UniqueId must match this exact text, which starts
            // with the user type, user and step joined by underscores.
            Assert.Equal(("Specific user(sami)", "3_40002_1,False,9,False"), (step.UserTypeName, step.UniqueId));
            Assert.Equal(111, Assert.Single(track.WF_TrackLevels).LevelCode);
            track.TrackNameEn = "Edited41";
            track.WF_TrackDetail = new List<TrackDetailModel> { new TrackDetailModel { StepNumber = 1, UserTypeId = 3, UserId = 40003 } };
            // Sending null levels on Edit removes every level row of the track, as the count of
            // zero shows.
            track.WF_TrackLevels = null;
            Repo().Edit(track);
            var edited = Repo().GetTrackById(id);
            Assert.Equal(("Edited41", 40003), (edited.TrackNameEn, Assert.Single(edited.WF_TrackDetail).UserId));
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM WF_TrackLevels WHERE TrackId = @id", new { id }));
            var deleter = Repo();
            deleter.Delete(id);
            // A delete that succeeds gives a positive OperationResult. A refused delete gives -1,
            // as in the next test.
            Assert.True(deleter.OperationResult > 0);
            Assert.Equal(0, Sql<int>("SELECT COUNT(*) FROM WF_Track WHERE TrackId = @id", new { id }));
        }

        [Fact]
        public void Delete_IsRefusedForATrackEmployeesFollow()
        {
            Track(41001, 9, true, 40002);
            // An employee follows the track, so Delete refuses, reports -1 and keeps the row.
            Sql("INSERT INTO WF_EmployeeTrack (EmployeeCode, TrackId) VALUES (40001, 41001)");
            var repo = Repo();
            repo.Delete(41001);
            Assert.Equal(-1, repo.OperationResult);
            Assert.Equal(1, Sql<int>("SELECT COUNT(*) FROM WF_Track WHERE TrackId = 41001"));
        }

        [Fact]
        public void Add_ADefaultTrackTakesTheDefaultFromTheOthersOfItsType()
        {
            Sql("INSERT INTO WF_RequestType (RequestTypeId, RequestTypeName, RequestTypeNameEn) VALUES (41, 'ن', 'Type41')");
            int first = Repo().Add(Model("First41", 41, true));
            // Adding a second default track of the same request type clears IsDefault on the
            // first. GetTrackByRequestType then returns the second track, while
            // GetTracksByRequestType with false still lists both.
            int second = Repo().Add(Model("Second41", 41, true));
            Assert.Equal(new[] { (first, false), (second, true) },
                Rows<(int, bool)>("SELECT TrackId, IsDefault FROM WF_Track WHERE RequestTypeId = 41 ORDER BY TrackId"));
            Assert.Equal(second, Repo().GetTrackByRequestType(41).TrackId);
            Assert.Equal(new[] { first, second }, Repo().GetTracksByRequestType(41, false).Select(t => t.TrackId.Value).OrderBy(t => t));
        }

        [Fact]
        public void GetAll_FindsByQuickSearchAndMarksTracksOfPendingRequests()
        {
            Track(41010, 9, true, 40002);
            // An open loan (approval 0) on the track sets IsUsedInPendingRequest. The track's
            // request type 9 is named Loan.
            Sql("INSERT INTO WF_LoanRequest (LoanRequestId, TrackCode, EmployeeId, RequestDate, DepartmentApproval) VALUES (41010, 41010, 40001, '2030-01-01', 0)");
            var page = Repo().GetAll(new SerchEmpTrackModel { IsQuickSearch = true, SrchQuickSearch = "T41010" }, new PagingRequest { PageSize = 10 });
            var track = Assert.Single(page.Items);
            Assert.Equal((41010, "Loan", true), (track.TrackId.Value, track.RequestTypeName, track.IsUsedInPendingRequest));
            // A search with no match yields an empty page even with a default PagingRequest.
            Assert.Empty(Repo().GetAll(new SerchEmpTrackModel { IsQuickSearch = true, SrchQuickSearch = "none41" }, new PagingRequest()).Items);
        }

        [Fact]
        public void CopyTrack_ClosesTheSourceAndCopiesStepsAndDayRanges()
        {
            // The source track has two steps and a range of 1 to 5 days. The copy gets both steps,
            // in order, and the range, and the source is marked closed.
            Track(41020, 9, true, 40002, 40003);
            Sql("INSERT INTO WF_TrackMaxDays (TrackId, MinDaysCount, MaxDaysCount) VALUES (41020, 1, 5)");
            int copy = Repo().CopyTrack(41020);
            Assert.True(Sql<bool>("SELECT IsClosed FROM WF_Track WHERE TrackId = 41020"));
            Assert.Equal(new[] { 40002, 40003 }, Repo().GetTrackById(copy).WF_TrackDetail.OrderBy(d => d.StepNumber).Select(d => d.UserId.Value));
            Assert.Equal(5, Assert.Single(Repo().GetTrackMaxDays(copy)).MaxDaysCount);
        }

        [Theory]
        [InlineData(true, false, 1)]
        [InlineData(false, true, 2)]
        [InlineData(true, true, 3)]
        [InlineData(false, false, 0)]
        public void CheckTrackOptions_ReportsWhichSettingAnotherTrackHolds(bool isDefault, bool isBridge, int expected)
        {
            Sql("MERGE INTO WF_RequestType (RequestTypeId, RequestTypeNameEn, IsUsed) KEY (RequestTypeId) VALUES (42, 'Type42', 1)");
            // Track 41030 of type 42 holds both the default and the bridge setting. The result
            // reports which of the settings requested for 41031 that track already holds: 1 for
            // default, 2 for bridge, 3 for both and 0 for none.
            Sql("MERGE INTO WF_Track (TrackId, TrackName, RequestTypeId, IsDefault, IsBridge) KEY (TrackId) VALUES (41030, 'Other', 42, 1, 1)");
            Assert.Equal(expected, Repo().CheckTrackOptions(new TrackModel { TrackId = 41031, RequestTypeId = 42, IsDefault = isDefault, IsBridge = isBridge }));
        }

        [Fact]
        public void GetLevelsByRequestType_LeavesOutLevelsOtherOpenTracksTake()
        {
            Sql("MERGE INTO Levels (LevelCode, Name, Arabic_Name) KEY (LevelCode) VALUES (112, 'L112', 'م112'), (113, 'L113', 'م113')");
            Track(41040, 43, true, 40002);
            Sql("INSERT INTO WF_TrackLevels (TrackId, LevelCode) VALUES (41040, 112)");
            // Level 112 is taken by open track 41040 of type 43, so a new track (null id) is not
            // offered it. With DropDownTextKinds.Name the text is the code and the name, as in
            // 113-L113.
            var levels = Repo().GetLevelsByRequestType(Languages.English, 43, null, DropDownTextKinds.Name);
            Assert.DoesNotContain(levels, l => l.LevelCode == 112);
            Assert.Equal("113-L113", levels.Single(l => l.LevelCode == 113).Name);
            // When 41040 is passed as the track being edited, its own level 112 is offered again,
            // as the bare name.
            Assert.Contains(Repo().GetLevelsByRequestType(Languages.English, 43, 41040, DropDownTextKinds.WithName), l => l.Name == "L112");
        }

        [Fact]
        public void DayRanges_AddReadOverrideAndDelete()
        {
            Track(41050, 1, true, 40002);
            // The track's own MaxDaysCount of 3 makes the first range start at 4. After the range
            // 4-10 is added, the next start is 11.
            Sql("UPDATE WF_Track SET MaxDaysCount = 3 WHERE TrackId = 41050");
            var repo = Repo();
            Assert.Equal(4, repo.GetNextMinDaysCount(41050));
            int range = repo.AddTrackMaxDays(new TrackMaxDaysModel { TrackId = 41050, MinDaysCount = 4, MaxDaysCount = 10,
                WF_TrackMaxDaysDetail = { new TrackMaxDaysDetailModel { StepNumber = 1, UserTypeId = 3, UserId = 40003 } } });
            Assert.Equal(11, Repo().GetNextMinDaysCount(41050));
            // The single range is the last one, so it is flagged LastRow.
            Assert.True(Assert.Single(Repo().GetTrackMaxDays(41050)).LastRow);
            Assert.Equal("Specific user(hala)", Assert.Single(Repo().GetTrackMaxDaysById(range).WF_TrackMaxDaysDetail).UserTypeName);
            var track = Repo().GetById(41050);
            // Five days fall in the 4-10 range, so the range's step (user 40003) replaces the
            // track's steps.
            Assert.Equal(40003, Assert.Single(Repo().OverrideTrackDetail(track, 5).WF_TrackDetail).UserId);
            // No range covers 11 days, so WF_TrackDetail comes back null.
            Assert.Null(Repo().OverrideTrackDetail(Repo().GetById(41050), 11).WF_TrackDetail);
            Repo().EditTrackMaxDays(new TrackMaxDaysModel { TrackMaxDaysId = range, TrackId = 41050, MinDaysCount = 4, MaxDaysCount = 12,
                WF_TrackMaxDaysDetail = { new TrackMaxDaysDetailModel { StepNumber = 1, UserTypeId = 3, UserId = 40002 } } });
            // After the range is widened to 4-12, 11 days fall inside it and the edited step (user
            // 40002) is used.
            Assert.Equal(40002, Assert.Single(Repo().OverrideTrackDetail(Repo().GetById(41050), 11).WF_TrackDetail).UserId);
            Repo().DeleteTrackMaxDays(range);
            Assert.Empty(Repo().GetTrackMaxDays(41050));
        }

        [Fact]
        public void SpecialTracks_BridgeSkippableAndAppraisalTracksOfAType()
        {
            Sql("MERGE INTO WF_RequestType (RequestTypeId, RequestTypeNameEn, IsUsed) KEY (RequestTypeId) VALUES (44, 'Type44', 1)");
            // Track 41070 is a bridge, allows skipping the main track and is tied to bonus
            // appraisal. Track 41071 is tied only to promotion increase.
            Sql("INSERT INTO WF_Track (TrackId, TrackName, TrackNameEn, RequestTypeId, IsBridge, AllowSkipMainTrack, RelatedBonusAppraisal, RelatedPromotionIncrease)"
                + " VALUES (41070, 'B', 'B', 44, 1, 1, 1, 0), (41071, 'P', 'P', 44, 0, 0, 0, 1)");
            Sql("MERGE INTO Levels (LevelCode, Name, Arabic_Name) KEY (LevelCode) VALUES (114, 'L114', 'م114')");
            var repo = Repo();
            // Type 44 has the skippable track 41070. Type 45 has none and gives null.
            Assert.Equal((41070, (int?)null), (repo.GetSkippableMainTrack(44).Value, repo.GetSkippableMainTrack(45)));
            // Expected to be true when called with 41071, which does not itself allow skipping,
            // while 41070 of the same type does.
            Assert.True(repo.CheckIfExistTrackAllowSkipPenaltyReq(41071));
            // Each appraisal list returns the one track flagged for it.
            Assert.Equal((41070, 41071), (Assert.Single(repo.GetAppraisalTracksByRequestType(44)).TrackId.Value, Assert.Single(repo.GetAppraisalTracksPromotionByRequestType(44)).TrackId.Value));
            // The test requires only that the returned track is a bridge, not which one.
            Assert.True(Sql<bool>("SELECT IsBridge FROM WF_Track WHERE TrackId = @id", new { id = repo.GetBridgeTrackId() }));
            // With Arabic as the language, the level's Arabic_Name comes back as LevelName.
            Assert.Contains(repo.GetAllLevels(Languages.Arabic), l => l.LevelCode == 114 && l.LevelName == "م114");
        }

        /// <summary>
        /// Each row pairs a request type with the insert that makes an open request of that type on
        /// the track. The check must look in that table and column: the overtime TrackCode (3), the
        /// overtime FinalTrackCode with FinalApproval (35), the day-off change (33), the vacation
        /// (1), the vacation disclaimer (11) and the master requests (17).
        /// </summary>
        [Theory]
        [InlineData(3, "INSERT INTO WF_OverTimeRequest (TrackCode, DepartmentApproval) VALUES (@t, 0)")]
        [InlineData(35, "INSERT INTO WF_OverTimeRequest (FinalTrackCode, FinalApproval) VALUES (@t, 0)")]
        [InlineData(33, "INSERT INTO WF_ChangeDayoffRequest (TrackCode, DepartmentApproval) VALUES (@t, 0)")]
        [InlineData(1, "INSERT INTO WF_VacationRequest (VacationRequestId, TrackCode, DepartmentApproval) VALUES (@t, @t, 0)")]
        [InlineData(11, "INSERT INTO WF_VacationRequest (VacationRequestId, DisclaimerTrackCode, IsHaveDisclaimer, DisclaimerDepartmentApproval) VALUES (@t, @t, 1, 0)")]
        [InlineData(17, "INSERT INTO WF_MasterRequests (RequestTypeId, TrackCode, DepartmentApproval) VALUES (17, @t, 0)")]
        public void CheckTrackUsedInPendingRequest_LooksInTheRequestTableOfTheType(int requestType, string pending)
        {
            // Adding the type to 41060 gives each row its own track id. No WF_Track row is
            // inserted, so the answer rests on the request row alone.
            int t = 41060 + requestType;
            Assert.False(Repo().CheckTrackUsedInPendingRequest(t, requestType));
            Sql(pending, new { t });
            Assert.True(Repo().CheckTrackUsedInPendingRequest(t, requestType));
        }
    }
}
