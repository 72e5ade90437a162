namespace K12SmartLessonForPad.Forms.Models
{
    public class ServerVerifyResult
    {
        public ServerVerifyResult(ErrorType type, bool isVaild, string errorMsg)
        {
            Type = type;
            IsVaild = isVaild;
            ErrorMsg = errorMsg;
        }

        /// <summary>
        /// Type tells a local check failure apart from a network one. None = 0 is also the default
        /// value of the enum.
        /// </summary>
        public enum ErrorType
        {
            None = 0,
            Local = 1,
            Network = 2
        }

        /// <summary>
        /// 校验状态
        /// </summary>
        public ErrorType Type { get; set; }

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
