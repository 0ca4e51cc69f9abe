/*
 * Reads budget rows from the Personal entity context, either as a full list mapped to BudgetModel
 * or as budget and actual totals filtered by section and optionally by position. Each instance
 * owns one PersonalEntities context, created from the connection string and released by Dispose.
 * The add, delete, edit and lookup-by-id members of the interface throw NotSupportedException.
 */
using System.Linq;
using AutoMapper;
using System.Collections.Generic;
using BLL.Base;
using DAL.Personal;
using Models.Base;
using Models.Personal;
using System;

namespace BLL.Personal
{
    public class BudgetRepository : BaseRepository, IRepository<BudgetModel, int>
    {
        private bool disposed;
        private readonly PersonalEntities dbContext;

        public BudgetRepository(string connectionString, Languages language)
            : base(connectionString, language)
        {
            dbContext = new PersonalEntities(connectionString);
        }

        /// <summary>
        /// Releases the owned context only on the explicit Dispose path, and the flag makes later
        /// calls do nothing further.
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

        public int Add(BudgetModel model)
        {
            throw new NotSupportedException();
        }

        public void Delete(int id)
        {
            throw new NotSupportedException();
        }

        public void Edit(BudgetModel model)
        {
            throw new NotSupportedException();
        }

        public BudgetModel GetById(int id)
        {
            throw new NotSupportedException();
        }

        public List<BudgetModel> GetAll()
        {
            // Every budget row is loaded before AutoMapper converts the list.
            var obj = dbContext.Budgets.ToList();
            return Mapper.Map<List<Budget>, List<BudgetModel>>(obj);
        }

        public int? GetBudgetBySection(string sectionCode)
        {
            // Totals Budget1 over all rows of one section, returned as a nullable int.
            return dbContext.Budgets.Where(p=>p.SectionCode ==sectionCode).Sum(p=>p.Budget1);
        }

        public int? GetActualBySection(string sectionCode)
        {
            return dbContext.Budgets.Where(p => p.SectionCode == sectionCode).Sum(p =>p.Actual);

        }

        public int? GetBudgetBySectionsAndPosition(List<string> sectionCodes, string positionCode)
        {
            // Contains keeps rows in any of the given sections, and only those with the exact
            // position are summed. For sections A and B with position P, only rows A/P and B/P
            // count.
            return dbContext.Budgets.Where(p => sectionCodes.Contains(p.SectionCode) && p.PositionCode == positionCode).Sum(p => p.Budget1);

        }

        public int? GetActualBySectionsAndPosition(List<string> sectionCodes, string positionCode)
        {
            return dbContext.Budgets.Where(p => sectionCodes.Contains(p.SectionCode) && p.PositionCode == positionCode).Sum(p => p.Actual);
        }
    }
}
