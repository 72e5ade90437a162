namespace K12SmartLessonForPad.Data.Contact.Common
{
    /// <summary>
    /// Marks a table whose rows carry the added and updated dates.
    /// </summary>
    public interface IAuditableEntity
    {
    }

    /// <summary>
    /// Marks a table whose rows are keyed by Id.
    /// </summary>
    public interface IReadonlyEntity
    {
    }
}
