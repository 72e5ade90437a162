using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models.EventModels.ImageOperateModel
{
    /// <summary>
    /// 图片显示相关事件实体
    /// </summary>
    public class ImageCloseEventModel : IEventData
    {

    }
}
