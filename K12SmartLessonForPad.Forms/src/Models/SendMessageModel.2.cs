using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 发送消息
    /// </summary>
    public class SendMessageModel : IEventData
    {
    }
}
