using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace K12SmartLessonForPad.Data.Platform
{
    /// <summary>
    /// The rows of one table in the unit of work's context. Changes are written by IUnitOfWork.Commit.
    /// </summary>
    public class Repository<T> where T : class
    {
        private readonly DbContext _context;
        private readonly DbSet<T> _set;

        public Repository(DbContext context)
        {
            _context = context;
            _set = context.Set<T>();
        }

        public IQueryable<T> GetAll()
        {
            return _set;
        }

        /// <summary>
        /// Rows read without tracking: changing them changes nothing in the store.
        /// </summary>
        public IQueryable<T> GetAllAsNoTracking()
        {
            return _set.AsNoTracking();
        }

        /// <summary>
        /// The matching rows, read from the store at once: what the caller goes on with (ordering,
        /// grouping) runs on them in memory and keeps their order.
        /// </summary>
        public IEnumerable<T> Get(Expression<Func<T, bool>> predicate)
        {
            return _set.Where(predicate).ToList();
        }

        public IQueryable<T> Find(Expression<Func<T, bool>> predicate)
        {
            return _set.Where(predicate);
        }

        /// <summary>
        /// The first matching row, or null when none matches (the callers add a row then).
        /// </summary>
        public T First(Expression<Func<T, bool>> predicate)
        {
            return _set.FirstOrDefault(predicate);
        }

        /// <summary>
        /// The only matching row, or null; more than one throws.
        /// </summary>
        public T SingleOrDefault(Expression<Func<T, bool>> predicate)
        {
            return _set.SingleOrDefault(predicate);
        }

        public void Add(T entity)
        {
            _set.Add(entity);
        }

        public void Update(T entity)
        {
            _context.Entry(entity).State = EntityState.Modified;
        }

        public void Delete(T entity)
        {
            _set.Remove(entity);
        }
    }
}
