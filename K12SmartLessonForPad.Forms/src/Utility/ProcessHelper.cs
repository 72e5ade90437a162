/*
 * Terminates running processes by image name, which has no ".exe" extension: nginx, PowerPoint
 * ("POWERPNT"), or any name the caller gives. KillOfficePPT and Kill swallow every exception,
 * while KillNgix lets exceptions reach the caller.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 进程辅助类
    /// </summary>
    public class ProcessHelper
    {
        /// <summary>
        /// 关闭Nginx
        /// </summary>
        public static void KillNgix()
        {
            Process[] progress = Process.GetProcessesByName("nginx");
            foreach (Process pro in progress)
            {
                // An exception from any Kill ends the loop and propagates, so nginx processes
                // later in the array stay running.
                pro.Kill();
            }
        }

        /// <summary>
        /// 关闭PPT
        /// </summary>
        public static void KillOfficePPT()
        {
            try
            {
                Process[] progress = Process.GetProcessesByName("POWERPNT");
                if (progress.Count() > 0)
                {
                    foreach (Process pro in progress)
                    {
                        // A thrown exception is swallowed, but it still stops the loop, so the
                        // remaining PowerPoint processes are left alone without any signal.
                        pro.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public static void Kill(string name)
        {
            try
            {
                // Process.Kill does not wait for the process to exit, so matching processes may
                // still be shutting down when this method returns.
                Process[] progress = Process.GetProcessesByName(name);
                if (progress.Count() > 0)
                {
                    foreach (Process pro in progress)
                    {
                        pro.Kill();
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
