namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// SWF开关枚举.
    /// </summary>
    public enum SWFType
    {
        /// <summary>
        /// 开启.
        /// </summary>
        Open = 1,

        /// <summary>
        /// 关闭.
        /// </summary>
        Close = 2
    }
}
