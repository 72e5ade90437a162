using System.Data.Entity;
using System.Linq;
using K12SmartLessonForPad.Data.Contact;

namespace K12SmartLessonForPad.Data.Platform
{
    /// <summary>
    /// Owns one SmartLessonForPadDbContext; the store is opened on the first query or commit, not here.
    /// </summary>
    public class UnitOfWork : IUnitOfWork
    {
        private readonly SmartLessonForPadDbContext _context;

        public UnitOfWork()
        {
            _context = SmartLessonForPadDbContext.Create();
        }

        public Repository<T> Repository<T>() where T : class
        {
            return new Repository<T>(_context);
        }

        /// <summary>
        /// Saves the pending changes; when that fails they are dropped (the entities let go) and
        /// the error is thrown on, so the context stays fit for the next commit.
        /// </summary>
        public int Commit()
        {
            try
            {
                return _context.SaveChanges();
            }
            catch
            {
                foreach (var entry in _context.ChangeTracker.Entries().Where(e => e.State != EntityState.Unchanged).ToList())
                {
                    entry.State = EntityState.Detached;
                }
                throw;
            }
        }
    }
}
