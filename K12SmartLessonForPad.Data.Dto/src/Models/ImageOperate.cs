using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// An image command from the pad (open, zoom, draw, question) or from the PC itself (the board of an
    /// opened document), published to the image and board managers.
    /// </summary>
    public class ImageOperate : IEventData
    {
        /// <summary>
        /// Values of cmd: which of the models below the command carries.
        /// </summary>
        public static class OperateCmd
        {
            public const int Open = 0;
            public const int Zoom = 1;
            public const int Draw = 2;
            public const int OpenQuestion = 3;
        }

        public int cmd { get; set; }
        public ImageOpen ImageOpenModel { get; set; }
        public ImageZoom ImageZoomModel { get; set; }
        public ImageDraw ImageDrawModel { get; set; }
        public ImageQuestion ImageQuestionModel { get; set; }
        public DrawBoard DrawBoardModel { get; set; }

        /// <summary>
        /// Set by the first callback that answers the pad, so the reply goes out once.
        /// </summary>
        public bool IsHandled { get; set; }
    }
}
