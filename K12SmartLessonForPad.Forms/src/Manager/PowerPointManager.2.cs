/*
 * Drives a PowerPoint slideshow from commands that arrive on the event bus and keeps a whiteboard
 * overlay, the floating slide control panel and the teacher side in step with it.
 * PowerPointControlInfo commands open, close or page the deck through a swappable controller; page
 * events then update annotations, tag the whiteboard with the current document and page, and relay
 * the page to the teacher. ImageOperate messages open or close the FrmBoard overlay and replay
 * drawing strokes on it. A FormContainerManager tracks other windows that open over the slideshow,
 * so the slide panel can be hidden while they are up and shown again once the last one closes.
 * Most UI work is routed through _mainContext, and the PPT bit in Constants.CurrentDocumentType
 * marks whether a deck is active.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.UForms;
using K12SmartLessonForPad.WebServer;
using System.Linq;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Models.SettingModel;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
namespace K12SmartLessonForPad.Forms.Manager
{
    public class PowerPointManager : BasePageManager, IEventHandler<PowerPointControlInfo>, IEventHandler<OfficeTypeSettingModel>, IEventHandler<PowerPointScreenPagedEventModel>,
        IEventHandler<PowerPointScreenClosedEventModel>, IEventHandler<ExitEventModel>, IEventHandler<NextPageEventModel>,
        IEventHandler<PageEventModel>, IEventHandler<PreviousPageEventModel>, IEventHandler<ToolDisplayControlEventModel>,
        IEventHandler<ToolClosedEventModel>, IEventHandler<ImageDrawStatusChangedEventModel>, IEventHandler<FormManagerInfo>,
        IEventHandler<FormVisibleChangedEventModel>, IEventHandler<FormCloseInfo>, IEventHandler<FlashControlInfo>,
        IEventHandler<WhiteBoardOperate>, IEventHandler<ImageOperate>, IEventHandler<AnnotationRestoreEventModel>,IEventHandler<DrawPenStatusChangedEventModel>{
        /// <summary>
        /// Floating page and pen panel for the deck; created once in the constructor and closed
        /// when a PPT ToolClosedEventModel arrives.
        /// </summary>
        private FrmSlideControl _frmSlideControl;
        /// <summary>
        /// Host window used only when the PowerPoint software setting is 1 or 3; null otherwise and
        /// after ClosePowerPoint.
        /// </summary>
        private FrmPowerPoint _powerPointFrm;
        /// <summary>
        /// Stack of other forms shown over the slideshow; while it is non-empty the slide panel
        /// stays hidden.
        /// </summary>
        private FormContainerManager _formStackManager;
        /// <summary>
        /// Whiteboard overlay; replaced by a new instance whenever it is null or disposed and a
        /// DrawBoard with cmd 0 arrives.
        /// </summary>
        private FrmBoard frmBoard;

        /// <summary>
        /// Chosen by PowerPointFactory from a software type and replaced wholesale by
        /// OfficeTypeSettingModel, so every handler uses whichever controller is current at call
        /// time.
        /// </summary>
        private Instantaneous.PowerPointControler.IPowerPointControler _powerPointControler;

        public PowerPointManager()
        {
            // The initial controller comes from GlobalConfigConstant.PowerPointSoftWare; a later
            // OfficeTypeSettingModel overrides it.
            _powerPointControler =
                PowerPointFactory.GetPowerPointObject(GlobalConfigConstant.PowerPointSoftWare);
            _formStackManager = new FormContainerManager();
            // Each subscription pairs with one IEventHandler interface above, so adding a handler
            // needs both the interface and a Subscribe call here.
            EventBusManager.Instance.Subscribe<PowerPointControlInfo>(this);
            EventBusManager.Instance.Subscribe<OfficeTypeSettingModel>(this);
            EventBusManager.Instance.Subscribe<PowerPointScreenPagedEventModel>(this);
            EventBusManager.Instance.Subscribe<PowerPointScreenClosedEventModel>(this);
            EventBusManager.Instance.Subscribe<ExitEventModel>(this);
            EventBusManager.Instance.Subscribe<NextPageEventModel>(this);

            EventBusManager.Instance.Subscribe<PageEventModel>(this);
            EventBusManager.Instance.Subscribe<PreviousPageEventModel>(this);
            EventBusManager.Instance.Subscribe<ToolDisplayControlEventModel>(this);
            EventBusManager.Instance.Subscribe<ToolClosedEventModel>(this);
            EventBusManager.Instance.Subscribe<ImageDrawStatusChangedEventModel>(this);
            //窗体
            EventBusManager.Instance.Subscribe<FormManagerInfo>(this);
            EventBusManager.Instance.Subscribe<FormVisibleChangedEventModel>(this);
            EventBusManager.Instance.Subscribe<FlashControlInfo>(this);
            EventBusManager.Instance.Subscribe<WhiteBoardOperate>(this);
            EventBusManager.Instance.Subscribe<AnnotationRestoreEventModel>(this);
            EventBusManager.Instance.Subscribe<ImageOperate>(this);
            EventBusManager.Instance.Subscribe<DrawPenStatusChangedEventModel>(this);
            EventBusManager.Instance.Subscribe<FormCloseInfo>(this);
            // The panel is shown and then hidden right away, so it exists but stays out of sight
            // until a deck is opened.
            _frmSlideControl = new FrmSlideControl(PageType.PPT);
            _mainContext.Invoke(new Action(() =>
            {
                _frmSlideControl.Show();
                _frmSlideControl.HideForm();
            }));
        }

        /// <summary>
        /// Runs the whole command inside _mainContext.Invoke; returns null if there is no
        /// controller or if any step throws, otherwise the same object marked Success, with Number
        /// updated to the slide the controller reports.
        /// </summary>
        public PowerPointControlInfo EventHandle(PowerPointControlInfo powerPointInfo)
        {
            if (_powerPointControler == null)
            {
                return null;
            }
            // Set inside the delegate and checked after Invoke returns, because an exception
            // caught in the delegate cannot be returned from it directly.
            var failed = false;
            _mainContext.Invoke(new Action(() =>
            {
                try
                {
                    // Flag holds a PowerPointCommand as an int; values outside the listed cases
                    // skip the switch but still reach SetDrawBoradInfo and return Success.
                    switch ((PowerPointCommand)powerPointInfo.Flag)
                    {
                        case PowerPointCommand.Open:
                                // Resolves the name under the upload folder and throws for names
                                // that leave it, which lands in the catch below and yields a null
                                // result.
                                var filePath = GetUploadFilePath(powerPointInfo.FileName);
                                // Any deck already open is closed and leftover POWERPNT processes
                                // are killed before the new one starts, so only one presentation
                                // is ever driven.
                                ClosePowerPoint(new PowerPointControlInfo());
                                KillPPT();
                                // Listening starts here and stops in ToolClosedEventModel,
                                // ExitEventModel and CloseAll; ToolPanelDisplayControl ignores
                                // form events while it is off.
                                _formStackManager.StartListener();
                                // Sets the PPT bit without touching other document bits;
                                // ToolClosedEventModel clears it again.
                                Constants.CurrentDocumentType |= Constants.DocumentType.PPT;
                                // Only settings 1 and 3 get an embedded FrmPowerPoint whose
                                // application object is handed to the controller; other settings
                                // let the controller open the file by itself.
                                if (GlobalConfigConstant.PowerPointSoftWare == 1 ||
                                    GlobalConfigConstant.PowerPointSoftWare == 3)
                                {
                                    _powerPointFrm = new FrmPowerPoint();
                                    _powerPointFrm.Show();
                                    _powerPointFrm.SendToBack();
                                    var app = _powerPointFrm.OpenPowerPoint(filePath);
                                    _powerPointControler.SetApplication(app);
                                    if (GlobalConfigConstant.PowerPointSoftWare == 3)
                                    {
                                        EventBusManager.Instance.Publish(new PowerPointViewerEventModel(1));
                                    }
                                }
                                // CurrentDocument is set only while OpenPowerPoint runs and
                                // cleared right after, so annotation calls made during the open
                                // are tied to this file at page 1.
                                AnnotationManager.Instance.CurrentDocument =
                                    new AnnotationManager.AnnotationDestinationModel(powerPointInfo.FileName, 1, Constants.DocumentType.PPT);
                                // A requested Number of 0 starts at slide 1; otherwise the
                                // requested slide is passed and Number becomes the slide the
                                // controller reports, e.g. 0 in, 1 out.
                                powerPointInfo.Number =_powerPointControler.OpenPowerPoint(powerPointInfo, filePath, powerPointInfo.Number==0?1:powerPointInfo.Number);
                                AnnotationManager.Instance.CurrentDocument = null;
                                _frmSlideControl.SetDocumentName(powerPointInfo.FileName);
                                _frmSlideControl.Show();
                                // Show is called first so the panel exists, then its visibility
                                // follows the cached tool panel setting.
                                _frmSlideControl.Visible = CacheStatus.PCDocumentToolPanelDisplayStatus;
                                EventBusManager.Instance.Publish(new PageEventModel(powerPointInfo.FileName, powerPointInfo.Number, PageType.PPT));
                                if (_powerPointFrm != null)
                                {
                                    _powerPointFrm.Activate();
                                }
                                // Asks for the whiteboard to open with the first slide image from
                                // the document image folder; ImageOperate queues this with
                                // BeginInvoke, so the board appears after this handler has
                                // finished.
                                EventBusManager.Instance.Publish(new ImageOperate()
                                {
                                    cmd = 4,
                                    DrawBoardModel = new DrawBoard()
                                    {
                                        cmd = 0,
                                        filePath =  Path.Combine(K12FilePathConstants.DocumentImageFilePath,FileOperaterHelper.GetDocumentFileName(filePath), "1" +".jpg"),
                                        page = 1,
                                        documentName = powerPointInfo.FileName
                                    }
                                });
                            break;
                        // Closing also publishes a PPT ToolClosedEventModel, which clears the PPT
                        // bit, stops the form listener and closes the slide panel.
                        case PowerPointCommand.Close:
                            ClosePowerPoint(powerPointInfo);
                            AnnotationManager.Instance.ClearStatus();
                            EventBusManager.Instance.Publish(new ToolClosedEventModel(PageType.PPT));
                            break;
                        // The controller returns the new slide number, which is stored back on the
                        // command and carried to the page handlers by the published event.
                        case PowerPointCommand.NextSlide:
                            powerPointInfo.Number = _powerPointControler.NextSlide(powerPointInfo);
                            Console.WriteLine(powerPointInfo.Number);
                            EventBusManager.Instance.Publish(new NextPageEventModel(powerPointInfo.FileName, powerPointInfo.Number, PageType.PPT));
                            break;
                        case PowerPointCommand.PreviousSlide:
                            powerPointInfo.Number = _powerPointControler.PreviousSlide(powerPointInfo);
                            EventBusManager.Instance.Publish(new PreviousPageEventModel(powerPointInfo.FileName, powerPointInfo.Number, PageType.PPT));
                            break;
                        case PowerPointCommand.GoToSlide:
                            powerPointInfo.Number = _powerPointControler.GoToSlide(powerPointInfo,powerPointInfo.Number);
                            EventBusManager.Instance.Publish(new PageEventModel(powerPointInfo.FileName, powerPointInfo.Number, PageType.PPT));
                            break;
                    }
                    // Runs for every command; it does nothing when no whiteboard exists, so only
                    // an open board is tagged with the current file and slide.
                    SetDrawBoradInfo(powerPointInfo.FileName, powerPointInfo.Number);
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(GetType().Name + ":PowerPointControlInfo", ex);
                    failed = true;
                }
            }));
            // A failure yields null rather than a result with an error type, so callers only see
            // Success or null.
            if (failed)
            {
                return null;
            }
            powerPointInfo.Result = ResultType.Success;
            return powerPointInfo;
        }

        /// <summary>
        /// Joins fileName to the upload folder and checks that the fully resolved path still lies
        /// under it, e.g. "..\\x.pptx" resolves to the folder's parent and throws
        /// UnauthorizedAccessException.
        /// </summary>
        private static string GetUploadFilePath(string fileName)
        {
            var baseDir = K12FilePathConstants.UploadFilePath;
            var filePath = Path.Combine(baseDir, fileName);
            // An empty upload setting falls back to the current directory so GetFullPath still
            // gets a valid path.
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            // A trailing separator is added so a sibling folder whose name merely starts with the
            // same text, such as "Upload2" next to "Upload", does not pass the prefix check.
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            // The comparison ignores case, matching how Windows treats path names.
            if (!Path.GetFullPath(filePath).StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("File is outside the upload folder: " + fileName);
            }
            return filePath;
        }

        /// <summary>
        /// Tears down the host window, the controller session and the whiteboard, then kills
        /// leftover PowerPoint processes; exceptions are written to the console and the kill still
        /// runs.
        /// </summary>
        private void ClosePowerPoint(PowerPointControlInfo powerPointInfo)
        {
            _mainContext.Invoke(new Action(() =>
            {
                try
                {
                    // The host form is closed, disposed and nulled so the next Open creates a
                    // fresh one and later checks such as ToolPanelDisplayControl compare against
                    // null.
                    if (_powerPointFrm != null)
                    {
                        _powerPointFrm.Close();
                        _powerPointFrm.Dispose();
                        _powerPointFrm = null;
                    }
                    _powerPointControler.ClosePowerPoint();
                    // A DrawBoard with cmd 1 reaches DrawBoardCmd's close branch, which disposes
                    // any open whiteboard.
                    EventBusManager.Instance.Publish(new ImageOperate()
                    {
                        cmd = 4,
                        DrawBoardModel = new DrawBoard() { cmd = 1 }
                    });
                    KillPPT();
                }
                catch (Exception ex)
                {
                    // Even when teardown fails partway, the POWERPNT processes are still killed.
                    Console.WriteLine(ex);
                    KillPPT();
                }
            }));

        }

        /// <summary>
        /// Closes the deck and stops form tracking on application exit; errors are logged and the
        /// event is returned unchanged.
        /// </summary>
        public ExitEventModel EventHandle(ExitEventModel evt)
        {
            try
            {
                ClosePowerPoint(null);
                this._formStackManager.StopListener();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ExitEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Reacts only to PPT events; when PageHandled is false the controller advances itself and
        /// the new slide is written back with SetPage before annotations, the teacher relay and the
        /// whiteboard tag are updated.
        /// </summary>
        public NextPageEventModel EventHandle(NextPageEventModel evt)
        {
            try
            {
                if (evt.Type != PageType.PPT)
                {
                    return evt;
                }

                if (!evt.PageHandled)
                {
                    var page = this._powerPointControler.NextSlide(null);
                    evt.SetPage(page);
                }
                // Keeps the annotation store on the slide now shown so later strokes are saved
                // against it.
                AnnotationManager.Instance.SetPowerPointPage(evt.DocumentName, evt.Page);
                // The screen-paged handler below turns this into a GoToSlide message for the
                // teacher.
                EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(evt.Page, evt.DocumentName));
                SetDrawBoradInfo(evt.DocumentName, evt.Page);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":HistoryControlPackageModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Same flow as the next-page handler, but when PageHandled is false it jumps straight to
        /// evt.Page and keeps the slide the controller reports.
        /// </summary>
        public PageEventModel EventHandle(PageEventModel evt)
        {
            try
            {
                if (evt.Type != PageType.PPT)
                {
                    return evt;
                }

                // Open publishes a PageEventModel too, so whether the slide moves again here
                // depends only on PageHandled.
                if (!evt.PageHandled)
                {
                    var page = this._powerPointControler.GoToSlide(null,evt.Page);
                    evt.SetPage(page);
                }
                AnnotationManager.Instance.SetPowerPointPage(evt.DocumentName, evt.Page);
                SetDrawBoradInfo(evt.DocumentName, evt.Page);
                EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(evt.Page, evt.DocumentName));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":PageEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Mirror of the next-page handler that steps back one slide when PageHandled is false.
        /// </summary>
        public PreviousPageEventModel EventHandle(PreviousPageEventModel evt)
        {
            try
            {
                if (evt.Type != PageType.PPT)
                {
                    return evt;
                }

                if (!evt.PageHandled)
                {
                    var page = this._powerPointControler.PreviousSlide(null);
                    evt.SetPage(page);
                }
                AnnotationManager.Instance.SetPowerPointPage(evt.DocumentName, evt.Page);
                SetDrawBoradInfo(evt.DocumentName, evt.Page);
                EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(evt.Page, evt.DocumentName));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":PreviousPageEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Shows or hides the slide panel on request, but only while a PPT document is active and
        /// the panel has not been disposed.
        /// </summary>
        public ToolDisplayControlEventModel EventHandle(ToolDisplayControlEventModel evt)
        {
            try
            {
                // Tests just the PPT bit, so other document types being active do not block this.
                if ((Constants.CurrentDocumentType & Constants.DocumentType.PPT) !=
                    Constants.DocumentType.PPT)
                {
                    return evt;
                }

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
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ToolDisplayControlEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Handles the end of a PPT session: clears the PPT bit, stops tracking overlay forms and
        /// closes the slide panel.
        /// </summary>
        public ToolClosedEventModel EventHandle(ToolClosedEventModel evt)
        {

            try
            {
                if (evt.Type != PageType.PPT)
                {
                    return evt;
                }

                Constants.CurrentDocumentType &= ~Constants.DocumentType.PPT;
                _formStackManager.StopListener();
                // After this the panel is disposed, and the IsDisposed checks elsewhere keep later
                // handlers from touching it.
                _frmSlideControl.Close();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ToolClosedEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Keeps the slide panel out of the way of other windows: forms that open are pushed on the
        /// stack and hide the panel, and when a form closes and the stack becomes empty the panel
        /// is shown again.
        /// </summary>
        private void ToolPanelDisplayControl(Form source, bool isShow)
        {
            // Form events are ignored while no deck is open, because listening starts only during
            // Open.
            if (!this._formStackManager.IsListening)
            {
                return;
            }
            // The timer window is not stacked; the panel's page form is hidden and the panel drops
            // TopMost while the timer shows and regains it when the timer hides.
            if (source.GetType() == typeof(FrmTimerControl))
            {
                _mainContext.Invoke(new Action(() =>
                {
                    this._frmSlideControl.HidePageForm();
                    this._frmSlideControl.TopMost = !isShow;
                }));
                return;
            }
            if (isShow)
            {
                // The PowerPoint host window itself never counts as an overlay, so opening it does
                // not hide the panel.
                if (source!=this._powerPointFrm)
                {
                    this._formStackManager.Add(source);
                    _mainContext.Invoke(new Action(() =>
                    {
                        this._frmSlideControl.HideForm();
                    }));
                }
            }
            else
            {
                // Remove is called for any closing form, including the host window, but only a
                // non-host form can bring the panel back.
                this._formStackManager.Remove(source);
                // The panel returns only when the last stacked form is gone, and then with its
                // cached visibility setting.
                if (source!=this._powerPointFrm&&this._formStackManager.IsEmpty())
                {
                    _mainContext.Invoke(new Action(() =>
                   {
                       this._frmSlideControl.Show();
                       this._frmSlideControl.Visible = CacheStatus.PCDocumentToolPanelDisplayStatus;
                   }));
                }
            }
        }

        public ImageDrawStatusChangedEventModel EventHandle(ImageDrawStatusChangedEventModel evt)
        {
            return evt;
        }

        #region 白板
        /// <summary>
        /// 白板操作
        /// 老师端的点击操作
        /// </summary>
        /// <param name="model"></param>
        private void DrawBoardCmd(DrawBoard model)
        {
            // cmd 0 creates a board only if none is live, so a repeated open keeps the existing
            // board and its strokes; every other cmd closes and disposes the live board.
            if (model.cmd == 0)
            {
                if ((frmBoard == null || frmBoard.IsDisposed))
                {
                    frmBoard = new FrmBoard();
                    frmBoard.SetPen(_frmSlideControl.CurrentPenColor);
                    frmBoard.OnDrawEnd += FrmBoard_OnDrawEnd;
                    frmBoard.Show();
                    frmBoard.TopMost = true;
                    // The background is set only if the slide image exists; ZoomScale must run
                    // first because it fills the CacheImage sizes from that image.
                    if (File.Exists(model.filePath))
                    {
                        ZoomScale(model.filePath);
                        frmBoard.SetBackImage(model.filePath);
                    }
                    frmBoard.InitChart();
                    // The slide panel is raised after the board, so the topmost board does not
                    // cover it.
                    this._frmSlideControl.TopMost = true;
                    return;
                }
            }
            else
            {
                // A close request with no live board is ignored.
                if (frmBoard == null || frmBoard.IsDisposed)
                {
                    return;
                }
                frmBoard.Close();
                frmBoard.Dispose();
            }
        }

        /// <summary>
        /// 白板内容区域显示与否
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public WhiteBoardOperate EventHandle(WhiteBoardOperate evt)
        {
            // Does nothing without display data or a live board; flag 0 raises and activates the
            // board, any other value hides it but keeps it and its strokes.
            if (evt == null || evt.ImageDisplayModel == null)
            {
                return evt;
            }
            if (frmBoard == null || frmBoard.IsDisposed)
            {
                return evt;
            }
            if (evt.ImageDisplayModel.flag == 0)
            {
                frmBoard.TopMost = true;
                frmBoard.Show();
                frmBoard.Activate();
            }
            else
            {
                frmBoard.TopMost = false;
                frmBoard.Hide();
            }
            return evt;
        }

        /// <summary>
        /// cmd 2 carries one drawing step and cmd 4 carries a board open or close; the UI part is
        /// queued with BeginInvoke, so it runs after this handler returns.
        /// </summary>
        public ImageOperate EventHandle(ImageOperate evt)
        {
            try
            {
                // Strokes with flag 1 are stored in the annotation manager right away, before they
                // are drawn, so they are recorded even if no board is open to draw them.
                if (evt.cmd == 2 && evt.ImageDrawModel.flag == 1)
                {
                    AnnotationManager.Instance.AddImageDraw(evt.ImageDrawModel, AnnotationUpdateAction.Insert);
                }
                _mainContext.BeginInvoke(new Action(() =>
                {
                    if (evt.cmd == 2)
                    {
                        ImageDrawCmd(evt.ImageDrawModel);
                    }
                    if (evt.cmd == 4)
                    {
                        DrawBoardCmd(evt.DrawBoardModel);
                    }
                }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":ImageOperate", ex);
            }
            return evt;
        }

        /// <summary>
        /// Rebuilds a PPT whiteboard from saved annotations: opens a board if needed, sends it an
        /// ImageDraw with cmd 3, then replays the saved points in order.
        /// </summary>
        public AnnotationRestoreEventModel EventHandle(AnnotationRestoreEventModel evt)
        {
            if (evt.DocumentType == Constants.DocumentType.PPT)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    try
                    {
                        // The background always comes from the first slide image, while the board
                        // is tagged with evt.Page.
                        var path = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(evt.FileName), "1" + ".jpg");
                        DrawBoardCmd(new DrawBoard()
                        {
                            cmd = 0,
                            filePath = path,
                            documentName = evt.FileName,
                            page = evt.Page
                        });
                        this.frmBoard.Execute(new ImageDraw() { cmd = 3 });
                        // Points with a negative id are skipped; the rest are replayed in their
                        // stored order, e.g. ids 0, -1, 2 replay as 0 then 2.
                        evt.Points.Where(p => p.id >= 0).ToList().ForEach(p =>
                         {
                             this.frmBoard.Execute(p);
                         });
                    }
                    catch (Exception ex)
                    {
                        LoggerManager.LogInstance.Error(GetType().Name + ":AnnotationRestoreEventModel", ex);
                    }
                }));
                
            }
            return evt;
        }

        /// <summary>
        /// When the PPT pen turns on, a board with the first slide image is opened if none is live
        /// and painting is enabled; when it turns off, painting is disabled on any existing board.
        /// </summary>
        public DrawPenStatusChangedEventModel EventHandle(DrawPenStatusChangedEventModel evt)
        {
            try
            {
                if (this._powerPointControler == null)
                {
                    return evt;
                }
                if (evt.Flag == DrawPenFlag.PPT)
                {
                    if (evt.IsDrawing)
                    {
                        // The image folder is keyed by the controller's current FileName, so the
                        // background matches the deck the controller last opened.
                        var path = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(_powerPointControler.FileName), "1" + ".jpg");
                        DrawBoardCmd(new DrawBoard()
                        {
                            cmd = 0,
                            filePath = path,
                        });
                        // DrawBoardCmd with cmd 0 either keeps the live board or creates a new
                        // one, so a board exists here.
                        frmBoard.SetCanPaint(evt.IsDrawing);
                    }
                    else
                    {
                        if (frmBoard != null)
                        {
                            frmBoard.SetCanPaint(evt.IsDrawing);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DrawPenStatusChangedEventModel", ex);
            }
            return evt;
        }
        /// <summary>
        /// Swaps the controller for the requested office type; later commands use the new one.
        /// </summary>
        public OfficeTypeSettingModel EventHandle(OfficeTypeSettingModel evt)
        {
            this._powerPointControler = PowerPointFactory.GetPowerPointObject(evt.Type);
            return evt;
        }

        /// <summary>
        /// PPT翻页时 发送到老师画板显示
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public PowerPointScreenPagedEventModel EventHandle(PowerPointScreenPagedEventModel evt)
        {
            try
            {
                // Relays a page change to the teacher as a GoToSlide command that carries the page
                // and file name.
                var powerPointInfo = new PowerPointControlInfo();
                powerPointInfo.Flag = (int)PowerPointCommand.GoToSlide;
                powerPointInfo.Number = evt.Page;
                powerPointInfo.FileName = evt.FileName;
                SendPPTControlToTeacher(powerPointInfo);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":PowerPointScreenPagedEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Tells the teacher the slideshow closed by sending a bare Close command.
        /// </summary>
        public PowerPointScreenClosedEventModel EventHandle(PowerPointScreenClosedEventModel evt)
        {
            try
            {
                var powerPointInfo = new PowerPointControlInfo();
                powerPointInfo.Flag = (int)PowerPointCommand.Close;
                SendPPTControlToTeacher(powerPointInfo);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":PowerPointScreenClosedEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Form open and close notices drive the overlay stack through ToolPanelDisplayControl.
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
        /// Visibility changes are treated like open and close, so hiding a form counts as it
        /// leaving the stack.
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
        /// Closing the main form shuts the deck and hides the slide panel.
        /// </summary>
        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            CloseAll();
            return evt;
        }
        /// <summary>
        /// Only Flag 1 closes everything; other flags are ignored.
        /// </summary>
        public FlashControlInfo EventHandle(FlashControlInfo flashControlInfo)
        {
            try
            {
                if (flashControlInfo.Flag == 1)
                {
                    CloseAll();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":FlashControlInfo", ex);
            }
            return flashControlInfo;
        }

        /// <summary>
        /// Raises the slide panel again each time a stroke ends, so the board does not leave it
        /// covered.
        /// </summary>
        private void FrmBoard_OnDrawEnd()
        {
            if (_frmSlideControl != null && !_frmSlideControl.IsDisposed)
            {
                _frmSlideControl.TopMost = true;
            }
        }


        #endregion

        /// <summary>
        /// Serializes the command to JSON and sends it to the teacher session as a packet tagged
        /// "24".
        /// </summary>
        private void SendPPTControlToTeacher(PowerPointControlInfo powerPointInfo)
        {
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(powerPointInfo), "24"));
        }
        /// <summary>
        /// Kills every process named POWERPNT, not just ones started here; any failure is ignored
        /// so callers can run it as a last step.
        /// </summary>
        private void KillPPT()
        { 

            try
            {

                Process[] processes = Process.GetProcessesByName("POWERPNT");  //kill PPT
                if (processes.Count() > 0)
                {
                    foreach (var item in processes)
                    {
                        item.Kill();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Closes the deck, then stops form tracking and hides the panel on the UI context.
        /// </summary>
        private void CloseAll()
        {
            ClosePowerPoint(new PowerPointControlInfo());
            _mainContext.Invoke(new Action(() =>
            {
                _formStackManager.StopListener();
                _frmSlideControl.HideForm();
            }));
        }

        /// <summary>
        /// Fits the slide image inside the primary screen while keeping its aspect ratio, and
        /// stores the original and fitted sizes in CacheImage for FrmBoard.
        /// </summary>
        private void ZoomScale(string filePath)
        {
            // Screen size is read on every call, so a resolution change is picked up the next time
            // a board opens.
            CacheImage.FormWidth =Screen.PrimaryScreen.Bounds.Width;
            CacheImage.FormHeight = Screen.PrimaryScreen.Bounds.Height;
            using (var img = Image.FromFile(filePath))
            {
                CacheImage.LImageWidth = img.Width;
                CacheImage.LImageHeight = img.Height;
            }
            //有宽按宽，有高按高
            if (((double)CacheImage.FormWidth / (double)CacheImage.LImageWidth) > ((double)CacheImage.FormHeight / (double)CacheImage.LImageHeight))
            {
                // The screen is relatively wider than the image, so the height fills the screen;
                // e.g. screen 1920x1080 and image 800x800 give 2.4 > 1.35, so height 1080, scale
                // 1.35, width 1080.
                CacheImage.ZImageHeight = CacheImage.FormHeight;
                double zoomScale = (double)CacheImage.ZImageHeight / (double)CacheImage.LImageHeight;
                CacheImage.ZImageWidth = Convert.ToInt32(Math.Round((CacheImage.LImageWidth * zoomScale)));
            }
            else
            {
                // Otherwise the width fills the screen; e.g. screen 1920x1080 and image 1000x500
                // give 1.92 < 2.16, so width 1920, scale 1.92, height 960.
                CacheImage.ZImageWidth = CacheImage.FormWidth;
                double zoomScale = (double)CacheImage.ZImageWidth / (double)CacheImage.LImageWidth;
                CacheImage.ZImageHeight = Convert.ToInt32(Math.Round((CacheImage.LImageHeight * zoomScale)));
            }
        }

        #region 老师端的画图操作
        /// <summary>
        /// Draws only strokes with flag 1 and only on a live board; others are dropped.
        /// </summary>
        private void ImageDrawCmd(ImageDraw model)
        {
            if (model.flag == 1 && frmBoard != null && !frmBoard.IsDisposed)
            {
                this.frmBoard.Execute(model);
            }
        }
        #endregion
        /// <summary>
        /// Tags the board with the document and page so its drawings are tied to them; does nothing
        /// when no board was ever created.
        /// </summary>
        private void SetDrawBoradInfo(string documentName, int page)
        {
            if (this.frmBoard == null)
            {
                return;
            }
            this.frmBoard.DocuementName = documentName;
            this.frmBoard.Page = page;
        }
    }
}
