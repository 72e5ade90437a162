namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// 演示开关枚举.
    /// </summary>
    public enum ExhibitionControlTypes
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
