/*
 * Event data for form lifecycle notices. FormManagerInfo reports a form being opened or closed,
 * and FormVisibleChangedEventModel reports a visibility change. FormCloseInfo carries no data. The
 * two with data take the form and its flag in their constructors and expose them through private
 * setters, so code outside the class cannot change them after construction.
 */
using K12SmartLessonForPad.EventBus;
using System.Windows.Forms;


namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 窗体打开和关闭发送的信息
    /// </summary>
    public class FormManagerInfo : IEventData
    {
        public FormManagerInfo(Form source, bool isOpen)
        {
            Source = source;
            IsOpen = isOpen;
        }
        /// <summary>
        /// 窗体信息
        /// </summary>
        public Form Source { get; private set; }
        /// <summary>
        /// 是否打开
        /// </summary>
        public bool IsOpen { get; private set; }
    }
    /// <summary>
    /// 窗体关闭回复
    /// </summary>
    public class FormCloseInfo : IEventData
    {
        
    }
    /// <summary>
    /// 窗体关闭
    /// </summary>
    public class FormVisibleChangedEventModel : IEventData
    {
        public FormVisibleChangedEventModel( Form source, bool isVisible)
        {
            Source = source;
            IsVisible = isVisible;
        }
        /// <summary>
        /// 窗体信息
        /// </summary>
        public Form Source { get; private set; }
        /// <summary>
        /// 是否打开
        /// </summary>
        public bool IsVisible { get; private set; }
    }
}
