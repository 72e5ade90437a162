namespace K12SmartLessonForPad.WPS.Models
{
    /// <summary>
    /// 操作WPS演示页
    /// </summary>
    public class WPSPageModel : TranferModel
    {
        /// <summary>
        /// 0向前 1向后 2跳页
        /// </summary>
        public int Operate { get; set; }
        /// <summary>
        /// Used only when Operate is 2.
        /// </summary>
        public int Page { get; set; }

        public PowerPointControlInfo PowerPointInfo { get; set; }
    }
}
