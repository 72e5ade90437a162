using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;

namespace K12SmartLessonForPad.Forms.Manager

{
    /// <summary>
    /// Handles recording commands from the teacher. Segments recorded since the last End stay in
    /// videoNameList and one temp directory until End discards them or EndAndTransmit merges them.
    /// </summary>
    public class ScreenRecordManager : BasePageManager, IEventHandler<ScreenCaptureControlModel>
    {
        private FrmRecordTip mFrmRecordTip;
        private List<string> videoNameList = new List<string>();
        private string tempDirectoryFullName = string.Empty;
        private string outputFullName = string.Empty;

        private FFMpegHelper ffmpegInstance = FFMpegHelper.Instance;
        private FFMpegHelper.ConvertTaskModel currentConvertTask;

        private bool? isSupportAudio;

        /// <summary>
        /// Keys are the Flag values the teacher receives through SendError.
        /// </summary>
        private Dictionary<int, string> errorDict = new Dictionary<int, string>
        {
            {1, "录制已启动"},
            {2, "录制文件不存在"},
            {98, "转换失败，请重试"},
            {99, "录屏失败,当前音频不支持。是否继续录制"},
        };
        public ScreenRecordManager()
        {
            ffmpegInstance.OnEndRecordConvert -= FfmpegInstance_OnEndRecordConvert;
            ffmpegInstance.OnEndRecordConvert += FfmpegInstance_OnEndRecordConvert;
            ffmpegInstance.OnTimeTooShort -= FfmpegInstance_OnTimeTooShort;
            ffmpegInstance.OnTimeTooShort += FfmpegInstance_OnTimeTooShort;
            // A missing or unparsable setting comes back null and is treated as audio enabled
            // until the check after the first Start stores a value.
            isSupportAudio = CustomerSettingManager.GetAudioSupport();
            if (!isSupportAudio.HasValue)
            {
                isSupportAudio = true;
            }
        }




        public ScreenCaptureControlModel EventHandle(ScreenCaptureControlModel evt)
        {
            try
            {
                switch ((ScreenCaptureControlModel.Mode)evt.Flag)
                {
                    case ScreenCaptureControlModel.Mode.Start:
                        //如果已经开启直接返回错误指令
                        ffmpegInstance.KillProcessFFMPEG();
                        if (!ffmpegInstance.IsAvailable)
                        {
                            SendError(1, errorDict[1]);
                            return evt;
                        }
                        var deviceName = ffmpegInstance.GetVideoDevice();
                        var devies = ffmpegInstance.GetVideoDeviceList();
                        if (devies.Count > 0)
                        {
                            foreach (var item in devies)
                            {
                                LoggerManager.LogInstance.Info(item);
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
                        // Names have one-second resolution. Each Start adds a new .flv segment,
                        // and two Starts within the same second give the same path twice.
                        string v1Name = string.Format("{0}.flv", DateTime.Now.ToString("yyyyMMddHHmmss"));
                        var v1FullName = Path.Combine(tempDirectoryFullName, v1Name);
                        videoNameList.Add(v1FullName);
                        LoggerManager.LogInstance.Debug("是否开启音频:" + isSupportAudio);
                        // Audio is recorded only when a device name was found and audio support is
                        // still true. Otherwise an empty device name is passed.
                        if (!string.IsNullOrWhiteSpace(deviceName) && isSupportAudio.HasValue && isSupportAudio.Value)
                        {
                            ffmpegInstance.Start(deviceName, v1FullName);
                        }/*第一次录制的时候设置，返回指令99，如果选择无声音模式继续录制则在下次录制的时候不再开启声音录制*/
                        else
                        {
                            ffmpegInstance.Start("", v1FullName);
                        }
                        // After two seconds the process is checked. On failure error 99 is sent,
                        // the tip is shown and audio is turned off, so the next Start records
                        // without sound. The value is saved either way, so it is stored as True or
                        // False after the first start.
                        Task.Factory.StartNew(() =>
                        {
                            Thread.Sleep(2000);
                            if (!ffmpegInstance.MonitorFFMPEGIsNormal())
                            {//监控录制发送异常
                                SendError(99, errorDict[99]);
                                ShowRecordTips();
                                isSupportAudio = false;
                            }
                            CustomerSettingManager.SetSupportAudio(isSupportAudio);
                        });
                        // A new segment makes any earlier merge task stale, so the next
                        // EndAndTransmit builds one that includes it.
                        currentConvertTask = null;
                        break;
                    case ScreenCaptureControlModel.Mode.Pause:
                        // Pause only stops ffmpeg. The segment list and temp directory are kept,
                        // so the next Start appends another segment to them.
                        ffmpegInstance.Stop();
                        break;
                    case ScreenCaptureControlModel.Mode.End:
                        ffmpegInstance.Stop();
                        // End discards every segment and the temp directory, and the next Start
                        // fetches a fresh directory.
                        videoNameList.Clear();
                        currentConvertTask = null;
                        //删除临时文件文件
                        if (Directory.Exists(tempDirectoryFullName))
                        {
                            Directory.Delete(tempDirectoryFullName, true);
                        }
                        tempDirectoryFullName = string.Empty;
                        break;
                    case ScreenCaptureControlModel.Mode.EndAndTransmit:
                        ffmpegInstance.Stop();
                        Console.WriteLine("录屏:收到合并指令");
                        if (videoNameList == null || videoNameList.Count <= 0)
                        {
                            //例错
                            Console.WriteLine("录屏:合并文件数量为空");
                            SendError(2, errorDict[2]);
                            LoggerManager.LogInstance.Error("录屏是发生异常:指令为2");
                            return evt;
                        }
                        // A repeated EndAndTransmit with no Start in between converts the same
                        // task again instead of creating a new one.
                        if (currentConvertTask == null)
                        {
                            currentConvertTask = ffmpegInstance.CreateTask(tempDirectoryFullName, videoNameList);
                        }
                        ffmpegInstance.ConvertVideo(currentConvertTask);
                        // The task keeps its own directory, which
                        // FfmpegInstance_OnEndRecordConvert deletes. Clearing the field makes the
                        // next Start fetch a new directory.
                        tempDirectoryFullName = string.Empty;
                        break;
                    default:
                        break;
                }
                // Runs for every mode except the early returns for errors 1 and 2. An exception
                // skips it and is only logged.
                ShowRecordTips();
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ScreenCaptureControlModel", e);
            }
            return evt;
        }

        /// <summary>
        /// Runs when conversion ends. Error 2 is sent if there is no task or output name, and 98 if
        /// the output file is missing. Otherwise the file link goes to the teacher as flag 2, the
        /// upload is published, and the temp directory and recording state are reset.
        /// </summary>
        private void FfmpegInstance_OnEndRecordConvert()
        {
            try
            {
                if (currentConvertTask == null || string.IsNullOrWhiteSpace(currentConvertTask.OutputFullName))
                {//例错
                    SendError(2, errorDict[2]);
                    LoggerManager.LogInstance.Error("录屏是发生异常:指令为2");
                    return;

                }
                if (!File.Exists(currentConvertTask.OutputFullName))
                {
                    SendError(98, errorDict[98]);
                    LoggerManager.LogInstance.Error("录屏是发生异常:指令为98");
                    return;
                }
                ScreenCaptureDownloadModel model = new ScreenCaptureDownloadModel();
                var v2Name = Path.GetFileName(currentConvertTask.OutputFullName);

                model.Url = K12FilePathConstants.GetFileUrlAddress(v2Name,FileNames.CaptureRecordFiles);
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<ScreenCaptureDownloadModel>(2, model)), "25"));


                //上传文件到教师端
                EventBusManager.Instance.Publish<CourseFileUploadInfo>(new CourseFileUploadInfo()
                {
                    FullName = currentConvertTask.OutputFullName
                }, null);


                //删除临时文件
                Directory.Delete(currentConvertTask.TempDirectoryFullName, true);
                videoNameList.Clear();
                currentConvertTask = null;
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(e);
            }
        }
        /// <summary>
        /// Reuses code 2 with its own message.
        /// </summary>
        private void FfmpegInstance_OnTimeTooShort()
        {
            SendError(2, "录制时间太短");
        }
        /// <summary>
        /// Shows the tip form while IsAvailable is false and closes it otherwise. Invoke blocks the
        /// caller until the UI thread has run it.
        /// </summary>
        public void ShowRecordTips()
        {
            if (!ffmpegInstance.IsAvailable)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    if (mFrmRecordTip == null || mFrmRecordTip.IsDisposed)
                    {
                        mFrmRecordTip = new FrmRecordTip();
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
        /// Errors go to the teacher as flag 99 in a message of type "25", the same type used for
        /// the download link.
        /// </summary>
        public void SendError(int flag, string msg)
        {
            Console.WriteLine("SendError:" + flag + " " + msg);
            var model = new ScreenCaptureErrorModel()
            {
                Flag = flag,
                ErrorMessage = msg
            };
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<ScreenCaptureErrorModel>(99, model)), "25"));
        }

    }
}
