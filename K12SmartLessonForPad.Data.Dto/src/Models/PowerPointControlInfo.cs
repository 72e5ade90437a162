using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// A presentation command from the pad (command "24"). Flag, FileName and Number are the fields of
    /// the helper program's K12SmartLessonForPad.WPS.Models.PowerPointControlInfo.
    /// </summary>
    public class PowerPointControlInfo : IEventData
    {
        /// <summary>
        /// The command (PowerPointCommand).
        /// </summary>
        public int Flag { get; set; }
        public string FileName { get; set; }

        /// <summary>
        /// 当前页号
        /// </summary>
        public int Number { get; set; }
        public ResultType Result { get; set; }
    }
}
