using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A course file to record after it was uploaded.
    /// </summary>
    public class CourseFileUploadInfo : IEventData
    {
        public string FullName { get; set; }
        public string Title { get; set; }
        public bool IsDir { get; set; }
    }
}
