namespace K12SmartLessonForPad.Data.Platform
{
    /// <summary>
    /// One store session: the repositories it hands out share it, and Commit saves what they changed.
    /// </summary>
    public interface IUnitOfWork
    {
        Repository<T> Repository<T>() where T : class;

        /// <summary>
        /// Saves the added, changed and removed rows of all its repositories; returns how many were written.
        /// </summary>
        int Commit();
    }
}
