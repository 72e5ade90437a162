/*
 * Holds the path of the native pad library and the export names its functions are bound to.
 * WritePadInterop uses each string as a DllImport library name or EntryPoint, so the C# method
 * names can differ from the exports. Each entry-point string must match an export exactly, or the
 * first call to that binding throws EntryPointNotFoundException.
 */
namespace K12AlroTixWritingPad.Interops
{
    public static class Constants
    {
        /// <summary>
        /// Every binding shares this relative path, and the library is loaded on the first call
        /// into any of them.
        /// </summary>
        public const string dll_name = "./libUgeeWifi.dll";
        public const string dll_init = "ugWifiInit";
        public const string dll_clean = "ugWifiClean";
        public const string dll_startup = "ugWifiStartup";
        public const string dll_shutdown = "ugWifiShutdown";
        public const string dll_devcb = "ugWifiRegisterDevCallback";
        public const string dll_datacb = "ugWifiRegisterDataCallback";
        public const string dll_sendcmd = "ugWifiSendCommand";
        public const string dll_sleeptm = "ugWifiSetSleepTimeout";
        public const string dll_maxclt = "ugWifiSetMaxClient";
        public const string dll_heartintl = "ugWifiSetHeartInterval";
        public const string dll_stuinfo = "ugWifiSendStudentInfo";
        public const string dll_schlinfo = "ugWifiSendSchoolInfo";
        public const string dll_servercfg = "ugWifiServerConfig";
        public const string dll_networkcfg = "ugWifiNetWorkConfig";
        public const string dll_sdevinfo = "ugWifiSetDevInfo";
        public const string dll_gdevname = "ugWifiGetDevName";
        public const string dll_stbmode = "ugWifiSetTabletMode";
        public const string dll_sanstp = "ugWifiSetAnsType";
        public const string dll_sanssts = "ugWifiSetAnsStatus";
        public const string dll_sansresp = "ugWifiSetAnsResponse";
        public const string dll_gbarcode = "ugWifiGetBarcode";
        public const string dll_ugWifiSetDisplayInfos = "ugWifiSetDisplayInfos";
        public const string dll_ugWifiSingleAnswer = "ugWifiSingleAnswer";
        public const string dll_ugWifiMultiAnswer = "ugWifiMultiAnswer";
        public const string dll_ugWifiCommonAnswerState = "ugWifiCommonAnswerState";
    }
}
