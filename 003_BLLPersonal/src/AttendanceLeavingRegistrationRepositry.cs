/*
 * Records web check-in and check-out punches in dbo.WebCheckInOut and reads them back with
 * employee names, using Dapper over a new SqlConnection for each call. The registration method
 * first fills derived fields on the model, then looks for an identical punch, and inserts only
 * when none exists. An Entity Framework context is created with the repository and is released
 * only through Dispose. Add, Edit, Delete and GetAll throw NotImplementedException, and GetById
 * returns null.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using Dapper;
using System.Data.SqlClient;
using BLL.Base;
using Models.Base;
using DALTATO.Utilities;
using System.Collections.Generic;
using DAL.Personal;
using Models.Personal;
using System.Data.Entity;
using BLL.Common;
using Models.Attendance;

namespace BLL.Personal
{
    public class AttendanceLeavingRegistrationRepositry : BaseRepository, IRepository<TimeCheckInOutPureDataModel, int>
    {
        /// <summary>
        /// Guards Dispose, so a repeated call does not dispose the context a second time.
        /// </summary>
        private bool _disposed;
        private readonly PersonalEntities _dbContext;
        public AttendanceLeavingRegistrationRepositry(string connectionString, Languages language) : base(connectionString, language)
        {
            // The repository owns this context and releases it in Dispose.
            _dbContext = new PersonalEntities(connectionString);
        }
        /// <summary>
        /// With disposing false, the managed context is left alone, but the object is still marked
        /// disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _dbContext.Dispose();
                }

            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public int Add(TimeCheckInOutPureDataModel model)
        {
            throw new NotImplementedException();
        }

        public void Delete(int id)
        {
            throw new NotImplementedException();
        }

        public void Edit(TimeCheckInOutPureDataModel model)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the punches whose AddBy equals userCode, ordered by date, or an empty list when
        /// none match.
        /// </summary>
        public List<TimeCheckInOutPureDataModel> GettimeCheckInOutPureDataByEmployeeCode(int? userCode,
            DateTime? SrcFromDate, DateTime? SrcToDate)
        {

            List<TimeCheckInOutPureDataModel> data = new List<TimeCheckInOutPureDataModel>();

            using (IDbConnection conn = new SqlConnection(ConnectionString))
            {
                StringBuilder query = new StringBuilder();
                query.AppendLine(
                    "select  tim.EmployeeCode ,tim.MyTime,CAST(tim.MyDate AS DATE)as MyDate,tim.MDT,tim.InOut,");
                query.AppendLine(" emp.Arabic_Name as EmployeeNameAr , emp.Name as EmployeeNameEn");
                query.AppendLine(" from  WebCheckInOut as tim");
                // A left join keeps punches that have no Employees row, and their name fields come
                // back null.
                query.AppendLine("left Join Employees emp on emp.EmployeeCode = tim.EmployeeCode");
                query.AppendLine("where tim.AddBy=@userCode and   ");
                // A null bound falls back to the row's own MyDate, so that side of the range never
                // excludes a row. With only SrcToDate set, every punch up to that value is
                // returned.
                query.AppendLine("tim.MyDate between coalesce(@SrcFromDate,tim.MyDate) and coalesce(@SrcToDate,tim.MyDate) ");
                query.AppendLine("ORDER BY MyDate;");
                // Dapper maps columns to model properties by name, which is why the names are
                // aliased to EmployeeNameAr and EmployeeNameEn.
                List<TimeCheckInOutPureDataModel> firstdata = conn.Query<TimeCheckInOutPureDataModel>(query.ToString(), new
                {
                    languageId = (int)LanguageId,
                    userCode = userCode,
                    SrcFromDate = SrcFromDate,
                    SrcToDate = SrcToDate
                }).ToList();
                data.AddRange(firstdata);

            }
            return data;

        }
        public TimeCheckInOutPureDataModel GetById(int id)
        {
            return null;
        }

        /// <summary>
        /// Returns -1 when the same employee already has a punch in the same direction at the same
        /// MyDate, and 0 after inserting. A null MyDate falls back to DateTime.MinValue.
        /// </summary>
        public int AttendanceLeavingRegistrationToday(TimeCheckInOutPureDataModel model)
        {
            ConfigParameterRepository configParameterRepo = new ConfigParameterRepository(ConnectionString, Languages.arabic);
            // The machine number is read from the MachineNumber config entry on every call.
            model.MachineNumber = configParameterRepo.GetById("MachineNumber").ConfigValue;
            // For a MyDate at 14:05:30, this text ends in 14:05 and MyTime becomes 14:05:30.
            model.CHECKTIMEText = model.MyDate.GetValueOrDefault().ToString("dd/MM/yyyy HH:mm");
            model.MyDateHijri = DateTimeUtilities.ConvertDateToHijri(model.MyDate.GetValueOrDefault(), 0);
            model.MyTime = model.MyDate.GetValueOrDefault().ToString("HH:mm:ss");
            try
            {
           
                using (IDbConnection conn = new SqlConnection(ConnectionString))
                {
                    // The match is on the exact MyDate, time included, so the same direction one
                    // second later counts as a new punch.
                    var data = conn.Query<int>("SELECT * from dbo.WebCheckInOut where EmployeeCode = @employeeCode and InOut = @inOut and MyDate =@myDate ", new
                    {
                        employeeCode = model.EmployeeCode,
                        inOut = model.InOut,
                        myDate = model.MyDate.GetValueOrDefault()
                    });
                    if (data.Count() > 0)
                    {
                        return OperationResult = -1;
                    }

                    string query =
                            "INSERT INTO dbo.WebCheckInOut (EmployeeCode ,CHECKTIMEText ,MyDate,MyDateHijri,MyTime,InOut,MachineNumber,AddBy,AddDate,MDT) VALUES(@EmployeeCode,@CHECKTIMEText,@MyDate,@MyDateHijri,@MyTime,@InOut,@MachineNumber,@AddBy,@AddDate,@MDT)";

                    // Parameters bind by property name, so the caller must already have set AddBy,
                    // AddDate and MDT on the model.
                    var id = conn.Execute(query, param: model);
                }

            }
            catch (Exception)
            {
                throw;
            }
            return 0;
        }

        public List<TimeCheckInOutPureDataModel> GetAll()
        {
            throw new NotImplementedException();
        }
    }
}
