using K12SmartLessonForPad.EventBus;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    ///  页面显示更改通知
    /// </summary>
    public  class FormVisibleChangedEventModel:IEventData
    {
        /// <summary>
        /// Both values are fixed at construction. Private setters stop one handler from changing
        /// what later handlers see.
        /// </summary>
        public FormVisibleChangedEventModel(Form source, bool isVisible)
        {
            Source = source;
            IsVisible = isVisible;
        }

        /// <summary>
        /// 来源
        /// </summary>
        public Form Source { get; private set; }

        /// <summary>
        /// 是否可见
        /// </summary>
        public bool IsVisible { get; private set; }
    }
}
