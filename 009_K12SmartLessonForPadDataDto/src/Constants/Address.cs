namespace K12SmartLessonForPad.Data.Dto.Constants
{
    using K12SmartLessonForPad.Data.Dto.DataCache;

    /// <summary>
    /// Service base address and endpoints.
    /// </summary>
    public class Address
    {
        public const string BaiscAddress = "http://platform.example";

        /// <summary>
        /// 更新地址
        /// </summary>
        public static string UpdateAddress { get { return $"http://platform.example/v1/version/last?id=16&beta={CacheStatus.Beta}"; } }

        public static string ConfiguartionAddress { get { return $"http://platform.example/v1/ccr/config/list"; } }
    }
}
