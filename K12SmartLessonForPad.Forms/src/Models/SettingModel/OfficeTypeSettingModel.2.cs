using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.SettingModel
{
    /// <summary>
    /// office有修改过
    /// </summary>
    public class OfficeTypeSettingModel : IEventData
    {
        /// <summary>
        /// office 使用类型
        /// </summary>
        public int Type { get; set; }
    }
}
