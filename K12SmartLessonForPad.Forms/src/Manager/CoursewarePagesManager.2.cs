/*
 * Handles courseware display commands from the event bus. It opens and closes SWF and media player
 * windows, hands uploaded Word, Excel and PDF files to image-conversion helpers in the background,
 * takes in files copied from a USB drive, clears old lesson folders and copies exported files to
 * the desktop. Window work is marshalled onto the UI thread through _mainContext. Request file
 * names are resolved by GetUploadFilePath, which rejects any name that resolves outside the upload
 * folder. Media commands and the deferred media close share _mediaLock and _mediaPlayCount, so a
 * queued close is skipped once newer media has started.
 */
using K12SmartLesson.Common.Enums;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.CoursewareModels;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.FrmTools;
using K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Forms.Utility.MSOfficeControlHelper;
using K12SmartLessonForPad.Forms.Utility.MSOfficeControlHelper.Office2003;
using K12SmartLessonForPad.Forms.Utility.MSOfficeControlHelper.Office2007;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.IO;
using K12SmartLessonForPad.Data.Dto.Models.XML;
using K12SmartLessonForPad.Services;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// There is one EventHandle per message type. The constructor itself subscribes only to
    /// PowerPointControlInfo.
    /// </summary>
    public class CoursewarePagesManager : BasePageManager,
        IEventHandler<MediaControlInfo>,
        IEventHandler<FlashControlInfo>,
        IEventHandler<AskFileExistInfo>,
        IEventHandler<FormCloseInfo>,
        IEventHandler<UsbFileInfo>,
        IEventHandler<ImageOperate>,
        IEventHandler<ClearExpiredFile>,
        IEventHandler<CopyFileToDesktop>,
        IEventHandler<PowerPointControlInfo>
    {
        /// <summary>
        ///  介绍：mp3,mp4窗体
        /// </summary>
        private FrmMediaPlayer _mediaPlayerFrm;

        /// <summary>
        ///  介绍：swf页面
        /// </summary>
        private FrmFlashPlayer _flashPlayerFrm;

        /// <summary>
        /// Static, so it is shared by all instances. The media handler holds it on the UI thread
        /// for each command, and CloseMedia takes it on a worker thread before queueing its close.
        /// </summary>
        private static readonly Object _mediaLock = new Object();

        /// <summary>
        ///  介绍：媒体播放次数，用于判断排队的关闭是否已过期
        /// </summary>
        private int _mediaPlayCount;

        /// <summary>
        /// 初始化
        /// </summary>
        public CoursewarePagesManager()
        {
            // Registers this instance for PowerPoint control messages as soon as it is built.
            EventBusManager.Instance.Subscribe<PowerPointControlInfo>(this);
        }

        /// <summary>
        ///  介绍：打开，关闭Flash
        /// </summary>
        /// <param name="flashControlInfo"></param>
        /// <returns></returns>
        public FlashControlInfo EventHandle(FlashControlInfo flashControlInfo)
        {
            // Flag 1 opens a file and Flag 2 closes one. Any other Flag returns the request with
            // Result unchanged.
            if (flashControlInfo.Flag == 1)
            {
                // Closes Flash and media and asks other viewers to close before the new window
                // appears, so the new SWF window is not shown over an earlier player.
                CloseAll();
                try
                {
                    // The path is resolved before Invoke, so a name outside the upload folder
                    // throws here and is reported as Failure without touching the UI.
                    var filePath = GetUploadFilePath(flashControlInfo.FileName);
                    // Invoke blocks until the UI thread has created and shown the form, and it
                    // rethrows any error raised there into the catch below. On a normal return,
                    // Result is already Success.
                    _mainContext.Invoke(new Action(() =>
                    {
                        _flashPlayerFrm = new FrmFlashPlayer();
                        _flashPlayerFrm.FilePath = filePath;
                        _flashPlayerFrm.Show();
                        _flashPlayerFrm.Activate();
                        flashControlInfo.Result = ResultType.Success;
                    }));
                }
                catch (Exception ex)
                {
                    flashControlInfo.Result = ResultType.Failure;
                    LoggerManager.LogInstance.Error("打开SWF窗口失败", ex);
                }
            }
            else if (flashControlInfo.Flag == 2 && CloseFlash(flashControlInfo))
            {
                flashControlInfo.Result = ResultType.Success;
            }

            return flashControlInfo;
        }

        /// <summary>
        ///  介绍：取得上传目录中的文件路径，文件必须位于上传目录内
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private static string GetUploadFilePath(string fileName)
        {
            // Path.Combine returns fileName unchanged when it is rooted, so absolute names go
            // through the same containment check as relative ones.
            var filePath = Path.Combine(K12FilePathConstants.UploadFilePath, fileName);
            // An empty upload path is treated as the current directory.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(K12FilePathConstants.UploadFilePath)
                ? "."
                : K12FilePathConstants.UploadFilePath);
            var fullPath = Path.GetFullPath(filePath);
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString())
                ? basePath
                : basePath + Path.DirectorySeparatorChar;
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("文件不在上传目录内: " + fileName, "fileName");
            }
            // Returns the combined path, not the normalised full path, so the result stays
            // relative when the upload folder is relative.
            return filePath;
        }

        /// <summary>
        ///  介绍：关闭Flash
        /// </summary>
        /// <param name="flashControlInfo"></param>
        /// <returns></returns>
        private bool CloseFlash(FlashControlInfo flashControlInfo)
        {
            try
            {
                // When no window is open, the close counts as successful.
                if (_flashPlayerFrm == null)
                    return true;
                _mainContext.Invoke(new Action(() =>
                {
                    // An empty name closes whatever SWF is open. A named request closes it only
                    // when the names match, and it still returns true when they don't.
                    if (string.IsNullOrWhiteSpace(flashControlInfo.FileName) ||
                        _flashPlayerFrm.FileName == flashControlInfo.FileName)
                    {
                        _flashPlayerFrm.Close();
                        _flashPlayerFrm.Dispose();
                        // Cleared so later calls see no window and the open path builds a fresh
                        // form.
                        _flashPlayerFrm = null;
                    }
                }));
                return true;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("关闭SWF窗口失败", ex);
                return false;
            }
        }

        /// <summary>
        /// 打开，关闭Meida
        /// </summary>
        /// <param name="mediaControlInfo"></param>
        /// <returns></returns>
        public MediaControlInfo EventHandle(MediaControlInfo mediaControlInfo)
        {
            // The whole command runs on the UI thread under _mediaLock. Invoke waits for it to
            // finish, so TotalTime is filled in before the method returns.
            _mainContext.Invoke(new Action(() =>
            {
                lock (_mediaLock)
                {
                    try
                    {
                        // Flag is cast to MediaActionCommand; a value matching no case does
                        // nothing.
                        switch ((MediaActionCommand)mediaControlInfo.Flag)
                        {
                            case MediaActionCommand.Played:
                                DocumentHelper.DocumentCheck(mediaControlInfo.FileName);
                                // Playing media first closes any SWF window.
                                CloseFlash(new FlashControlInfo());
                                // Bumping the count makes any close queued by CloseMedia before
                                // this play see a different count and skip, so it cannot close the
                                // new media. Example: a close requested at count 3, then a play
                                // raises it to 4; the queued close compares 3 with 4 and returns.
                                _mediaPlayCount++;
                                // The player form is reused across plays; only a missing or
                                // disposed form is replaced.
                                if (_mediaPlayerFrm == null || _mediaPlayerFrm.IsDisposed)
                                {
                                    _mediaPlayerFrm = new FrmMediaPlayer();
                                }
                                 _mediaPlayerFrm.Show(); 
                                 mediaControlInfo.TotalTime = _mediaPlayerFrm.Play(mediaControlInfo);
                                Console.WriteLine(string.Format("control:{0}", DateTime.Now));
                                break;
                            case MediaActionCommand.Closed: 
                                // An empty request makes CloseMedia close whatever is playing. The
                                // close itself happens later, queued on the UI thread.
                                CloseMedia(new MediaControlInfo());
                                break;
                            case MediaActionCommand.Paused: 
                                // This command and the ones below apply only to a live player form
                                // and are ignored otherwise.
                                if (VerifyMediaPlayerFrm())
                                {
                                    _mediaPlayerFrm.Pause();
                                }
                                break;
                            case MediaActionCommand.Restored: 
                                if (VerifyMediaPlayerFrm())
                                {
                                    _mediaPlayerFrm.Restore();
                                }
                                break;
                            case MediaActionCommand.SetLocatioin: 
                                if (VerifyMediaPlayerFrm())
                                {
                                    _mediaPlayerFrm.SetLocate(mediaControlInfo.Location);
                                }
                                break;
                            case MediaActionCommand.SetVolume: 
                                if (VerifyMediaPlayerFrm())
                                {
                                    _mediaPlayerFrm.SetVolume(mediaControlInfo.Volume);
                                }
                                break;
                            case MediaActionCommand.PackUp: 
                                if (VerifyMediaPlayerFrm())
                                {
                                    // PackUp shows or hides the player according to IsShow.
                                    _mediaPlayerFrm.SetDisplay(mediaControlInfo.IsShow);
                                }

                                break;
                        }

                    }
                    catch (Exception exception)
                    {
                        // Errors are logged here and not passed to the caller.
                        LoggerManager.LogInstance.Error(GetType().Name + ":MediaControlInfo", exception);
                    }
                }
            }));

            // Result is Success for every command, including one whose action threw and was logged
            // above.
            mediaControlInfo.Result = ResultType.Success;
            return mediaControlInfo;
        }

        /// <summary>
        /// True only for a form that exists and has not been disposed.
        /// </summary>
        private bool VerifyMediaPlayerFrm()
        {
            if (_mediaPlayerFrm != null && !_mediaPlayerFrm.IsDisposed)
            {
                return true;
            }

            return false;
        }

       

        /// <summary>
        /// 关闭Media
        /// </summary>
        /// <param name="mediaControlInfo"></param>
        private void CloseMedia(MediaControlInfo mediaControlInfo)
        {
            // Captures the play count at request time; the queued close compares it again on the
            // UI thread.
            var playCount = _mediaPlayCount;
            // Runs on a worker task so that a caller on the UI thread holding _mediaLock is not
            // blocked. The task waits for the lock until that caller releases it.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // Exits early when no player is open. The check is repeated on the UI thread
                    // because the form can change in between.
                    if (!VerifyMediaPlayerFrm())
                    {
                        return;
                    }
                    lock (_mediaLock)
                    {
                        // Only a request without a file name closes the player; one carrying a
                        // name does nothing.
                        if (string.IsNullOrWhiteSpace(mediaControlInfo.FileName))
                        {
                            // BeginInvoke queues the close without waiting. This task therefore
                            // releases _mediaLock without blocking on the UI thread, which may
                            // itself be waiting for that lock inside the media handler.
                            _mainContext.BeginInvoke(new Action(() =>
                            {
                                // Skip if an earlier close already ran or newer media has started.
                                if (!VerifyMediaPlayerFrm() || playCount != _mediaPlayCount)
                                {
                                    return;
                                }
                                // Stops playback before closing and disposing, then clears the
                                // field so the next play creates a new form.
                                _mediaPlayerFrm.Stop();
                                _mediaPlayerFrm.Close();
                                _mediaPlayerFrm.Dispose();
                                _mediaPlayerFrm = null;
                            }));
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(GetType().Name + ":CloseMedia", ex);
                }
            });
        }

        /// <summary>
        ///  询问文件是否存在，是则打开，不存在则待机
        /// </summary>
        /// <param name="askFileExistInfo"></param>
        /// <returns></returns>
        public AskFileExistInfo EventHandle(AskFileExistInfo askFileExistInfo)
        {
            try
            {
                // A name outside the upload folder throws and is logged. An existing file gets a
                // background image conversion; a missing one is left alone.
                if (File.Exists(GetUploadFilePath(askFileExistInfo.FileName)))
                {
                    //异步图片转切割

                    DocumentImageControl(askFileExistInfo.FileName);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AskFileExistInfo", ex);
            }

            // Always returns null rather than the request.
            return null;
        }

        /// <summary>
        /// 收到课件U盘拷贝完成后直接打开文档
        /// </summary>
        /// <param name="usbFileInfo"></param>
        /// <returns></returns>
        public UsbFileInfo EventHandle(UsbFileInfo usbFileInfo)
        {
            try
            {
                // The encoded file name is used both as the name inside the upload folder and in
                // the returned URL.
                var name = UrlEncoder.Encode(Path.GetFileName(usbFileInfo.FilePath));
                var assignPath = Path.Combine(Path.GetFullPath(K12FilePathConstants.UploadFilePath),
                    name);
                Console.WriteLine("FilePath:" + usbFileInfo.FilePath);
                Console.WriteLine("assignPath:" + assignPath);
                LoggerManager.LogInstance.Debug("U盘拷贝路径:" + assignPath);
                // The helper's return value is used only to tell success (non-empty) from failure.
                var fileName = FileOperaterHelper.CopyFileToAssignPath(usbFileInfo.FilePath, assignPath);
                // FilePath is set to the destination even when the copy failed.
                usbFileInfo.FilePath = assignPath;
                usbFileInfo.Result = string.IsNullOrEmpty(fileName) ? ResultType.False : ResultType.Success;
                usbFileInfo.Url = string.IsNullOrEmpty(fileName)
                    ? ""
                    : K12FilePathConstants.GetFileUrlAddress(name, FileNames.FtpSeverOne);
                // The updated request, with its Result, Url and new FilePath, is serialised to
                // JSON and sent to the teacher tagged "58".
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(
                    JsonConvert.SerializeObject(usbFileInfo),
                    "58"));
                // Image conversion starts only after a successful copy.
                if (!string.IsNullOrEmpty(fileName))
                {
                    DocumentImageControl(name);
                }

                // The SWF check runs on the name regardless of copy success. An SWF is opened at
                // once through the Flash handler with Flag 1, which closes other players first.
                if (DocumentChecks.DocumentCheck(name) == DocumentType.Swf)
                {
                    var item = new FlashControlInfo();
                    item.Flag = 1;
                    item.FileName = name;
                    EventHandle(item);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":UsbFileInfo", ex);
            }
            return null;
        }

        /// <summary>
        /// 启用异步文档文件图片转切割
        /// </summary>
        public void DocumentImageControl(string fileName)
        {
            // Conversion runs on a worker task and this method returns at once. Doc, Xls and Pdf
            // files go to their helpers with the upload-folder path; other types are ignored. A
            // name outside the upload folder throws inside the task, and nothing is converted.
            Task.Factory.StartNew(() =>
            {
                switch (DocumentHelper.DocumentCheck(fileName))
                {
                    case DocumentType.Doc:
                        DocunentToImageHelper.WPSWordToImageByPDF(GetUploadFilePath(fileName));
                        break;
                    case DocumentType.Xls:
                        DocunentToImageHelper.WPSExcelToImageByPDF(GetUploadFilePath(fileName));
                        break;
                    case DocumentType.Pdf:
                        DocunentToImageHelper.ConvertPDFtoImage(GetUploadFilePath(fileName), "");
                        break;
                }
            });
        }
        /// <summary>
        /// 关闭位图窗体
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            // Closes Flash and media and publishes the ImageOperate close, then returns the
            // request unchanged.
            CloseAll();
            return evt;
        }

        /// <summary>
        /// 关闭SWF窗体
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public ImageOperate EventHandle(ImageOperate evt)
        {
            // Closes Flash only when both cmd and ImageOpenModel.cmd are 0. The ImageOperate that
            // CloseAll publishes has ImageOpenModel.cmd 1, so it does not meet this condition.
            if (evt.cmd == 0 && evt.ImageOpenModel != null && evt.ImageOpenModel.cmd == 0)
            {
                CloseFlash(new FlashControlInfo());
            }

            return evt;
        }

        /// <summary>
        /// 课件发送过来的 开课清理 文件
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public ClearExpiredFile EventHandle(ClearExpiredFile evt)
        {
            try
            {
                // Scans the subfolders of the basic file folder under the application's startup
                // path.
                var directory = new DirectoryInfo(Path.Combine(System.Windows.Forms.Application.StartupPath,
                    NginxConfig.BasicFileFolder));
                foreach (var item in directory.GetDirectories())
                {
                    //删除非共享区文件
                    if (item.FullName != K12FilePathConstants.UploadGlobalFilePath)
                    {
                        // A subfolder is deleted with all its contents when its full path differs
                        // from UploadGlobalFilePath by exact, case-sensitive string comparison.
                        // Files directly in the folder stay. A failure on one folder stops the
                        // loop and is logged.
                        item.Delete(true);
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ClearExpiredFile", ex);
            }

            return evt;
        }

        /// <summary>
        /// 课后练习打开文件后拷贝文件到电脑桌面
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public CopyFileToDesktop EventHandle(CopyFileToDesktop evt)
        {
            try
            {
                // Only an existing file is handled. The copy happens in CopyFileToDesktopCallback,
                // when the bus invokes it with the published GetCourseFileInfo.
                if (File.Exists(evt.FullName))
                {
                    EventBusManager.Instance.Publish(
                        new GetCourseFileInfo {FullName = evt.FullName},
                        CopyFileToDesktopCallback);
                   
                    
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":CopyFileToDesktop", ex);
            }

            return evt;
        }

        /// <summary>
        /// The bl and ex arguments are not examined; the copy is attempted with whatever FullName
        /// and Title the model carries.
        /// </summary>
        private void CopyFileToDesktopCallback(GetCourseFileInfo model, bool bl, Exception ex)
        {
            try
            {
                var deskFullName = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
                // Copies the file onto the desktop under model.Title. The returned path is what
                // gets extracted for zip files below.
                var fileName = FileOperaterHelper.CopyFile(model.FullName, deskFullName, model.Title, true);
                // The extension comparison is case-sensitive, so only a lowercase ".zip" is
                // extracted.
                if (Path.GetExtension(model.FullName) == ".zip")
                {
                    // The target folder on the desktop is created if it is missing.
                    var folderPath = Path.Combine(deskFullName, "老师导出的图片");
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    if (!string.IsNullOrWhiteSpace(fileName))
                    {
                        // When a copy path was returned, that copy is extracted and then deleted
                        // after a 500 ms pause, leaving only the extracted contents. Otherwise the
                        // original archive is extracted in place.
                        ZipHelper.Decompress(fileName, folderPath);
                        Thread.Sleep(500);
                        File.Delete(fileName);
                    }
                    else
                    {
                        ZipHelper.Decompress(model.FullName, folderPath);
                    }
                }
            }
            catch (Exception ex1)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":CopyFileToDesktopCallback", ex1);
            }
        }
        /// <summary>
        /// Flash closes synchronously on the UI thread and the media close is queued. Then an
        /// ImageOperate with cmd 0 and ImageOpenModel.cmd 1 is published with no callback, for
        /// other handlers to close their windows.
        /// </summary>
        private void CloseAll()
        {
            CloseFlash(new FlashControlInfo());
            CloseMedia(new MediaControlInfo());
            //关闭视频和ppt窗体
            EventBusManager.Instance.Publish(
                           new ImageOperate
                           {
                               cmd = 0,
                               ImageOpenModel = new ImageOpen
                               {
                                   cmd = 1
                               }
                           }, null);
        }

        /// <summary>
        /// Runs on the UI thread. Only Flag 1 acts; other flags return the request untouched.
        /// </summary>
        public PowerPointControlInfo EventHandle(PowerPointControlInfo evt)
        {
            _mainContext.Invoke(new Action(() =>
            {
                try
                {
                    switch (evt.Flag)
                    {
                        case 1:
                            CloseFlash(new FlashControlInfo());

                            // With Flag 1, a player holding an Mp3 keeps running, while any other
                            // media type is closed.
                            if (_mediaPlayerFrm != null && _mediaPlayerFrm.Type != DocumentType.Mp3)
                            {
                                CloseMedia(new MediaControlInfo());
                            }
                            break;
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(GetType().Name + ":PowerPointControlInfo", ex);
                }
            }));
            return evt;
        }
    }
}
