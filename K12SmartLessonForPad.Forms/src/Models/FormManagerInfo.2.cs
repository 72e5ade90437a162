using K12SmartLessonForPad.EventBus;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 页面管理相关实体
    /// </summary>
    public  class FormManagerInfo : IEventData
    {
        /// <summary>
        /// Holds the form itself, not a copy. A subscriber that keeps this event also keeps the
        /// form alive.
        /// </summary>
        public FormManagerInfo(Form source,bool isOpen)
        {
            this.Source = source;
            this.IsOpen = isOpen;
        }
        /// <summary>
        /// 页面
        /// </summary>
        public  Form Source { get; private set; }

        /// <summary>
        /// 是否打开状态
        /// </summary>
        public  bool IsOpen { get; private set; }
    }
}
