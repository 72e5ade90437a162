/*
 * Drives a PowerPoint or WPS slide show from the pad side by reacting to event-bus messages.
 * Control commands and page events go to an IPowerPointControler chosen by PowerPointFactory. The
 * floating slide toolbar (_frmSlideControl) and a drawing-board form (frmBoard) are kept in step
 * with the current document and page, and page changes and closes are sent back to the teacher
 * side. Form and COM work is marshalled onto the UI thread through _mainContext, so these methods
 * may be called from other threads. The state they share is the presentation host form, the
 * drawing board, the toolbar, the form-stack listener and the PPT bit of
 * Constants.CurrentDocumentType.
 */
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Instantaneous.BaseControls;
using K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using K12SmartLessonForPad.Forms.Models.SettingModel;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.UForms;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// PPT操作
    /// Function：包括WPS、PPT
    /// </summary>
    public class PowerPointManager : BasePageManager, EventBus.IEventHandler<PowerPointControlInfo>, EventBus.IEventHandler<OfficeTypeSettingModel>,
        EventBus.IEventHandler<PowerPointScreenPagedEventModel>, EventBus.IEventHandler<PowerPointScreenClosedEventModel>, EventBus.IEventHandler<ExitEventModel>,
        EventBus.IEventHandler<NextPageEventModel>, EventBus.IEventHandler<PageEventModel>, EventBus.IEventHandler<PreviousPageEventModel>, EventBus.IEventHandler<ToolDisplayControlEventModel>,
        EventBus.IEventHandler<ToolClosedEventModel>, EventBus.IEventHandler<ImageDrawStatusChangedEventModel>, EventBus.IEventHandler<FormManagerInfo>, EventBus.IEventHandler<FormVisibleChangedEventModel>,
        EventBus.IEventHandler<FormCloseInfo>, EventBus.IEventHandler<FlashControlInfo>, EventBus.IEventHandler<WhiteBoardOperate>, EventBus.IEventHandler<ImageOperate>, EventBus.IEventHandler<AnnotationRestoreEventModel>,
        EventBus.IEventHandler<DrawPenStatusChangedEventModel>
    {
        /// <summary>
        /// Floating page/pen toolbar for PPT. It is created once in the constructor and reused for
        /// every document: shown on open, hidden when other forms cover it.
        /// </summary>
        private FrmSlideControl _frmSlideControl;
        /// <summary>
        /// Host form for the PowerPoint application. It is only created when the configured
        /// software is PPT or PPS, and is null otherwise or after ClosePowerPoint.
        /// </summary>
        private FrmPowerPoint _powerPointFrm;
        /// <summary>
        /// Tracks the other forms opened over the show. The toolbar is hidden while the stack is
        /// non-empty, and entries are only recorded while the listener is started.
        /// </summary>
        private FormContainerManager _formStackManager;
        /// <summary>
        /// Drawing board laid over the slide. It is created lazily by DrawBoardCommand, so every
        /// use must first check for null or disposal.
        /// </summary>
        private FrmBoard frmBoard;
        /// <summary>
        /// Current slide-show backend. It can be replaced at runtime by the OfficeTypeSettingModel
        /// handler, and EventHandle(PowerPointControlInfo) does nothing while it is null.
        /// </summary>
        private IPowerPointControler _powerPointControler;

        /// <summary>
        /// The constructor picks the backend from the global config, subscribes to the event types,
        /// and creates the toolbar. Handlers may run as soon as a subscription exists, before the
        /// toolbar field is set.
        /// </summary>
        public PowerPointManager()
        {
            //加载PPT软件
            _powerPointControler = PowerPointFactory.GetPowerPointObject(GlobalConfigConstant.PowerPointSoftWare);
            // The listener is not started here; the Open command starts it, so form events before
            // the first open are ignored by ToolPanelDisplayControl.
            _formStackManager = new FormContainerManager();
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
            EventBusManager.Instance.Subscribe<FormManagerInfo>(this);
            EventBusManager.Instance.Subscribe<FormVisibleChangedEventModel>(this);
            EventBusManager.Instance.Subscribe<FlashControlInfo>(this);
            EventBusManager.Instance.Subscribe<WhiteBoardOperate>(this);
            EventBusManager.Instance.Subscribe<AnnotationRestoreEventModel>(this);
            EventBusManager.Instance.Subscribe<ImageOperate>(this);
            EventBusManager.Instance.Subscribe<DrawPenStatusChangedEventModel>(this);
            EventBusManager.Instance.Subscribe<FormCloseInfo>(this);
            // Created with PageType.PPT so the toolbar's own page events carry the PPT type that
            // the page handlers below filter on.
            _frmSlideControl = new FrmSlideControl(PageType.PPT);
           
            // Show then HideForm on the UI thread creates the toolbar's window handle up front
            // while leaving it out of sight until a document is opened.
            _mainContext.Invoke(new Action(() =>
            {
                _frmSlideControl.Show();
                _frmSlideControl.HideForm();
            }));
        }

        /// <summary>
        /// 用户控制PPT
        /// </summary>
        /// <param name="powerPointInfo"></param>
        public PowerPointControlInfo EventHandle(PowerPointControlInfo powerPointInfo)
        {
            // Without a backend, callers get null instead of the info object, unlike every other
            // path here, which returns Success.
            if (_powerPointControler == null)
            {
                return null;
            }
            // All COM and form work runs synchronously on the UI thread. Exceptions are logged
            // there, so the caller always gets Success back.
            _mainContext.Invoke(new Action(() =>
            {
                try
                {
                    // Flag carries the PowerPointCommand number. Values not listed fall through
                    // the switch and only refresh the drawing board's document and page.
                    switch ((PowerPointCommand)powerPointInfo.Flag)
                    {
                        //打开PPT
                        case PowerPointCommand.Open:
                            // The file name comes from the remote request. If it is rooted,
                            // Path.Combine returns it unchanged, which is why the containment
                            // check follows.
                            string filePath = Path.Combine(K12FilePathConstants.UploadFilePath, powerPointInfo.FileName);
                            // Rejects names that resolve outside the upload folder, e.g.
                            // "..\\x.pptx". The exception is caught and logged below, and nothing
                            // is opened.
                            if (!IsInsideFolder(K12FilePathConstants.UploadFilePath, filePath))
                            {
                                throw new UnauthorizedAccessException("File is outside the upload folder: " + powerPointInfo.FileName);
                            }
                            // Any earlier show is closed, and stray PowerPoint or WPS processes
                            // are killed, before a new one starts, so only one presentation is
                            // ever driven at a time.
                            ClosePowerPoint(new PowerPointControlInfo());
                            KillPPT();
                            _formStackManager.StartListener();
                            // Sets the PPT bit in the shared document-type flags. The
                            // toolbar-display handler checks this bit, and ToolClosedEventModel
                            // clears it.
                            Constants.CurrentDocumentType |= Constants.DocumentType.PPT;

                            // Only the PPT and PPS backends need the embedded host form. Other
                            // backends open the file purely through
                            // _powerPointControler.OpenPowerPoint.
                            if (GlobalConfigConstant.PowerPointSoftWare == (int)PowerPointSoftTypeConstant.PPT ||
                                GlobalConfigConstant.PowerPointSoftWare == (int)PowerPointSoftTypeConstant.PPS)
                            {
                                _powerPointFrm = new FrmPowerPoint();

                                //这里为了避免假死的情况，这里显示窗体，将_powerPointFrm窗体的位置隐藏在SlideControlForm的后面
                                _powerPointFrm.Show();
                                // Kept behind the toolbar so it is shown (avoiding a hung window)
                                // but not in front of the other forms.
                                _powerPointFrm.SendToBack();
                                // The host form returns the application object, which the backend
                                // must receive before its OpenPowerPoint call below can drive it.
                                object ppApplication = _powerPointFrm.OpenPowerPoint(filePath);
                                _powerPointControler.SetApplication(ppApplication);
                                if (GlobalConfigConstant.PowerPointSoftWare == (int)PowerPointSoftTypeConstant.PPS)
                                {
                                    //触发截取PPS快照计时器
                                    EventBusManager.Instance.Publish(new PowerPointViewerEventModel(PowerPointViewerPageOperate.Resume));
                                }
                            }
                            // The annotation target is set to page 1 only while the backend opens
                            // the file and is cleared straight after, so annotation work triggered
                            // during opening is tied to this document.
                            AnnotationManager.Instance.CurrentDocument = new AnnotationManager.AnnotationDestinationModel(powerPointInfo.FileName, 1, Constants.DocumentType.PPT);
                            // A requested page of 0 is treated as page 1. For example, Number 0
                            // opens at slide 1, Number 5 asks for slide 5, and the backend returns
                            // the page it actually reached.
                            powerPointInfo.Number = _powerPointControler.OpenPowerPoint(powerPointInfo, filePath, powerPointInfo.Number == 0 ? 1 : powerPointInfo.Number);
                            // Cleared again once opening is done; page handlers later address
                            // AnnotationManager by document name instead.
                            AnnotationManager.Instance.CurrentDocument = null;
                            _frmSlideControl.SetDocumentName(powerPointInfo.FileName);
                            _frmSlideControl.Show();
                            // Show creates the toolbar, then its visibility is set from the cached
                            // panel-display setting, so a hidden-panel preference survives
                            // reopening.
                            _frmSlideControl.Visible = CacheStatus.PCDocumentToolPanelDisplayStatus;
                            // This class also subscribes to PageEventModel, so this publish
                            // reaches its own page handler; whether that moves the slide again
                            // depends on the event's PageHandled flag.
                            EventBusManager.Instance.Publish(new PageEventModel(powerPointInfo.FileName, powerPointInfo.Number, PageType.PPT));
                            // Only the PPT/PPS path creates the host form; activating it gives
                            // keyboard focus to the show.
                            if (_powerPointFrm != null)
                            {
                                _powerPointFrm.Activate();
                            }
                            //发送图片引擎命令-打开白板
                            EventBusManager.Instance.Publish(new ImageOperate()
                            {
                                cmd = (int)ImageOperateCmd.DrawBoardOperate,
                                DrawBoardModel = new DrawBoard()
                                {
                                    cmd = (int)DrawBoardCmd.Open,
                                    filePath = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(filePath, ""), "1.jpg"),
                                    page = 1,
                                    documentName = powerPointInfo.FileName
                                }
                            });
                            // The drawing-board open request always uses the first page's image,
                            // 1.jpg, under the document's image folder. ImageOperate handling
                            // builds the board on the UI thread.
                            break;
                        //关闭PPT
                        case PowerPointCommand.Close:
                            // ClosePowerPoint also closes the drawing board and kills the
                            // PowerPoint and WPS processes. Annotation state for the file is then
                            // cleared.
                            ClosePowerPoint(powerPointInfo);
                            AnnotationManager.Instance.ClearStatus();
                            AnnotationManager.Instance.ClosePage(powerPointInfo.FileName);
                            // Publishing ToolClosedEventModel lets the handler below clear the PPT
                            // flag, stop the form listener and close the toolbar.
                            EventBusManager.Instance.Publish(new ToolClosedEventModel(PageType.PPT));
                            break;
                        //下一页
                        case PowerPointCommand.Next:
                            // The backend returns the new slide number, which is sent on in the
                            // page event so listeners see the actual page, not a guess.
                            powerPointInfo.Number = _powerPointControler.NextSlide(powerPointInfo);
                            Console.WriteLine(powerPointInfo.Number);
                            EventBusManager.Instance.Publish(new NextPageEventModel(powerPointInfo.FileName, powerPointInfo.Number, PageType.PPT));
                            break;
                        //上一页
                        case PowerPointCommand.Previous:
                            powerPointInfo.Number = _powerPointControler.PreviousSlide(powerPointInfo);
                            EventBusManager.Instance.Publish(new PreviousPageEventModel(powerPointInfo.FileName, powerPointInfo.Number, PageType.PPT));
                            break;
                        //指定页
                        case PowerPointCommand.GoTo:
                            // GoTo passes the requested number and replaces it with the page
                            // reached.
                            powerPointInfo.Number = _powerPointControler.GoToSlide(powerPointInfo, powerPointInfo.Number);
                            EventBusManager.Instance.Publish(new PageEventModel(powerPointInfo.FileName, powerPointInfo.Number, PageType.PPT));
                            break;
                    }
                    // Runs after every command, including Open and Close, so an existing board
                    // always carries the latest file name and page.
                    SetDrawBoradInfo(powerPointInfo.FileName, powerPointInfo.Number);
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(GetType().Name + ":" + "PowerPointControlInfo", ex);
                }
            }));

            // Set after Invoke returns, so Success is reported even if the command threw and was
            // only logged.
            powerPointInfo.Result = ResultType.Success;
            return powerPointInfo;
        }

        /// <summary>
        /// 关闭ppt资源
        /// </summary>
        /// <param name="powerPointInfo"></param>
        private void ClosePowerPoint(PowerPointControlInfo powerPointInfo)
        {
            // Invoke blocks until the UI thread finishes. Callers such as CloseAll and the Open
            // command can rely on the show being gone afterwards.
            _mainContext.Invoke(new Action(() =>
            {
                try
                {
                    // Close, Dispose and then null, so the next Open creates a fresh host form and
                    // the Open branch's null check skips activation for non-PPT backends.
                    if (_powerPointFrm != null)
                    {
                        _powerPointFrm.Close();
                        _powerPointFrm.Dispose();
                        _powerPointFrm = null;
                    }
                    // The argument is not used; closing always acts on whatever the backend
                    // currently holds.
                    _powerPointControler.ClosePowerPoint();
                    //发送图片引擎命令-关闭白板
                    EventBusManager.Instance.Publish(new ImageOperate()
                    {
                        cmd = (int)ImageOperateCmd.DrawBoardOperate,
                        DrawBoardModel = new DrawBoard()
                        {
                            cmd = (int)DrawBoardCmd.Close
                        }
                    });
                    // The processes are killed even after a clean close, so no POWERPNT or wpp
                    // instance lingers.
                    KillPPT();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    // On failure the exception is only written to the console, and the processes
                    // are still killed, so the next Open starts from a clean state.
                    KillPPT();
                }
            }));
        }

        /// <summary>
        /// 退出程序事件
        /// </summary>
        /// <param name="evt"></param>
        public ExitEventModel EventHandle(ExitEventModel evt)
        {
            try
            {
                // A null argument is fine here because ClosePowerPoint never reads its parameter.
                ClosePowerPoint(null);
                _formStackManager.StopListener();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "ExitEventModel", ex);
            }
            return evt;
        }

        #region ToolPad操作

        /// <summary>
        /// 下一页事件
        /// </summary>
        /// <param name="evt"></param>
        public NextPageEventModel EventHandle(NextPageEventModel evt)
        {
            try
            {
                // Page events from other document types, such as PDF or Word tools, share this
                // event class and are ignored.
                if (evt.Type != PageType.PPT) return evt;
                // PageHandled tells whether the sender already moved the slide. If not, the
                // backend moves it here and the returned number is written into the event.
                if (!evt.PageHandled)
                {
                    int number = _powerPointControler.NextSlide(null);
                    evt.SetPage(number);
                }
                // Annotation paging and the notice to the teacher both use the page after the
                // move, so all sides agree on one number.
                AnnotationManager.Instance.SetPowerPointPage(evt.DocumentName, evt.Page);
                // This publish goes to this class's own screen-paged handler, which converts it
                // into a GoTo message for the teacher.
                EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(evt.Page, evt.DocumentName));
                SetDrawBoradInfo(evt.DocumentName, evt.Page);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "HistoryControlPackageModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 指定页事件
        /// </summary>
        /// <param name="evt"></param>
        public PageEventModel EventHandle(PageEventModel evt)
        {
            try
            {
                // Same rule as the next/previous handlers: only PPT events are acted on, and
                // GoToSlide may clamp the requested page.
                if (evt.Type != PageType.PPT) return evt;
                if (!evt.PageHandled)
                {
                    int number = _powerPointControler.GoToSlide(null, evt.Page);
                    evt.SetPage(number);
                }
                AnnotationManager.Instance.SetPowerPointPage(evt.DocumentName, evt.Page);
                SetDrawBoradInfo(evt.DocumentName, evt.Page);
                EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(evt.Page, evt.DocumentName));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "PageEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 上一页事件
        /// </summary>
        /// <param name="evt"></param>
        public PreviousPageEventModel EventHandle(PreviousPageEventModel evt)
        {
            try
            {
                if (evt.Type != PageType.PPT) return evt;
                if (!evt.PageHandled)
                {
                    int number = _powerPointControler.PreviousSlide(null);
                    evt.SetPage(number);
                }
                AnnotationManager.Instance.SetPowerPointPage(evt.DocumentName, evt.Page);
                SetDrawBoradInfo(evt.DocumentName, evt.Page);
                EventBusManager.Instance.Publish(new PowerPointScreenPagedEventModel(evt.Page, evt.DocumentName));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "PreviousPageEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 显示/隐藏工具栏
        /// </summary>
        /// <param name="evt"></param>
        public ToolDisplayControlEventModel EventHandle(ToolDisplayControlEventModel evt)
        {
            try
            {
                // The PPT bit test lets the toolbar react only while a PPT document is open. When
                // another document type is active, the event is left to other managers.
                if ((Constants.CurrentDocumentType & Constants.DocumentType.PPT) != Constants.DocumentType.PPT)
                {
                    return evt;
                }
                // The toolbar may already be disposed after ToolClosedEventModel, so it is checked
                // before use.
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
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "ToolDisplayControlEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 关闭PPT工具事件
        /// </summary>
        /// <param name="evt"></param>
        public ToolClosedEventModel EventHandle(ToolClosedEventModel evt)
        {
            try
            {
                // PPT-only; clearing the PPT bit with &= ~ leaves any other open document types'
                // bits intact.
                if (evt.Type != PageType.PPT) return evt;
                // Example: if CurrentDocumentType held PPT|PDF, only PDF remains afterwards.
                Constants.CurrentDocumentType &= (~Constants.DocumentType.PPT);
                _formStackManager.StopListener();
                _frmSlideControl.Close();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "ToolClosedEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 工具栏显示控制
        /// </summary>
        /// <param name="source">来源窗体</param>
        /// <param name="isShow">是否显示</param>
        private void ToolPanelDisplayControl(Form source, bool isShow)
        {
            // Form events only count while a document is open (Open starts the listener, Close and
            // CloseAll stop it), so forms shown at other times do not affect the toolbar.
            if (!_formStackManager.IsListening)
            {
                return;
            }
            // A timer form does not join the stack. It only hides the page sub-form, and the
            // toolbar gives up topmost while the timer is shown and takes it back when the timer
            // goes away.
            if (source.GetType() == typeof(FrmTimerControl))
            {
                _mainContext.Invoke(new Action(() =>
                {
                    _frmSlideControl.HidePageForm();
                    _frmSlideControl.TopMost = !isShow;
                }));
                return;
            }
            // When a form other than the host opens, it is pushed onto the stack and the toolbar
            // is hidden so it does not cover that form.
            if (isShow)
            {
                if (source != _powerPointFrm)
                {
                    _formStackManager.Add(source);
                    _mainContext.Invoke(new Action(() =>
                    {
                        _frmSlideControl.HideForm();
                    }));
                }
            }
            else
            {
                // Removal is unconditional; the toolbar only returns once the last covering form
                // is gone, and not when the closing form is the host itself.
                _formStackManager.Remove(source);
                if (source != _powerPointFrm && _formStackManager.IsEmpty())
                {
                    _mainContext.Invoke(new Action(() =>
                    {
                        _frmSlideControl.Show();
                        // As on Open, the cached panel setting decides whether the toolbar ends up
                        // visible after Show.
                        _frmSlideControl.Visible = CacheStatus.PCDocumentToolPanelDisplayStatus;
                    }));
                }
            }
        }

        /// <summary>
        /// 设置图片绘图
        /// </summary>
        /// <param name="evt"></param>
        public ImageDrawStatusChangedEventModel EventHandle(ImageDrawStatusChangedEventModel evt)
        {
            return evt;
        }
        #endregion

        #region 白板交互接口

        /// <summary>
        /// Opens the board only if none exists. A second Open while one is live does nothing, so
        /// the existing board's image and scale are kept. Any other cmd closes and disposes a live
        /// board. This method must run on the UI thread.
        /// </summary>
        private void DrawBoardCommand(DrawBoard model)
        {
            if (model.cmd == (int)DrawBoardCmd.Open)
            {
                if (frmBoard == null || frmBoard.IsDisposed)
                {
                    frmBoard = new FrmBoard();
                    // The new board starts with the toolbar's current pen colour, so strokes match
                    // what the user picked before the board existed.
                    frmBoard.SetPen(_frmSlideControl.CurrentPenColor);
                    // When a stroke ends, FrmBoard_OnDrawEnd puts the toolbar back on top of the
                    // board.
                    frmBoard.OnDrawEnd += FrmBoard_OnDrawEnd;
                    frmBoard.Show();
                    frmBoard.TopMost = true;
                    // The page image may not exist yet. In that case the board opens with no
                    // background and ZoomScale is skipped, so CacheImage keeps its previous sizes.
                    if (File.Exists(model.filePath))
                    {
                        ZoomScale(model.filePath);
                        frmBoard.SetBackImage(model.filePath);
                    }
                    // InitChart runs after the background and the CacheImage sizes are set.
                    frmBoard.InitChart();
                    // Set after the board is made topmost, so the toolbar stays above the board.
                    _frmSlideControl.TopMost = true;
                }
            }
            else if (frmBoard != null && !frmBoard.IsDisposed)
            {
                frmBoard.Close();
                frmBoard.Dispose();
            }
        }

        /// <summary>
        /// Shared by all instances because it is static.
        /// </summary>
        private static object _whiteBroadLock = new object();
        /// <summary>
        /// 白板画图
        /// </summary>
        /// <param name="evt"></param>
        public WhiteBoardOperate EventHandle(WhiteBoardOperate evt)
        {
            // Show and hide requests before any board exists are dropped and are not queued.
            if (evt == null || evt.ImageDisplayModel == null) return evt;
            if (frmBoard == null || frmBoard.IsDisposed) return evt;
            // The lock is static, so it serialises show and hide across all manager instances.
            // Showing also puts the board on top and activates it. The form work runs on the UI thread.
            _mainContext.Invoke(new Action(() =>
            {
                lock (_whiteBroadLock)
                {
                    if (evt.ImageDisplayModel.flag == (int)ImageDrawCmd.Open)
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
                }
            }));
            return evt;
        }

        /// <summary>
        /// 图片操作事件
        /// </summary>
        /// <param name="evt"></param>
        public ImageOperate EventHandle(ImageOperate evt)
        {
            try
            {
                // Pen strokes with flag 1 are recorded in the annotation store right away on the
                // calling thread, before the UI-thread draw below, so the record exists even if
                // drawing is delayed.
                if (evt.cmd == (int)ImageOperateCmd.ImageDrawOperate && evt.ImageDrawModel.flag == 1)
                {
                    AnnotationManager.Instance.AddImageDraw(evt.ImageDrawModel, 0);
                }
                // BeginInvoke queues the form work and returns at once; unlike most handlers here,
                // the caller does not wait for the board to change.
                _mainContext.BeginInvoke(new Action(() =>
                {
                    if (evt.cmd == (int)ImageOperateCmd.ImageDrawOperate)
                    {
                        ImageDrawCommand(evt.ImageDrawModel);
                    }
                    else if (evt.cmd == (int)ImageOperateCmd.DrawBoardOperate)
                    {
                        DrawBoardCommand(evt.DrawBoardModel);
                    }
                }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "ImageOperate", ex);
            }
            return evt;
        }

        /// <summary>
        /// 画图恢复事件
        /// </summary>
        /// <param name="evt"></param>
        public AnnotationRestoreEventModel EventHandle(AnnotationRestoreEventModel evt)
        {
            // Restores saved strokes for a PPT page: the board is opened if needed, cleared, and
            // every stored point with id >= 0 is replayed onto it in order.
            if (evt.DocumentType == Constants.DocumentType.PPT)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    try
                    {
                        // The background path always names 1.jpg, while evt.Page only goes into
                        // the board model.
                        string filePath = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(evt.FileName, ""), "1.jpg");
                        DrawBoardCommand(new DrawBoard() { cmd = (int)DrawBoardCmd.Open, filePath = filePath, documentName = evt.FileName, page = evt.Page });
                        // Clear runs before the replay so strokes from the previous page do not
                        // mix with the restored ones.
                        frmBoard.Execute(new ImageDraw() { cmd = (int)ImageDrawCmd.Clear });
                        // Points with a negative id are skipped; the rest are executed in list
                        // order, which is the stroke drawing order.
                        evt.Points.Where(p => p.id >= 0).ToList()
                            .ForEach(p => { frmBoard.Execute(p); });
                    }
                    catch (Exception ex)
                    {
                        LoggerManager.LogInstance.Error(GetType().Name + ":" + "AnnotationRestoreEventModel", ex);
                    }
                }));
            }
            return evt;
        }

        /// <summary>
        /// 画笔状态变化处理
        /// </summary>
        /// <param name="evt"></param>
        public DrawPenStatusChangedEventModel EventHandle(DrawPenStatusChangedEventModel evt)
        {
            try
            {
                // The file name for the board image comes from the backend, so nothing is done
                // while there is no backend.
                if (_powerPointControler == null) return evt;
                if (evt.Flag == PageType.PPT)
                {
                    if (evt.IsDrawing)
                    {
                        // Drawing turned on opens the board on the current document's first-page
                        // image, or reuses the open one, and then lets it take strokes.
                        string filePath = Path.Combine(K12FilePathConstants.DocumentImageFilePath, FileOperaterHelper.GetDocumentFileName(_powerPointControler.FileName, ""), "1.jpg");
                        DrawBoardCommand(new DrawBoard() { cmd = (int)DrawBoardCmd.Open, filePath = filePath });
                        // Called straight after DrawBoardCommand, which creates the board if it
                        // was missing, so frmBoard is set here.
                        frmBoard.SetCanPaint(evt.IsDrawing);
                    }
                    else
                    {
                        // Turning drawing off never creates a board; it only disables painting on
                        // one that exists.
                        if (frmBoard != null)
                        {
                            frmBoard.SetCanPaint(evt.IsDrawing);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "DrawPenStatusChangedEventModel", ex);
            }
            return evt;
        }

        #endregion

        #region 其他事件

        /// <summary>
        /// 设置PPT软件类型事件
        /// </summary>
        /// <param name="evt"></param>
        public OfficeTypeSettingModel EventHandle(OfficeTypeSettingModel evt)
        {
            // The backend is swapped at once; an already open show stays with the old object until
            // it is reopened.
            _powerPointControler = PowerPointFactory.GetPowerPointObject(evt.Type);
            return evt;
        }

        /// <summary>
        /// 屏幕监听器在页面变化时触发的事件
        /// 用于通知教室端同步页面
        /// </summary>
        /// <param name="evt"></param>
        public PowerPointScreenPagedEventModel EventHandle(PowerPointScreenPagedEventModel evt)
        {
            try
            {
                // A screen-side page change becomes a GoTo control message, so the teacher side
                // jumps to the same page rather than stepping.
                PowerPointControlInfo powerPointInfo = new PowerPointControlInfo();
                powerPointInfo.Flag = (int)PowerPointCommand.GoTo;
                powerPointInfo.Number = evt.Page;
                powerPointInfo.FileName = evt.FileName;
                SendPPTControlToTeacher(powerPointInfo);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "PowerPointScreenPagedEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 屏幕监听器在页面关闭时触发的事件
        /// 用于通知教室端ppt关闭
        /// </summary>
        /// <param name="evt"></param>
        public PowerPointScreenClosedEventModel EventHandle(PowerPointScreenClosedEventModel evt)
        {
            try
            {
                // Only Flag is set: the close message carries no file name or page.
                PowerPointControlInfo powerPointInfo = new PowerPointControlInfo();
                powerPointInfo.Flag = (int)PowerPointCommand.Close;
                SendPPTControlToTeacher(powerPointInfo);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "PowerPointScreenClosedEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 窗体管理事件-加入堆栈
        /// </summary>
        /// <param name="evt"></param>
        public FormManagerInfo EventHandle(FormManagerInfo evt)
        {
            try
            {
                // IsOpen means a form appeared; it is passed as isShow to the stack logic.
                ToolPanelDisplayControl(evt.Source, evt.IsOpen);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "FormManagerInfo", ex);
            }
            return evt;
        }

        /// <summary>
        /// 窗体管理事件-从堆栈移除
        /// </summary>
        /// <param name="evt"></param>
        public FormVisibleChangedEventModel EventHandle(FormVisibleChangedEventModel evt)
        {
            try
            {
                // Visibility changes are handled the same way as opening and closing.
                ToolPanelDisplayControl(evt.Source, evt.IsVisible);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "FormVisibleChangedEventModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="evt"></param>
        public FormCloseInfo EventHandle(FormCloseInfo evt)
        {
            // Any form-close notice of this type shuts the whole PPT session down, with no check
            // of which form closed.
            CloseAll();
            return evt;
        }

        /// <summary>
        /// 闪退事件
        /// </summary>
        /// <param name="flashControlInfo"></param>
        public FlashControlInfo EventHandle(FlashControlInfo flashControlInfo)
        {
            try
            {
                // Only the CLOSE command tears down the session; other FlashCommand values are
                // ignored.
                if (flashControlInfo.Flag == (int)FlashCommand.CLOSE)
                {
                    CloseAll();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":" + "FlashControlInfo", ex);
            }
            return flashControlInfo;
        }

        /// <summary>
        /// 教室端停止/开始画图过程处理
        /// 设置教室画笔位置
        /// </summary>
        private void FrmBoard_OnDrawEnd()
        {
            // The toolbar may have been disposed by ToolClosedEventModel, so it is checked first.
            if (_frmSlideControl != null && !_frmSlideControl.IsDisposed)
            {
                _frmSlideControl.SetTopMostFrmPage(true);
                _frmSlideControl.TopMost = true;
            }
        }
        #endregion

        #region 通用

        /// <summary>
        /// 发送控制信息至Teacher
        /// </summary>
        /// <param name="powerPointInfo"></param>
        private void SendPPTControlToTeacher(PowerPointControlInfo powerPointInfo)
        {
            // The control info goes to the teacher as JSON framed by PackageHelper with the
            // message code "24".
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(powerPointInfo), "24"));
        }

        /// <summary>
        /// Kill POWERPNT进程和wpp进程
        /// </summary>
        private void KillPPT()
        {
            try
            {
                // Kills every process named POWERPNT on the machine, not only the one this class
                // started.
                Process[] pPTProcess = Process.GetProcessesByName("POWERPNT");
                if (pPTProcess.Count() > 0)
                {
                    foreach (Process p in pPTProcess)
                    {
                        p.Kill();
                    }
                }

                // The same applies to every WPS presentation process named wpp.
                Process[] wppProcess = Process.GetProcessesByName("wpp");
                if (wppProcess.Count() > 0)
                {
                    foreach (Process p in wppProcess)
                    {
                        p.Kill();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 关闭所有
        /// </summary>
        private void CloseAll()
        {
            // Closes the show first, then stops the form listener and hides the toolbar on the UI
            // thread. Unlike the Close command, annotation state is not cleared here and no
            // ToolClosedEventModel is published.
            ClosePowerPoint(new PowerPointControlInfo());
            _mainContext.Invoke(new Action(() =>
            {
                _formStackManager.StopListener();
                _frmSlideControl.HideForm();
            }));
        }

        /// <summary>
        /// 根据计算的主屏幕与文件的比例计算合适的窗体和闪客的大小
        /// </summary>
        /// <param name="filePath"></param>
        private void ZoomScale(string filePath)
        {
            // The scaled size fits the image inside the primary screen, keeping its aspect ratio.
            // Results go into the shared CacheImage fields that the board reads.
            CacheImage.FormWidth = Screen.PrimaryScreen.Bounds.Width;
            CacheImage.FormHeight = Screen.PrimaryScreen.Bounds.Height;
            using (var img = Image.FromFile(filePath))
            {
                CacheImage.LImageWidth = img.Width;
                CacheImage.LImageHeight = img.Height;
            }
            // Picks the tighter axis. Example: screen 1920x1080 and a 1000x1000 image give 1.92 >
            // 1.08, so the height is fixed at 1080 and the width becomes 1000*1.08 = 1080.
            if ((double)CacheImage.FormWidth / CacheImage.LImageWidth > (double)CacheImage.FormHeight / CacheImage.LImageHeight)
            {
                CacheImage.ZImageHeight = CacheImage.FormHeight;
                var zf = (double)((double)CacheImage.ZImageHeight / CacheImage.LImageHeight);
                CacheImage.ZImageWidth = Convert.ToInt32(Math.Round(CacheImage.LImageWidth * zf));
            }
            else
            {
                // Example: screen 1920x1080 and a 1280x720 image give equal ratios of 1.5, so this
                // branch fixes the width at 1920 and the height becomes 720*1.5 = 1080.
                CacheImage.ZImageWidth = CacheImage.FormWidth;
                var zf = (double)((double)CacheImage.ZImageWidth / CacheImage.LImageWidth);
                CacheImage.ZImageHeight = Convert.ToInt32(Math.Round(CacheImage.LImageHeight * zf));
            }
        }

        /// <summary>
        /// 处理画笔命令
        /// </summary>
        /// <param name="model"></param>
        private void ImageDrawCommand(ImageDraw model)
        {
            // Only strokes with flag 1 are drawn; they are the same ones the ImageOperate handler
            // records in the annotation store.
            if (model.flag == 1 && frmBoard != null && !frmBoard.IsDisposed)
            {
                frmBoard.Execute(model);
            }
        }

        /// <summary>
        /// Both paths are made absolute before comparing, so "..\\" parts and relative forms are
        /// resolved. An empty base folder means the current directory.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // The trailing separator stops prefix matches on sibling folders. For example, base
            // "C:\\Up" becomes "C:\\Up\\", so "C:\\Upload\\a.pptx" fails while "C:\\Up\\a.pptx"
            // passes.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            // Case is ignored, as Windows paths are case-insensitive.
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Does nothing before the board exists. Once created, the board keeps the last document
        /// name and page given here, which the page and command handlers update after each move.
        /// </summary>
        private void SetDrawBoradInfo(string documentName, int page)
        {
            if (frmBoard == null) return;
            frmBoard.DocuementName = documentName;
            frmBoard.Page = page;
        }

        #endregion

    }
}
