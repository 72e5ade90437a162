namespace K12SmartLessonForPad.Data.Dto.Constants
{
    using K12SmartLessonForPad.Data.Dto.DataCache;

    /// <summary>
    /// Service base address and endpoints. The base address is the appSettings key
    /// "PlatformAddress", on this machine (http://127.0.0.1:8087) when unset.
    /// </summary>
    public class Address
    {
        public static readonly string BaiscAddress = (System.Configuration.ConfigurationManager.AppSettings["PlatformAddress"] ?? "http://127.0.0.1:8087").TrimEnd('/');

        /// <summary>
        /// 更新地址
        /// </summary>
        public static string UpdateAddress { get { return $"{BaiscAddress}/v1/version/last?id=16&beta={CacheStatus.Beta}"; } }

        public static string ConfiguartionAddress { get { return $"{BaiscAddress}/v1/ccr/config/list"; } }
    }
}
