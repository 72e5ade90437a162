using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A USB-disk share command from the pad ("59"): the file FilePath on the disk goes to every
    /// pad; the reply to all carries FileName, Url and Result.
    /// </summary>
    public class FlashDiskShare : IEventData
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string Url { get; set; }
        public ResultType Result { get; set; }
    }
}
