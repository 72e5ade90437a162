namespace K12SmartLessonForPad.Data.Dto.Models.FilesModels
{
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// A file a student shared ("44"): the student's Kid and the file's link.
    /// </summary>
    public class StudentShareRecordInfo : IEventData
    {
        public string Kid { get; set; }
        public string FullName { get; set; }
    }
}
