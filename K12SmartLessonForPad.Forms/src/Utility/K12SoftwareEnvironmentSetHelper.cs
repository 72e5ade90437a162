using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Forms.Manager;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 软件运行环境设置
    /// </summary>
    public static class K12SoftwareEnvironmentSetHelper
    {
        /// <summary>
        /// Runs after the working directory is the program folder and before BootNginx: nginx
        /// starts only when its root (the upload folders' parent), logs and temp folders exist. On
        /// Windows the WebBrowser of the presenters (FrmHtmlPresenter, FrmFlashPlayer) is set to
        /// IE11 mode for this program; elsewhere there is no such setting. A failure is only logged.
        /// </summary>
        public static void EnvironmentSet()
        {
            try
            {
                Directory.CreateDirectory(NginxConfig.BasicFileFolder);
                Directory.CreateDirectory(Path.Combine(NginxConfig.NginxExeFileFloder, "logs"));
                Directory.CreateDirectory(Path.Combine(NginxConfig.NginxExeFileFloder, "temp"));

                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    using (var key = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION"))
                    {
                        key.SetValue(Path.GetFileName(Application.ExecutablePath), 11001, RegistryValueKind.DWord);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
    }
}
