/*
 * Tagged ReturnConvert (4), not ReturnPage; SendConvertImage fills one per exported slide image
 * with the slide number, the slide total and the document path.
 */
namespace K12SmartLessonForPad.WPS.Models
{
    public class WPSReturnPageModel : TranferModel
    {
        public WPSReturnPageModel()
        {
            cmd = WPSCommandConstants.ReturnConvert;
        }
        /// <summary>
        /// 总数
        /// </summary>
        public int TotalCount { get; set; }

        /// <summary>
        /// 当前位置
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// 文档路径
        /// </summary>
        public string File { get; set; }
    }
}
