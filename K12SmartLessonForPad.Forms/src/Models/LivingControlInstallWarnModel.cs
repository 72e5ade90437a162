using K12SmartLessonForPad.EventBus;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 右下角显示点击直播没有安装录屏软件提示模型，用于先关闭窗体
    /// </summary>
    public class LivingControlInstallWarnModel : IEventData
    {
    }
}
