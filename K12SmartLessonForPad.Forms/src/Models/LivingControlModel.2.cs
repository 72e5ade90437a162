using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 直播相关实体
    /// </summary>
    public class LivingControlModel : IEventData
    {
        /// <summary>
        /// 是否开始直播  
        /// </summary>
        public bool Start { get; set; }
    }
}
