using K12SmartLessonForPad.EventBus;

namespace K12AlroTixWritingPad.Models
{
    /// <summary>
    /// Pad 通知裝置資訊 DataModel
    /// </summary>
    public class DevInfoLoggerDataModel : IEventData
    {
        /// <summary>
        /// 裝置資訊
        /// </summary>
        public string Info { get; set; }
    }
}
