/*
 * Handles event-bus messages that control courseware content on the pad. It opens and closes a
 * Flash window and drives a media player window. It also copies USB files into the upload folder,
 * converts uploaded Word, Excel and PDF files to images in the background, prunes stored folders
 * according to free disk space, and exports course files to the desktop. Window work runs on the
 * UI thread through _mainContext. Opening Flash first closes the Flash, media and image content,
 * and opening media closes Flash. Media commands and the background close share _mediaLock, and
 * _mediaOpenVersion lets a queued close detect that a newer open has replaced its target.
 */
using K12SmartLesson.Common.Enums;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.CoursewareModels;
using K12SmartLessonForPad.Data.Dto.Models.NativeWebView;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// The constructor subscribes this instance only for PowerPointControlInfo; the other
    /// EventHandle overloads run only when something else delivers those events to it.
    /// </summary>
    public class CoursewarePagesManager : BasePageManager, IEventHandler<MediaControlInfo>, IEventHandler<FlashControlInfo>, IEventHandler<AskFileExistInfo>,
        IEventHandler<FormCloseInfo>, IEventHandler<UsbFileInfo>,IEventHandler<ImageOperate>, IEventHandler<ClearExpiredFile>, IEventHandler<CopyFileToDesktop>,
        IEventHandler<PowerPointControlInfo>
    {
        /// <summary>
        /// The Flash window currently shown, or null. It is created and cleared only inside
        /// _mainContext.Invoke, so on the UI thread.
        /// </summary>
        private FrmFlashPlayer _flashPlayerFrm;
        /// <summary>
        /// The current media window. It can be non-null but already disposed, which is why the Open
        /// branch and VerifyMediaPlayerFrm check IsDisposed.
        /// </summary>
        private FrmMediaPlayer _mediaPlayerFrm;
        /// <summary>
        /// Static lock that serializes media commands with the background part of CloseMedia.
        /// </summary>
        private static object _mediaLock = new object();
        /// <summary>
        /// Counts media opens. CloseMedia captures it when called and skips the teardown if it has
        /// changed. For example, it captures 3, an Open raises it to 4, and the queued close then
        /// leaves the new window alone.
        /// </summary>
        private int _mediaOpenVersion;

        private static CoursewarePagesManager _instance;
        public static CoursewarePagesManager Instance
        {
            get
            {
                if (_instance == null) _instance = new CoursewarePagesManager();
                return _instance;
            }
        }
        public CoursewarePagesManager()
        {
            EventBusManager.Instance.Subscribe<PowerPointControlInfo>(this);
        }
        #region flash
        /// <summary>
        /// Open clears the other content, resolves the name under the upload folder and shows a new
        /// window on the UI thread. Close delegates to CloseFlash and keeps the incoming Result if
        /// that fails. Any other Flag returns the object untouched.
        /// </summary>
        public FlashControlInfo EventHandle(FlashControlInfo flashControlInfo)
        {
            if (flashControlInfo.Flag == FlashActionCommand.Open)
            {
                // This runs before the try, so existing content is closed even when the requested
                // path is then rejected.
                CloseAll();
                try
                {
                    var filePath = Path.Combine(K12FilePathConstants.UploadFilePath, flashControlInfo.FileName);
                    // A name such as "..\a.swf" resolves outside the upload directory. The
                    // exception becomes an Error result instead of opening the file.
                    if (!IsInUploadFolder(filePath))
                    {
                        throw new ArgumentException("文件路径不在上传目录内:" + flashControlInfo.FileName);
                    }
                    // Invoke blocks until the UI thread has run the action, so Result is already
                    // Success when the method returns it.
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
                    flashControlInfo.Result = ResultType.Error;
                    LoggerManager.LogInstance.Error("打开SWF窗口失败", ex);
                }
            }else if (flashControlInfo.Flag == FlashActionCommand.Close)
            {
                flashControlInfo.Result = CloseFlash(flashControlInfo) ? ResultType.Success : flashControlInfo.Result;
            }
            return flashControlInfo;
        }


        /// <summary>
        /// Returns true when no window exists or the UI-thread step finishes, and false only if
        /// something throws. The window is closed only for a blank FileName or one equal to the
        /// window's FileName; a different name still returns true without closing anything.
        /// </summary>
        private bool CloseFlash(FlashControlInfo flashControlInfo)
        {
            try
            {
                if (_flashPlayerFrm == null) return true;
                _mainContext.Invoke(new Action(() =>
                {
                    if (string.IsNullOrWhiteSpace(flashControlInfo.FileName) || _flashPlayerFrm.FileName == flashControlInfo.FileName)
                    {
                        _flashPlayerFrm.Close();
                        _flashPlayerFrm.Dispose();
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
        #endregion


        #region media
        /// <summary>
        /// The whole command runs synchronously on the UI thread under _mediaLock. That is why the
        /// captured failed flag is final when Result is set below. A Flag outside the switch does
        /// nothing and still reports Success.
        /// </summary>
        public MediaControlInfo EventHandle(MediaControlInfo mediaControlInfo)
        {
            bool failed = false;
            _mainContext.Invoke(new Action(() =>
            {
                lock (_mediaLock)
                {
                    try
                    {
                        switch ((MediaActionCommand)mediaControlInfo.Flag)
                        {
                            case MediaActionCommand.Open:
                                // The returned type is not used here. If the check throws, the
                                // open stops before any window changes and the result becomes
                                // Error.
                                DocumentHelper.DocumentCheck(mediaControlInfo.FileName);
                                CloseFlash(new FlashControlInfo());
                                // Raising the version before showing the window cancels any close
                                // queued earlier, so that close cannot dispose the window opened
                                // here.
                                Interlocked.Increment(ref _mediaOpenVersion);
                                // An existing live window is reused rather than recreated.
                                if (_mediaPlayerFrm == null || _mediaPlayerFrm.IsDisposed)
                                {
                                    _mediaPlayerFrm = new FrmMediaPlayer();
                                }
                                _mediaPlayerFrm.Show();
                                mediaControlInfo.TotalTime = _mediaPlayerFrm.Play(mediaControlInfo);
                                Console.WriteLine($"control:{DateTime.Now}");
                                break;
                            case MediaActionCommand.Close:
                                // CloseMedia only queues the work and returns at once, so Success
                                // here means the close was scheduled, not completed.
                                CloseMedia(new MediaControlInfo());
                                break;
                            case MediaActionCommand.Pause:
                                // These commands are skipped without error when no live window
                                // exists, and still report Success.
                                if (VerifyMediaPlayerFrm())
                                {
                                    _mediaPlayerFrm.Pause();
                                }
                                break;
                            case MediaActionCommand.Restore:
                                if (VerifyMediaPlayerFrm())
                                {
                                    _mediaPlayerFrm.Restore();
                                }
                                break;
                            case MediaActionCommand.SetLocate:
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
                            case MediaActionCommand.SetDisplay:
                                if (VerifyMediaPlayerFrm())
                                {
                                    _mediaPlayerFrm.SetDisplay(mediaControlInfo.IsShow);
                                }
                                break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        failed = true;
                        LoggerManager.LogInstance.Error($"{GetType().Name}:MediaControlInfo", ex);
                    }
                }
            }));
            // Error is reported when a command above failed.
            mediaControlInfo.Result = failed ? ResultType.Error : ResultType.Success;
            return mediaControlInfo;
        }

        private bool VerifyMediaPlayerFrm()
        {
            if(_mediaPlayerFrm != null && !_mediaPlayerFrm.IsDisposed)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The version is read on the calling thread. A pool task then takes _mediaLock and posts
        /// the teardown with BeginInvoke. Called from inside EventHandle's locked Invoke, the task
        /// waits for that lock to be released and never blocks the UI thread.
        /// </summary>
        private void CloseMedia(MediaControlInfo mediaControlInfo)
        {
            var version = Volatile.Read(ref _mediaOpenVersion);
            Task.Factory.StartNew(() =>
            {
                try
                {
                    lock (_mediaLock)
                    {
                        // Only an empty FileName closes anything. Every caller here passes a fresh
                        // MediaControlInfo, so a close targets the window current at call time and
                        // is skipped if media was opened again meanwhile.
                        if (string.IsNullOrWhiteSpace(mediaControlInfo.FileName))
                        {
                            _mainContext.BeginInvoke(new Action(() =>
                            {
                                // Skips the teardown when the window is already gone or a later
                                // Open changed the version after this close was requested.
                                if(_mediaPlayerFrm == null || version != Volatile.Read(ref _mediaOpenVersion))
                                {
                                    return;
                                }
                                _mediaPlayerFrm.Stop();
                                _mediaPlayerFrm.Close();
                                _mediaPlayerFrm.Dispose();
                                _mediaPlayerFrm = null;
                            }));
                        }
                    }
                }catch(System.Exception ex)
                {
                    LoggerManager.LogInstance.Error($"{GetType().Name}:CloseMedia", ex);
                }
            });
        }
        #endregion


        #region 资源存在时加载
        /// <summary>
        /// Starts background conversion only for a file that resolves inside the upload folder and
        /// exists. Errors are only logged, and null is returned on every path.
        /// </summary>
        public AskFileExistInfo EventHandle(AskFileExistInfo askFileExistInfo)
        {
            try
            {
                string assignPath = Path.Combine(K12FilePathConstants.UploadFilePath, askFileExistInfo.FileName);
                if (IsInUploadFolder(assignPath) && File.Exists(assignPath))
                {
                    DocumentImageControlAysnc(askFileExistInfo.FileName);
                }
            }catch(Exception ex)
            {
                LoggerManager.LogInstance.Error($"{GetType().Name}:AskFileExistInfo", ex);
            }
            return null;
        }
        #endregion


        #region U盘
        /// <summary>
        /// Copies the USB file into the upload folder under an encoded name and reports the outcome
        /// to the teacher. On success it converts documents to images, and for a .swf file it opens
        /// the Flash window. Exceptions are logged and null is returned.
        /// </summary>
        public UsbFileInfo EventHandle(UsbFileInfo usbFileInfo)
        {
            try
            {
                // Only the file-name part of the source is kept, so the copy lands directly in the
                // upload folder. The encoded name is the name every later step uses.
                var urlEncodeFileName = UrlEncoder.Encode(Path.GetFileName(usbFileInfo.FilePath));
                var assignPath = Path.Combine(Path.GetFullPath(K12FilePathConstants.UploadFilePath), urlEncodeFileName);//重命名文件
                Console.WriteLine("FilePath:" + usbFileInfo.FilePath);
                Console.WriteLine("assignPath:" + assignPath);
                LoggerManager.LogInstance.Debug("U盘拷贝路径:" + assignPath);
                var filePath = FileOperaterHelper.CopyFileToAssignPath(usbFileInfo.FilePath, assignPath);
                // FilePath is replaced by the destination even when the copy returned empty. In
                // that case Result is Fail and Url is empty.
                usbFileInfo.FilePath = assignPath;
                usbFileInfo.Result = string.IsNullOrEmpty(filePath) ? ResultType.Fail : ResultType.Success;
                usbFileInfo.Url = string.IsNullOrEmpty(filePath) ? "" : K12FilePathConstants.GetFileUrlAddress(urlEncodeFileName, Data.Dto.Constants.FileNames.Upload);
                // The teacher receives the updated object, including Result and Url, before
                // conversion or opening starts.
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(usbFileInfo), "58"));

                if (!string.IsNullOrEmpty(filePath))
                {
                    DocumentImageControlAysnc(urlEncodeFileName);
                }

                // The type check runs whether or not the copy succeeded.
                DocumentType type = DocumentHelper.DocumentCheck(urlEncodeFileName);

                if (type == DocumentType.Swf)
                {
                    FlashControlInfo flashControlInfo = new FlashControlInfo();
                    flashControlInfo.Flag = FlashActionCommand.Open;
                    flashControlInfo.FileName = urlEncodeFileName;
                    // Reuses the Flash handler, which closes the other content first and checks
                    // the upload-folder path.
                    EventHandle(flashControlInfo);
                }
            }catch (Exception ex)
            {
                LoggerManager.LogInstance.Error($"{GetType().Name}:UsbFileInfo", ex);
            }
            return null;
        }
         /// <summary>
         /// Fire-and-forget: the task is not awaited, so an exception from the conversion stays in
         /// the task and is not logged here.
         /// </summary>
         public void DocumentImageControlAysnc(string fileName)
        {
            Task.Factory.StartNew(() =>
            {
                DocumentImageControl(fileName);
            });
        }
        /// <summary>
        /// The containment check is repeated because this method is public and can receive any
        /// name. Types other than Word, Excel and PDF do nothing.
        /// </summary>
        public void DocumentImageControl(string fileName)
        {
            var filePath = Path.Combine(K12FilePathConstants.UploadFilePath, fileName);
            if (!IsInUploadFolder(filePath))
            {
                LoggerManager.LogInstance.Error("文件路径不在上传目录内:" + fileName, new ArgumentException(fileName));
                return;
            }
            DocumentType type = DocumentHelper.DocumentCheck(fileName);
            switch (type)
            {
                case DocumentType.Word:
                    DocunentToImageHelper.WPSWordToImageByPDF(filePath);
                    break;
                case DocumentType.Excel:
                    DocunentToImageHelper.WPSExcelToImageByPDF(filePath);
                    break;
                case DocumentType.Pdf:
                    DocunentToImageHelper.ConvertPDFtoImage(filePath, "");
                    break;
            }
        }

        /// <summary>
        /// The upload folder is made absolute and given exactly one trailing separator before the
        /// prefix test. That way a sibling such as "Upload2" does not match "Upload", and
        /// "Upload\..\x" resolves outside it. An empty setting falls back to the current directory,
        /// and case is ignored.
        /// </summary>
        private static bool IsInUploadFolder(string path)
        {
            var uploadPath = K12FilePathConstants.UploadFilePath;
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(uploadPath) ? "." : uploadPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        #endregion
        
        #region 闪退时关闭课件软件
        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            CloseAll();

            return evt;
        }
        #endregion


        #region 课件退出时关闭多媒体
        /// <summary>
        /// Closes Flash only for a Close command whose ImageOpenModel.cmd is 0. CloseAll publishes
        /// cmd 1, so its own event does not close Flash here again.
        /// </summary>
        public ImageOperate EventHandle(ImageOperate evt)
        {
            if (evt.cmd == CoursewareOperateCommand.Close && evt.ImageOpenModel != null && evt.ImageOpenModel.cmd == 0)
            {
                CloseFlash(new FlashControlInfo());
            }
            return evt;
        }
        #endregion


        #region 清理过期文件
        /// <summary>
        /// Walks each folder under the basic file folder. The global folder is kept, the storage
        /// folder is pruned to its newest subfolders, and every other folder is deleted with its
        /// contents. The first exception ends the walk, is logged, and leaves earlier deletions in
        /// place.
        /// </summary>
        public ClearExpiredFile EventHandle(ClearExpiredFile evt)
        {
            try
            {
                DirectoryInfo directory = new DirectoryInfo(Path.Combine(Application.StartupPath, NginxConfig.BasicFileFolder));
                foreach (DirectoryInfo dItem in directory.GetDirectories())
                {
                    // Matched by exact string equality with FullName.
                    if (dItem.FullName == K12FilePathConstants.UploadGlobalFilePath)
                    {
                        continue;
                    }
                    if (dItem.FullName == K12FilePathConstants.UploadStorageFilePath)
                    {
                        // Free space is in MB. GetFreeDiskSpace returns 0 on failure, which
                        // selects the smallest limit of 1.
                        long HardDiskSpace = GetFreeDiskSpace();
                        var topCount = 50;
                        if (HardDiskSpace <= 50)
                        {
                            topCount = 1;
                        }
                        else if (HardDiskSpace <= 100)
                        {
                            topCount = 10;
                        }
                        else if(HardDiskSpace <= 200)
                        {
                            topCount = 20;
                        }

                        var childList = dItem.GetDirectories().ToList();
                        // Example: 150 MB free gives a limit of 20. With 35 subfolders, the 15
                        // oldest by creation time are deleted.
                        if (childList.Count > topCount)
                        {
                            foreach (var item in childList.OrderBy(p => p.CreationTime).Take(childList.Count - topCount))
                            {
                                item.Delete(true);
                            }
                        }
                    }
                    else
                    {
                        dItem.Delete(true);
                    }

                }
            }catch(Exception ex)
            {
                LoggerManager.LogInstance.Error($"{GetType().Name}:ClearExpiredFile", ex);
            }

            return evt;
        }
        #endregion


        #region 导出课件到桌面
        /// <summary>
        /// Only an existing file triggers a GetCourseFileInfo publish. The copy happens later in
        /// the callback, and evt is returned unchanged.
        /// </summary>
        public CopyFileToDesktop EventHandle(CopyFileToDesktop evt)
        {
            try
            {
                if (File.Exists(evt.FullName))
                {
                    EventBusManager.Instance.Publish(new GetCourseFileInfo() { FullName = evt.FullName }, CopyFileToDesktopCallback);
                }
            }catch(System.Exception ex)
            {
                LoggerManager.LogInstance.Error($"{GetType().Name}:CopyFileToDesktop", ex);
            }
            return evt;
        }
        /// <summary>
        /// The bl and ex arguments are not read. The file is copied to the desktop under
        /// model.Title. A ".zip" file (case-sensitive check) is extracted into a desktop subfolder
        /// and its desktop copy deleted. If the copy helper returned empty, the source archive is
        /// extracted directly.
        /// </summary>
        private void CopyFileToDesktopCallback(GetCourseFileInfo model, bool bl, Exception ex)
        {
            try
            {
                string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

                var targetPath = FileOperaterHelper.CopyFile(model.FullName, desktopPath, model.Title, true);
                if (Path.GetExtension(model.FullName) == ".zip")
                {
                    var unzipFolderPath = Path.Combine(desktopPath, "老师导出的图片");

                    if (!Directory.Exists(unzipFolderPath))
                    {
                        Directory.CreateDirectory(unzipFolderPath);
                    }
                    if (!string.IsNullOrWhiteSpace(targetPath))
                    {
                        ZipHelper.Decompress(targetPath, unzipFolderPath);
                        Thread.Sleep(500);
                        File.Delete(targetPath);
                    }
                    else
                    {
                        ZipHelper.Decompress(model.FullName, unzipFolderPath);
                    }
                }
            }
            catch (Exception ex1)
            {
                LoggerManager.LogInstance.Error($"{GetType().Name}:CopyFileToDesktopCallback", ex1);
            }
        }
        #endregion

        
        #region 公用方法
        /// <summary>
        /// Flash is closed synchronously, the media close is only queued, and then an image Close
        /// with cmd 1 is published.
        /// </summary>
        private void CloseAll()
        {
            CloseFlash(new FlashControlInfo());

            CloseMedia(new MediaControlInfo());

            EventBusManager.Instance.Publish<ImageOperate>(new ImageOperate()
            {
                cmd = CoursewareOperateCommand.Close,
                ImageOpenModel = new ImageOpen() { cmd = 1 }
            });
        }
        /// <summary>
        /// On Start, Flash is closed, and media is closed unless the current window's Type is Mp3,
        /// so audio keeps playing during the presentation. Errors are logged and the event is
        /// returned as received.
        /// </summary>
        public PowerPointControlInfo EventHandle(PowerPointControlInfo evt)
        {
            _mainContext.Invoke(new Action(() => {
                try
                {
                    if (evt.Flag == PowerPointControlCommand.Start)
                    {
                        CloseFlash(new FlashControlInfo());
                        if(_mediaPlayerFrm != null && _mediaPlayerFrm.Type != DocumentType.Mp3)
                        {
                            CloseMedia(new MediaControlInfo());
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error($"{GetType().Name}:PowerPointControlInfo", ex);
                }
            }));
            return evt;
        }
        /// <summary>
        /// 获取指定驱动器的剩余空间大小(单位为MB)
        /// </summary>
        /// <param name="str_HardDiskName">只需输入代表驱动器的字母即可 </param>
        /// <returns> </returns>
        private  long GetHardDiskSpace(string str_HardDiskName)
        {
            // Free space is in whole MB of the drive whose Name equals the letter plus ":\", and 0
            // if none matches. Integer division truncates, so 1.5 MB free gives 1.
            long totalSize = 0;
            str_HardDiskName = str_HardDiskName + ":\\";
            System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
            foreach (System.IO.DriveInfo drive in drives)
            {
                if (drive.Name == str_HardDiskName)
                {
                    totalSize = drive.TotalFreeSpace / (1024 * 1024);
                }
            }
            return totalSize;
        }

        /// <summary>
        /// 获取磁盘空闲空间
        /// </summary>
        /// <returns></returns>
        private  long GetFreeDiskSpace()
        {
            try
            {
                string path = Application.StartupPath.ToString();
                // The drive letter is the text before the first colon. A path without a colon
                // makes Substring throw, which the catch turns into 0.
                string imageDiskName = path.Substring(0, path.IndexOf(':'));
                var result = GetHardDiskSpace(imageDiskName);
                LoggerManager.LogInstance.Info("磁盘空闲空间:" + result);
                return result;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error($"获取磁盘空闲空间失败", ex);
                return 0;
            }
        }

        #endregion
    }
}
