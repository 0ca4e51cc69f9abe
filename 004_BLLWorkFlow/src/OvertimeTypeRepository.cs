/*
 * Stores overtime type rows, each with a time window, a factor and a balance factor, through an
 * Entity Framework context, and picks the row that applies to an overtime period.
 * GetOverTimeFactor reads a configuration parameter and chooses one of three methods. The per-hour
 * method looks up the window that holds the start time. The OpenLaw method splits the period
 * across the MorningTime, EveningTime and EveningTime2 windows and blends their factors by minutes
 * into the Composite row. The day method chooses DayOff, Holiday or WorkingDay. Blended values are
 * set on the context's tracked Composite entity and mapped out, never saved here.
 */
using DAL.WorkFlow;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using BLL.Base;
using Models.Base;
using AutoMapper;
using Models.WorkFlow;
using BLL.Personal;
using BLL.Common;
namespace BLL.WorkFlow
{

    /// <summary>
    /// Repository over WF_OvertimeType and Closings, mapping entities to OvertimeTypeModel with
    /// AutoMapper; every query and save goes through the single context it owns.
    /// </summary>
    public class OvertimeTypeRepository : BaseRepository, IRepository<OvertimeTypeModel, int>
    {
        /// <summary>
        /// Guards Dispose(bool) so the context is released at most once.
        /// </summary>
        bool disposed = false;
         /// <summary>
         /// Created in the constructor and used by every method; the blended Composite factors live
         /// only on entities tracked by this context until a SaveChanges on it.
         /// </summary>
         private readonly WorkFlowEntities dbContext;


        /// <summary>
        /// The base keeps the connection string and language, which GetOverTimeFactor reuses to
        /// build the other repositories it needs.
        /// </summary>
        public OvertimeTypeRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            dbContext = new WorkFlowEntities(connectionString);
        }

        /// <summary>
        /// Releases the context only when called with disposing true; with false it just marks the
        /// object disposed.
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
            this.disposed = true;
        }

        /// <summary>
        /// Disposes the context and tells the GC no finalization is needed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Loads the whole table into memory, then maps the list in one AutoMapper call.
        /// </summary>
        public List<OvertimeTypeModel> GetAll()
        {
            List<WF_OvertimeType> lstValue = dbContext.WF_OvertimeType.ToList();

            List<OvertimeTypeModel> model = Mapper.Map<List<WF_OvertimeType>, List<OvertimeTypeModel>>(lstValue);
            return model;

        }

        /// <summary>
        /// The integer value of the WFMethodOFCalculateOvertime parameter picks the method.
        /// OverTimePerHour uses the window holding timeFrom. OpenLaw uses a minute-weighted
        /// Composite row. Any other value takes the day-based path. employeecode and overtimeDate
        /// are read only on the day-based path, where a null becomes 0 or DateTime.MinValue through
        /// GetValueOrDefault.
        /// </summary>
        public OvertimeTypeModel GetOverTimeFactor(int? employeecode, DateTime? overtimeDate, TimeSpan? timeFrom, TimeSpan? timeTo, bool isNextDay, bool isOpen = false)
        {

            OvertimeTypeModel result;
            // Lookups run through a second instance built from the same connection string and
            // language, so they use its own context rather than this.dbContext.
            OvertimeTypeRepository otrepo = new OvertimeTypeRepository(ConnectionString, LanguageId);
            EmployeeRepository employeeRepository = new EmployeeRepository(ConnectionString, LanguageId);
            ConfigParameterRepository ConfigParameterRepo = new ConfigParameterRepository(this.ConnectionString, this.LanguageId);
            // GetById on the config repository is called on every invocation; the parameter is
            // converted with Convert.ToInt32 before comparing with the enum values.
            int MethodOFCalculateOvertime = Convert.ToInt32(ConfigParameterRepo.GetById("WFMethodOFCalculateOvertime").ConfigValue);
            //تحديد نوع طريقة حساب العمل الاضافي
            if (MethodOFCalculateOvertime == (int)EnumOvertimeType.OverTimePerHour)
            {
                //ساعي
                result = otrepo.GetOvertimeTypeByHour(timeFrom);
            }
            else if (MethodOFCalculateOvertime == (int)EnumOvertimeType.OpenLaw)
            {
                //تعديل قانوني
                bool morningTime = otrepo.CheckFromAndToTimeMorning(timeFrom, timeTo);

                bool fromEvening2TOEvening1 = false;
                // Both window checks run before the branch. The out flag is set only when timeFrom
                // falls in EveningTime2 but not EveningTime, and timeTo falls in EveningTime.
                bool TodEvening = otrepo.CheckFromAndToTimeEvening(timeFrom, timeTo, out fromEvening2TOEvening1);
                // Order matters here: a next-day period lying wholly in MorningTime wins first. A
                // period running from EveningTime2 into EveningTime comes next. Everything else
                // goes to the general OpenLaw split.
                if (isNextDay && morningTime)
                {
                    result = otrepo.GetOvertimeTypeOpenLawMorning(timeFrom, timeTo);
                }
                else if (fromEvening2TOEvening1 && TodEvening)
                {
                    result = otrepo.GetOvertimeTypeOpenLawEvening(timeFrom, timeTo);
                }
                else
                {
                    result = otrepo.GetOvertimeTypeOpenLaw(timeFrom, timeTo);
                }

            }
            else
            {
                //طبيعي
                ChangeDayoffRequestRepository changeDayoffRequestRepository = new ChangeDayoffRequestRepository(this.ConnectionString, this.LanguageId);
                // A changed day off counts even when isOpen is true. isOpen only suppresses the
                // time-schedule day-off check. A day off wins over a holiday, and a holiday wins
                // over a working day.
                bool isChangeDayOff = changeDayoffRequestRepository.CheckEmployeeChangeDayOff(employeecode.GetValueOrDefault(), overtimeDate.GetValueOrDefault());
                //فحص أذا كان يوم عطلة بناء على نموذج الدوام
                if ((isOpen == false && employeeRepository.CheckDayOffByTimeSchedule(employeecode.GetValueOrDefault(), overtimeDate.GetValueOrDefault()))
                    || isChangeDayOff)
                {
                    // GetById uses Single, so the DayOff, Holiday and WorkingDay rows must each
                    // exist exactly once.
                    result = otrepo.GetById((int)EnumOvertimeType.DayOff);
                }
                else if (employeeRepository.CheckHoliday(overtimeDate.GetValueOrDefault()))
                {
                    result = otrepo.GetById((int)EnumOvertimeType.Holiday);
                }
                else
                {
                    result = otrepo.GetById((int)EnumOvertimeType.WorkingDay);
                }
            }

            return result;
        }

        public OvertimeTypeModel GetById(int id)
        {
            // Single throws InvalidOperationException when no row or more than one row has this
            // code.
            WF_OvertimeType entity = dbContext.WF_OvertimeType.Single<WF_OvertimeType>(p => p.OvertimeTypeCode == id);
            return Mapper.Map<WF_OvertimeType, OvertimeTypeModel>(entity);
        }

        public OvertimeTypeModel GetOvertimeTypeByHour(TimeSpan? timeFrom)
        {
            // Both bounds are inclusive. Without an OrderBy, overlapping windows give whichever
            // matching row the database returns first. With no match the entity is null before
            // mapping.
            WF_OvertimeType entity = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => p.FromTime <= timeFrom && p.ToTime >= timeFrom
                );
            return Mapper.Map<WF_OvertimeType, OvertimeTypeModel>(entity);
        }

        /// <summary>
        /// True only when both timeFrom and timeTo lie inside the MorningTime window, bounds
        /// included. It is false when the MorningTime row is missing.
        /// </summary>
        public bool CheckFromAndToTimeMorning(TimeSpan? timeFrom, TimeSpan? timeTo)
        {
            bool fromMorning = false;
            bool toMorning = false;
            WF_OvertimeType entityMorning = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => (int)p.OvertimeTypeCode == (int)EnumOvertimeType.MorningTime
                );
            if (entityMorning != null
                && entityMorning.FromTime <= timeFrom
                && entityMorning.ToTime >= timeFrom
                )
            {
                fromMorning = true;
            }

            if (entityMorning != null
                   && entityMorning.FromTime <= timeTo
                   && entityMorning.ToTime >= timeTo
                   )
            {
                toMorning = true;
            }

            if (fromMorning && toMorning)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when each end of the period lies in either the EveningTime or the
        /// EveningTime2 window. The out flag marks the specific case of a start in EveningTime2 and
        /// an end in EveningTime.
        /// </summary>
        public bool CheckFromAndToTimeEvening(TimeSpan? timeFrom, TimeSpan? timeTo, out bool fromEvening2TOEvening1)
        {
            bool fromEvening = false;
            bool toEvening = false;

            bool fromEvening2 = false;
            bool toEvening2 = false;
            // The out parameter must be assigned on every path, so it starts false.
            fromEvening2TOEvening1 = false;
            WF_OvertimeType entityEvening = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
               p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime
               );

            WF_OvertimeType entityEvening2 = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
               p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime2
               );


            // EveningTime is tested first, so a start in an overlap of both windows never sets
            // fromEvening2.
            if (entityEvening != null
                && entityEvening.FromTime <= timeFrom
                && entityEvening.ToTime >= timeFrom
                )
            {
                fromEvening = true;
            }
            else if (entityEvening2 != null
             && entityEvening2.FromTime <= timeFrom
             && entityEvening2.ToTime >= timeFrom
             )
            {
                fromEvening = true;
                fromEvening2 = true;
            }

            // Here the EveningTime match sets toEvening2, so the flag pair means start in
            // EveningTime2, end in EveningTime.
            if (entityEvening != null
                && entityEvening.FromTime <= timeTo
                && entityEvening.ToTime >= timeTo
                )
            {
                toEvening = true;
                toEvening2 = true;
            }
            else if (entityEvening2 != null
               && entityEvening2.FromTime <= timeTo
               && entityEvening2.ToTime >= timeTo
               )
            {
                toEvening = true;
            }


            if (fromEvening2 && toEvening2)
            {
                fromEvening2TOEvening1 = true;
            }


            if (fromEvening && toEvening)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Used for periods that start in EveningTime2 and end in EveningTime. GetTimeMorning is
        /// run from EveningTime2.ToTime to timeTo. The minutes before EveningTime2.ToTime are then
        /// added to the evening share.
        /// </summary>
        public OvertimeTypeModel GetOvertimeTypeOpenLawEvening(TimeSpan? timeFrom, TimeSpan? timeTo)
        {

            WF_OvertimeType morningTime = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => p.OvertimeTypeCode == (int)EnumOvertimeType.MorningTime
                );

            WF_OvertimeType fromEvening = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime
                );
            WF_OvertimeType fromEvening2 = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
             p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime2
             );

            TimeSpan? hours;
            // The return value, GetTimeMorning's MorningTime minutes, lands in timeMorning. Its
            // out value, the EveningTime plus EveningTime2 minutes, lands in hours.
            TimeSpan? timeMorning = GetTimeMorning(fromEvening2.ToTime, timeTo, out hours);

            // Minutes from the start of the period up to the end of the EveningTime2 window.
            TimeSpan? minutes = fromEvening2.ToTime - timeFrom;
            double? Holiday = 0;
            double? totalEvening = 0;
            // The evening minutes and the leading minutes are rounded to whole minutes together,
            // then weighted by the EveningTime factor. Only the MorningTime minutes take the
            // MorningTime factor.
            Holiday = Math.Round(hours.Value.TotalMinutes + minutes.Value.TotalMinutes) * fromEvening.Factor;
            var totalMinutesMorning = Math.Round(timeMorning.Value.TotalMinutes);
            totalEvening = totalMinutesMorning * morningTime.Factor;
            double totalFactor = Holiday.GetValueOrDefault() + totalEvening.GetValueOrDefault();

            // The weighted sum divided by the rounded total minutes gives an average factor. For
            // example, 120 evening minutes at 2 plus 60 morning minutes at 1.5 gives (240 + 90) /
            // 180, about 1.83.
            var endtotalFactor = totalFactor / Math.Round((hours + timeMorning + minutes).Value.TotalMinutes);
            //اذا كان رصيد اضافي العطل والاعياد أكبر من صفر ضرب دقائق العطلة الرسمية برصيد اضافي العطل والاعياد
            double? holidayBalanceFactor = 0;
            double? totaltoEveningBalanceFactor = 0;

            // A balance factor that is zero or less adds nothing to the blended balance factor for
            // that share.
            if (fromEvening.BalanceFactor > 0)
            {
                holidayBalanceFactor = Math.Round(hours.Value.TotalMinutes + minutes.Value.TotalMinutes) * fromEvening.BalanceFactor;
            }

            //اذا كان رصيد اضافي لليوم العمل أكبر من صفر ضرب دقائق اليوم العمل برصيد اضافي أيام العمل
            if (morningTime.BalanceFactor > 0)
            {
                totaltoEveningBalanceFactor = totalMinutesMorning * morningTime.BalanceFactor;
            }


            var endtotalBalanceFactor = holidayBalanceFactor.GetValueOrDefault() + totaltoEveningBalanceFactor.GetValueOrDefault();
            // Averaged over the same rounded total as the factor, so both values are per-minute
            // means.
            var endBalanceFactor = endtotalBalanceFactor / Math.Round((hours + timeMorning + minutes).Value.TotalMinutes);

            // Only the Composite row's Factor and BalanceFactor are changed, on the tracked
            // entity. Its other columns map out unchanged.
            WF_OvertimeType entity = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => p.OvertimeTypeCode == (int)EnumOvertimeType.Composite
                );
            if (entity != null)
            {
                entity.Factor = endtotalFactor;
                entity.BalanceFactor = endBalanceFactor;
            }

            return Mapper.Map<WF_OvertimeType, OvertimeTypeModel>(entity);
        }

        /// <summary>
        /// Used for a next-day period that lies in MorningTime. GetTimeMorning runs from timeFrom
        /// to EveningTime2.ToTime. The minutes after that point are then added to the MorningTime
        /// share.
        /// </summary>
        public OvertimeTypeModel GetOvertimeTypeOpenLawMorning(TimeSpan? timeFrom, TimeSpan? timeTo)
        {
            WF_OvertimeType morningTime = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
               p => p.OvertimeTypeCode == (int)EnumOvertimeType.MorningTime
           );

            WF_OvertimeType fromEvening = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
            p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime
            );
            WF_OvertimeType fromEvening2 = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
            p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime2
             );

            TimeSpan? hours;
            // As in the evening variant, the return value is the MorningTime minutes and the out
            // value is the evening minutes.
            TimeSpan? timeMorning = GetTimeMorning(timeFrom, fromEvening2.ToTime, out hours);

            // Minutes from the end of the EveningTime2 window to timeTo, weighted below with the
            // MorningTime factor.
            TimeSpan? minutes = timeTo - fromEvening2.ToTime;
            double? Holiday = 0;
            double? totalMorning = 0;
            // Worked case: hours 120, timeMorning 60, minutes 30, with an EveningTime factor of 2
            // and a MorningTime factor of 1.5. That gives 240 + 90 × 1.5 = 375, and 375 / 210 is
            // about 1.79.
            Holiday = Math.Round(hours.Value.TotalMinutes) * fromEvening.Factor;
            var totalMinutesMorning = Math.Round(timeMorning.Value.TotalMinutes + minutes.Value.TotalMinutes);
            totalMorning = totalMinutesMorning * morningTime.Factor;
            var totalFactor = Holiday.GetValueOrDefault() + totalMorning.GetValueOrDefault();


            // Both the numerators and the divisor are rounded to whole minutes with Math.Round,
            // which rounds halves to even by default.
            var endtotalFactor = totalFactor / Math.Round((hours + timeMorning + minutes).Value.TotalMinutes);

            //اذا كان رصيد اضافي العطل والاعياد أكبر من صفر ضرب دقائق العطلة الرسمية برصيد اضافي العطل والاعياد
            double? holidayBalanceFactor = 0;
            double? totalMorningBalanceFactor = 0;
            if (fromEvening.BalanceFactor > 0)
            {
                holidayBalanceFactor = Math.Round(hours.Value.TotalMinutes) * fromEvening.BalanceFactor;
            }

            //اذا كان رصيد اضافي لليوم العمل أكبر من صفر ضرب دقائق اليوم العمل برصيد اضافي أيام العمل
            if (morningTime.BalanceFactor > 0)
            {
                totalMorningBalanceFactor = totalMinutesMorning * morningTime.BalanceFactor;
            }



            var endtotalBalanceFactor = holidayBalanceFactor.GetValueOrDefault() + totalMorningBalanceFactor.GetValueOrDefault();
            var endBalanceFactor = endtotalBalanceFactor / Math.Round((hours + timeMorning + minutes).Value.TotalMinutes);

            WF_OvertimeType entity = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => p.OvertimeTypeCode == (int)EnumOvertimeType.Composite
                );
            if (entity != null)
            {
                entity.Factor = endtotalFactor;
                entity.BalanceFactor = endBalanceFactor;
            }

            return Mapper.Map<WF_OvertimeType, OvertimeTypeModel>(entity);

        }

        /// <summary>
        /// General OpenLaw split for one period. The minutes inside MorningTime form one share. The
        /// minutes inside EveningTime or EveningTime2 form the other. When both shares exist their
        /// factors are averaged by minutes. Otherwise the row whose window holds timeFrom is
        /// returned as is.
        /// </summary>
        public OvertimeTypeModel GetOvertimeTypeOpenLaw(TimeSpan? timeFrom, TimeSpan? timeTo)
        {
            bool IsMorning = false;
            bool IsHoliday = false;
            bool IsEvening = false;
            TimeSpan? totalhoul = null;
            TimeSpan? timeEvening = null;

            double? totalMorning = 0;
            double? totalEvening = 0;
            double? totalHoliday = 0;
            double? totaltoEvening = 0;

            WF_OvertimeType morningTime = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => p.OvertimeTypeCode == (int)EnumOvertimeType.MorningTime
                );
            WF_OvertimeType toEvening = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime
                );

            // If the start is in MorningTime, the share runs to the window's end. Otherwise, if
            // the end is in MorningTime, it runs from the window's start.
            if (morningTime != null
               && morningTime.FromTime <= timeFrom
               && morningTime.ToTime >= timeFrom
               )
            {
                IsMorning = true;
                totalhoul = morningTime.ToTime - timeFrom;
                totalMorning = totalhoul.Value.TotalMinutes * morningTime.Factor;
                if (morningTime.BalanceFactor > 0)
                {
                    totalHoliday = totalhoul.Value.TotalMinutes * morningTime.BalanceFactor;
                }


            }
            else if (morningTime != null
             && morningTime.FromTime <= timeTo
             && morningTime.ToTime >= timeTo
             )
            {
                IsMorning = true;

                totalhoul = timeTo - morningTime.FromTime;
                totalMorning = totalhoul.Value.TotalMinutes * morningTime.Factor;

                if (morningTime.BalanceFactor > 0)
                {
                    totalHoliday = totalhoul.Value.TotalMinutes * morningTime.BalanceFactor;
                }

            }


            // The end is tested before the start. An end in EveningTime counts from the window
            // start to timeTo plus one minute, so 16:00 to 17:00 is 61 minutes.
            if (toEvening != null
              && toEvening.FromTime <= timeTo
              && toEvening.ToTime >= timeTo
              )
            {

                TimeSpan timeExtra = new TimeSpan(0, 1, 0);
                IsEvening = true;
                timeEvening = timeTo.Value.Add(timeExtra) - toEvening.FromTime;
                totaltoEvening = timeEvening.Value.TotalMinutes * toEvening.Factor;
                if (toEvening.BalanceFactor > 0)
                {
                    totalEvening = timeEvening.Value.TotalMinutes * toEvening.BalanceFactor;
                }

            }
            else if (toEvening != null
             && toEvening.FromTime <= timeFrom
             && toEvening.ToTime >= timeFrom
             )
            {
                IsEvening = true;

                timeEvening = toEvening.ToTime - timeFrom;
                totaltoEvening = timeEvening.Value.TotalMinutes * toEvening.Factor;
                if (toEvening.BalanceFactor > 0)
                {
                    totalEvening = timeEvening.Value.TotalMinutes * toEvening.BalanceFactor;
                }
            }

            // If EveningTime2 also matches, its minutes, factor total and, when its balance factor
            // is positive, balance total replace the EveningTime values.
            WF_OvertimeType holidayType = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                    p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime2
                    );

            if (holidayType != null
               && holidayType.FromTime <= timeTo
               && holidayType.ToTime >= timeTo
               )
            {
                IsHoliday = true;
                timeEvening = timeTo - holidayType.FromTime;
                totaltoEvening = timeEvening.Value.TotalMinutes * holidayType.Factor;

                if (holidayType.BalanceFactor > 0)
                {
                    totalEvening = timeEvening.Value.TotalMinutes * holidayType.BalanceFactor;
                }
            }
            else if (holidayType != null
             && holidayType.FromTime <= timeFrom
             && holidayType.ToTime >= timeFrom
             )
            {
                IsHoliday = true;

                timeEvening = holidayType.ToTime - timeFrom;
                totaltoEvening = timeEvening.Value.TotalMinutes * holidayType.Factor;

                if (holidayType.BalanceFactor > 0)
                {
                    totalEvening = timeEvening.Value.TotalMinutes * holidayType.BalanceFactor;
                }
            }



            // Example: MorningTime 06:00 to 16:00 at 1.5, EveningTime 16:00 to 22:00 at 2, period
            // 15:00 to 17:00. Morning gives 60 minutes for 90, evening gives 61 minutes for 122,
            // so Factor = 212 / 121, about 1.75.
            if (IsMorning && (IsEvening || IsHoliday))
            {
                var totalTime = timeEvening + totalhoul;
                var totalFactor = (totaltoEvening.GetValueOrDefault() + totalMorning.GetValueOrDefault());
                // Unlike the two variants above, these minute totals are not rounded.
                var endtotalFactor = totalFactor / totalTime.Value.TotalMinutes;

                var totalBalanceFactor = totalEvening.GetValueOrDefault() + totalHoliday.GetValueOrDefault();

                var endBalanceFactor = totalBalanceFactor / totalTime.Value.TotalMinutes;

                WF_OvertimeType entity = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                    p => p.OvertimeTypeCode == (int)EnumOvertimeType.Composite
                    );
                if (entity != null)
                {
                    entity.Factor = endtotalFactor;
                    entity.BalanceFactor = endBalanceFactor;
                }

                return Mapper.Map<WF_OvertimeType, OvertimeTypeModel>(entity);

            }
            else
            {
                // Same lookup as GetOvertimeTypeByHour: the first row whose inclusive window holds
                // timeFrom.
                WF_OvertimeType entity = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                                   p => p.FromTime <= timeFrom && p.ToTime >= timeFrom
                                   );
                return Mapper.Map<WF_OvertimeType, OvertimeTypeModel>(entity);
            }


        }

        /// <summary>
        /// Maps the model to a new entity, saves it and stores the affected-row count in
        /// OperationResult.
        /// </summary>
        public int Add(OvertimeTypeModel model)
        {


            WF_OvertimeType entity = Mapper.Map<OvertimeTypeModel, WF_OvertimeType>(model);
            dbContext.WF_OvertimeType.Add(entity);
            OperationResult = dbContext.SaveChanges();
            // Read after SaveChanges, so a key generated by the store is returned.
            return entity.OvertimeTypeCode;
        }

        /// <summary>
        /// Single throws when no row has the model's code. SetValues copies model properties whose
        /// names match the entity's onto the tracked row.
        /// </summary>
        public void Edit(OvertimeTypeModel model)
        {

            WF_OvertimeType entity = dbContext.WF_OvertimeType.Single<WF_OvertimeType>(p => p.OvertimeTypeCode == model.OvertimeTypeCode);
            dbContext.Entry(entity).CurrentValues.SetValues(model);
            dbContext.Entry(entity).State = EntityState.Modified;
            OperationResult = dbContext.SaveChanges();
            // SaveChanges returns 0 when no value changed, so OperationResult is at least 1 after
            // any Edit that does not throw.
            if (OperationResult == 0)
                OperationResult = 1;

        }

        public void Delete(int id)
        {


            // Single throws when the code does not exist, before anything is removed.
            WF_OvertimeType entity = dbContext.WF_OvertimeType.Single<WF_OvertimeType>(p => p.OvertimeTypeCode == id);
            dbContext.WF_OvertimeType.Remove(entity);
            OperationResult = dbContext.SaveChanges();



        }


        /// <summary>
        /// Projects in the query so only the code and both names are read; other model properties
        /// keep their defaults.
        /// </summary>
        public List<OvertimeTypeModel> GetOvertimeTypes()
        {
            return dbContext.WF_OvertimeType.Select(
                s => new OvertimeTypeModel
                {

                    OvertimeTypeCode = s.OvertimeTypeCode,
                    Name = s.Name,
                    Arabic_Name = s.Arabic_Name
                }).ToList();
        }
        /// <summary>
        /// Highest period closed in the given year. DefaultIfEmpty supplies 0 when the year has no
        /// closing rows, and a null maximum also becomes 0.
        /// </summary>
        public int GetClosingMonth(int year)
        {
            byte?value = dbContext.Closings
               .Where(p => p.PYear == year)
               .Select(p => p.period)
               .DefaultIfEmpty((byte)0).Max();
            return value ?? 0;
        }
        /// <summary>
        /// Highest closed year, or 0 when Closings is empty.
        /// </summary>
        public int GetClosingYear()
        {
            int? value = dbContext.Closings
                .Select(p => p.PYear)
                .DefaultIfEmpty(0).Max();
            return value ?? 0;
        }


        /// <summary>
        /// Returns the minutes inside the MorningTime window. The out value is the minutes inside
        /// EveningTime plus EveningTime2. Here the local morningTime holds the EveningTime row and
        /// toEvening holds the EveningTime2 row. When MorningTime and an evening window are both
        /// hit, it also sets a blended factor on the tracked Composite entity.
        /// </summary>
        public TimeSpan? GetTimeMorning(TimeSpan? timeFrom, TimeSpan? timeTo, out TimeSpan? timeEvening)
        {
            bool fromMorning = false;
            bool toMorning = false;
            bool IsEvening = false;
            TimeSpan? hours = null;
            timeEvening = null;
            double? totalMorning = 0;
            double? totaltoEvening = 0;
            double? totalEvening = 0;
            WF_OvertimeType morningTime; WF_OvertimeType toEvening;
            TimeSpan timeExtra = new TimeSpan(0, 1, 0);
            TimeSpan? totalTime = null;
            WF_OvertimeType entityMorning = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                p => (int)p.OvertimeTypeCode == (int)EnumOvertimeType.MorningTime
                );
            if (entityMorning != null
                && entityMorning.FromTime <= timeFrom
                && entityMorning.ToTime >= timeFrom
                )
            {
                fromMorning = true;
                // A period running past the MorningTime end is cut at that end. timeFrom moves one
                // minute past it so the evening windows see the remainder.
                if (timeTo >= entityMorning.ToTime)
                {

                    hours = entityMorning.ToTime - timeFrom;
                    totalMorning = hours.Value.TotalMinutes * entityMorning.Factor;
                    timeFrom = entityMorning.ToTime + timeExtra;
                }
                else
                {
                    hours = timeTo - timeFrom;
                    totalMorning = hours.Value.TotalMinutes * entityMorning.Factor;

                }
            }
            else if (entityMorning != null
                && entityMorning.FromTime <= timeTo
                && entityMorning.ToTime >= timeTo
                )
            {
                fromMorning = true;
                // The start lies before MorningTime, so only the minutes from the window start to
                // timeTo count.
                hours = timeTo - entityMorning.FromTime;
                totalMorning = hours.Value.TotalMinutes * entityMorning.Factor;
            }

            // Reassigned from MorningTime to the EveningTime row; it is reassigned again to
            // Composite further down.
            morningTime = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                 p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime
                 );

            toEvening = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                 p => p.OvertimeTypeCode == (int)EnumOvertimeType.EveningTime2
                 );
            if (morningTime != null
              && morningTime.FromTime <= timeTo
              && morningTime.ToTime >= timeTo
              )
            {
                toMorning = true;
                // An end inside EveningTime counts one extra minute, as in GetOvertimeTypeOpenLaw.
                timeEvening = timeTo.Value.Add(timeExtra) - morningTime.FromTime;
                totaltoEvening = timeEvening.Value.TotalMinutes * morningTime.Factor;
            }
            else if (morningTime != null
             && morningTime.FromTime <= timeFrom
             && morningTime.ToTime >= timeFrom
             )
            {
                toMorning = true;

                timeEvening = morningTime.ToTime.Value.Add(timeExtra) - timeFrom;
                totaltoEvening = timeEvening.Value.TotalMinutes * morningTime.Factor;
                // After counting EveningTime to its end, timeFrom jumps to the EveningTime2 start
                // so the next check counts that window from its beginning.
                timeFrom = (toEvening.FromTime);
            }
            // The end is tested before the start, so the EveningTime2 share is either window start
            // to timeTo or timeFrom to window end.
            if (toEvening != null
              && toEvening.FromTime <= timeTo
              && toEvening.ToTime >= timeTo
              )
            {
                IsEvening = true;

                totalTime = timeTo - toEvening.FromTime;
                totalEvening = totalTime.Value.TotalMinutes * toEvening.Factor;
            }
            else if (toEvening != null
             && toEvening.FromTime <= timeFrom
             && toEvening.ToTime >= timeFrom
             )
            {
                IsEvening = true;

                totalTime = toEvening.ToTime - timeFrom;
                totalEvening = totalTime.Value.TotalMinutes * toEvening.Factor;
            }

            // The EveningTime2 minutes are added to the EveningTime minutes in the out value, or
            // stand alone when EveningTime gave none.
            if (totalTime.HasValue)
            {
                if (!timeEvening.HasValue)
                {
                    timeEvening = totalTime;
                }
                else
                {
                    timeEvening = timeEvening + totalTime;
                }
            }

            // The blended factor uses all three weighted totals over evening plus morning minutes.
            // Only Factor is set, not BalanceFactor, and nothing is saved.
            if (fromMorning && (toMorning || IsEvening))
            {
                var time = timeEvening + hours;

                var totalFactor = (totalEvening.GetValueOrDefault() + totaltoEvening.GetValueOrDefault() + totalMorning.GetValueOrDefault());
                var endtotalFactor = totalFactor / time.Value.TotalMinutes;

                morningTime = dbContext.WF_OvertimeType.FirstOrDefault<WF_OvertimeType>(
                    p => p.OvertimeTypeCode == (int)EnumOvertimeType.Composite
                    );
                if (morningTime != null)
                    morningTime.Factor = endtotalFactor;
            }




            // Callers get the MorningTime minutes, or null when neither end touched MorningTime.
            return hours;
        }
    }
}
