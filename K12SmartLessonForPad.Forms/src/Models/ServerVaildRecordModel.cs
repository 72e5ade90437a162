namespace K12SmartLessonForPad.Forms.Models
{
    /// <summary>
    /// 服务器验证记录
    /// </summary>
    public class ServerVaildRecordModel
    {
        /// <summary>
        /// 是否通过
        /// </summary>
        public bool IsVaild { get; set; }
        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMsg { get; set; }
    }
}
