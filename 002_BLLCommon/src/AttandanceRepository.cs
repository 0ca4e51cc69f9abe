/*
 * Persists attendance data through an Entity Framework context built from the connection string:
 * time sheets per employee and period, closed-attendance headers with their employee detail rows,
 * and per-user attendance-modification settings. Each save method looks up an existing row by a
 * natural key. When none exists it inserts a mapped entity; otherwise it copies the model's values
 * onto the tracked entity. It then saves and stores the affected-row count in OperationResult.
 * Detail rows of a closed attendance are replaced as a whole rather than merged, and read methods
 * map entities back to models through AutoMapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BLL.Base;
using System.Data.Entity;
using Dapper;
using System.Data;
using System.Data.SqlClient;
using DAL.Common;
using Models.Common;
using AutoMapper;
using Models.Base;
using System.Net.Http;
using DALTATO.Utilities;
using DAL.Base45;

namespace BLL.Common
{
    public class AttandanceRepository : BaseRepository, IDisposable
    {
        /// <summary>
        /// Guards Dispose so the context is released at most once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Owned by this repository and released in Dispose; every method shares it, so entities
        /// tracked by one call stay tracked for later calls on the same instance.
        /// </summary>
        private readonly CommonEntities dbContext;

        public AttandanceRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            dbContext = new CommonEntities(connectionString);
        }


        /// <summary>
        /// When disposing is false only the flag is set; the managed context is released only on a
        /// call with true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    dbContext.Dispose();
                }
            }
            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void EditTimeSheet(TimeSheetModel model)
        {
            // Employee code, period and year form the lookup key; SingleOrDefault throws if more
            // than one row matches.
            var timeSheet = dbContext.TimeSheets.SingleOrDefault(p => p.EmployeeCode == model.EmployeeCode && p.Period == model.Period && p.PYear == model.PYear);

            if (timeSheet == null)
            {
                timeSheet = Mapper.Map<TimeSheetModel, DAL.Common.TimeSheet>(model);
                dbContext.TimeSheets.Add(timeSheet);
            }
            else
            {
                // SetValues copies each model property whose name matches an entity property;
                // entity properties without a match keep their stored values.
                dbContext.Entry(timeSheet).CurrentValues.SetValues(model);
            }

            OperationResult = dbContext.SaveChanges();
            // SaveChanges returns zero when nothing changed, for example when the saved values
            // equal the stored ones, so zero is raised to one to report success.
            if (OperationResult == 0) OperationResult = 1;
        }
        
        /// <summary>
        /// Expects the code to exist, because the header is passed to Entry without a null check.
        /// Unlike CloseAttendance, the model's creation fields are copied onto the row as given.
        /// </summary>
        public void ReOpenAttendance(CloseAttendanceModel model)
        {
            var closeAttendance = dbContext.CloseAttendances
                          .Include(p => p.CloseAttendanceDetails)
                             .SingleOrDefault(p => p.CloseAttendanceCode == model.CloseAttendanceCode);

            dbContext.Entry(closeAttendance).CurrentValues.SetValues(model);

            // Removing every stored detail and adding the model's list means details missing from
            // the model are deleted.
            dbContext.CloseAttendanceDetails.RemoveRange(closeAttendance.CloseAttendanceDetails);
            // Stamps each incoming detail with the header's code before mapping, so the new rows
            // belong to this header.
            model.CloseAttendanceDetail.ForEach(x => x.CloseAttendanceCode = (int)closeAttendance.CloseAttendanceCode);
            var newcloseAttendanceDetails = Mapper.Map<List<CloseAttendanceDetailModel>, List<CloseAttendanceDetail>>(model.CloseAttendanceDetail);
            dbContext.CloseAttendanceDetails.AddRange(newcloseAttendanceDetails);

            // Marking the header Modified makes EF update all its columns even when SetValues
            // found no difference; DetectChanges records the detail removals and additions before
            // saving.
            dbContext.Entry(closeAttendance).State = System.Data.Entity.EntityState.Modified;
            dbContext.ChangeTracker.DetectChanges();

            OperationResult = dbContext.SaveChanges();
            if (OperationResult == 0) OperationResult = 1;
        }

        public void CloseAttendance(CloseAttendanceModel model)
        {
            // Section, period, year and creator form the key, so two creators closing the same
            // section and month get separate headers.
            var closeAttendance = dbContext.CloseAttendances
              .Include(p => p.CloseAttendanceDetails)
                 .SingleOrDefault(p => p.SectionCode == model.SectionCode && p.Period == model.Period && p.PYear == model.PYear  && p.CreatedBy == model.CreatedBy );

            if (closeAttendance == null)
            {
                closeAttendance = Mapper.Map<CloseAttendanceModel, CloseAttendance>(model);
                dbContext.CloseAttendances.Add(closeAttendance);
            }
            else
            {
                // Identity and creation fields are taken from the stored row, so the SetValues
                // call below keeps them instead of using what the model carried.
                model.CloseAttendanceCode = (int)closeAttendance.CloseAttendanceCode;
                model.CreationDate = (DateTime)closeAttendance.CreationDate;
                model.CreatedBy = (int)closeAttendance.CreatedBy;

                dbContext.Entry(closeAttendance).CurrentValues.SetValues(model);

                dbContext.CloseAttendanceDetails.RemoveRange(closeAttendance.CloseAttendanceDetails);
                model.CloseAttendanceDetail.ForEach(x => x.CloseAttendanceCode = (int)closeAttendance.CloseAttendanceCode);
                var newcloseAttendanceDetails = Mapper.Map<List<CloseAttendanceDetailModel>, List<CloseAttendanceDetail>>(model.CloseAttendanceDetail);
                dbContext.CloseAttendanceDetails.AddRange(newcloseAttendanceDetails);

                dbContext.Entry(closeAttendance).State = System.Data.Entity.EntityState.Modified;
                dbContext.ChangeTracker.DetectChanges();
            }

            OperationResult = dbContext.SaveChanges();
            if (OperationResult == 0) OperationResult = 1;
        }

        
        /// <summary>
        /// Collects employee codes from the details of every header matching any of the sections
        /// for the month and year; an employee listed under several headers appears once per
        /// header.
        /// </summary>
        public List<int> GetEmployeeClosedAttandance(List<string> sectionCodes, int year, int month)
        {
            List<int> employeeCodes = new List<int>();

            // A cheap existence query runs first; when it is false the empty list is returned
            // without further queries.
            bool isClosed =  dbContext.CloseAttendances.Any(p => sectionCodes.Contains(p.SectionCode) && p.Period == month && p.PYear == year);

            if (isClosed)
            {
                List<int> closeAttendanceCodes = dbContext.CloseAttendances.Where(p => sectionCodes.Contains(p.SectionCode) && p.Period == month && p.PYear == year).Select(p => p.CloseAttendanceCode).ToList();
                // Contains on an in-memory list becomes a SQL IN over the header codes.
                employeeCodes = dbContext.CloseAttendanceDetails.Where(p=> closeAttendanceCodes.Contains(p.CloseAttendanceCode)).Select(p => p.EmployeeCode).ToList();
            }

            return employeeCodes;
        }


        /// <summary>
        /// Returns the matching headers with their details loaded through Include, or an empty list
        /// when none match.
        /// </summary>
        public List<CloseAttendanceModel> GetClosedAttandance(List<string> sectionCodes, int year, int month)
        {
            List<CloseAttendanceModel> closeAttendances = new List<CloseAttendanceModel>();

            bool isClosed = dbContext.CloseAttendances.Any(p => sectionCodes.Contains(p.SectionCode) && p.Period == month && p.PYear == year);

            if (isClosed)
            {
                var closeAttendancesDTO = dbContext.CloseAttendances.Include(x=> x.CloseAttendanceDetails).Where(p => sectionCodes.Contains(p.SectionCode) && p.Period == month && p.PYear == year).ToList();
                closeAttendances = Mapper.Map<List<CloseAttendance>, List<CloseAttendanceModel>>(closeAttendancesDTO);
            }

            return closeAttendances;
        }



        /// <summary>
        /// An empty code list matches no rows and yields an empty list.
        /// </summary>
        public List<UserModifyAttendanceModel> GetUserModifyAttendance(List<int> SecurityUserCodes)
        {
            var modifyAttendancesDTO = dbContext.UserModifyAttendances.Where(p => SecurityUserCodes.Contains(p.SecurityUserCode)).ToList();
            return Mapper.Map<List<UserModifyAttendance>,List< UserModifyAttendanceModel >> (modifyAttendancesDTO);
        }
        
        /// <summary>
        /// Keeps one row per security user; SingleOrDefault throws if more than one row exists for
        /// the user.
        /// </summary>
        public void SaveUserModifyAttendance(UserModifyAttendanceModel model)
        {
            var userModifyAttendance = dbContext.UserModifyAttendances.SingleOrDefault(p => p.SecurityUserCode == model.SecurityUserCode);
            if (userModifyAttendance == null)
            {
                userModifyAttendance = Mapper.Map<UserModifyAttendanceModel, UserModifyAttendance>(model);
                dbContext.UserModifyAttendances.Add(userModifyAttendance);
            }
            else
            {
                // Identity and creation fields come from the stored row, so an update never
                // overwrites who created the setting or when.
                model.UserModifyAttendanceCode = userModifyAttendance.UserModifyAttendanceCode;
                model.CreationDate = userModifyAttendance.CreationDate;
                model.CreatedBy = userModifyAttendance.CreatedBy;
                dbContext.Entry(userModifyAttendance).CurrentValues.SetValues(model);
                dbContext.Entry(userModifyAttendance).State = System.Data.Entity.EntityState.Modified;
                dbContext.ChangeTracker.DetectChanges();
            }
            OperationResult = dbContext.SaveChanges();
            if (OperationResult == 0) OperationResult = 1;
        }


        public UserModifyAttendanceModel GetUserModifyAttendance(int SecurityUserCode)
        {
            // Takes the first row for the user, or null when there is none, before mapping.
            var modifyAttendancesDTO = dbContext.UserModifyAttendances.Where(p => p.SecurityUserCode == SecurityUserCode).FirstOrDefault();
            return Mapper.Map< UserModifyAttendance, UserModifyAttendanceModel> (modifyAttendancesDTO);
        }
    }
}
