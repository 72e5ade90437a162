/*
 * Shows a floating, always-on-top toolbar for a presented document in PPT or IMAGE mode, with pen
 * color, pen toggle, undo, clear, previous, thumbnails, next and exit buttons. Each button click
 * publishes an event through EventBusManager. The form also subscribes to page and conversion
 * events, so its "current/total" label follows page changes made elsewhere. In PPT mode the
 * presenter reports the resulting page; in IMAGE mode the form computes the page itself, wrapping
 * over fileCount. Closing is intercepted so the form hides and can be reused, and IsDrawing
 * follows visibility and is re-published whenever it changes.
 */
using DSkin.Controls;
using DSkin.DirectUI;
using DSkin.Forms;
using K12SmartLessonForPad.Data.Dto.Constants;
using DocumentControlModel = K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Properties;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ImageOperateModel = K12SmartLessonForPad.Forms.Models.EventModels.ImageOperateModel;
using SlideControlModel = K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;

namespace K12SmartLessonForPad.Forms.UForms
{
    public partial class FrmSlideControl : DSkinForm,
        EventBus.IEventHandler<SlideControlModel.PageEventModel>,
        EventBus.IEventHandler<SlideControlModel.NextPageEventModel>,
        EventBus.IEventHandler<SlideControlModel.PreviousPageEventModel>,
        EventBus.IEventHandler<PowerPointScreenPagedEventModel>,
        EventBus.IEventHandler<DocumentConvertToImageEventModel>
    {

        /// <summary>
        /// Tells CreateButton which toolbar cell to build. getImage picks the icon from it, and
        /// Page and PenColor get their own layouts instead of an icon.
        /// </summary>
        private enum Type
        {
            Previous,
            Next,
            Page,
            Exit,
            Draw,
            DrawRedo,
            PenColor,
            Clear,
        }
        /// <summary>
        /// Thumbnail page panel, built in the constructor with the same page type. It is shown and
        /// then hidden in Load, toggled by the page button, and closed on exit.
        /// </summary>
        private FrmPageControl _frmPage;
        /// <summary>
        /// Color picker. FormClosing closes it, so PenColorBtn_MouseClick builds a new one if it
        /// has been disposed.
        /// </summary>
        private FrmColorSelector _frmColor;
        /// <summary>
        /// The "current/total" text inside the Page cell. It stays null until Load builds the
        /// toolbar, so writes to it are wrapped in try/catch.
        /// </summary>
        private DuiLabel _pageLabel;
        /// <summary>
        /// Container of the pen toggle, kept so VisibleChanged and FormClosing can restyle it
        /// without a click sender.
        /// </summary>
        private DuiBaseControl _drawButton;
        /// <summary>
        /// Round swatch whose BaseColor is the pen color in use. It is read by CurrentPenColor and
        /// VisibleChanged.
        /// </summary>
        private DuiButton penButton;
        /// <summary>
        /// Modal dialogs are kept while open so FormClosing can close them if the toolbar is closed
        /// during a prompt.
        /// </summary>
        private FrmSmallMessageBox dialog = null;
        private FrmMessageBox _dialog1 = null;
        /// <summary>
        /// Total page count, set only by DocumentConvertToImageEventModel for this page type. IMAGE
        /// navigation wraps around it.
        /// </summary>
        private int fileCount = 0;
        /// <summary>
        /// One-based page shown in the label. Page events, navigation callbacks and IMAGE-mode
        /// clicks all overwrite it.
        /// </summary>
        private int currentPage = 1;
        private FileSystemWatcher watcher = new FileSystemWatcher();
        private string selectedFileFullName;
        /// <summary>
        /// Starts true. The draw button flips it, VisibleChanged sets it to the form's visibility,
        /// and FormClosing forces it to false.
        /// </summary>
        public bool IsDrawing
        {
            get; private set;
        } = true;

        /// <summary>
        /// Wires the form events and subscribes this form to five event types on the shared bus.
        /// The child forms are created here, not in Load, so SetDocumentName and SetTopMostFrmPage
        /// work before the toolbar is shown.
        /// </summary>
        public FrmSlideControl(SlideControlModel.PageType pageType)
        {
            InitializeComponent();
            this.Load += new EventHandler(FrmSlideControl_Load);
            this.FormClosing += new FormClosingEventHandler(FrmSlideControl_FormClosing);
            this.VisibleChanged += new EventHandler(FrmSlideControl_VisibleChanged);
            // Replaces the designer's client size with the toolbar's real 524x80 footprint.
            this.Width = 524;
            this.Height = 80;
            this.BackgroundImage = Resources.slidebg;
            this.PageType = pageType;
            EventBusManager.Instance.Subscribe<SlideControlModel.NextPageEventModel>(this);
            EventBusManager.Instance.Subscribe<SlideControlModel.PreviousPageEventModel>(this);
            EventBusManager.Instance.Subscribe<SlideControlModel.PageEventModel>(this);
            EventBusManager.Instance.Subscribe<PowerPointScreenPagedEventModel>(this);
            EventBusManager.Instance.Subscribe<DocumentConvertToImageEventModel>(this);
            _frmPage = new FrmPageControl(pageType);
            _frmColor = new FrmColorSelector();
            _frmColor.OnColorChanged += _frmColor_OnColorChanged;
        }

        /// <summary>
        /// 主界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmSlideControl_Load(object sender, EventArgs e)
        {
            // Showing and then hiding the page panel creates its window, so later Visible toggles
            // and Invoke-based hides act on a live form.
            _frmPage.Show();
            _frmPage.Visible = false;
            var duiBaseControl = CreateListbox();
            // The list fills the form, and its Width is what the docking maths below uses.
            duiBaseControl.Width = this.Width;
            duiBaseControl.Height = this.Height;
            duiBaseControl.Location = new Point(10, 0);
            this.Controls.Add(duiBaseControl);
            // Docks to the bottom-right of the primary working area. For example, with a 1920x1040
            // area, Left = 1920 - 524 = 1396 and Top = 1040 - 80 + 5 = 965, which is 5px lower
            // than flush.
            this.Left = Screen.PrimaryScreen.WorkingArea.Width - duiBaseControl.Width;
            this.Top = Screen.PrimaryScreen.WorkingArea.Height - duiBaseControl.Height + 5;
            this.TopMost = true;
        }

        public SlideControlModel.PageType PageType { get; private set; }

        public string DocumentName { get; private set; }

        /// <summary>
        /// Before Load builds the swatch there is no penButton, so a fixed fallback color is
        /// returned.
        /// </summary>
        public Color CurrentPenColor
        {
            get
            {
                if (penButton != null)
                    return penButton.BaseColor;
                else
                    return ColorTranslator.FromHtml("#ff3b30");
            }
        }

        /// <summary>
        /// If the document has annotations, asks whether to save them; otherwise asks whether to
        /// close. Unless the user backs out, it then publishes ExitEventModel, whose callback
        /// closes the forms, plus a close event for the current mode.
        /// </summary>
        private void ExitBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            if (AnnotationManager.Instance.HasContainPoints(DocumentName))
            {
                // Stored in _dialog1 while modal so FormClosing can dismiss it.
                _dialog1 = FrmMessageBox.GetDialog("退出提示", "是否保存批注？", "保存后可在电脑桌面查看", "否", "是", FrmMessageBox.MessageboxType.OkOrCancel);
                _dialog1.TopMost = true;
                var dr = _dialog1.ShowDialog();
                _dialog1 = null;
                if (dr == DialogResult.OK)
                {
                    // OK publishes a file-info request for the uploaded copy of the document, and
                    // CopyFileToDesktopCallback exports the annotations. Any answer other than OK
                    // or Abort skips saving but still exits.
                    string pathName = Path.Combine(K12FilePathConstants.UploadFilePath, DocumentName);

                    EventBusManager.Instance.Publish(new Data.Dto.Models.GetCourseFileInfo { FullName = pathName }, CopyFileToDesktopCallback);
                }
                else if (dr == DialogResult.Abort)
                {
                    // Abort cancels the exit entirely and brings the app windows back to the
                    // front.
                    WindowsManager.ActivateForms();
                    return;
                }
            }
            else
            {
                dialog = FrmSmallMessageBox.GetDialog("提示", "是否关闭当前课件", "", FrmMessageBox.MessageboxType.OkOrCancel);
                var dr = dialog.ShowDialog();
                dialog = null;

                // Any answer other than OK keeps the document open and restores TopMost, which the
                // modal may have disturbed.
                if (dr != DialogResult.OK)
                {
                    this.TopMost = true;
                    WindowsManager.ActivateForms();
                    return;
                }
            }
            // The exit event goes out first, followed by a close event for the current mode. Its
            // callback is what actually closes this form and the page panel.
            EventBusManager.Instance.Publish(new SlideControlModel.ExitEventModel(), ExitCallback);
            if (PageType == SlideControlModel.PageType.PPT)
            {
                EventBusManager.Instance.Publish(new PowerPointScreenClosedEventModel(), null);
            }
            else if (PageType == SlideControlModel.PageType.IMAGE)
            {
                EventBusManager.Instance.Publish(new ImageOperateModel.ImageCloseEventModel(), null);
            }
        }

        /// <summary>
        /// PPT lets the presenter choose the next slide and records the page it reports. IMAGE
        /// advances locally with wrap-around: with fileCount 5, page 5 becomes 6 and then 1.
        /// </summary>
        private void NextBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            if (PageType == SlideControlModel.PageType.PPT)
            {
                EventBusManager.Instance.Publish(new SlideControlModel.NextPageEventModel(DocumentName, PageType), NextPagePageCallback);
            }
            else if (PageType == SlideControlModel.PageType.IMAGE)
            {
                currentPage++;
                if (currentPage > fileCount)
                    currentPage = 1;
                EventBusManager.Instance.Publish(new SlideControlModel.NextPageEventModel(DocumentName, currentPage, PageType), NextPagePageCallback);
            }
            this.Activate();//保持在onclick事件之后激活，延迟激活导致页码顺序错乱
        }

        /// <summary>
        /// Toggles the thumbnail panel and repositions it on every toggle, in case the screen or
        /// panel size changed.
        /// </summary>
        private void PageBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            _frmPage.Visible = !_frmPage.Visible;
            if (_frmPage.Visible)
            {
                _frmPage.Activate();
            }
            RefreshPageControlLocation();
        }

        /// <summary>
        /// Places the picker directly above the toolbar, left-aligned. With toolbar Top 965 and
        /// picker height 200, the picker sits at Top 765.
        /// </summary>
        private void PenColorBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            if (_frmColor == null || _frmColor.IsDisposed)
            {
                _frmColor = new FrmColorSelector();
                _frmColor.OnColorChanged += _frmColor_OnColorChanged;
            }
            if (!_frmColor.Visible)
            {
                _frmColor.Left = this.Left;
                _frmColor.Top = this.Top - _frmColor.Height;
                _frmColor.Show();
            }
        }

        /// <summary>
        /// PPT defers to the presenter. IMAGE steps back with wrap-around, so page 1 goes to 0 and
        /// then to fileCount. The page is sent as an absolute number in a NextPageEventModel, so
        /// the number alone carries the direction.
        /// </summary>
        private void PreviousBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            if (PageType == SlideControlModel.PageType.PPT)
            {
                EventBusManager.Instance.Publish(new SlideControlModel.PreviousPageEventModel(DocumentName, PageType), PreviousPageCallback);
            }
            else if (PageType == SlideControlModel.PageType.IMAGE)
            {
                currentPage--;
                if (currentPage <= 0)
                    currentPage = fileCount;
                EventBusManager.Instance.Publish(new SlideControlModel.NextPageEventModel(DocumentName, currentPage, PageType), NextPagePageCallback);
            }
            this.Activate();
        }

        /// <summary>
        /// Flips the pen state, restyles the clicked cell, and broadcasts the new state for this
        /// page type.
        /// </summary>
        private void DrawBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            IsDrawing = !IsDrawing;
            var button = sender as DuiBaseControl;
            if (button != null)
            {
                RefreshPenSelectedStatus(button);
            }
            EventBusManager.Instance.Publish(new DocumentControlModel.DrawPenStatusChangedEventModel(IsDrawing, this.PageType), null);
        }

        private void DrawRedoBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Only publishes the request; the document view that handles the event decides what is
            // removed.
            EventBusManager.Instance.Publish(new DocumentControlModel.DocumentDrawRedoEventModel(this.PageType), null);
        }

        private void ClearBtn_MouseClick(object sender, DuiMouseEventArgs e)
        {
            // Asks for confirmation before wiping every annotation. App windows are reactivated
            // whatever the answer.
            dialog = FrmSmallMessageBox.GetDialog("提示", "重置后所有批注将清空", "", FrmMessageBox.MessageboxType.OkOrCancel);
            var dr = dialog.ShowDialog();
            dialog = null;
            WindowsManager.ActivateForms();
            if (dr != DialogResult.OK)
            {
                this.TopMost = true;
                return;
            }
            EventBusManager.Instance.Publish(new DocumentControlModel.DocumentDrawClearEventModel(this.PageType), null);
        }

        private void FrmSlideControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing is always cancelled, so the toolbar survives as a hidden instance. Child
            // forms and any open prompt are closed, and drawing is switched off and broadcast so
            // the document view stops taking pen input.
            e.Cancel = true;
            _frmPage.Close();
            _frmColor.Close();
            Hide();
            if (dialog != null)
            {
                dialog.Close();
                dialog = null;
            }
            if (_dialog1 != null)
            {
                _dialog1.Close();
                _dialog1 = null;
            }
            if (_drawButton != null)
            {
                IsDrawing = false;
                RefreshPenSelectedStatus(_drawButton);
                EventBusManager.Instance.Publish(new DocumentControlModel.DrawPenStatusChangedEventModel(IsDrawing, this.PageType), null);
            }
        }

        /// <summary>
        /// 使用VisibleChanged代替LostFocus，避免多次绘画
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmSlideControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible && penButton != null)
            {
                // On show, re-sends the swatch color so the document view draws with the color the
                // toolbar displays.
                EventBusManager.Instance.Publish(new DocumentControlModel.ImagePenColorChangedEventModel(penButton.BaseColor, this.PageType), null);
            }
            // Drawing follows visibility: showing the toolbar enables the pen, and hiding it
            // disables the pen.
            IsDrawing = this.Visible;
            if (_drawButton != null)
            {
                RefreshPenSelectedStatus(_drawButton);
            }
            EventBusManager.Instance.Publish(new DocumentControlModel.DrawPenStatusChangedEventModel(IsDrawing, this.PageType), null);
            // RefreshPage does nothing while hidden, so this call catches the label up with any
            // page changes made while hidden.
            RefreshPage();
        }
        #region EventBus

        /// <summary>
        /// Each page-carrying event only copies its Page and redraws the label. The event is
        /// returned unchanged.
        /// </summary>
        public SlideControlModel.PageEventModel EventHandle(SlideControlModel.PageEventModel evt)
        {
            currentPage = evt.Page;
            RefreshPage();
            return evt;
        }

        public SlideControlModel.PreviousPageEventModel EventHandle(SlideControlModel.PreviousPageEventModel evt)
        {
            currentPage = evt.Page;
            RefreshPage();
            return evt;
        }

        public SlideControlModel.NextPageEventModel EventHandle(SlideControlModel.NextPageEventModel evt)
        {
            currentPage = evt.Page;
            RefreshPage();
            return evt;
        }

        public PowerPointScreenPagedEventModel EventHandle(PowerPointScreenPagedEventModel evt)
        {
            currentPage = evt.Page;
            RefreshPage();
            return evt;
        }
        /// <summary>
        /// Conversion results for the other page type are ignored, so a PPT toolbar never takes an
        /// image document's total, and vice versa.
        /// </summary>
        public DocumentConvertToImageEventModel EventHandle(DocumentConvertToImageEventModel evt)
        {
            if (evt.PageType != this.PageType)
                return evt;
            fileCount = evt.TotalCount;
            RefreshFileCount();
            return evt;
        }
        #endregion

        private void _frmColor_OnColorChanged(Color obj)
        {
            // penButton exists by now because the picker is opened from the swatch's own cell,
            // which is built in Load.
            penButton.BaseColor = obj;
            EventBusManager.Instance.Publish(new DocumentControlModel.ImagePenColorChangedEventModel(obj, this.PageType), null);
        }

        private void ExitCallback(SlideControlModel.ExitEventModel model, bool bl, Exception ex)
        {
            // Marshals to the UI thread. Close() triggers FormClosing, which hides the form
            // instead of disposing it, and then the annotation state is reset for the next
            // document.
            Invoke(new Action(() =>
            {
                if (_frmPage != null)
                {
                    _frmPage.Close();
                }
                Close();

                AnnotationManager.Instance.ClearStatus();
            }));
        }

        private void PreviousPageCallback(SlideControlModel.PreviousPageEventModel model, bool bl, Exception ex)
        {
            // Only records the page the handler settled on; the label is redrawn by other
            // RefreshPage calls.
            currentPage = model.Page;
        }

        private void NextPagePageCallback(SlideControlModel.NextPageEventModel model, bool bl, Exception ex)
        {
            currentPage = model.Page;
        }

        /// <summary>
        /// Builds a horizontal strip of cells in this order: color, pen, undo, clear, separator,
        /// previous, thumbnails, next, separator, exit. The list's mouse events let the user drag
        /// the whole form.
        /// </summary>
        private DSkinListBox CreateListbox()
        {
            var listBox = new DSkinListBox();
            listBox.MouseDown += ListBox_MouseDown;
            listBox.MouseMove += ListBox_MouseMove;
            listBox.MouseUp += ListBox_MouseUp;
            listBox.SetListBoxScrollBarStyle();
            listBox.Orientation = Orientation.Horizontal;
            var previousBtn = CreateButton("上一页", Type.Previous);
            var pageBtn = CreateButton("缩略图", Type.Page);
            var nextBtn = CreateButton("下一页", Type.Next);
            var exitBtn = CreateButton("退出", Type.Exit);

            var drawBtn = CreateButton("画笔", Type.Draw);
            var reDrawBtn = CreateButton("撤销", Type.DrawRedo);
            var penColorBtn = CreateButton("颜色", Type.PenColor);
            var clearBtn = CreateButton("清空", Type.Clear);
            // Kept for RefreshPenSelectedStatus calls that have no click sender.
            _drawButton = drawBtn;

            var splitPicture = new DuiPictureBox();
            splitPicture.Image = Resources.slidesplit;
            splitPicture.SizeMode = PictureBoxSizeMode.AutoSize;
            // The 25px top margin lowers the separator toward the middle of the 80px-high cells.
            splitPicture.Margin = new Padding(0, 25, 0, 0);
            splitPicture.BackColor = Color.White;

            var splitPicture1 = new DuiPictureBox();
            splitPicture1.Image = Resources.slidesplit;
            splitPicture1.SizeMode = PictureBoxSizeMode.AutoSize;
            splitPicture1.Margin = new Padding(0, 25, 0, 0);
            splitPicture1.BackColor = Color.White;

            listBox.Items.Add(penColorBtn);

            listBox.Items.Add(drawBtn);
            listBox.Items.Add(reDrawBtn);
            listBox.Items.Add(clearBtn);

            listBox.Items.Add(splitPicture);
            listBox.Items.Add(previousBtn);
            listBox.Items.Add(pageBtn);
            listBox.Items.Add(nextBtn);
            listBox.Items.Add(splitPicture1);
            listBox.Items.Add(exitBtn);

            // Lays out the items once, after all of them have been added.
            listBox.LayoutContent();

            penColorBtn.MouseClick += PenColorBtn_MouseClick;

            previousBtn.MouseClick += PreviousBtn_MouseClick;
            pageBtn.MouseClick += PageBtn_MouseClick;
            nextBtn.MouseClick += NextBtn_MouseClick;
            exitBtn.MouseClick += ExitBtn_MouseClick;

            drawBtn.MouseClick += DrawBtn_MouseClick;
            reDrawBtn.MouseClick += DrawRedoBtn_MouseClick;
            clearBtn.MouseClick += ClearBtn_MouseClick;
            return listBox;
        }

        /// <summary>
        /// Builds a 64x80 cell with an icon at y=17 and a caption at y=45. The Page cell shows the
        /// page label instead of an icon, and the PenColor cell shows a 20px round swatch.
        /// </summary>
        private DuiBaseControl CreateButton(string content, Type type)
        {
            var duiBaseControl = new DuiBaseControl();

            duiBaseControl.Width = 64;
            duiBaseControl.Height = 80;
            if (type == Type.Page)
            {
                _pageLabel = new DuiLabel();
                _pageLabel.Font = new Font("微软雅黑", 14);
                _pageLabel.ForeColor = Color.White;
                _pageLabel.AutoSize = true;
                duiBaseControl.Controls.Add(_pageLabel);
            }
            else if (type == Type.PenColor)
            {
                penButton = new DuiButton();
                penButton.Radius = 20;
                penButton.Width = penButton.Height = 20;
                penButton.Location = new Point((duiBaseControl.Width - penButton.Width) / 2, (duiBaseControl.Height - penButton.Height) / 2);
                penButton.IsPureColor = true;
                penButton.BaseColor = Color.Red;
                // The final position puts the swatch in line with the icons: x = (64 - 20) / 2 =
                // 22, y = 17.
                penButton.Location = new Point((duiBaseControl.Width - penButton.Width) / 2, 17);
                penButton.ShowBorder = false;
                duiBaseControl.Controls.Add(penButton);
            }
            else
            {
                var pictureBox = new DuiPictureBox();
                pictureBox.Image = getImage(type);
                if (type == Type.Exit)
                    pictureBox.Width = pictureBox.Height = 24;
                else
                {
                    pictureBox.Width = 24;
                    pictureBox.Height = 24;
                }
                pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
                // Centers the 24px icon horizontally: (64 - 24) / 2 = 20.
                pictureBox.Location = new Point((duiBaseControl.Width - pictureBox.Width) / 2, 17);
                duiBaseControl.Controls.Add(pictureBox);
            }

            var label = new DuiLabel();
            label.Text = content;
            label.Font = new Font("微软雅黑", 10);
            label.ForeColor = Color.White;
            label.AutoSize = true;
            duiBaseControl.Controls.Add(label);
            // Centered using the label's auto-sized width, which is why it is positioned after the
            // text is set. A 30px caption lands at x = 17.
            label.Location = new Point((duiBaseControl.Width - label.Width) / 2, 45);
            return duiBaseControl;
        }

        /// <summary>
        /// The page number is the file's one-based position among all files in its folder, ordered
        /// by creation time, so the third-oldest file is page 3. A file that is not found publishes
        /// nothing.
        /// </summary>
        public void SetSelectedFullName(string fullName)
        {
            var list = new DirectoryInfo(Path.GetDirectoryName(fullName)).GetFiles().OrderBy(p => p.CreationTime).ToList();
            var file = list.SingleOrDefault(p => p.FullName == fullName);
            if (file != null)
            {
                var index = list.IndexOf(file);
                EventBusManager.Instance.Publish(new SlideControlModel.PageEventModel(this.DocumentName, index + 1, this.PageType), null);
            }
        }


        /// <summary>
        /// Marshals through Invoke so callers off the UI thread can hide the toolbar and the page
        /// panel.
        /// </summary>
        public void HideForm()
        {
            this.Invoke(new Action(() =>
            {
                _frmPage.Visible = false;
                this.Visible = false;
            }));
        }

        public void HidePageForm()
        {
            this.Invoke(new Action(() =>
            {
                _frmPage.Visible = false;
            }));
        }

        /// <summary>
        /// Puts the page form above other windows (or lets it go under them).
        /// </summary>
        public void SetTopMostFrmPage(bool topMost)
        {
            _frmPage.TopMost = topMost;
        }

        /// <summary>
        /// 设置课件名称
        /// </summary>
        public void SetDocumentName(string name)
        {
            DocumentName = name;
            _frmPage.DocumentName = name;
        }

        /// <summary>
        /// Page and PenColor never reach this method because CreateButton builds their content
        /// separately, so null is returned only for those two cases.
        /// </summary>
        private Image getImage(Type type)
        {
            switch (type)
            {
                case Type.Previous:
                    return Resources.leftArrowEnable;
                case Type.Next:
                    return Resources.rightArrowEnable;
                case Type.Exit:
                    return Resources.slideClose;
                case Type.Draw:
                    return Resources.slidepen;
                case Type.DrawRedo:
                    return Resources.slideredo;
                case Type.Clear:
                    return Resources.slideclear;
                default:
                    return null;
            }
        }

        private static object _lock = new object();
        /// <summary>
        /// Skips the update while hidden, because VisibleChanged refreshes on show. The label is
        /// re-centered in the 64px cell after each change: a 40px "3/12" lands at x = 12, y = 18.
        /// Errors, including a label not built yet, are swallowed.
        /// </summary>
        private void RefreshPage()
        {
            if (!Visible)
                return;

            this.Invoke(new Action(() =>
            {
                try
                {
                    _pageLabel.Text = string.Format("{0}/{1}", currentPage, fileCount);
                    _pageLabel.Location = new Point((64 - _pageLabel.Width) / 2, 18);
                }
                catch (Exception)
                {
                }
            }));
        }

        /// <summary>
        /// Same redraw as RefreshPage, triggered when the total page count changes.
        /// </summary>
        private void RefreshFileCount()
        {
            if (!Visible)
                return;
            this.Invoke(new Action(() =>
            {
                try
                {
                    _pageLabel.Text = string.Format("{0}/{1}", currentPage, fileCount);
                    _pageLabel.Location = new Point((64 - _pageLabel.Width) / 2, 18);
                }
                catch (Exception)
                {
                }
            }));
        }
        private void RefreshPageControlLocation()
        {
            // Restores the normal window state first so that the location set next takes effect.
            _frmPage.WindowState = FormWindowState.Normal;
            // Pins the panel 8px in from the right edge of the working area and 5px from the top.
            var x = Screen.PrimaryScreen.WorkingArea.Width - _frmPage.Width - 8;
            _frmPage.Location = new Point(x, 5);
            _frmPage.RefreshWidthHeight();
        }

        /// <summary>
        /// Switches a cell's icon and caption between the active look (active pen icon, blue text)
        /// and the plain look, based on IsDrawing.
        /// </summary>
        private void RefreshPenSelectedStatus(DuiBaseControl control)
        {
            foreach (var item in control.Controls)
            {
                if (item is DuiPictureBox)
                {
                    (item as DuiPictureBox).Image = IsDrawing ? Resources.slidepenactive : Resources.slidepen;
                }
                else if (item is DuiLabel)
                {
                    (item as DuiLabel).ForeColor = IsDrawing ? Color.FromArgb(98, 180, 251) : Color.White;
                }
            }
        }

        bool isMouseDown = false;

        /// <summary>
        /// The cursor position inside the list when the button was pressed. Dragging keeps this
        /// point under the cursor.
        /// </summary>
        Point mPreviousPoint;

        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The new location is the current form location plus the cursor's offset from the
                // grab point. For example, a form at (1000, 900) grabbed at (50, 40) with the
                // cursor now at (70, 30) moves to (1020, 890), then is clamped so the form stays
                // inside the working area.
                Point location = new Point(this.Location.X + e.X - mPreviousPoint.X, this.Location.Y + e.Y - mPreviousPoint.Y);
                if (location.X < 0)
                {
                    location.X = 0;
                }
                else if (location.X > Screen.PrimaryScreen.WorkingArea.Width - Width)
                {
                    location.X = Screen.PrimaryScreen.WorkingArea.Width - Width;
                }
                if (location.Y < 0)
                {
                    location.Y = 0;
                }
                else if (location.Y > Screen.PrimaryScreen.WorkingArea.Height - Height)
                {
                    location.Y = Screen.PrimaryScreen.WorkingArea.Height - Height;
                }

                Location = location;
            }
        }

        private void ListBox_MouseUp(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
        }

        private void ListBox_MouseDown(object sender, MouseEventArgs e)
        {
            //鼠标按下，设置移动标记为真
            mPreviousPoint = new Point(e.X, e.Y);
            isMouseDown = true;
        }

        //导出批注到桌面 回调
        private void CopyFileToDesktopCallback(Data.Dto.Models.GetCourseFileInfo model, bool bl, Exception ex)
        {
            // The exported annotation file is named after the course file's title without its
            // extension, so "Lesson1.pptx" becomes "Lesson1".
            var filename = System.IO.Path.GetFileNameWithoutExtension(model.Title);

            AnnotationManager.Instance.ExportToDesktop(DocumentName, filename);

        }
    }
}
