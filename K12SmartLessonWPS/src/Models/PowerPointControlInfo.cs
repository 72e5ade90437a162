namespace K12SmartLessonForPad.WPS.Models
{
    /// <summary>
    /// Identifies one paging request; it travels in both the request and its reply.
    /// </summary>
    public class PowerPointControlInfo
    {
        /// <summary>
        /// 操作标识(唯一)
        /// </summary>
        public int Flag { get; set; }
        /// <summary>
        /// 文件全路径
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 当前页号
        /// </summary>
        public int Number { get; set; }
    }
}
