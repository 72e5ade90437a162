namespace K12SmartLessonForPad.WPS.Models
{

    /// <summary>
    /// 返回当前页面信息
    /// </summary>
    public class PageBackModel : TranferModel
    {
        /// <summary>
        /// Reply to a paging request; the client tells replies apart by cmd.
        /// </summary>
        public PageBackModel()
        {
            cmd = WPSCommandConstants.ReturnPage;
        }

        /// <summary>
        /// 0上一页 1下一页 2跳页
        /// </summary>
        public int Type { get; set; }

        /// <summary>
        /// The request is echoed back so the client can match the reply by Flag.
        /// </summary>
        public PowerPointControlInfo PowerPoint { get; set; }

    }
}
