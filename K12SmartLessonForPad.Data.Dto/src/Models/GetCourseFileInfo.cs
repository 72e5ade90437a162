using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Looks up the title recorded for a course file.
    /// </summary>
    public class GetCourseFileInfo : IEventData
    {
        public string FullName { get; set; }
        public string Title { get; set; }
    }
}
