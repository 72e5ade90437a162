namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Presentation commands numbered from 1.
    /// </summary>
    public enum PowerPointCommand
    {
        Open = 1,
        Close = 2,
        Next = 3,
        Preview = 4,
        Specify = 5
    }
}
