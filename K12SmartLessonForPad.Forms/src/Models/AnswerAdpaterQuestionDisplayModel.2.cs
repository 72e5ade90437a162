using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 答题器---试题图片显示
    /// </summary>
    public class AnswerAdpaterQuestionDisplayModel : IEventData
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        public int Cmd { get; set; }

        /// <summary>
        /// 文件名字
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 缩放参数
        /// </summary>
        public AnswerAdpaterQuestionZoomModel ZoomModel { get; set; }

        /// <summary>
        /// 移动参数
        /// </summary>
        public AnswerAdpaterQuestionMoveModel MoveModel { get; set; }
    }

    /// <summary>
    /// 图片相关参数 缩放
    /// </summary>
    public class AnswerAdpaterQuestionZoomModel
    {
        /// <summary>
        /// 缩放参数
        /// </summary>
        public float Scale { get; set; }

        /// <summary>
        /// 缩放参数是否初始化
        /// </summary>
        public bool IsInitial { get; set; }

        /// <summary>
        /// 移动最高
        /// </summary>
        public float MaxValue { get; set; }

        /// <summary>
        /// 偏移量
        /// </summary>
        public float CurrentY { get; set; }
    }

    /// <summary>
    /// 图片相关参数 移动
    /// </summary>
    public class AnswerAdpaterQuestionMoveModel
    {
        /// <summary>
        /// X移动量
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Y移动量
        /// </summary>
        public int Y { get; set; }
    }
}
