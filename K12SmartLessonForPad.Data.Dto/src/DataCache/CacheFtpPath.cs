/*
 * Holds one process-wide FTP path, empty until set.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    public class CacheFtpPath
    {
        public static string FtpPath = string.Empty;
    }
}
