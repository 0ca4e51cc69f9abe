using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using DALTATOArchitectureBase.Domain.Entities;
using DALTATOArchitectureBase.Domain.Repositories;

namespace Domain.Appraisal
{
    /// <summary>
    /// Entity Framework repository over one set of the appraisal context; changes wait for the
    /// unit of work sharing the same context.
    /// </summary>
    public class AppraisalRepository<T> : IRepository<T> where T : class, IEntity
    {
        private readonly AppraisalEntities _context;
        private readonly DbSet<T> _set;

        public AppraisalRepository(AppraisalEntities context)
        {
            _context = context;
            _set = context.Set<T>();
        }

        public IQueryable<T> GetAll()
        {
            return _set;
        }

        public T GetById(object id)
        {
            return _set.Find(id);
        }

        public void Add(T entity)
        {
            _set.Add(entity);
        }

        /// <summary>
        /// Marks a detached entity as changed; when the context already tracks the row with that
        /// key (e.g. read earlier), the new values are copied onto the tracked one.
        /// </summary>
        public void Update(T entity)
        {
            var objectContext = ((IObjectContextAdapter)_context).ObjectContext;
            var key = objectContext.CreateEntityKey(objectContext.CreateObjectSet<T>().EntitySet.Name, entity);
            if (objectContext.ObjectStateManager.TryGetObjectStateEntry(key, out ObjectStateEntry tracked) && tracked.Entity != entity)
            {
                _context.Entry(tracked.Entity).CurrentValues.SetValues(entity);
                return;
            }
            _context.Entry(entity).State = EntityState.Modified;
        }

        public void Delete(Expression<Func<T, bool>> predicate)
        {
            _set.RemoveRange(_set.Where(predicate));
        }
    }
}
