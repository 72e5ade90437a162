/*
 * Starts and stops a screen broadcast by running an encoder command line inside a hidden cmd.exe,
 * working in the UDP folder under the startup path. A LivingControlModel with Start set launches
 * it once, guarded by isStart; Start false or a FormCloseInfo stops it. Process state is static
 * and shared across instances, and StartProcess and KillProcess both run under _lock. Stopping
 * sends Ctrl+C through the console, then kills cmd.exe and every process named
 * sample_encode_ts_udp.
 */
using K12SmartLesson.CameraCapture;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmTools;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Services;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class LivingManager : BasePageManager, IEventHandler<LivingControlModel>, IEventHandler<FormCloseInfo>
    {
        /// <summary>
        /// Static, so shared by every instance. It also keeps the output-draining task in
        /// StartProcess looping.
        /// </summary>
        private static bool isStart = false;
        private static string directory = string.Empty;
        /// <summary>
        /// 请求任务对象
        /// </summary>
        private static Task mTask;

        /// <summary>
        /// Holds the cmd.exe host, not the encoder itself. It is null before a start and after
        /// KillProcess.
        /// </summary>
        private static Process myprocess = null;
        private static Object _lock = new Object();

        /// <summary>
        /// Win32 console calls used by KillProcess to send Ctrl+C to the console of cmd.exe.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern bool GenerateConsoleCtrlEvent(int dwCtrlEvent, int dwProcessGroupId);

        [DllImport("kernel32.dll")]
        static extern bool SetConsoleCtrlHandler(IntPtr handlerRoutine, bool add);

        [DllImport("kernel32.dll")]
        static extern bool AttachConsole(int dwProcessId);

        [DllImport("kernel32.dll")]
        static extern bool FreeConsole();

        public LivingManager()
        {
            // Each new instance resets the shared directory to the UDP folder under the startup
            // path.
            directory = Path.Combine(System.Windows.Forms.Application.StartupPath, "UDP");
        }

        public LivingControlModel EventHandle(LivingControlModel evt)
        {
            try
            {
                if (evt.Start)
                {
                    // A second start while a broadcast is running is ignored.
                    if (isStart)
                    {
                        return evt;
                    }

                    int resWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                    int resHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                    // The encode size comes from ScreenHelper.DESKTOP; the primary-screen values
                    // read just before are replaced.
                    resWidth = ScreenHelper.DESKTOP.Width;
                    resHeight = ScreenHelper.DESKTOP.Height;
                    IPAddress localAddress;
                    // If CurrentIp does not parse, localaddr is left empty in the output URL.
                    string localIp = IPAddress.TryParse(CacheSetupData.CurrentIp, out localAddress)
                        ? localAddress.ToString()
                        : string.Empty;
                    string arg = string.Empty;
                    // A 1280x720 desktop gets a fixed command line. Any other size is inserted
                    // into -w and -h, while -dstw and -dsth stay at 1280 and 720.
                    if (resWidth == 1280 && resHeight == 720)
                    {
                        arg =
                          "sample_encode_ts_udp.exe h264 -i xyz -d3d -b 128 -vbr -r 1 -f 25 -g 25 -w 1280 -h 736 -dstw 1280 -dsth 720 -o \"udp://232.255.42.42:1234?localaddr=" +
                          localIp + "&pkt_size=1316\" -p 22d62c07e672408fbb4cc20ed7a053e4 -path mfxplugin32_screen_capture.dll";
                    }
                    else
                    {
                        arg = string.Format(@"sample_encode_ts_udp.exe h264 -i xyz -d3d -b 128 -vbr -r 1 -f 25 -g 25 -w {0} -h {1} -dstw 1280 -dsth 720 -o ""udp://232.255.42.42:1234?localaddr={2}&pkt_size=1316"" -p 22d62c07e672408fbb4cc20ed7a053e4 -path mfxplugin32_screen_capture.dll",
                                resWidth, resHeight, localIp);
                    }

                    // isStart becomes true once cmd.exe has started and the commands have been
                    // written; whether the encoder itself is running is not checked.
                    isStart = StartProcess(new string[] { arg });

                    LoggerManager.LogInstance.Debug("大屏广播是否启动:" + isStart);

                }
                else
                {
                    // Stopping always clears isStart, even if killing failed.
                    KillProcess();
                    isStart = false;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":LivingControlModel", ex);
            }
            return evt;
        }

        private bool StartProcess(string[] args)
        {
            lock (_lock)
            {
                try
                {
                    // Joins the arguments with single spaces; here there is one argument, the full
                    // command line.
                    string arg = "";
                    foreach (string item in args)
                    {
                        arg += item + " ";
                    }
                    arg = arg.Trim();

                    myprocess = new Process();
                    myprocess.StartInfo.FileName = "cmd.exe";
                    // Shell execute is turned off so that the standard streams can be redirected,
                    // and no console window is shown.
                    myprocess.StartInfo.UseShellExecute = false;
                    myprocess.StartInfo.RedirectStandardInput = true;
                    myprocess.StartInfo.RedirectStandardOutput = true;
                    myprocess.StartInfo.RedirectStandardError = true;
                    myprocess.StartInfo.CreateNoWindow = true;
                    myprocess.Start();
                    // Standard error is read asynchronously so the child does not block on a full
                    // error pipe.
                    myprocess.BeginErrorReadLine();
                    //切换当前工作目录
                    var name = directory.Substring(0, System.Windows.Forms.Application.StartupPath.IndexOf(':'));
                    // name is the drive letter: with StartupPath D:\App, IndexOf(':') is 1 and
                    // Substring gives "D". Writing "D:" first is needed because cd in cmd does not
                    // switch drives.
                    myprocess.StandardInput.WriteLine(name + ":");
                    myprocess.StandardInput.WriteLine(@"cd " + directory);
                    // The encoder command runs inside cmd.exe, which stays open afterwards.
                    myprocess.StandardInput.WriteLine(arg);
                    // Drains standard output in the background. The one-second wait gives
                    // EventHandle time to set isStart, which is assigned only after this method
                    // returns. ReadToEnd blocks until the stream closes.
                    mTask = new Task(() =>
                    {
                        Thread.Sleep(1000);
                        while (isStart)
                        {
                            string result = myprocess.StandardOutput.ReadToEnd();
                            Thread.Sleep(300);
                        }

                    });
                    mTask.Start();
                    return true;
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error("大屏广播发生异常", ex);
                }
                return false;
            }
        }


        private void KillProcess()
        {
            lock (_lock)
            {
                if (myprocess != null)
                {
                    try
                    {
                        // Attaches to the console of cmd.exe, stops this process from reacting to
                        // Ctrl+C, and sends Ctrl+C (event 0) to every process on that console
                        // (group 0). It then detaches.
                        AttachConsole(myprocess.Id);
                        SetConsoleCtrlHandler(IntPtr.Zero, true);
                        GenerateConsoleCtrlEvent(0, 0);
                        FreeConsole();
                        Thread.Sleep(100);
                        // After 100 ms, a cmd.exe that is still running is killed.
                        if (!myprocess.HasExited)
                        {
                            myprocess.Kill();
                        }
                    }
                    catch (Exception ex) { Console.WriteLine(ex); }
                    finally
                    {

                        // Cleared even when the calls above threw.
                        myprocess = null;
                    }
                }
                try
                {
                    // Killing cmd.exe does not end the encoder it launched, so every process with
                    // the encoder's name is killed as well. Errors here are ignored.
                    foreach (var item in Process.GetProcessesByName("sample_encode_ts_udp"))
                    {
                        if (!item.HasExited)
                        {
                            item.Kill();
                        }
                    }
                }
                catch (Exception)
                {
                }

            }
        }

        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            // Closing the form stops the broadcast and resets isStart.
            KillProcess();
            isStart = false;
            return evt;
        }
    }

}
