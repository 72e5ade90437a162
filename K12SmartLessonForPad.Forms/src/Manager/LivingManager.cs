/*
 * Streams this machine's screen to other devices in two independent ways, each switched on and off
 * by event-bus messages. For the big-screen stream it starts an external H.264 encoder through a
 * hidden cmd.exe aimed at a UDP address, and later stops it with a console Ctrl+C followed by
 * force-kills. For multi-screen it runs a 250 ms timer that captures the screen, compresses the
 * image, gzips it and hands it to a UDP group sender. The process handle, its lock, the working
 * directory, the timer and the reader task are static, so every instance shares them. It also
 * shows a dependency warning dialog on the main context when asked.
 */
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Utility.Protocols.Udp;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;
using DataCache = K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Answers four event types; the constructor itself subscribes to the install-warning and
    /// multi-screen status events.
    /// </summary>
    public class LivingManager : BasePageManager, IEventHandler<LivingControlModel>, IEventHandler<FormCloseInfo>, IEventHandler<LivingControlInstallWarnModel>, IEventHandler<MultiScreenLivingStatusControlModel>
    {
        /// <summary>
        /// True once StartProcess reports success for the big-screen stream; it also keeps the
        /// stdout-reading task in StartProcess looping.
        /// </summary>
        private bool isStart = false;
        /// <summary>
        /// Set before the timer is started, so a second start request returns early instead of
        /// adding another timer.
        /// </summary>
        private bool isMultiScreenStart = false;

        private const string MultiScreenSubjectKid = "Subject";

        /// <summary>
        /// Where the encoder sends the stream: the setting Living-Stream-Address, by default the
        /// pads' multicast group.
        /// </summary>
        private static readonly string StreamAddress = System.Configuration.ConfigurationManager.AppSettings["Living-Stream-Address"] ?? "udp://232.255.42.42:1234";

        public LivingManager()
        {
            // The encoder command is run from the UDP subfolder of the startup path; the field is
            // static, so each new instance rewrites the same shared value.
            directory = Path.Combine(Application.StartupPath, "UDP");
            EventBusManager.Instance.Subscribe<LivingControlInstallWarnModel>(this);

            EventBusManager.Instance.Subscribe<MultiScreenLivingStatusControlModel>(this);

        }

        private static Task mTask;

        /// <summary>
        /// Static and kept after a stop, so a later start reuses the same timer object.
        /// </summary>
        private static System.Timers.Timer mGroupBoradcastTimer;

        private FrmDependenicsWarn _frmDependenicsWarn;

        private UdpGroupPackageSender _udpGroupPackageSender;


        private static LivingManager _instance;



        /// <summary>
        /// Created on first read; the constructor is public, so other instances can exist and they
        /// share all static fields.
        /// </summary>
        public static LivingManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LivingManager();
                }
                return _instance;
            }
        }

        public bool IsMultiScreenStart
        {
            get
            {
                return isMultiScreenStart;
            }
        }

        private string currentMultiScreenKid = string.Empty;

        private static string SafeIp(string ip)
        {
            IPAddress address;
            return IPAddress.TryParse(ip, out address) ? address.ToString() : string.Empty;
        }

        public LivingControlModel EventHandle(LivingControlModel evt)
        {
            try
            {
                if (evt.Start)
                {
                    // A repeated start request is ignored while the encoder is considered running,
                    // so only one encoder is launched.
                    if (isStart)
                        return evt;


                    int width = Screen.PrimaryScreen.Bounds.Width;
                    int height = Screen.PrimaryScreen.Bounds.Height;

                    width = ScreenHelper.DESKTOP.Width;
                    height = ScreenHelper.DESKTOP.Height;


                    string args = string.Empty;
                    // The output size is always 1280x720 (-dstw/-dsth); only the capture size
                    // (-w/-h) depends on the desktop.
                    if (width == 1280 && height == 720)
                    {
                        //去除顶部提示栏
                        args = "sample_encode_ts_udp.exe h264 -i xyz -d3d -b 128 -vbr -r 1 -f 25 -g 25 -w 1280 -h 736 -dstw 1280 -dsth 720 -o \"" + StreamAddress + "?localaddr=" + SafeIp(DataCache.CacheSetupData.CurrentIp) + "&pkt_size=1316\" -p 22d62c07e672408fbb4cc20ed7a053e4 -path mfxplugin32_screen_capture.dll";
                    }
                    else
                    {
                        // Example: a 1920x1080 desktop gives "-w 1920 -h 1080 -dstw 1280 -dsth
                        // 720", with the local address filled in at {2}.
                        args = string.Format("sample_encode_ts_udp.exe h264 -i xyz -d3d -b 128 -vbr -r 1 -f 25 -g 25 -w {0} -h {1} -dstw 1280 -dsth 720 -o \"" + StreamAddress + "?localaddr={2}&pkt_size=1316\" -p 22d62c07e672408fbb4cc20ed7a053e4 -path mfxplugin32_screen_capture.dll", width, height, SafeIp(DataCache.CacheSetupData.CurrentIp));
                    }
                    // The result only says that cmd.exe started and took the command, not that the
                    // encoder itself is running.
                    isStart = StartProcess(new string[] { args });
                    LoggerManager.LogInstance.Debug("大屏广播是否启动:"+isStart.ToString());
                }
                else
                {
                    // A stop request kills the encoder even when isStart is already false.
                    KillProcess();
                    isStart = false;
                }

            }
            catch (Exception e)
            {
                // Exceptions are logged and swallowed; the event is returned unchanged either way.
                LoggerManager.LogInstance.Error(GetType().Name + ":LivingControlModel", e);
            }
            return evt;
        }

        public MultiScreenLivingStatusControlModel EventHandle(MultiScreenLivingStatusControlModel evt)
        {
            try
            {
                MultiScreenGroupControl(evt.StartStatus);
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":MultiScreenLivingStatusControlModel", e);
            }
            return evt;
        }

        private void MultiScreenGroupControl(bool status) 
        {
            try
            {
                if (status)
                {
                    if (isMultiScreenStart)
                        return;

                    // The flag is raised before the timer is touched, so a failure below still
                    // leaves it set.
                    isMultiScreenStart = true;

                    if (mGroupBoradcastTimer != null)
                    {
                        // Removing the handler before adding it keeps a reused timer from holding
                        // the same handler twice, which would send two frames per tick.
                        mGroupBoradcastTimer.Elapsed -= MGroupBoradcastTimer_Elapsed;
                        mGroupBoradcastTimer.Elapsed += MGroupBoradcastTimer_Elapsed;
                        mGroupBoradcastTimer.Start();
                    }
                    else
                    {
                        mGroupBoradcastTimer = new System.Timers.Timer();
                        // At 250 ms the timer asks for up to four frames per second; Elapsed runs
                        // on thread-pool threads.
                        mGroupBoradcastTimer.Interval = 250;
                        mGroupBoradcastTimer.Elapsed += MGroupBoradcastTimer_Elapsed;
                        mGroupBoradcastTimer.Start();
                    }
                }
                else
                {
                    isMultiScreenStart = false;

                    if (mGroupBoradcastTimer != null)
                    {
                        // The handler is removed and the timer stopped but not disposed, so the
                        // next start takes the reuse branch above.
                        mGroupBoradcastTimer.Elapsed -= MGroupBoradcastTimer_Elapsed;
                        mGroupBoradcastTimer.Stop();
                    }
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("组播失败", e);
            }
        }

        private void MGroupBoradcastTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The sender is created on the first tick and kept for all later ticks, including
            // after a stop and restart.
            if (_udpGroupPackageSender == null)
            {
                _udpGroupPackageSender = new UdpGroupPackageSender();
            }

            // CopyScreen returns null when capture or compression fails, and that value is passed
            // to Send as it is.
            byte[] buffer = CopyScreen(85);
            _udpGroupPackageSender.Send(buffer);
        }

        private byte[] CopyScreen(int solution) 
        {
            try
            {
                Rectangle rect = SystemInformation.VirtualScreen;

                var bitmap = ScreenCaptureHelper.Capture();

                // A failed capture yields null instead of an empty array.
                if (bitmap == null)
                {
                    return null;
                }

                using (MemoryStream stream = new MemoryStream())
                {
                    // The image is first encoded into the stream with the given level (85 from the
                    // timer), then the resulting bytes are gzipped.
                    ImageHelper.Compress(bitmap, stream, solution);
                    var buffer = GZipHelper.CompressByte(stream.ToArray());
                    bitmap.Dispose();

                    return buffer;
                }
            }
            catch (Exception)
            {
                // Any error during capture or compression becomes a null result, so a failing tick
                // never throws out of the timer handler.
                return null;
            }
        }

        private void MultiScreenBoardcastControl(bool status)
        {
            try
            {
                if (status)
                {
                    if (isMultiScreenStart)
                        return;

                    Console.WriteLine("==开启小组广播");
                    int width = Screen.PrimaryScreen.Bounds.Width;
                    int height = Screen.PrimaryScreen.Bounds.Height;

                    width = ScreenHelper.DESKTOP.Width;
                    height = ScreenHelper.DESKTOP.Height;


                    string args = string.Empty;
                    if (width == 1280 && height == 720)
                    {
                        //去除顶部提示栏
                        args = "sample_encode_ts_udp.exe h264 -i xyz -d3d -b 128 -vbr -r 1 -f 25 -g 25 -w 1280 -h 736 -dstw 1280 -dsth 720 -o \"" + StreamAddress + "?localaddr=" + SafeIp(DataCache.CacheSetupData.CurrentIp) + "&pkt_size=1316\" -p 22d62c07e672408fbb4cc20ed7a053e4 -path mfxplugin32_screen_capture.dll";
                    }
                    else
                    {
                        args = string.Format("sample_encode_ts_udp.exe h264 -i xyz -d3d -b 128 -vbr -r 1 -f 25 -g 25 -w {0} -h {1} -dstw 1280 -dsth 720 -o \"" + StreamAddress + "?localaddr={2}&pkt_size=1316\" -p 22d62c07e672408fbb4cc20ed7a053e4 -path mfxplugin32_screen_capture.dll", width, height, SafeIp(DataCache.CacheSetupData.CurrentIp));
                    }
                    isMultiScreenStart = StartProcess(new string[] { args });
                }
                else
                {
                    Console.WriteLine("==关闭小组广播");
                    KillProcess();
                    isMultiScreenStart = false;
                }

            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(e);
            }
        }


        private static string directory = string.Empty;
        /// <summary>
        /// The cmd.exe wrapping the encoder; set by StartProcess and cleared by KillProcess.
        /// </summary>
        private static Process myprocess = null;
        /// <summary>
        /// Serializes StartProcess and KillProcess so they never touch myprocess at the same time.
        /// </summary>
        private static object _lock = new object();

        private bool StartProcess(string[] args)
        {
            lock (_lock)
            {
                try
                {
                    // The pieces are joined with single spaces and trimmed; for one argument this
                    // is just that string.
                    string Arguments = "";
                    foreach (var item in args)
                    {
                        Arguments += item + " ";
                    }
                    Arguments = Arguments.Trim();
                    // The encoder runs inside a hidden cmd.exe whose input is redirected, so the
                    // drive change, cd and command below are typed into it line by line.
                    myprocess = new Process();
                    myprocess.StartInfo.FileName = "cmd.exe";
                    myprocess.StartInfo.UseShellExecute = false;
                    myprocess.StartInfo.RedirectStandardInput = true;
                    myprocess.StartInfo.RedirectStandardOutput = true;
                    myprocess.StartInfo.RedirectStandardError = true;
                    myprocess.StartInfo.CreateNoWindow = true;
                    myprocess.Start();
                    // Standard error is read asynchronously so the child is not held up on a full
                    // error pipe.
                    myprocess.BeginErrorReadLine();


                    // The drive is switched before "cd" because cmd's plain "cd" does not change
                    // drives; for a startup path of D:\App this writes "D:" and then "cd
                    // D:\App\UDP". A path with no drive (Mono) writes ":" alone.
                    var driveStr = directory.Substring(0, Math.Max(0, Application.StartupPath.IndexOf(':')));
                    myprocess.StandardInput.WriteLine(driveStr + ":");
                    myprocess.StandardInput.WriteLine("cd " + directory);
                    myprocess.StandardInput.WriteLine(Arguments);

                    // After a one-second wait the task keeps draining standard output while
                    // isStart is true; ReadToEnd returns only when the output stream closes.
                    mTask = new Task(() =>
                    {
                        Thread.Sleep(1000);
                        while (isStart)
                        {
                            myprocess.StandardOutput.ReadToEnd();
                            Thread.Sleep(300);
                        }
                    });
                    mTask.Start();


                    return true;
                }
                catch (Exception e)
                {
                    LoggerManager.LogInstance.Error("大屏广播发生异常", e);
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
                        // Attaching to cmd's console and sending CTRL_C_EVENT to process group 0
                        // reaches every process on that console, which gives the encoder the
                        // chance to exit on its own.
                        AttachConsole(myprocess.Id);
                        // A null handler with add=true makes this process ignore the Ctrl+C it is
                        // about to raise.
                        SetConsoleCtrlHandler(IntPtr.Zero, true);
                        GenerateConsoleCtrlEvent(0, 0);
                        FreeConsole();
                        // The process gets 100 ms to exit after Ctrl+C before it is killed.
                        System.Threading.Thread.Sleep(100);
                        // 如果没有退出，就强制掐死它
                        if (!myprocess.HasExited)
                        {
                            myprocess.Kill();
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                    finally
                    {
                        myprocess = null;
                    }
                }

                try
                {
                    // Killing cmd.exe does not end the encoder it launched, so every process with
                    // the encoder's name is killed too, including ones started by other instances.
                    Process[] allprocess = Process.GetProcessesByName("sample_encode_ts_udp");
                    foreach (Process p in allprocess)
                    {
                        if (!p.HasExited)
                        {
                            p.Kill();
                        }
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Win32 console functions used only by KillProcess to deliver Ctrl+C to the encoder's
        /// console.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool GenerateConsoleCtrlEvent(int dwCtrlEvent, int dwProcessGroupId);
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool SetConsoleCtrlHandler(IntPtr handlerRoutine, bool add);
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int dwProcessId);
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool FreeConsole();


        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            // Closing the form stops the big-screen encoder and clears isStart, which also ends
            // the stdout-reading loop; the multi-screen timer is left as it is.
            KillProcess();
            isStart = false;
            return evt;
        }

        public LivingControlInstallWarnModel EventHandle(LivingControlInstallWarnModel evt)
        {
            // The handler returns at once; the dialog work is queued on a thread-pool task and
            // then marshalled onto _mainContext.
            Task.Factory.StartNew(() =>
            {
                _mainContext.Invoke(new Action(() =>
                {
                    // Any earlier warning dialog is closed first, so only the newest one stays
                    // open.
                    if (_frmDependenicsWarn != null)
                    {
                        _frmDependenicsWarn.Close();
                    }
                    _frmDependenicsWarn = new FrmDependenicsWarn(false);
                    _frmDependenicsWarn.ShowDialog();
                }));
            });
            return evt;
        }


    }
}
