/*
 * Shows images and slide-document pages on the pad and keeps them in step with the teacher side.
 * Image commands and page, toolbar, form and annotation events arrive from the event bus and act
 * on a stack of FrmImage windows, whose top entry is the current image. Opening resolves the
 * requested name under one of two root folders and rejects paths that leave it. Slide documents
 * also show the shared FrmSlideControl toolbar and start a FormContainerManager, which hides the
 * toolbar while other forms cover the document and restores it once they are gone. Page changes
 * reload `<page>.jpg` beside the current image, and redo or clear results are sent to the teacher
 * as serialized messages.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Models.EventModels.ImageOperateModel;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.UForms;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLesson.Common.Enums;
using K12SmartLesson.Common.Helpers;
using System.Linq;
using Newtonsoft.Json;
using System.IO;
using System;
using DataCache = K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class ImageOperateManager : BasePageManager, IEventHandler<ImageOperate>, IEventHandler<Forms.Models.EventModels.SlideControlModel.PageEventModel>,
        IEventHandler<NextPageEventModel>, IEventHandler<PreviousPageEventModel>, IEventHandler<ImageCloseEventModel>, IEventHandler<ToolDisplayControlEventModel>, 
        IEventHandler<ToolClosedEventModel>,
        IEventHandler<FormCloseInfo>, IEventHandler<ImageDrawStatusChangedEventModel>, IEventHandler<FormManagerInfo>, IEventHandler<FormVisibleChangedEventModel>,
        IEventHandler<AnnotationRestoreEventModel>, IEventHandler<DrawPenStatusChangedEventModel>, IEventHandler<DocumentDrawRedoEventModel>,
        IEventHandler<ExitEventModel>, IEventHandler<DocumentDrawClearEventModel>
    {
        /// <summary>
        /// 当前显示的窗体
        /// </summary>
        private Stack<FrmImage> _frmImageList = new Stack<FrmImage>();
        /// <summary>
        /// Tracks forms opened over a slide document. ToolPanelDisplayControl ignores form events
        /// unless it is listening; ShowFrmSlide starts it, and document close, form close and exit
        /// stop it.
        /// </summary>
        private FormContainerManager _formStackManager;
        /// <summary>
        /// The one slide toolbar, created in the constructor and then shown, hidden or closed by
        /// the handlers. ToolDisplayControl checks IsDisposed before touching it.
        /// </summary>
        private FrmSlideControl _frmSlideControl;
        public ImageOperateManager()
        {
            _formStackManager = new FormContainerManager();
            EventBusManager.Instance.Subscribe<NextPageEventModel>(this);
            EventBusManager.Instance.Subscribe<PreviousPageEventModel>(this);
            EventBusManager.Instance.Subscribe<PageEventModel>(this);
            EventBusManager.Instance.Subscribe<ToolDisplayControlEventModel>(this);
            EventBusManager.Instance.Subscribe<ToolClosedEventModel>(this);
            EventBusManager.Instance.Subscribe<ImageDrawStatusChangedEventModel>(this);
            EventBusManager.Instance.Subscribe<AnnotationRestoreEventModel>(this);
            EventBusManager.Instance.Subscribe<DocumentDrawRedoEventModel>(this);
            EventBusManager.Instance.Subscribe<ExitEventModel>(this);
            EventBusManager.Instance.Subscribe<DocumentDrawClearEventModel>(this);

            // The toolbar is built for the IMAGE page type, shown once and hidden at once on the
            // main UI context, so the window exists before any document needs it.
            _frmSlideControl = new FrmSlideControl(PageType.IMAGE);
            _mainContext.Invoke(new Action(() =>
            {
                _frmSlideControl.Show();
                _frmSlideControl.HideForm();
            }));
        }

        public FrmImage CurrentFrmImage
        {
            get { return GetCurrentFrmImage(); }
        }

        /// <summary>
        /// Dispatches on evt.cmd: 0 open or close, 1 zoom, 2 draw, 3 question; other values do
        /// nothing. The work is queued with BeginInvoke, so the event returns before the command
        /// runs, and exceptions are logged inside the queued action.
        /// </summary>
        public ImageOperate EventHandle(ImageOperate evt)
        {
            _mainContext.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (evt.cmd == 0)
                    {
                        ImageOpenCmd(evt.ImageOpenModel);
                    }

                    else if (evt.cmd == 1)
                    {
                        ImageZoomCmd(evt.ImageZoomModel);
                    }
                    else if (evt.cmd == 2)
                    {
                        ImageDrawCmd(evt.ImageDrawModel);
                    }
                    else if (evt.cmd == 3)
                    {
                        ImageQuestionCmd(evt.ImageQuestionModel);
                    }
                }
                catch (Exception ex)
                {

                    LoggerManager.LogInstance.Error(GetType().Name + ":ImageOperate", ex);
                }
            }));
            return evt;
        }

        /// <summary>
        /// model.cmd 0 opens an image and any other value closes one.
        /// </summary>
        private void ImageOpenCmd(ImageOpen model)
        {
            try
            {
                if (model.cmd == 0)
                {
                    Console.WriteLine("====图片打开:" + model.fileName);

                    //判断是否文件

                    if (!string.IsNullOrWhiteSpace(model.fileName) && model.types == 0)
                    {
                        // An untyped request with a file name is classified from that name: PPT or
                        // PPTX becomes 1 (slide images of a document), anything else stays 0 (a
                        // plain uploaded image).
                        DocumentType documentType = DocumentHelper.DocumentCheck(model.fileName);
                        model.types = documentType == DocumentType.PPT || documentType == DocumentType.PPTX ? 1 : 0;
                    }

                    if (model.types == 1)
                    {
                        // Slide images live under DocumentImageFilePath in a folder named from the
                        // document, so the final path is root/docName/model.name.
                        var docName = FileOperaterHelper.GetDocumentFileName(model.fileName, "");
                        model.name = Path.Combine(K12FilePathConstants.DocumentImageFilePath, docName, model.name);

                        // Rejects names that resolve outside the root, for example "..\\x.jpg",
                        // before anything is shown.
                        if (!IsPathInFolder(K12FilePathConstants.DocumentImageFilePath, model.name)) return;

                        // The toolbar and form tracking start here, before the file check and
                        // before the image form is created.
                        ShowFrmSlide(model);
                    }
                    else
                    {
                        // Plain images are resolved under UploadFilePath instead.
                        model.name = Path.Combine(K12FilePathConstants.UploadFilePath, model.name);

                        if (!IsPathInFolder(K12FilePathConstants.UploadFilePath, model.name)) return;
                    }

                    // A missing file ends the open silently.
                    if (!File.Exists(model.name)) return;

                    FrmImage currentImage = GetCurrentFrmImage();
                    // The same full path already on top is not loaded again.
                    if (currentImage != null && currentImage.Fullname == model.name)
                    {
                        return;
                    }

                    // Reuses the top form when its document name equals model.fileName, so paging
                    // through one document stays in one window; otherwise a new form is pushed.
                    FrmImage frmImage = AddFrmImage(model.fileName);
                    
                    frmImage.Execute(0, model);

                    if (!frmImage.Visible)
                    {
                        frmImage.Show();
                    }

                    // A new or reused form takes the toolbar's current pen colour and drawing
                    // state, so annotation settings carry over between pages.
                    if (_frmSlideControl != null)
                    {
                        frmImage.SetPen(_frmSlideControl.CurrentPenColor);
                        frmImage.SetCanPaint(_frmSlideControl.IsDrawing);
                    }
                    LoggerManager.LogInstance.Info("->打开图片");

                    frmImage.Activate();
                }
                else
                {
                    Console.WriteLine("====图片关闭:" + model.fileName);
                    LoggerManager.LogInstance.Info("->关闭图片");
                    // The close request is matched by document name first, then by a form whose
                    // full path contains model.name. Here model.name has not been joined to a root
                    // folder, so a bare file name is enough to match.
                    FrmImage frmImage = GetCurrentFrmImage(model.fileName,model.name);
                    if (frmImage == null) return;
                    // Closing a document form publishes ToolClosedEventModel, which this class
                    // also handles by clearing the Document flag and closing the toolbar. It also
                    // stops form tracking.
                    if (frmImage.IsDocument)
                    {
                        EventBusManager.Instance.Publish(new ToolClosedEventModel(PageType.IMAGE));

                        _formStackManager.StopListener();

                    }
                    CloseFrmImage(frmImage);
                    // Clears annotation status after the form is gone.
                    AnnotationManager.Instance.ClearStatus();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ImageOpenCmd", ex);
            }
        }

        /// <summary>
        /// Both paths are made absolute. The base gets a trailing separator so "C:\\Upload" does
        /// not accept "C:\\Uploads\\a.jpg", and the prefix test ignores case. An empty base means
        /// the current directory.
        /// </summary>
        private static bool IsPathInFolder(string baseFolder, string path)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Zooming goes to the top form only. cmd 2 and cmd 3 also record an empty annotation with
        /// id -1. It carries model.rotate for cmd 2 and 0 for cmd 3, and the restore handler reads
        /// rotation back from an entry with id -1.
        /// </summary>
        private void ImageZoomCmd(ImageZoom model)
        {
            FrmImage frmImage = CurrentFrmImage;

            if (frmImage == null) return;

            frmImage.Execute(1, model);

            if (model.cmd == 2)
            {
                ImageDraw imageDraw = new ImageDraw();
                imageDraw.points = new SPoint[0];
                imageDraw.Color = "";
                imageDraw.id = -1;
                AnnotationManager.Instance.AddImageDraw(imageDraw, model.rotate);
            }
            else if (model.cmd == 3)
            {
                ImageDraw imageDraw = new ImageDraw();
                imageDraw.points = new SPoint[0];
                imageDraw.Color = "";
                imageDraw.id = -1;
                AnnotationManager.Instance.AddImageDraw(imageDraw, 0);
            }
        }

        /// <summary>
        /// Only flag 0 draws. The stroke is stored with the form's current rotation, turned into an
        /// int, so a restore can replay it at the same orientation.
        /// </summary>
        private void ImageDrawCmd(ImageDraw model)
        {
            if (model.flag == 0)
            {
                FrmImage frmImage = CurrentFrmImage;
                if (frmImage == null) return;

                frmImage.Execute(2, model);

                int rotate = frmImage.RotateFlipTypeToInt(frmImage.rotateType);
                AnnotationManager.Instance.AddImageDraw(model, rotate);
            }
        }

        /// <summary>
        /// Question commands are passed to the top form as command 3 with no further handling.
        /// </summary>
        private void ImageQuestionCmd(ImageQuestion model)
        {
            FrmImage frmImage = CurrentFrmImage;

            if (frmImage == null) return;

            frmImage.Execute(3, model);
        }


        /// <summary>
        /// Handles jumps to a page of an IMAGE document: reload the sibling `&lt;page&gt;.jpg`,
        /// tell the teacher the page, then record it with AnnotationManager. Events for other page
        /// types, and the case with no current form or path, return unchanged.
        /// </summary>
        public PageEventModel EventHandle(PageEventModel evt)
        {
            try
            {
                if (evt.Type != PageType.IMAGE) return evt;

                FrmImage currentFrmImage = CurrentFrmImage;

                if (currentFrmImage == null || string.IsNullOrWhiteSpace(currentFrmImage.Fullname)) return evt;

                // When the current file no longer exists the model is null, so the reload is
                // skipped; the null is then used again in the SetImagePage call.
                ImageOpen imageopenmodel = CreateImageOpenModel(currentFrmImage.Fullname, currentFrmImage.DocuementName, evt.Page);

                if (imageopenmodel != null)
                {
                    currentFrmImage.Execute(0, imageopenmodel);
                }

                SendImageSlideToTeacher(evt.Page);

                AnnotationManager.Instance.SetImagePage(currentFrmImage.Fullname, imageopenmodel.fileName, 1);
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":PageEventModel", ex);
            }
            return evt;
        }


        /// <summary>
        /// Same steps as the page handler, with the target page supplied by the previous-page
        /// event.
        /// </summary>
        public PreviousPageEventModel EventHandle(PreviousPageEventModel evt)
        {
            try
            {
                if (evt.Type != PageType.IMAGE) return evt;

                FrmImage currentFrmImage = CurrentFrmImage;

                if (currentFrmImage == null || string.IsNullOrWhiteSpace(currentFrmImage.Fullname)) return evt;

                ImageOpen imageopenmodel = CreateImageOpenModel(currentFrmImage.Fullname, currentFrmImage.DocuementName, evt.Page);

                if (imageopenmodel != null)
                {
                    currentFrmImage.Execute(0, imageopenmodel);
                }

                SendImageSlideToTeacher(evt.Page);

                AnnotationManager.Instance.SetImagePage(currentFrmImage.Fullname, imageopenmodel.fileName, 1);
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":PreviousPageEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Same steps as the page handler, with the target page supplied by the next-page event.
        /// </summary>
        public NextPageEventModel EventHandle(NextPageEventModel evt)
        {
            try
            {
                if (evt.Type != PageType.IMAGE) return evt;

                FrmImage currentFrmImage = CurrentFrmImage;

                if (currentFrmImage == null || string.IsNullOrWhiteSpace(currentFrmImage.Fullname)) return evt;

                ImageOpen imageopenmodel = CreateImageOpenModel(currentFrmImage.Fullname, currentFrmImage.DocuementName, evt.Page);

                if (imageopenmodel != null)
                {
                    currentFrmImage.Execute(0, imageopenmodel);
                }

                SendImageSlideToTeacher(evt.Page);

                AnnotationManager.Instance.SetImagePage(currentFrmImage.Fullname, imageopenmodel.fileName, 1);
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":NextPageEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Builds the open request for a sibling page. For example, fullName ".../doc/3.jpg" with
        /// page 4 gives ".../doc/4.jpg" with types 1. Only the current file is checked; the target
        /// page file is not.
        /// </summary>
        private ImageOpen CreateImageOpenModel(string fullName, string documentName, int page)
        {
            if (!File.Exists(fullName)) return null;

            string fileName = Path.Combine(Path.GetDirectoryName(fullName), page + ".jpg");

            ImageOpen imageopenmodel = new ImageOpen { cmd = 0, types = 1, name = fileName,fileName = documentName};

            return imageopenmodel;
        }

        #region 图片事件

        /// <summary>
        /// Closes only the top image form and the toolbar on the UI context, then sends the close
        /// notice to the teacher.
        /// </summary>
        public ImageCloseEventModel EventHandle(ImageCloseEventModel evt)
        {
            try
            {
                _mainContext.Invoke(new Action(() =>
                {
                    CloseFrmImage();
                    _frmSlideControl.Close();
                }));

                SendImageCloseToTeacher();
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":ImageCloseEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Clearing the Document bit makes ToolDisplayControl ignore later show and hide requests
        /// until ShowFrmSlide sets it again.
        /// </summary>
        public ToolClosedEventModel EventHandle(ToolClosedEventModel evt)
        {
            try
            {
                if (evt.Type != PageType.IMAGE) return evt;
                Models.Constants.CurrentDocumentType &= ~Models.Constants.DocumentType.Document;
                _frmSlideControl.Close();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ToolClosedEventModel", ex);
            }
            return evt;
        }
        /// <summary>
        /// 发送图片关闭事件给教师端
        /// </summary>
        private void SendImageCloseToTeacher()
        {
            // Close notice: an ImageOpen with cmd 1, serialized to JSON and packed as message type
            // "15".
            var imageClose = new ImageOpen { cmd = 1 };
            var body = JsonConvert.SerializeObject(imageClose);
            var msg = PackageHelper.MessageToBytes(body, "15");
            K12SessionFactory.SendMessageToTeacher(msg);
        }
        /// <summary>
        /// 发送图片PPT播放事件给教师端
        /// </summary>
        private void SendImageSlideToTeacher(int page)
        {
            // Page notice: cmd 2 with the page number, also sent as message type "15".
            var imageClose = new ImageOpen { cmd = 2,page=page };
            var body = JsonConvert.SerializeObject(imageClose);
            var msg = PackageHelper.MessageToBytes(body, "15");
            K12SessionFactory.SendMessageToTeacher(msg);
        }
        #endregion
        #region 工具条事件
        /// <summary>
        /// evt.Flag true shows the toolbar and false hides it, but only while a slide document is
        /// marked open.
        /// </summary>
        public ToolDisplayControlEventModel EventHandle(ToolDisplayControlEventModel evt)
        {
            //ppt模块文档打开绑定了显示隐藏事件且文档未打开时显示处理
            if ((Models.Constants.CurrentDocumentType & Models.Constants.DocumentType.Document) != Models.Constants.DocumentType.Document) return evt;
            _mainContext.Invoke(new Action(delegate
            {
                if (_frmSlideControl != null && !_frmSlideControl.IsDisposed)
                {
                    if (evt.Flag)
                    {
                        _frmSlideControl.Show();
                    }
                    else
                    {
                        _frmSlideControl.HideForm();
                    }
                }
            }));
            return evt;
        }
        #endregion

        /// <summary>
        /// Returns the event with no other effect.
        /// </summary>
        public ImageDrawStatusChangedEventModel EventHandle(ImageDrawStatusChangedEventModel evt)
        {
            return evt;
        }

        /// <summary>
        /// Opening or closing another form feeds the same overlay logic as visibility changes.
        /// </summary>
        public FormManagerInfo EventHandle(FormManagerInfo evt)
        {
            try
            {
                ToolPanelDisplayControl(evt.Source, evt.IsOpen);
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":FormManagerInfo", ex);
            }
            return evt;
        }
        /// <summary>
        /// Visibility changes use the visible flag as the show flag.
        /// </summary>
        public FormVisibleChangedEventModel EventHandle(FormVisibleChangedEventModel evt)
        {
            try
            {
                ToolPanelDisplayControl(evt.Source, evt.IsVisible);
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":FormVisibleChangedEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 清除资源
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            // Stops form tracking and closes every image form. The toolbar is only hidden, not
            // closed, so it stays available for the next document.
            _mainContext.Invoke(new Action(() =>
            {
                try
                {
                    _formStackManager.StopListener();
                    CloseAllFrmImage();
                    _frmSlideControl.HideForm();
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(GetType().Name + ":FormCloseInfo", ex);
                }
            }));
            return evt;
        }

        public DrawPenStatusChangedEventModel EventHandle(DrawPenStatusChangedEventModel evt)
        {
            var flag = evt.Flag;
            return evt;
        }

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="filePath"></param>
        private void ZoomScale(string filePath)
        {
            // Fits the image to the primary screen and caches the original and fitted sizes in
            // DataCache.CacheImage.
            DataCache.CacheImage.FormWidth = Screen.PrimaryScreen.Bounds.Width;
            DataCache.CacheImage.FormHeight = Screen.PrimaryScreen.Bounds.Height;
            Image objImage = Image.FromFile(filePath);
            DataCache.CacheImage.LImageWidth = objImage.Width;
            DataCache.CacheImage.LImageHeight = objImage.Height;

            // The axis with the smaller screen-to-image ratio limits the fit. For example, a
            // 1920x1080 screen and a 1000x1000 image give 1.92 > 1.08, so the height becomes 1080
            // and the width round(1000 × 1.08) = 1080.
            if ((double)DataCache.CacheImage.FormWidth / DataCache.CacheImage.LImageWidth > (double)DataCache.CacheImage.FormHeight / DataCache.CacheImage.LImageHeight)
            {
                DataCache.CacheImage.ZImageHeight = DataCache.CacheImage.FormHeight;

                double ratio2Z = (double)DataCache.CacheImage.ZImageHeight / DataCache.CacheImage.LImageHeight;

                DataCache.CacheImage.ZImageWidth = Convert.ToInt32(Math.Round(DataCache.CacheImage.LImageWidth * ratio2Z));
            }
            else
            {
                DataCache.CacheImage.ZImageWidth = DataCache.CacheImage.FormWidth;
                double ratio2Z = (double)DataCache.CacheImage.ZImageWidth / DataCache.CacheImage.LImageWidth;
                DataCache.CacheImage.ZImageHeight = Convert.ToInt32(Math.Round(DataCache.CacheImage.LImageHeight * ratio2Z));
            }
        }
        
        /// <summary>
        /// Shows the toolbar for a slide document. It starts form tracking, sets the Document bit
        /// that ToolDisplayControl checks, and raises the toolbar topmost. Its visibility then
        /// follows the cached panel status, and it is given the page path and document name it uses
        /// for paging.
        /// </summary>
        private void ShowFrmSlide(ImageOpen model)
        {
            //显示PPT，播放控制工具条

            _formStackManager.StartListener();

            Models.Constants.CurrentDocumentType |= Models.Constants.DocumentType.Document;

            _frmSlideControl.Show();
            _frmSlideControl.TopMost = true;
            _frmSlideControl.Visible = DataCache.CacheStatus.PCDocumentToolPanelDisplayStatus;

            _frmSlideControl.SetSelectedFullName(model.name);
            _frmSlideControl.SetDocumentName(model.fileName);

        }

        /// <summary>
        /// Works only while form tracking is on.
        /// </summary>
        private void ToolPanelDisplayControl(Form source, bool isShow)
        {
            if (!_formStackManager.IsListening) return;

            // The timer form does not enter the stack. It hides the toolbar's page form and drops
            // TopMost while shown, so the timer can sit above it.
            if (source.GetType() == typeof(FrmTimerControl))
            {
                _mainContext.Invoke(new Action(
               delegate
               {
                   _frmSlideControl.HidePageForm();
                   _frmSlideControl.TopMost = !isShow;
               }));
            }
            else
            {
                if (isShow)//打开时插入栈顶
                {
                    // Any other form opening, except the current document image itself, is pushed
                    // onto the overlay stack and the toolbar is hidden.
                    if (source != CurrentFrmImage || !CurrentFrmImage.IsDocument)
                    {
                        _formStackManager.Add(source);
                        //隐藏播放控制工具条
                        _mainContext.Invoke(new Action(delegate
                        {
                            _frmSlideControl.HideForm();
                        }));
                    }
                }
                else//其他关闭时
                {
                    // A closing form is removed. Once no overlay forms remain and the closing form
                    // is not the current image, the toolbar returns topmost, with its visibility
                    // set from the cached panel status.
                    _formStackManager.Remove(source);
                    if (source != CurrentFrmImage && _formStackManager.IsEmpty())//剩余无操作时
                    {
                        _mainContext.Invoke(new Action(delegate
                        {
                            //显示播放控制工具条
                            _frmSlideControl.Show();
                            _frmSlideControl.TopMost = true;
                            _frmSlideControl.Visible = DataCache.CacheStatus.PCDocumentToolPanelDisplayStatus;
                        }));
                    }
                }
            }
        }


        #region 处理当前Frm

        /// <summary>
        /// Top of the stack, or null when no image is open.
        /// </summary>
        private FrmImage GetCurrentFrmImage()
        {
            if (_frmImageList.Count <= 0) return null;
            return _frmImageList.Peek();
        }


        /// <summary>
        /// 根据文档名称和文件路径获取文档窗体
        /// </summary>
        /// <param name="documentName"></param>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private FrmImage GetCurrentFrmImage(string documentName, string fileName)
        {
            // Looks for a document-name match first and only then a path-substring match. Stack
            // enumeration runs from the top, so the match nearest the top wins.
            if (_frmImageList.Count <= 0) return null;

            if (!string.IsNullOrWhiteSpace(documentName))
            {
                FrmImage frmImage = _frmImageList.FirstOrDefault(p => p.DocuementName == documentName);
                if (frmImage != null) return frmImage;
            }
            if (!string.IsNullOrWhiteSpace(fileName))
            {
                FrmImage frmImage = _frmImageList.FirstOrDefault(p => p.Fullname.Contains(fileName));
                if (frmImage != null) return frmImage;
            }
            return null;
        }

        /// <summary>
        /// 增加窗体，如果顶端窗体是相同文档则使用该窗体
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        private FrmImage AddFrmImage(string fileName)
        {
            // Returns the top form when it already shows this document; otherwise pushes and
            // returns a fresh form.
            if (_frmImageList.Count > 0)
            {
                FrmImage currentFrmImage = _frmImageList.Peek();
                if (currentFrmImage.DocuementName == fileName)
                {
                    return currentFrmImage;
                }
            }
            _frmImageList.Push(new FrmImage());
            return _frmImageList.Peek();
        }

        private void CloseFrmImage()
        {
            // Pops, closes and disposes the top form; an empty stack does nothing.
            if (_frmImageList.Count <= 0) return;

            FrmImage frmImage = _frmImageList.Pop();
            frmImage.Close();
            frmImage.Dispose();
        }

        private void CloseFrmImage(FrmImage removeFrmImage)
        {
            if (_frmImageList.Count <= 0) return;

            // Forms above the target are popped into a temporary stack and pushed back afterwards,
            // and the two reversals keep their order. For example, top A, B, C with B removed ends
            // as A, C. If the target is not found, every form is restored.
            Stack<FrmImage> tempStack = new Stack<FrmImage>();
            while (_frmImageList.Count > 0)
            {
                FrmImage tempFrmImage = _frmImageList.Pop();
                if (removeFrmImage == tempFrmImage)
                {
                    tempFrmImage.Close();
                    tempFrmImage.Dispose();
                    break;
                }
                else
                {
                    tempStack.Push(tempFrmImage);
                }
            }

            while (tempStack.Count > 0)
            {
                FrmImage tempFrmImage = tempStack.Pop();
                _frmImageList.Push(tempFrmImage);
            }
        }

        private void CloseAllFrmImage()
        {
            // Closes each form while emptying the stack.
            while (_frmImageList.Count > 0)
            {
                FrmImage frmImage = _frmImageList.Pop();
                frmImage.Close();
            }
        }

        #endregion

        /// <summary>
        /// 发送图片涂鸦数据给教师端
        /// </summary>
        /// <param name="points"></param>
        private void SendImageDrawToTeacher(string fulleName,string documentName, List<Data.Dto.Models.DocumentModels.DocumentImageDrawModel> points)
        {
            try
            {
                // The page index comes from the file name without extension, so "7.jpg" gives 7. A
                // non-numeric name gives 0, because TryParse overwrites the starting value of 1.
                var indexStr = Path.GetFileNameWithoutExtension(fulleName);
                int index = 1;
                int.TryParse(indexStr, out index);
                var req = new RequestDrawPointEventModel(documentName, index);

                req.points = points;
                // The stroke list goes out wrapped in PadBasicModel with code 3, serialized to
                // JSON and packed as message type "26".
                var model = new PadBasicModel<RequestDrawPointEventModel>(3, req);
                var body = JsonConvert.SerializeObject(model);
                var msg = PackageHelper.MessageToBytes(body, "26");
                K12SessionFactory.SendMessageToTeacher(msg);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SendImageDrawToTeacher", ex);
            }
        }

        public AnnotationRestoreEventModel EventHandle(AnnotationRestoreEventModel evt)
        {
            // Restores only document annotations onto the current image form.
            if (evt.DocumentType != Models.Constants.DocumentType.Document) return evt;

            FrmImage currentImage = GetCurrentFrmImage();

            if (currentImage == null) return evt;

            _mainContext.Invoke(new Action(() =>
            {
                try
                {
                    // The canvas is cleared first so replayed strokes do not stack on old ones.
                    currentImage.ClearCavcas();

                    //清除状态
                    Data.Dto.Models.DocumentModels.DocumentImageDrawModel clearStatusModel = evt.Points.FirstOrDefault(p => p.id == -1);
                    Data.Dto.Models.DocumentModels.DocumentImageDrawModel lastModel = evt.Points.LastOrDefault();

                    // Rotation comes from the id -1 marker entry, else the last entry, else 0. It
                    // is applied through zoom command 2 before any stroke is replayed, so strokes
                    // land on the image at its recorded orientation.
                    int rotate = 0;

                    if(clearStatusModel != null)
                    {
                        rotate = clearStatusModel.rotation;
                    }
                    else if(lastModel != null)
                    {
                        rotate = lastModel.rotation;
                    }

                    currentImage.Execute(1, new ImageZoom { cmd = 2, rotate = rotate });

                    //还原状态
                    evt.Points.Where(p => p.id >= 0).ToList().ForEach(p =>
                    {
                        currentImage.Execute(2, p);
                    });
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(GetType().Name + ":AnnotationRestoreEventModel", ex);
                }
            }));

            return evt;
        } 

        public DocumentDrawRedoEventModel EventHandle(DocumentDrawRedoEventModel evt)
        {
            try
            {
                if (CurrentFrmImage == null) return evt;

                // Redo on the top form returns the affected strokes, and a non-empty list is sent
                // to the teacher.
                var list = CurrentFrmImage.RedoDraw();

                if (list.Count > 0)
                {
                    SendImageDrawToTeacher(CurrentFrmImage.Fullname, CurrentFrmImage.DocuementName, list);
                }
            }
            catch (Exception ex)
            {

                LoggerManager.LogInstance.Error(GetType().Name + ":DocumentDrawRedoEventModel", ex);
            }
            return evt;
        }

        public ExitEventModel EventHandle(ExitEventModel evt)
        {
            // Stops form tracking on exit so no later form events move the toolbar.
            _formStackManager.StopListener();

            return evt;
        }

        public DocumentDrawClearEventModel EventHandle(DocumentDrawClearEventModel evt)
        {
            try
            {
                // Clears strokes only for IMAGE events with a current form, and sends any returned
                // strokes to the teacher.
                if (evt.Flag != PageType.IMAGE || CurrentFrmImage == null) return evt;

                var list = CurrentFrmImage.ClearDraw();

                if (list.Count > 0)
                {
                    SendImageDrawToTeacher(CurrentFrmImage.Fullname, CurrentFrmImage.DocuementName, list);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DocumentDrawClearEventModel", ex);
            }
            return evt;
        }
    }
}
