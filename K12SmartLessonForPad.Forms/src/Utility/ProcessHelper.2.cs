/*
 * Ends running processes by image name, one method for nginx and one for PowerPoint, calling Kill
 * on each match found at the moment of the call.
 */
using System.Diagnostics;
using System;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Utility
{
    /// <summary>
    /// 进程帮助类
    /// </summary>
    public class ProcessHelper
    {
        /// <summary>
        /// 清除Ngix进程
        /// </summary>
        public static void KillNgix()
        {
            var nginxS= System.Diagnostics.Process.GetProcessesByName("nginx");
            foreach (var item in nginxS)
            {
                // There is no try here, so an exception from Kill, for example on a process that
                // has already exited, stops the loop and reaches the caller.
                item.Kill();
            }
        }

        /// <summary>
        /// 清除PPT进程
        /// </summary>
        public static void KillOfficePPT()
        {
            // Any exception is swallowed, so a failed Kill leaves later matches running.
            try
            {
                Process[] processes = Process.GetProcessesByName("POWERPNT");
                if (processes.Count() > 0)
                {
                    foreach (var item in processes)
                    {
                        item.Kill();
                    }
                }
            }
            catch (Exception ex)
            { }
        }
    }
}
