namespace K12SmartLessonForPad.Data.Dto.Models.ToolModels
{
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// "58": a file on a USB drive to bring into the upload folder; the reply carries where it
    /// went, its link and the result.
    /// </summary>
    public class UsbFileInfo : IEventData
    {
        public string FilePath { get; set; }
        public string Url { get; set; }
        public ResultType Result { get; set; }
    }
}
