/*
 * Keeps the listed programs running: every two seconds it looks for a running process with each
 * name in monitorList and, if none exists, starts the matching .exe from the watchdog's own
 * directory.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace K12SmartLessonForPad.Monitor
{
    class Program
    {
        private static List<string> monitorList = new List<string>();

        static void Main(string[] args)
        {
            monitorList.Add("K12SmartLessonWPS");

            while (true)
            {
                // The sleep comes before the check, so the first restart can happen only two
                // seconds after launch.
                Thread.Sleep(2 * 1000);

                Watch();
            }
        }


        private static void Watch()
        {
            // Any exception is swallowed so the loop continues, though a failure skips the
            // remaining names for that pass.
            try
            {
                foreach (string item in monitorList)
                {
                    if (!IsProcessExist(item))
                    {
                        // Beside this watchdog's own executable, wherever it was started from.
                        Process.Start(new ProcessStartInfo
                        {
                            FileName = Path.Combine(
                                AppDomain.CurrentDomain.BaseDirectory, $"{item}.exe")
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool IsProcessExist(string name)
        {
            // Process names are matched without the ".exe" extension, so the bare name works here.
            return Process.GetProcessesByName(name).Count() > 0;
        }
    }
}
