/*
 * Drives the image whiteboard form from WhiteBoardOperate events, running the open/close, zoom,
 * draw and show/hide commands on the UI thread. Draw strokes are also stored per board ID in a
 * static cache, so reopening a board replays them. A clear stroke empties that board's list, and
 * closing the image empties the whole cache. When an image page closes, the form is hidden. Before
 * opening, the image path is resolved under one of two base directories, and any path that falls
 * outside that directory is refused.
 */
using K12SmartLesson.Common.Loggers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models.EventModels;
using System;
using System.Collections.Generic;
using System.IO;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 交互白板命令
    /// </summary>
    public class WhiteBoardManager : BasePageManager,
        IEventHandler<WhiteBoardOperate>,
        IEventHandler<Forms.Models.EventModels.DocumentControlModel.ImageDrawStatusChangedEventModel>
    {
        /// <summary>
        /// Recreated whenever it is null or disposed, because closing the image disposes it.
        /// </summary>
        private FrmImage frmImage;
        /// <summary>
        /// Board that new strokes are recorded under. It is empty after a close, so AddBoardPoint
        /// ignores strokes until another image opens.
        /// </summary>
        private static string _currentBoardID = string.Empty;
        /// <summary>
        /// Static, so it is shared by every instance of the manager and survives closing the form
        /// until ClearBoardPoint runs.
        /// </summary>
        private static Dictionary<string, List<ImageDraw>> _boardPointCache = new Dictionary<string, List<ImageDraw>>();
        public WhiteBoardManager()
        {
        }
        private void ImageOpenCmd(ImageOpen model)
        {
            try
            {
                // cmd 0 opens an image. Any other value closes it.
                if (model.cmd == 0)
                {
                    string baseDirectory;
                    string fullName;
                    // For types 1, the image is in a subfolder named after the document without
                    // its extension. For example, fileName "lesson.pptx" and name "3.png" give
                    // DocumentImageFilePath\lesson\3.png.
                    if (model.types == 1)
                    {
                        baseDirectory = K12FilePathConstants.DocumentImageFilePath;
                        fullName = System.IO.Path.Combine(K12FilePathConstants.DocumentImageFilePath, Path.GetFileNameWithoutExtension(model.fileName), model.name);
                    }
                    else
                    {
                        baseDirectory = K12FilePathConstants.UploadFilePath;
                        fullName = System.IO.Path.Combine(K12FilePathConstants.UploadFilePath, model.name);
                    }
                    // Rejects names that contain ".." segments or rooted paths that end up outside
                    // the base directory.
                    if (!IsUnderDirectory(baseDirectory, fullName))
                    {
                        LoggerManager.LogInstance.Error(GetType().Name + ":ImageOpenCmd 文件路径无效:" + fullName);
                        return;
                    }
                    model.name = fullName;
                    frmImage.Execute(0, model);
                    // The load is followed by a zoom with cmd 4, sent before the saved strokes are
                    // replayed.
                    frmImage.Execute(1, new ImageZoom { cmd = 4 });
                    // The board ID is set before the replay. The replay calls only ImageDrawCmd,
                    // so the replayed strokes are not added to the cache again.
                    _currentBoardID = model.boardID;
                    RestoreBoardPoint(model);
                    if (!frmImage.Visible)
                    {
                        frmImage.Show();
                    }
                    frmImage.Activate();
                }
                else
                {
                    // The form is disposed here. The next event creates a new one, and every
                    // board's saved strokes are dropped.
                    frmImage.Close();
                    frmImage.Dispose();
                    _currentBoardID = string.Empty;
                    ClearBoardPoint();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ImageOpenCmd", ex);
            }
        }
        private static bool IsUnderDirectory(string baseDirectory, string fullName)
        {
            // GetFullPath removes ".." segments, and an empty path stands for the current
            // directory. The trailing separator stops "C:\Upload" from matching "C:\Uploads\x".
            // The comparison ignores letter case.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string targetPath = Path.GetFullPath(string.IsNullOrEmpty(fullName) ? "." : fullName);
            return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
        private void ImageZoomCmd(ImageZoom model)
        {
            frmImage.Execute(1, model);
        }
        private void ImageDrawCmd(ImageDraw model)
        {
            // Strokes with any other flag are ignored.
            if (model.flag == 0)//白板绘制操作
            {
                frmImage.Execute(2, model);
            }
        }
        private void ImageDisplayCmd(ImageDisplay model)
        {
            // Show and hide commands are ignored while no live form exists.
            if (frmImage == null || frmImage.IsDisposed)
            {
                return;
            }
            if (model == null)
            {
                return;
            }
            if (model.flag == 0)
            {
                frmImage.Hide();
                return;
            }
            frmImage.Show();
            frmImage.Activate();
        }

        private void RestoreBoardPoint(ImageOpen model)
        {
            try
            {
                // The first open of a board starts an empty list. Later opens replay the saved
                // strokes in order. An exception during the replay is caught and the remaining
                // strokes are not drawn.
                if (!_boardPointCache.ContainsKey(model.boardID))
                {
                    _boardPointCache.Add(model.boardID, new List<ImageDraw>());
                }
                else
                {
                    _boardPointCache[model.boardID].ForEach(p =>
                    {
                        ImageDrawCmd(p);
                    });
                }
            }
            catch (Exception)
            {

            }
        }
        private void AddBoardPoint(string boardID, ImageDraw model)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(boardID))
                {
                    return;
                }
                // Only strokes that ImageDrawCmd actually draws are stored, so the cache matches
                // what appears on screen.
                if (model.flag != 0)
                {
                    return;
                }
                if (!_boardPointCache.ContainsKey(boardID))
                {
                    _boardPointCache.Add(boardID, new List<ImageDraw>());
                }
                var points = _boardPointCache[boardID];

                //清屏
                if (model.cmd == 3 || model.cmd == 4)
                {
                    points.Clear();
                }
                else
                {
                    points.Add(model);
                }
            }
            catch (Exception)
            {

            }
        }
        private void ClearBoardPoint()
        {
            _boardPointCache.Clear();
        }

        /// <summary>
        /// BeginInvoke queues the work and returns evt at once, so commands run later on the UI
        /// thread in the order they were posted. The form is created here and checked again in the
        /// queued work, because an earlier queued close may have disposed it.
        /// </summary>
        public WhiteBoardOperate EventHandle(WhiteBoardOperate evt)
        {
            if (frmImage == null || frmImage.IsDisposed)
            {
                frmImage = new FrmImage();
            }
            _mainContext.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (frmImage == null || frmImage.IsDisposed)
                    {
                        frmImage = new FrmImage();
                    }
                    if (evt.cmd == 0)//打开/关闭
                    {
                        LoggerManager.LogInstance.Info("->打开白板命令(0打开，1关闭):" + evt.ImageOpenModel.cmd);
                        ImageOpenCmd(evt.ImageOpenModel);
                    }
                    else if (evt.cmd == 1)//缩放
                    {
                        ImageZoomCmd(evt.ImageZoomModel);
                    }
                    else if (evt.cmd == 2)//绘制
                    {
                        ImageDrawCmd(evt.ImageDrawModel);
                        // The stroke is recorded after it is drawn, under the board that is
                        // current when the queued work runs.
                        AddBoardPoint(_currentBoardID, evt.ImageDrawModel);
                    }
                    else if (evt.cmd == 3)//显示/隐藏
                    {
                        ImageDisplayCmd(evt.ImageDisplayModel);
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(this.GetType().Name + ":HistoryControlPackageModel", ex);
                }
            }));
            return evt;
        }

        /// <summary>
        /// Only image pages are handled, and only closing does anything. The calling thread sleeps
        /// 100 ms and then blocks in Invoke until the form is hidden. If no live form exists,
        /// nothing is done.
        /// </summary>
        public Models.EventModels.DocumentControlModel.ImageDrawStatusChangedEventModel EventHandle(Models.EventModels.DocumentControlModel.ImageDrawStatusChangedEventModel evt)
        {
            if (evt.Flag != Models.EventModels.SlideControlModel.PageType.IMAGE)
            {
                return evt;
            }
            if (!evt.IsOpen)
            {
                System.Threading.Thread.Sleep(100);
                _mainContext.Invoke(new Action(() =>
                {
                    if (frmImage == null || frmImage.IsDisposed)
                    {
                        return;
                    }
                    frmImage.Hide();
                }));
            }
            return evt;
        }
    }
}
