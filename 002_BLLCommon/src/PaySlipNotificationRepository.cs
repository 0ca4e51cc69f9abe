/*
 * Records which payroll year and period have already had payslip notifications, through an Entity
 * Framework context that the repository creates and releases in Dispose. CheckIsSendNotification
 * reports whether any row exists for a year and period. Add saves a new row at once and stores the
 * SaveChanges count in the inherited OperationResult.
 */
using AutoMapper;
using BLL.Base;
using DAL.Common;
using Models.Base;
using Models.Common;
using System;
using System.Data.Entity;
using System.Linq;

namespace BLL.Common
{
    public class PaySlipNotificationRepository : BaseRepository
    {
        private bool disposed;
        private readonly CommonEntities dbContext;
        public PaySlipNotificationRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            dbContext = new CommonEntities(connectionString);
        }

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
            GC.SuppressFinalize(this);
        }

        public bool CheckIsSendNotification(int pYear, int period)
        {
            // The result is true if at least one row matches, no matter how many do.
            bool isSend = dbContext.PaySlipNotifications.Where(p => p.PYear == pYear && p.Period == period).Any();            
            return isSend;
        }

        public void Add(PaySlipNotificationModel model)
        {
            PaySlipNotification PaySlipNotification = Mapper.Map<PaySlipNotificationModel, PaySlipNotification>(model);
            dbContext.PaySlipNotifications.Add(PaySlipNotification);
            OperationResult = dbContext.SaveChanges();
        }

     
    }
}
