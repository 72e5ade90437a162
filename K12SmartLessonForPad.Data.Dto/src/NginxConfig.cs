namespace K12SmartLessonForPad.Data.Dto
{
    using System.IO;

    /// <summary>
    /// The nginx file server that hands uploaded files to the pads. The folders are relative to the
    /// program folder; 8088 is the port the firewall rules open for it.
    /// </summary>
    public static class NginxConfig
    {
        /// <summary>
        /// Folder holding nginx.exe; nginx is started with it as working directory.
        /// </summary>
        public static string NginxExeFileFloder = "nginx";

        /// <summary>
        /// nginx's document root; every upload folder lies under it.
        /// </summary>
        public static string BasicFileFolder = Path.Combine(NginxExeFileFloder, "html");

        public static int NginxPort = 8088;
    }
}
