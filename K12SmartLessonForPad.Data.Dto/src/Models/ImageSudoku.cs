using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Shows up to nine student pictures side by side; names are file names, classKey the cloud class of
    /// each (empty for files uploaded here).
    /// </summary>
    public class ImageSudoku : IEventData
    {
        public int cmd { get; set; }
        public string[] names { get; set; }
        public string[] stdentName { get; set; }
        public string[] classKey { get; set; }
    }
}
