/*
 * Runs a presentation for a remote client through the PowerPoint COM interfaces. OpenPPT waits for
 * the file to be free, kills wpp and wps processes, opens the file read-only, starts a looping
 * show, exports slide images with progress replies, then moves to the requested slide and build
 * step. Previous, Next and GotoSpecifyPage move the stored view and report the new slide. Every
 * reply, errors included, is JSON sent through SocketClientManager.Instance.
 */
using K12SmartLessonForPad.Pipe;
using K12SmartLessonForPad.WPS.Models;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Wpp = PowerPoint;

namespace K12SmartLessonForPad.WPS
{
    public class WPSHelper
    {
        /// <summary>
        /// Static, so every WPSHelper shares it: OpenPPT and the paging methods never run at the
        /// same time, even across instances; ClosePPT does not take it.
        /// </summary>
        private static object _lock = new object();

        private Wpp.Presentation wpsPPTPresentationObj;
        private Wpp.Application wpsObjApp;

        /// <summary>
        /// Set only by PlayPPT; paging before a successful OpenPPT dereferences null, and that
        /// NullReferenceException is logged and sent like any other failure.
        /// </summary>
        public Wpp.SlideShowView OSlideShowView { get; private set; }

        /// <summary>
        /// ppt可以接收过来的下标，直接进入特定页
        /// https://msdn.microsoft.com/en-us/vba/powerpoint-vba/articles/slide-object-powerpoint
        /// </summary>
        /// <param name="fileName"></param>
        public void OpenPPT(PowerPointControlInfo requestModel, string fileName, string documentFile, string exportDir, int number, int frameIndex)
        {
            lock (_lock)
            {
                try
                {
                    int occTimer = 0;
                    // Up to three one-second waits: occTimer counts 1, 2, 3 while the file stays
                    // busy, and once it reaches 3 the loop ends whatever the file's state.
                    while (IsFileInUse(fileName) && occTimer <= 2)
                    {
                        occTimer++;
                        Thread.Sleep(1000);
                    }
                    // Abandons the open with only a log entry; no reply goes to the client on this
                    // path, and the Info log after the catch is skipped.
                    if (occTimer > 2)
                    {
                        Logger.LogInstance.Error("文件被占用,路径:" + fileName);
                        return;
                    }
                    // Ends every wpp or wps process before creating the Application, which also
                    // ends any show already running.
                    KillProcess();
                    wpsObjApp = new Wpp.Application();
                    Wpp.Presentations pptPresents = wpsObjApp.Presentations;
                    wpsPPTPresentationObj = pptPresents.Open(fileName, Wpp.MsoTriState.msoTrue, Wpp.MsoTriState.msoFalse, Wpp.MsoTriState.msoTrue);
                    // Order matters: PlayPPT sets OSlideShowView, which GotoIndex and SendPageBack
                    // read, and all progress replies from CovertToImages go out before the page
                    // reply.
                    PlayPPT();
                    CovertToImages(exportDir, documentFile);

                    GotoIndex(requestModel, number, frameIndex);
                }
                catch (Exception ex)
                {
                    Logger.LogInstance.Error(ex);
                    SendError(ex);
                }
                Logger.LogInstance.Info("PPT---打开PPT");
            }
        }

        /// <summary>
        /// Runs the whole deck as a looping show from slide 1 to Slides.Count and keeps the show's
        /// view.
        /// </summary>
        private void PlayPPT()
        {
            var pptSlides = wpsPPTPresentationObj.Slides;
            var pptSlideShowSettings = wpsPPTPresentationObj.SlideShowSettings;
            pptSlideShowSettings.LoopUntilStopped = Wpp.MsoTriState.msoTrue; ;//循环播放
            pptSlideShowSettings.StartingSlide = 1;
            pptSlideShowSettings.EndingSlide = pptSlides.Count;
            pptSlideShowSettings.Run();

            OSlideShowView = wpsPPTPresentationObj.SlideShowWindow.View;//from COM
        }

        /// <summary>
        /// ppt上一页
        /// </summary>
        public void Previous(PowerPointControlInfo requestModel)
        {
            lock (_lock)
            {
                try
                {
                    OSlideShowView.Previous();
                    Console.WriteLine("当前页:" + OSlideShowView.Slide.SlideIndex.ToString());
                    // Reply type 0 marks a backward move; Next uses 1 and jumps use 2.
                    SendPageBack(0, requestModel);
                }
                catch (Exception ex)
                {
                    Logger.LogInstance.Error(ex);
                    SendError(ex);
                }
                Logger.LogInstance.Info("PPT---上一页");
            }
        }
        /// <summary>
        /// ppt下一页
        /// </summary>
        public void Next(PowerPointControlInfo requestModel)
        {
            lock (_lock)
            {
                try
                {
                    OSlideShowView.Next();
                    Console.WriteLine("当前页:" + OSlideShowView.Slide.SlideIndex.ToString());
                    SendPageBack(1, requestModel);
                }
                catch (Exception ex)
                {
                    Logger.LogInstance.Error(ex);
                    SendError(ex);
                }
                Logger.LogInstance.Info("PPT---下一页");
            }
        }
        /// <summary>
        /// 直接定位也
        /// </summary>
        /// <param name="page"></param>
        public void GotoSpecifyPage(PowerPointControlInfo requestModel, int page)
        {
            lock (_lock)
            {
                try
                {
                    // Only the index is passed, so ResetSlide takes its declared default msoTrue.
                    OSlideShowView.GotoSlide(page);
                    SendPageBack(2, requestModel);
                }
                catch (Exception ex)
                {
                    Logger.LogInstance.Error(ex);
                    SendError(ex);
                }
                Logger.LogInstance.Info($"PPT---特定页:{page}");
            }
        }

        /// <summary>
        /// Not locked; each step's failure is swallowed so KillProcess still runs after a failed
        /// Save, Close or Quit.
        /// </summary>
        public void ClosePPT()
        {
            try
            {
                if (wpsPPTPresentationObj != null)
                {
                    wpsPPTPresentationObj.Save();
                    wpsPPTPresentationObj.Close();
                    wpsObjApp.Quit();
                }
            }
            catch (Exception)
            {
            }
            try
            {
                KillProcess();
            }
            catch (Exception)
            {
            }
            Logger.LogInstance.Info("PPT---关闭PPT");
        }

        /// <summary>
        /// 定位到当前ppt没一页和动画执行到的帧序号
        /// </summary>
        /// <param name="page"></param>
        /// <param name="frame"></param>
        private void GotoIndex(PowerPointControlInfo requestModel, int page, int frame)
        {
            // Example: page 3, frame 2 goes to slide 3 and calls Next twice, advancing two build
            // steps, or onto later slides when no builds remain; frame 0 or less skips the loop.
            OSlideShowView.GotoSlide(page);
            for (int i = 0; i < frame; i++)
            {
                OSlideShowView.Next();
            }
            // Replies with type 2, like a direct jump, carrying the slide where the steps ended.
            SendPageBack(2, requestModel);
        }

        /// <summary>
        /// Resumes an export by counting the files already in exportDir, creating the folder if
        /// needed, and sends one progress reply per slide from the start point on.
        /// </summary>
        public void CovertToImages(string exportDir, string documentFile)
        {
            string dir = exportDir;
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            DirectoryInfo info = new DirectoryInfo(exportDir);
            var fileCount = info.GetFiles().Count();
            var slideCount = wpsPPTPresentationObj.Slides.Count;

            var slides = wpsPPTPresentationObj.Slides;
            Console.WriteLine("fileCount:" + fileCount.ToString());
            Console.WriteLine("slideCount:" + slideCount.ToString());
            // Start point for 10 slides: 0 files start at 1; 4 files start at 5; 10 files start at
            // 10, resending only the last progress; 12 files start at 13, so nothing is exported
            // or sent.
            var i = fileCount == 0 ? 1 : (fileCount == slideCount ? slideCount : (fileCount + 1));
            Console.WriteLine("i:" + i.ToString());
            for (; i <= slideCount; i++)
            {
                string imagePath = Path.Combine(dir, $"{i.ToString()}.jpg");
                // An existing image is not exported again, but its progress reply is still sent.
                if (!File.Exists(imagePath))
                {
                    ((Wpp._Slide)slides[i]).Export(imagePath, "jpg", 0, 0);
                }
                SendConvertImage(documentFile, i, slideCount);
            }
        }

        private void SendConvertImage(string documentFile, int index, int totalCount)
        {
            WPSReturnPageModel model = new WPSReturnPageModel();
            model.CurrentIndex = index;
            model.File = documentFile;
            model.TotalCount = totalCount;
            SocketClientManager.Instance.Send(JsonConvert.SerializeObject(model));
        }

        /// <summary>
        /// Waits 100 ms while still holding the caller's lock, then records the current slide
        /// number in requestModel.
        /// </summary>
        private void SendPageBack(int type, PowerPointControlInfo requestModel)
        {
            Thread.Sleep(100);
            PageBackModel model = new PageBackModel();
            model.PowerPoint = requestModel;
            model.Type = type;
            // model.PowerPoint points to requestModel, so setting Number after that assignment
            // still reaches the serialized reply, and the caller's object changes too.
            requestModel.Number = OSlideShowView.Slide.SlideIndex;
            SocketClientManager.Instance.Send(JsonConvert.SerializeObject(model));
        }


        /// <summary>
        /// 客户端处理ppt相关的异常
        /// </summary>
        /// <param name="ex"></param>
        public void SendError(Exception ex)

        {
            ErrorModel model = new ErrorModel(ex);
            SocketClientManager.Instance.Send(JsonConvert.SerializeObject(model));
        }

        /// <summary>
        /// Kills every process named wpp or wps, whoever started it; the first exception ends the
        /// loop, leaving later matches running, and is only written to the console.
        /// </summary>
        public void KillProcess()
        {
            try
            {
                foreach (Process p in Process.GetProcesses())
                {
                    if (p.ProcessName == "wpp" || p.ProcessName == "wps")
                    {
                        p.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// 判断文件是否被其他程序打开
        /// </summary>  
        /// <param name="fileName"></param>  
        /// <returns>如果未被操作则返回false,如果被打开则返回true</returns>  
        private bool IsFileInUse(string fileName)
        {
            // Starts as true so any failure of the exclusive open below counts as in use.
            bool isInUse = true;
            FileStream fs = null;
            // A missing file is held by no program; opening it reports the error to the client.
            if (!File.Exists(fileName))
                return false;
            try
            {
                // An exclusive read open fails while another process holds the file, and that
                // failure is read as in use.
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.None);
                isInUse = false;
            }
            catch
            {
            }
            finally
            {
                // Closing at once frees the handle, so the open that follows is not blocked by
                // this check.
                if (fs != null)
                    fs.Close();
            }
            //true的话，说明文件被打开了  
            //false的话，就是文件没有被打开，这时候前台发请求  
            return isInUse;
        }
    }
}
