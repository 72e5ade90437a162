using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// An audio/video command from the pad (Flag is a MediaActionCommand).
    /// </summary>
    public class MediaControlInfo : IEventData
    {
        public int Flag { get; set; }
        public int Types { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Url { get; set; }
        public int Location { get; set; }
        public int Volume { get; set; }
        public bool IsShow { get; set; }
        public double TotalTime { get; set; }
        public ResultType Result { get; set; }
    }
}
