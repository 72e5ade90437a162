namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    /// <summary>
    /// Settings the teacher changes with "72"; a setting left out of the message stays null.
    /// </summary>
    public class ConfigSettingModel
    {
        /// <summary>
        /// 名单启用/停用
        /// </summary>
        public bool? ListDisabled { get; set; }
    }
}
