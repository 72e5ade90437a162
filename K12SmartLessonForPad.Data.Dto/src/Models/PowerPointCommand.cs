/*
 * Numbered commands for opening, closing and moving through presentation slides.
 */
namespace K12SmartLessonForPad.Data.Dto.Models
{
    public enum PowerPointCommand
    {
        Open = 1,
        Close = 2,
        Next = 3,
        Previous = 4,
        GoTo = 5
    }
}
