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

        public int Commit()
        {
            return _context.SaveChanges();
        }
    }
}
