/*
 * Hosts an embedded Office ActiveX control in a borderless, maximized form that plays a PowerPoint
 * file as a slide show and reports its activity over the event bus. The constructor subscribes the
 * form to viewer and exit events, and the closing handler removes both subscriptions. Control
 * events hooked in Load publish page-change and document-closed events. A viewer event with
 * command 1 exports the slides as numbered JPEG images, resuming after images already on disk. An
 * exit event closes the form on its UI thread, and closing the form quits the hosted Office
 * application.
 */
using System;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Instantaneous.PowerPointControler;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLesson.Common.Enums;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmPowerPoint : BaseCommandForm, IEventHandler<PowerPointViewerEventModel>, IEventHandler<ExitEventModel>
    {
        public FrmPowerPoint()
        {
            // If InitializeComponent throws, the error is logged and rethrown before any
            // subscription is made, so the event bus never holds a half-built form.
            try
            {
                InitializeComponent();
                WindowState = FormWindowState.Maximized;
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(e);
                throw;
            }
            // The closing handler undoes the two subscriptions below, so the event bus stops
            // calling into a form that is going away.
            FormClosing += FrmPowerPoint_FormClosing;

            EventBusManager.Instance.Subscribe<PowerPointViewerEventModel>(this);
            EventBusManager.Instance.Subscribe<ExitEventModel>(this);
        }



        /// <summary>
        /// 關閉事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmPowerPoint_FormClosing(object sender, FormClosingEventArgs e)
        {
            EventBusManager.Instance.Unsubscribe<PowerPointViewerEventModel>(this);

            EventBusManager.Instance.Unsubscribe<ExitEventModel>(this);
        }


        /// <summary>
        /// 檔名
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 檔案全名
        /// </summary>
        public string FilePath { get; private set; }

        private void FrmPowerPoint_Load(object sender, EventArgs e)
        {
            // These handlers forward slide changes and document closing to the event bus as
            // PowerPoint screen events.
            axEDOffice_PowerPoint.DocumentOpened += AxEDOffice_PowerPoint_DocumentOpened;
            axEDOffice_PowerPoint.SlideShowBegin += AxEDOffice_PowerPoint_SlideShowBegin;
            axEDOffice_PowerPoint.SlideShowNextSlide += AxEDOffice_PowerPoint_SlideShowNextSlide;
            axEDOffice_PowerPoint.BeforeDocumentClosed += AxEDOffice_PowerPoint_BeforeDocumentClosed;
        }

        private void AxEDOffice_PowerPoint_BeforeDocumentClosed(object sender, EventArgs e)
        {
            EventBusManager.Instance.Publish(new PowerPointScreenClosedEventModel());
        }

        /// <summary>
        /// 換頁事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AxEDOffice_PowerPoint_SlideShowNextSlide(object sender, EventArgs e)
        {
            EventBusManager.Instance.Publish(new PowerPointViewerScreenPagedEventModel());
        }

        private void AxEDOffice_PowerPoint_DocumentOpened(object sender, EventArgs e)
        {
            // Runs on every DocumentOpened, so each newly opened document has its view right-click
            // menu disabled.
            axEDOffice_PowerPoint.DisableViewRightClickMenu(true);
        }

        private void AxEDOffice_PowerPoint_SlideShowBegin(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 關閉運行函數
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmPowerPoint_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Quits the hosted Office application after the form has closed, once the bus
            // subscriptions are already gone.
            ClosePowerPointView();
        }


        /// <summary>
        /// 打開PPT
        /// </summary>
        public object OpenPowerPoint(string filePath)
        {
            // FileName is stored even when the file turns out not to be a PowerPoint type;
            // ConvertToImage later derives the image folder from it.
            FileName = System.IO.Path.GetFileName(filePath);

            if (DocumentType.PowerPoint == DocumentHelper.DocumentCheck(FileName))

            {
                axEDOffice_PowerPoint.OpenPowerPoint(filePath, 1, 0, 0);
                axEDOffice_PowerPoint.SlideShowPlay(true);

                // Hands back the control's application object only when the control reports a
                // document open; otherwise null, the same as for a non-PowerPoint file.
                return axEDOffice_PowerPoint?.IsOpened() != true ? null : axEDOffice_PowerPoint.GetApplication();
            }

            return null;
        }

        /// <summary>
        /// 關閉PPT
        /// </summary>
        private void ClosePowerPointView()
        {
            try
            {
                // Exits the Office application only when a document is open; any exception while
                // quitting is swallowed, so closing the form never fails here.
                if (axEDOffice_PowerPoint != null && axEDOffice_PowerPoint.IsOpened())
                {
                    axEDOffice_PowerPoint.ExitOfficeApp();
                }
            }
            catch (Exception)
            {
            }
        }



        public PowerPointViewerEventModel EventHandle(PowerPointViewerEventModel evt)
        {
            // Only command 1 starts the export; any other value returns the event untouched.
            if (evt.cmd == 1)
            {
                //Convert to image
                ConvertToImage();
            }

            return evt;
        }

        public ExitEventModel EventHandle(ExitEventModel evt)
        {
            // Invoke runs the lambda on the form's own thread, where Close must be called; the
            // IsDisposed check skips closing a form that is already disposed.
            this.Invoke(new Action(() =>
            {
                EventBusManager.Instance.Publish(new PowerPointScreenClosedEventModel());
                if (!IsDisposed) Close();
            }));
            return evt;
        }


        /// <summary>
        /// Convert to image
        /// </summary>
        private void ConvertToImage()
        {
            try
            {
                dynamic application = axEDOffice_PowerPoint.GetApplication();
                dynamic presentation = application.ActivePresentation;
                dynamic slidersCollection = presentation.Slides; //幻灯片集合
                dynamic slidersCount = slidersCollection.Count;//幻灯片数量
                var fileName = FileOperaterHelper.GetDocumentFileName(FileName);
                var realImageFilePath = System.IO.Path.Combine(K12FilePathConstants.DocumentImageFilePath, fileName);

                // A deck over the page limit is reported with 0 converted pages, and no images are
                // written.
                if (slidersCount > GlobalConfigConstant.DocumentMaxPage)
                {
                    DocumentFilesHelper.SendDocumentInformation(slidersCount, 0, FileName);
                    return;
                }
                var fileCount = DocumentFilesHelper.VerifyFile(realImageFilePath);
                // Picks the first slide to export from the images already present: 0 files of 10
                // starts at 1, 4 of 10 starts at 5, and 10 of 10 starts at 10, so the last slide
                // is exported and reported again. More files than slides leaves the loop empty.
                var first = fileCount == 0 ? 1 : (fileCount == slidersCount ? slidersCount : (fileCount + 1));
                for (int i = first; i <= slidersCount; i++)
                {
                    // Images are named by one-based slide number, so their count on disk matches
                    // the resume logic above.
                    var filePath = System.IO.Path.Combine(realImageFilePath, string.Format("{0}.jpg", i.ToString()));
                    axEDOffice_PowerPoint.SlideExportSlideToImage(i, filePath, ".jpg");//导出需要图片的幻灯片，并另存为图片
                    DocumentFilesHelper.SendDocumentInformation(slidersCount, i, fileName);
                    EventBusManager.Instance.Publish(new DocumentConvertToImageEventModel(i, slidersCollection.Count, PageType.PPT, filePath));

                }
            }
            catch (Exception e)
            {
                // A failure stops the export at the current slide; images already written stay,
                // and the next run resumes after them.
                LoggerManager.LogInstance.Error(e);
            }
        }





        /// <summary>
        /// 设置窗体永远放在最底面
        /// </summary>
        public void SendToBack()
        {
            try
            {
                // Below Windows major version 6, the form is sent back and re-parented to the
                // window whose class is "Progman"; otherwise SetWindowPos with HWND_BOTTOM (1)
                // moves it to the bottom of the z-order without moving, resizing or activating it.
                if (System.Environment.OSVersion.Version.Major < 6)
                {
                    base.SendToBack();
                    IntPtr hWndParent = User32.FindWindow("Progman", null);
                    User32.SetParent(this.Handle, hWndParent);
                }
                else
                {
                    User32.SetWindowPos(
                        this.Handle,
                        new IntPtr(1),
                        0,
                        0,
                        0,
                        0,
                        User32.SWP_NOSIZE | User32.SWP_NOMOVE | User32.SWP_NOACTIVATE);
                }
            }
            catch (ApplicationException)
            {
            }
        }
    }
}
