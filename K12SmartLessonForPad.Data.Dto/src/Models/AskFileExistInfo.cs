using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// Asks whether the pad's file is already here (command "09").
    /// </summary>
    public class AskFileExistInfo : IEventData
    {
        public string FileName { get; set; }
    }
}
