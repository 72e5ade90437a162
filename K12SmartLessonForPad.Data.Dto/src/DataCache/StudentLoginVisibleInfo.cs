namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// Shows or hides the student login list ("06"): FormType 1 is the summary of all classes,
    /// LoginType 1 the sign-in list, ClassKey the class (empty for the local one).
    /// </summary>
    public class StudentLoginVisibleInfo : IEventData
    {
        public bool IsVisible { get; set; }
        public string ClassKey { get; set; }
        public int FormType { get; set; }
        public int LoginType { get; set; }
    }
}
