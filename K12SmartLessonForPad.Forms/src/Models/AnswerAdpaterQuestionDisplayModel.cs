using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 显示到大屏幕(问题文件)
    /// </summary>
    public class AnswerAdpaterQuestionDisplayModel : IEventData
    {
        /// <summary>
        /// 0 是打开 1是移动 2是缩放 等于5显示答案
        /// </summary>
        public int Cmd { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 缩放信息
        /// </summary>
        public AnswerAdpaterQuestionZoomModel ZoomModel { get; set; }

        /// <summary>
        /// 移动信息
        /// </summary>
        public AnswerAdpaterQuestionMoveModel MoveModel { get; set; }
    }

    /// <summary>
    /// (答题器问题文件）缩放信息
    /// </summary>
    public class AnswerAdpaterQuestionZoomModel
    {
        /// <summary>
        /// 缩放比例
        /// </summary>
        public float Scale { get; set; }

        /// <summary>
        /// 缩放最大值
        /// </summary>
        public float MaxValue { get; set; }

        /// <summary>
        /// 当前滚动到的y
        /// </summary>
        public float CurrentY { get; set; }

        /// <summary>
        /// Carried with Scale, MaxValue and CurrentY in the zoom information; nothing here gives it
        /// a default, so it is false unless the sender sets it.
        /// </summary>
        public bool IsInitial { get; set; }
    }

    /// <summary>
    /// (答题器问题文件）移动信息
    /// </summary>
    public class AnswerAdpaterQuestionMoveModel
    {
        /// <summary>
        /// 横坐标
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// 纵坐标
        /// </summary>
        public int Y { get; set; }
    }
}
