using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLesson.Common.Helpers
{
    /// <summary>
    /// Ends the Office and WPS processes that show or convert the documents, by process name.
    /// </summary>
    public static class ProcessKiller
    {
        /// <summary>
        /// Office PowerPoint.
        /// </summary>
        public static void KillProcess()
        {
            ProcessHelper.Kill("POWERPNT");
        }

        /// <summary>
        /// WPS Presentation.
        /// </summary>
        public static void KillWPSPPTProcess()
        {
            ProcessHelper.Kill("wpp");
        }

        /// <summary>
        /// WPS Writer.
        /// </summary>
        public static void KillWPSWordProcess()
        {
            ProcessHelper.Kill("wps");
        }

        /// <summary>
        /// The WPS cloud service that WPS starts beside its programs.
        /// </summary>
        public static void KillWPSCloudsve()
        {
            ProcessHelper.Kill("wpscloudsvr");
        }
    }
}
