/*
 * Open request whose fields match OpenPPT's parameters: source file, document path, export folder,
 * slide number, animation step, and control info echoed in replies.
 */
namespace K12SmartLessonForPad.WPS.Models
{
    /// <summary>
    /// 打开播放WPS演示
    /// </summary>
    public class WPSOpenModel : TranferModel
    {
        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 导出图片根目录
        /// </summary>
        public string ExportDir { get; set; }

        public string documentFile { get; set; }

        public int Number { get; set; }

        public int FrameIndex { get; set; }

        public PowerPointControlInfo PowerPoint { get; set; }
    }
}
