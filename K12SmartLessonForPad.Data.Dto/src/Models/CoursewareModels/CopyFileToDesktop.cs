namespace K12SmartLessonForPad.Data.Dto.Models.CoursewareModels
{
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// Asks for a copy of an uploaded file (full path) on the desktop.
    /// </summary>
    public class CopyFileToDesktop : IEventData
    {
        public string FullName { get; set; }
    }
}
