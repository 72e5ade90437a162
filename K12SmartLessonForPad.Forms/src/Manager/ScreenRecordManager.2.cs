/*
 * Handles screen-recording commands that arrive as ScreenCaptureControlModel events and reports
 * the results to the teacher through K12SessionFactory. Start records a new timestamped FLV
 * segment into a temp directory and adds its path to videoNameList. Pause stops FFmpeg but keeps
 * the segments, End deletes them, and EndAndTransmit passes every segment to a conversion task on
 * the shared FFMpegHelper. When the helper raises OnEndRecordConvert, the output file's URL is
 * sent to the teacher, the file is published for upload, and the temp files are deleted. Whether
 * audio is recorded is kept in isSupportAudio: it is loaded from CustomerSettingManager at
 * construction and saved back after each start.
 */
using Newtonsoft.Json;
using K12SmartLesson.Common.Helpers;
using K12SmartLesson.Common.Loggers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.EventBus;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.IO;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Receives control commands through the event bus and owns the segment list and the conversion
    /// task for one recording session.
    /// </summary>
    public class ScreenRecordManager : BasePageManager, EventBus.IEventHandler<Models.ScreenCaptureControlModel>
    {
        /// <summary>
        /// Segment paths in recording order across pauses and restarts. The list is cleared by End
        /// or after a conversion finishes successfully.
        /// </summary>
        private List<string> videoNameList = new List<string>();

        /// <summary>
        /// Empty until a Start asks the helper for a directory. It is reset after End and after
        /// EndAndTransmit, so the next recording gets a fresh one.
        /// </summary>
        private string tempDirectoryFullName = string.Empty;

        private string outputFullName = string.Empty;

        private FFMpegHelper ffmpegInstance = FFMpegHelper.Instance;
        /// <summary>
        /// These numbers are sent as the Flag of error messages to the teacher.
        /// </summary>
        private Dictionary<int, string> errorDict = new Dictionary<int, string>() { { 1, "录制已启动" }, { 2, "录制文件不存在" }, { 98, "转换失败，请重试" }, { 99, "录屏失败,当前音频不支持。是否继续录制" } };
        private FrmRecordTip mFrmRecordTip;

        /// <summary>
        /// Reused if EndAndTransmit arrives again before the conversion ends. Start sets it back to
        /// null so the next task includes the new segment.
        /// </summary>
        private FFMpegHelper.ConvertTaskModel currentConvertTask = null;//当前最终转换文件所涉及的任务

        private bool? isSupportAudio = null; //是否支持音频录制

        public ScreenRecordManager()
        {
            // Removing the handler before adding it keeps at most one subscription of this
            // instance's handler on the shared helper.
            ffmpegInstance.OnEndRecordConvert -= FfmpegInstance_OnEndRecordConvert;
            ffmpegInstance.OnEndRecordConvert += FfmpegInstance_OnEndRecordConvert;

            ffmpegInstance.OnTimeTooShort -= FfmpegInstance_OnTimeTooShort;
            ffmpegInstance.OnTimeTooShort += FfmpegInstance_OnTimeTooShort;
            isSupportAudio = CustomerSettingManager.GetAudioSupport();
            // With no saved setting, recording starts with audio on.
            if (!isSupportAudio.HasValue)
            {
                isSupportAudio = true;
            }
        }
        public Models.ScreenCaptureControlModel EventHandle(Models.ScreenCaptureControlModel evt)
        {
            try
            {
                // Flag values that match no case do nothing here, but still reach ShowRecordTips.
                switch ((Models.ScreenCaptureControlModel.Mode)evt.Flag)
                {
                    case Models.ScreenCaptureControlModel.Mode.Start://开始录制
                        // Any running FFmpeg process is killed first. If the helper still reports
                        // itself unavailable, error 1 is sent and nothing is recorded.
                        ffmpegInstance.KillProcessFFMPEG();
                        if (!ffmpegInstance.IsAvailable)
                        {
                            SendError(1, errorDict[1]);//已开始录制
                            return evt;
                        }
                        string device = ffmpegInstance.GetVideoDevice();
                        var devices = ffmpegInstance.GetVideoDeviceList();
                        // The device list is only written to the log.
                        if (devices.Count > 0)
                        {
                            foreach (var d in devices)
                            {
                                LoggerManager.LogInstance.Info(d);
                            }
                        }
                        if (string.IsNullOrWhiteSpace(tempDirectoryFullName))
                        {
                            tempDirectoryFullName = ffmpegInstance.GetTempVideoDirectory();
                        }
                        if (!Directory.Exists(tempDirectoryFullName))
                        {
                            Directory.CreateDirectory(tempDirectoryFullName);
                        }
                        // The name has one-second precision. Two starts within the same second
                        // produce the same path, and the list holds it twice.
                        string tempVideoFileName = $"{DateTime.Now.ToString("yyyyMMddHHmmss")}.flv";
                        string tempVideoFullName = Path.Combine(tempDirectoryFullName, tempVideoFileName);
                        videoNameList.Add(tempVideoFullName);
                        LoggerManager.LogInstance.Debug("是否开启音频:" + isSupportAudio);
                        // The audio device is passed only when one was found and audio is enabled.
                        // Otherwise Start gets an empty device and records without audio.
                        if (!string.IsNullOrWhiteSpace(device) && isSupportAudio.HasValue && isSupportAudio.Value)
                        {
                            ffmpegInstance.Start(device, tempVideoFullName);
                        }
                        else
                        {
                            ffmpegInstance.Start("", tempVideoFullName);
                        }
                        //延迟一段时间再监控FFMPEG是否异常，因为当前有些电脑无法打开设置界面再开启麦克风声音没有设置的话可能会导致录制失败
                        Task.Factory.StartNew(() =>
                        {
                            // Runs on a pool thread two seconds after FFmpeg starts. If FFmpeg is
                            // not running normally, error 99 is sent and audio is switched off for
                            // later starts. The current audio choice is saved in either case.
                            System.Threading.Thread.Sleep(2000);
                            if (!ffmpegInstance.MonitorFFMPEGIsNormal())
                            {
                                SendError(99, errorDict[99]);
                                ShowRecordTips();
                                isSupportAudio = false;
                            }
                            CustomerSettingManager.SetSupportAudio(isSupportAudio);
                        });
                        // Forces EndAndTransmit to build a new task that includes the segment just
                        // started.
                        currentConvertTask = null;
                        break;
                    case Models.ScreenCaptureControlModel.Mode.Pause://暂停
                        // Only stops FFmpeg. The segment stays in the list, and the next Start
                        // adds a new one.
                        ffmpegInstance.Stop();
                        break;
                    case Models.ScreenCaptureControlModel.Mode.End://结束
                        ffmpegInstance.Stop();
                        videoNameList.Clear();
                        currentConvertTask = null;
                        if (Directory.Exists(tempDirectoryFullName))
                        {
                            // Deletes the temp directory and every segment in it.
                            Directory.Delete(tempDirectoryFullName, true);
                        }
                        tempDirectoryFullName = string.Empty;
                        break;
                    case Models.ScreenCaptureControlModel.Mode.EndAndTransmit://停止且传送
                        ffmpegInstance.Stop();
                        Console.WriteLine("录屏:收到合并指令");
                        // With no segments there is nothing to convert, so error 2 is sent and no
                        // task is created.
                        if (videoNameList == null || videoNameList.Count <= 0)
                        {
                            Console.WriteLine("录屏:合并文件数量为空");
                            SendError(2, errorDict[2]);//录制文件不存在
                            LoggerManager.LogInstance.Error("录屏是发生异常:指令为2");
                            return evt;
                        }

                        //新增转换任务
                        if (currentConvertTask == null)
                            currentConvertTask = ffmpegInstance.CreateTask(tempDirectoryFullName, videoNameList);
                        //执行当前转换任务
                        ffmpegInstance.ConvertVideo(currentConvertTask);
                        // Only the directory name is cleared. The task keeps its own
                        // TempDirectoryFullName for later cleanup, and videoNameList is kept until
                        // the conversion ends.
                        tempDirectoryFullName = string.Empty;
                        break;
                }
                // After every command, the tip window is shown or closed to match the helper's
                // availability.
                ShowRecordTips();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(this.GetType().Name + ":ScreenCaptureControlModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Raised by the helper when a conversion ends. It checks that the task and its output file
        /// exist, sends error 2 or 98 if not, and otherwise reports and cleans up.
        /// </summary>
        private void FfmpegInstance_OnEndRecordConvert()
        {
            try
            {
                if (currentConvertTask == null || string.IsNullOrWhiteSpace(currentConvertTask.OutputFullName))
                {
                    SendError(2, errorDict[2]);//文件不存在
                    LoggerManager.LogInstance.Error("录屏是发生异常:指令为2");
                    return;
                }
                if (!File.Exists(currentConvertTask.OutputFullName))
                {
                    SendError(98, errorDict[98]);//转换失败
                    LoggerManager.LogInstance.Error("录屏是发生异常:指令为98");
                    return;
                }
                Models.ScreenCaptureDownloadModel resultModel = new Models.ScreenCaptureDownloadModel();
                string fileName = Path.GetFileName(currentConvertTask.OutputFullName);
                resultModel.Url = K12FilePathConstants.GetFileUrlAddress(fileName, Data.Dto.Constants.FileNames.video);
                // A successful result is sent as packet type 2, while SendError uses 99. Both go
                // out under message code "25".
                var packageModel = new PadBasicModel<ScreenCaptureDownloadModel>(2, resultModel);
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(packageModel), "25"));
                EventBusManager.Instance.Publish(new CourseFileUploadInfo { FullName = currentConvertTask.OutputFullName });
                //清除转换过程的临时文件
                Directory.Delete(currentConvertTask.TempDirectoryFullName, true);
                //清除缓存任务
                videoNameList.Clear();
                currentConvertTask = null;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        private void FfmpegInstance_OnTimeTooShort()
        {
            SendError(2, "录制时间太短");
        }

        /// <summary>
        /// Invoke runs the work on the UI thread and blocks the caller until it finishes. While the
        /// helper is unavailable, the tip window is shown, and recreated if it was disposed.
        /// Otherwise any existing tip is closed.
        /// </summary>
        public void ShowRecordTips()
        {
            if (!ffmpegInstance.IsAvailable)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    if (mFrmRecordTip == null || mFrmRecordTip.IsDisposed)
                    {
                        mFrmRecordTip = new FrmPage.FrmRecordTip();
                    }
                    mFrmRecordTip.Show();
                }));
            }
            else
            {
                _mainContext.Invoke(new Action(() =>
                {
                    if (mFrmRecordTip != null)
                    {
                        mFrmRecordTip.Close();
                    }
                }));
            }
        }
        /// <summary>
        /// Wraps the flag and message in a ScreenCaptureErrorModel and sends it to the teacher as
        /// packet type 99 under message code "25".
        /// </summary>
        public void SendError(int flag, string msg)
        {
            Console.WriteLine("SendError:" + flag + " " + msg);
            ScreenCaptureErrorModel model = new ScreenCaptureErrorModel() { Flag = flag, ErrorMessage = msg };
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<ScreenCaptureErrorModel>(99, model)), "25"));
        }
    }
}
