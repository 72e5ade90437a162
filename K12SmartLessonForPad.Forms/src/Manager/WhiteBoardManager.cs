using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using SlideControlModel = K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using DocumentControlModel = K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Opens images on the whiteboard form, applies zoom and drawing commands, and caches drawings
    /// per board so reopening a board replays them.
    /// </summary>
    public class WhiteBoardManager : BasePageManager, IEventHandler<WhiteBoardOperate>, IEventHandler<DocumentControlModel.ImageDrawStatusChangedEventModel>
    {
        private FrmImage frmImage;
        private static string _currentBoardID = string.Empty;
        /// <summary>
        /// Static, so the cache is shared by all instances. Closing the image clears every board,
        /// not only the current one.
        /// </summary>
        private static Dictionary<string, List<ImageDraw>> _boardPointCache = new Dictionary<string, List<ImageDraw>>();
        private static object _lock = new object();

        /// <summary>
        /// 图片打开关闭处理
        /// </summary>
        /// <param name="model"></param>
        private void ImageOpenCmd(ImageOpen model)
        {
            try
            {
                if (model.cmd == 0)
                {
                    string baseDirectory;
                    string fullName;
                    if (model.types == 1)
                    {
                        //教师预览文件路径
                        baseDirectory = K12FilePathConstants.DocumentImageFilePath;
                        fullName = Path.Combine(baseDirectory, Path.GetFileNameWithoutExtension(model.fileName), model.name);
                    }
                    else
                    {
                        //教师从上传目录点击打开
                        baseDirectory = K12FilePathConstants.UploadFilePath;
                        fullName = Path.Combine(baseDirectory, model.name);
                    }
                    // Rejects names that resolve outside the base folder, such as one containing
                    // ".." or a rooted path, which Path.Combine returns unchanged.
                    if (!IsInsideDirectory(baseDirectory, fullName))
                    {
                        LoggerManager.LogInstance.Error(GetType().Name + ":ImageOpenCmd 文件路径无效:" + model.name);
                        return;
                    }
                    // The form receives the full path in place of the name sent by the teacher.
                    model.name = fullName;
                    frmImage.Execute(Constants.HistoryType.Image, model);
                    frmImage.Execute(Constants.HistoryType.YunXu, new ImageZoom
                    {
                        cmd = 4,
                    });
                    // Set before replay so that later draw commands are cached under this board.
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
                    // Closing also disposes the form, and the next command creates a new one.
                    frmImage.Close();
                    frmImage.Dispose();
                    _currentBoardID = string.Empty;
                    ClearBoardPoint();
                }
            }
            catch (Exception e)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":ImageOpenCmd", e);
            }
        }

        /// <summary>
        /// The separator is appended so a base of C:\Upload does not accept C:\UploadOld\a.png. An
        /// empty base stands for the current directory, and the comparison ignores case.
        /// GetFullPath throws on illegal path characters, and the caller's catch logs that.
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string fullName)
        {
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDirectory) ? "." : baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(fullName).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 图片缩放处理
        /// </summary>
        /// <param name="model"></param>
        private void ImageZoomCmd(ImageZoom model)
        {
            frmImage.Execute(Constants.HistoryType.YunXu, model);
        }

        /// <summary>
        /// 图片涂鸦处理
        /// </summary>
        /// <param name="model"></param>
        private void ImageDrawCmd(ImageDraw model)
        {
            // Only flag 0 is drawn. Other flags are ignored here and by the cache.
            if (model.flag == 0)
            {
                frmImage.Execute(Constants.HistoryType.Draw, model);
            }
        }

        /// <summary>
        /// 收缩白板
        /// </summary>
        /// <param name="model"></param>
        private void ImageDisplayCmd(ImageDisplay model)
        {


            if (frmImage == null || frmImage.IsDisposed || model == null)
            {
                return;
            }
            lock (_lock)
            {
                if (model.flag == 0)
                {
                    frmImage.Hide();
                }
                else
                {
                    frmImage.Show();
                    frmImage.Activate();
                }
            }
        }

        /// <summary>
        /// 缓存画笔点
        /// </summary>
        /// <param name="boardID"></param>
        /// <param name="model"></param>
        private void AddBoardPoint(string boardID, ImageDraw model)
        {
            try
            {
                // With no open board nothing is cached.
                if (string.IsNullOrWhiteSpace(boardID))
                {
                    return;
                }
                if (model.flag != 0)
                {
                    return;
                }
                if (!_boardPointCache.ContainsKey(boardID))
                {
                    _boardPointCache.Add(boardID, new List<ImageDraw>());
                }
                var points = _boardPointCache[boardID];
                //新建画布将之前缓存清除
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


        /// <summary>
        /// 还原缓存涂鸦的点
        /// </summary>
        /// <param name="model"></param>
        private void RestoreBoardPoint(ImageOpen model)
        {
            try
            {
                if (!_boardPointCache.ContainsKey(model.boardID))
                {
                    _boardPointCache.Add(model.boardID, new List<ImageDraw>());
                    return;
                }
                // Replays through ImageDrawCmd only, so replayed points are not added to the cache
                // again. A null boardID throws in ContainsKey and is swallowed, so nothing is
                // replayed.
                _boardPointCache[model.boardID].ForEach(p =>
                {
                    ImageDrawCmd(p);
                });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 清除缓存
        /// </summary>
        private void ClearBoardPoint()
        {
            _boardPointCache.Clear();
        }

        public WhiteBoardOperate EventHandle(WhiteBoardOperate evt)
        {
            if ((frmImage == null || frmImage.IsDisposed))
            {
                frmImage = new FrmImage();
            }
            // BeginInvoke returns at once. Commands run later on the UI thread in the order they
            // were received.
            _mainContext.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (frmImage == null || frmImage.IsDisposed)
                    {
                        frmImage = new FrmImage();
                    }
                    if (evt.cmd == 0)
                    {

                        LoggerManager.LogInstance.Info("->打开白板命令(0打开，1关闭):" + evt.ImageOpenModel.cmd);
                        ImageOpenCmd(evt.ImageOpenModel);
                    }
                    else if (evt.cmd == 1)
                    {
                        ImageZoomCmd(evt.ImageZoomModel);
                    }
                    else if (evt.cmd == 2)
                    {
                        ImageDrawCmd(evt.ImageDrawModel);
                        // Cached under whichever board is current when the queued command runs.
                        AddBoardPoint(_currentBoardID, evt.ImageDrawModel);
                    }
                    else if (evt.cmd == 3)
                    {
                        ImageDisplayCmd(evt.ImageDisplayModel);
                    }
                }
                catch (Exception e)
                {
                    LoggerManager.LogInstance.Error(GetType().Name + ":HistoryControlPackageModel", e);
                }
            }));
            return evt;
        }



        #region 文件预览时关闭白板
        public DocumentControlModel.ImageDrawStatusChangedEventModel EventHandle(DocumentControlModel.ImageDrawStatusChangedEventModel evt)
        {
            if (evt.Flag != SlideControlModel.PageType.IMAGE) return evt;
            if (!evt.IsOpen)
            {
                // Waits 100 ms, then hides synchronously on the UI thread. The form is hidden, not
                // closed, so the board and cache stay.
                Thread.Sleep(100);
                _mainContext.Invoke(new Action(() =>
                {
                    if (frmImage != null)
                        frmImage.Hide();
                }));
            }
            return evt;
        }
        #endregion
    }
}
