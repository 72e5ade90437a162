namespace K12SmartLessonForPad.WPS.Models
{
    /// <summary>
    /// WPS传输指令
    /// </summary>
    public class WPSCommandConstants
    {
        /// <summary>
        /// 打开WPS PPT文件
        /// </summary>
        public const int Open = 1;
        /// <summary>
        /// 操作WPS
        /// </summary>
        public const int Page = 2;
        /// <summary>
        /// 关闭WPS
        /// </summary>
        public const int Close = 3;

        /// <summary>
        /// 返回转换好的图片
        /// </summary>
        public const int ReturnConvert = 4;

        /// <summary>
        /// 返回当前页操作信息
        /// </summary>
        public const int ReturnPage = 5;

        /// <summary>
        /// 转换WORD
        /// </summary>
        public const int WordConvert = 10;

        /// <summary>
        /// 返回WORD转换结果
        /// </summary>
        public const int ReturnWordConvert = 11;
        /// <summary>
        /// 异常
        /// </summary>
        public const int Error = 99;

    }
}
