/*
 * Process-wide setup values: the local IP used in Nginx links, pad app versions and package names,
 * and the PC version. PCVer reads the appSettings "Version" key on every access and is separate
 * from PCVersion.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using System.Configuration;

    public class CacheSetupData
    {
        public static string CurrentIp = string.Empty;
        public static string AndroidSVer = string.Empty;
        public static string AndroidApkName = string.Empty;
        public static string IosSVer = string.Empty;
        public static string IosApkName = string.Empty;
        public static string PCApkName = string.Empty;
        public static string PCVersion = "2.4.1";

        public static string PCVer
        {
            get
            {
                return ConfigurationManager.AppSettings.Get("Version");
            }
        }
    }
}
