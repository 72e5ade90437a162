using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;

namespace K12SmartLessonForPad.Forms.Models.WritingPad
{
    /// <summary>
    /// 结束展示模型
    /// </summary>
    public class WritingPadEndExhibitionModel:IEventData
    {
    }
}
