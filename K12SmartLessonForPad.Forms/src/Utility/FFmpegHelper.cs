/*
 * Drives a bundled ffmpeg executable to record the desktop, with or without a DirectShow audio
 * input, and then to remux or join the recorded segments into one mp4. A single static Process
 * holds the recording that Start launches. Stop sends that process a console Ctrl event and then
 * kills leftover ffmpeg processes. Conversion runs as CreateTask, which names the output, then
 * ConvertVideo, which picks a single-file copy or a concat list run through a hidden cmd.exe.
 * IsAvailable is cleared while recording or converting and set again on stop, on failure, or when
 * the cmd.exe wrapper exits; that exit also raises OnEndRecordConvert.
 */
using Accord.DirectSound;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Utility {
    public class FFMpegHelper {
        /// <summary>
        /// The one Process object reused by every Start and read by Stop, so only one recording is
        /// tracked at a time.
        /// </summary>
        private static Process p = new Process();
        private static FFMpegHelper _instance;
        private static string ffmpegPath = Path.Combine(Application.StartupPath, "Encoder", "ffmpeg.exe");
        /// <summary>
        /// Folder of the bundled ffmpeg.exe; the concat list file is also written here.
        /// </summary>
        private static string ffmpegFilePath = Path.Combine(Application.StartupPath, "Encoder");

        [DllImport("kernel32.dll")]
        private static extern bool GenerateConsoleCtrlEvent(int dwCtrlEvent, int dwProcessGroupId);

        [DllImport("kernel32.dll")]
        private static extern bool SetConsoleCtrlHandler(IntPtr handlerRoutine, bool add);

        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int dwProcessId);

        [DllImport("kernel32.dll")]
        private static extern bool FreeConsole();

        public bool IsAvailable { get; private set; } = true;

        public event Action OnEndRecordConvert;
        public event Action OnTimeTooShort;

        /// <summary>
        /// Created lazily on first access, without locking.
        /// </summary>
        public static FFMpegHelper Instance {
            get {
                if (_instance == null) {
                    _instance = new FFMpegHelper();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Enumerates audio capture devices and returns the last one only when there are at least
        /// two; with zero or one it returns an empty string, which Start treats as "record without
        /// audio".
        /// </summary>
        public string GetVideoDevice() {
            // 获取所有音频捕获设备的列表
            var devices = new AudioDeviceCollection(AudioDeviceCategory.Capture);
            // 如果结果里不是1个（比如2个），就说明可能是录屏。返回名字
            if (devices.ToList().Count() > 1) {
                return devices.Last().ToString();
            }

            return string.Empty;
        }

        //获取录屏音频设备（所有）
        public List<string> GetVideoDeviceList() {
            var audioDeviceList = new List<string>();
            var devices = new AudioDeviceCollection(AudioDeviceCategory.Capture);
            foreach (var d in devices.ToList()) {
                audioDeviceList.Add(d.ToString());
            }

            return audioDeviceList;
        }

        // 开始录制
        public void Start(string audioDevice, string outFilePath) {
            // Marked busy before launching; the catch resets it so a failed launch does not leave
            // the helper unavailable.
            IsAvailable = false;
            try {
                // No -y flag is passed, so an existing output file would make ffmpeg ask before
                // overwriting; deleting it first avoids that prompt.
                if (File.Exists(outFilePath)) File.Delete(outFilePath);
                var startInfo = new ProcessStartInfo(ffmpegPath);
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // Capture size comes from the desktop bounds, e.g. 1920 by 1080 gives "-s
                // 1920x1080".
                var size = ScreenHelper.DESKTOP.Width.ToString() + "x"+ ScreenHelper.DESKTOP.Height.ToString();

                string arguments;
                // Without a device the output is video only; with one, a dshow audio input is
                // added and encoded as AAC at 22050 Hz, two channels, alongside 15 fps H.264
                // video.
                if (string.IsNullOrWhiteSpace(audioDevice))
                {
                    arguments = "-f gdigrab -i desktop -vcodec libx264 -s " + size + " -b 200000 -pix_fmt yuv420p -r 15 -q 10" + " \"" + outFilePath + "\"";
                }
                else
                {
                    arguments = "-f gdigrab -i desktop -f dshow  -i audio=\"" + audioDevice + "\" -c:v libx264 -s " + size + " -b:v 200k -pix_fmt yuv420p -c:a aac -strict -2 -r 15 -q 10 -ar 22050 -ac 2" + " \"" + outFilePath + "\"";
                    Console.WriteLine("用音频");
                }

                LoggerManager.LogInstance.Info(arguments);

                startInfo.Arguments = arguments;
                p.StartInfo = startInfo;
                // Returns once ffmpeg is launched; recording continues until Stop.
                p.Start();
            } catch (Exception e) {
                IsAvailable = true;
                LoggerManager.LogInstance.Error(e);
            }
        }

        /// <summary>
        /// 关闭录屏
        /// </summary>
        public void Stop() {
            try {
                IsAvailable = true;
                Console.WriteLine("关闭cmd窗口");
                // Attaches to ffmpeg's console, makes this process ignore Ctrl+C, and sends
                // CTRL_C_EVENT (0) to process group 0, meaning every process on that console, so
                // ffmpeg can end the file cleanly.
                AttachConsole(p.Id);
                SetConsoleCtrlHandler(IntPtr.Zero, true);
                GenerateConsoleCtrlEvent(0, 0);
                FreeConsole();
                // Gives ffmpeg half a second to react before Ctrl handling is restored and any
                // remaining ffmpeg process is killed.
                Thread.Sleep(500);
                SetConsoleCtrlHandler(IntPtr.Zero, false);
                KillProcessFFMPEG();
            } catch (Exception e) {
                KillProcessFFMPEG();
            }

            // Runs after both the normal and the exception path, so every Stop blocks the caller
            // for at least 1.5 seconds on success.
            Thread.Sleep(1000);
        }

        /// <summary>
        /// Kills each running process named ffmpeg whose main window title is empty, whether or not
        /// this class started it; exceptions are swallowed.
        /// </summary>
        public void KillProcessFFMPEG()
        {
            try
            {
                IsAvailable = true;
                Process[] temp = Process.GetProcesses();

                Process current = new Process();

                foreach (var process in Process.GetProcessesByName("ffmpeg"))
                {
                    var maimWindHandle = process.MainWindowHandle;
                    
                    if (string.IsNullOrEmpty(process.MainWindowTitle))
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                
            }
        }

        /// <summary>
        /// Returns null for an empty list; otherwise the output is named after the local time to
        /// the second, so two tasks created in the same second get the same path.
        /// </summary>
        public ConvertTaskModel CreateTask(string tempDirectoryFullName, List<string> videoNameList) {
            if (videoNameList.Count() <= 0) {
                return null;
            }

            var outputFullName = Path.Combine(K12FilePathConstants.CaptureRecordFilePath, DateTime.Now.ToString("yyyyMMddHHmmss") + ".mp4");

            return new ConvertTaskModel {
                OutputFullName = outputFullName,
                TempDirectoryFullName = tempDirectoryFullName,
                VideoNameList = videoNameList
            };
        }

        /// <summary>
        /// One segment is remuxed, several are concatenated, and an empty list does nothing; any
        /// exception is logged and the helper is marked available again.
        /// </summary>
        public void ConvertVideo(ConvertTaskModel model) {
            try {
                IsAvailable = false;

                if (model.VideoNameList.Count() == 1) //文件就1个
                {
                    ConventVideoToMp4(model.VideoNameList.FirstOrDefault(), model.OutputFullName);
                }

                if (model.VideoNameList.Count() > 1) { CombineMutilVideo(model.VideoNameList, model.OutputFullName); }

                IsAvailable = true;
            } catch (Exception e) {
                IsAvailable = true;
                LoggerManager.LogInstance.Error(e);
            }
        }

        public void CombineMutilVideo(List<string> videoNameList, string outputVideoPath) {
            //合并录制视频为一个视频文件，也可以合并不同文件格式视频文件
            var videoListName = Path.Combine(ffmpegFilePath, "filevide.txt");
            if (File.Exists(videoListName)) {
                //保证时每次录像都是新的
                File.Delete(videoListName);
            }

            // 建立 filevide.txt
            var fileStream = new FileStream(videoListName, FileMode.OpenOrCreate, FileAccess.Write);
            var vidioList = new List<string>();
            var sw = new StreamWriter(fileStream);

            //开始写入
            foreach (var vidio in videoNameList) {
                try {
                    // Missing files and files of 1024 bytes or less are skipped; an error on one
                    // file is ignored and the loop moves on.
                    if (!File.Exists(vidio)) continue;
                    var fs = File.OpenRead(vidio);
                    var fsLength = fs.Length;

                    fs.Close();
                    if (fsLength <= 1024) continue;
                    // 将每个视频的路径写入
                    string str = string.Format("file '{0}'", vidio.ToString());
                    sw.WriteLine(str);
                    vidioList.Add(vidio);
                } catch (Exception e) {
                }
            }

            //清空缓冲区
            sw.Flush();
            //关闭流
            sw.Close();
            fileStream.Close();


            // If no segment survived the size filter, the recording is reported as too short; if
            // exactly one survived, it is remuxed instead of concatenated.
            if (vidioList.Count() <= 0) {
                OnTimeTooShort?.Invoke();

                return;
            }

            if (vidioList.Count() <= 1) {
                ConventVideoToMp4(vidioList.FirstOrDefault(), outputVideoPath);

                return;
            }

            //合并并转换格式
            var concatMP4 = "-f concat -safe 0 -i \"" + videoListName + "\"" + " -c copy " + "\"" + outputVideoPath + "\"";
            RunCombineCmd(ffmpegPath, concatMP4);
        }

        public void ConventVideoToMp4(string InputVideoPath, string outputVideoPath) {
            // Only an existing but empty input is reported as too short; a missing input still
            // reaches ffmpeg.
            if (File.Exists(InputVideoPath) && File.ReadAllBytes(InputVideoPath).Count() <= 0) {
                OnTimeTooShort?.Invoke();

                return;
            }


            //ffmpeg -i xxx.avi -c copy yyy.mp4
            RunCmd2(ffmpegPath,
                "-i \"" + InputVideoPath + "\" -c copy " + "\"" + outputVideoPath + "\"");
        }

        public string GetTempVideoDirectory() {
            // Creates a folder named "K12-" plus a yyyyMMddHHmmss timestamp under the capture root
            // and returns its path.
            var di = Path.Combine(K12FilePathConstants.CaptureRecordFilePath, string.Format("{0}-{1}", "K12", DateTime.Now.ToString("yyyyMMddHHmmss")));
            if (!Directory.Exists(di)) Directory.CreateDirectory(di);
            return di;
        }

        //执行命令的通用方法 convert
        private bool RunCmd2(string cmdExe, string cmdStr) {
            Console.WriteLine("========RunCmd2=============");
            Console.WriteLine(cmdExe);
            Console.WriteLine(cmdStr);
            LoggerManager.LogInstance.Debug("合并");
            LoggerManager.LogInstance.Debug(cmdStr);
            // Runs ffmpeg through a hidden cmd.exe whose input, output and error are redirected;
            // the command is typed into its standard input.
            var pro = new Process {
                StartInfo = {
                    FileName = "cmd.exe",
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                },
                EnableRaisingEvents = true
            };
            pro.Exited -= MyPro_Exited;
            //注意执行exited事件会有延迟ExitCode
            pro.Exited += MyPro_Exited;
            pro.Start();
            // Output and error are read asynchronously with no handler attached, which drains the
            // pipes so ffmpeg is not blocked by a full buffer.
            pro.BeginOutputReadLine();
            pro.BeginErrorReadLine();

            var fullName = Path.GetDirectoryName(cmdExe);

            // Changing into the Encoder folder lets the bare "ffmpeg" command resolve to the
            // bundled executable.
            pro.StandardInput.WriteLine("cd " + fullName);

            pro.StandardInput.WriteLine("ffmpeg " + cmdStr);
            pro.StandardInput.WriteLine("&exit");
            pro.StandardInput.AutoFlush = true;
            // Blocks the caller until cmd.exe exits; the method returns true whatever the outcome.
            pro.WaitForExit();
            return true;
        }

        private bool RunCombineCmd(string cmdExe, string cmdStr) {
            Console.WriteLine("========RunCmd2=============");
            Console.WriteLine(cmdExe);
            Console.WriteLine(cmdStr);

            LoggerManager.LogInstance.Debug("合并");
            LoggerManager.LogInstance.Debug(cmdStr);
            var pro = new Process {
                StartInfo = {
                    FileName = "cmd.exe",
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                },
                EnableRaisingEvents = true
            };
            pro.Exited -= MyPro_Exited;
            //注意执行exited事件会有延迟ExitCode
            pro.Exited += MyPro_Exited;
            pro.Start();
            pro.BeginOutputReadLine();
            pro.BeginErrorReadLine();
            // Uses the quoted full ffmpeg path, and "&exit" on the same line makes cmd.exe quit
            // after ffmpeg returns, so WaitForExit can finish.
            string cmdRerutn = string.Format("\"{0}\" {1} {2}", cmdExe, cmdStr, "&exit");

            pro.StandardInput.WriteLine(cmdRerutn);
            pro.StandardInput.AutoFlush = true;
            pro.WaitForExit();

            return true;
        }

        /// <summary>
        /// Exited is raised on a thread-pool thread, so handlers of OnEndRecordConvert run off the
        /// UI thread.
        /// </summary>
        private void MyPro_Exited(object sender, EventArgs e) {
            LoggerManager.LogInstance.Debug("MyPro_Exited");
            IsAvailable = true;
            OnEndRecordConvert?.Invoke();
        }

        /// <summary>
        /// The result reflects only the last ffmpeg process enumerated, true when its window title
        /// is empty; with no ffmpeg running it is false, and IsAvailable is set to the opposite.
        /// </summary>
        public bool MonitorFFMPEGIsNormal() {
            var result = false;

            try {
                Process[] temp = Process.GetProcesses();

                Process current = new Process();

                foreach (var process in Process.GetProcessesByName("ffmpeg")) {
                    var maimWindHandle = process.MainWindowHandle;
                    
                    if (string.IsNullOrEmpty(process.MainWindowTitle)) {
                        result = true;
                    } else {
                        result = false;
                    }
                }
            } catch (Exception ex) {
                result = false;
            }

            IsAvailable = !result;

            return result;
        }

        /// <summary>
        /// Filled by CreateTask; ConvertVideo reads only the segment list and output path.
        /// </summary>
        public class ConvertTaskModel {
            public string TempDirectoryFullName { get; set; }

            public string OutputFullName { get; set; }
            public List<string> VideoNameList { get; set; }
        }
    }
}
