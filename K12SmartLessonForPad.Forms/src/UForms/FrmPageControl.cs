/*
 * Shows a semi-transparent side panel that lists page thumbnails of a converted document and keeps
 * them in step with page navigation through the event bus. The constructor subscribes to
 * conversion-progress events, which either append thumbnails one by one or load a whole folder. It
 * also subscribes to page-change events, which update the "current/total" header and highlight the
 * matching row. Clicking a row highlights it and publishes a page event carrying that row's
 * number. The row counter index, fileCount, lastDir and the picture-box list are shared by the
 * incremental path and the folder reload. Closing only hides the form and empties its list.
 */
using DSkin.DirectUI;
using DSkin.Forms;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UForms
{
    public partial class FrmPageControl : DSkinForm, IEventHandler<PageEventModel>, IEventHandler<NextPageEventModel>, IEventHandler<PreviousPageEventModel>, K12SmartLessonForPad.EventBus.IEventHandler<DocumentConvertToImageEventModel>
    {
        /// <summary>
        /// Holds a header row first, then one row per page, so the number of page rows is
        /// Items.Count - 1.
        /// </summary>
        private DSkin.Controls.DSkinListBox mListbox;
        /// <summary>
        /// Label of the most recently created header. freshHeader writes to it, so it has to be the
        /// label of the header currently in the list.
        /// </summary>
        private DSkin.DirectUI.DuiLabel mheader;
        /// <summary>
        /// Last mouse position seen while dragging. Only the sign of the Y change against this
        /// point is used.
        /// </summary>
        private Point prevLocation = new Point(0, 0);
        private bool IsPress;
        /// <summary>
        /// The 1-based page shown in the header and highlighted in the list.
        /// </summary>
        private int currentPage = 1;
        /// <summary>
        /// The 1-based number of the next row to create. LoadItems and AddItem both advance it, and
        /// Clear and the visibility reload reset it to 1.
        /// </summary>
        private int index = 1;

        /// <summary>
        /// Every thumbnail picture box that has been created, kept so ClearPictureBox can dispose
        /// their images.
        /// </summary>
        List<DuiPictureBox> mPictureBoxs = new List<DuiPictureBox>();

        /// <summary>
        /// The last highlighted picture box and label, so setSelected can undo their highlight.
        /// </summary>
        private DSkin.DirectUI.DuiPictureBox previousSelectedPictureBox;
        private DSkin.DirectUI.DuiLabel previousSelectedDuiLabel;
        /// <summary>
        /// Total pages, taken from the conversion event or from the files counted in LoadItems.
        /// </summary>
        private int fileCount;
        /// <summary>
        /// Conversion events of any other type are ignored, and page events published on click
        /// carry this type.
        /// </summary>
        private PageType pageType;
        /// <summary>
        /// True while a row click is being handled, which makes scollToListItem skip scrolling.
        /// </summary>
        private bool isItemClick;

        /// <summary>
        /// Folder of the latest converted image, used to rebuild the rows when the panel is shown.
        /// </summary>
        private string lastDir = String.Empty;

        public string DocumentName { get; set; } = String.Empty;
        /// <summary>
        /// Subscribes this form to four event types on the shared bus. The handlers do their UI
        /// work through Invoke.
        /// </summary>
        public FrmPageControl(PageType type)
        {
            InitializeComponent();
            this.pageType = type;
            this.Load += FrmPageControl_Load;
            this.FormClosing += FrmPageControl_FormClosing;
            EventBusManager.Instance.Subscribe<NextPageEventModel>(this);
            EventBusManager.Instance.Subscribe<PreviousPageEventModel>(this);
            // The cast picks which handler interface is registered, because the form implements
            // several.
            EventBusManager.Instance.Subscribe(this as K12SmartLessonForPad.EventBus.IEventHandler<PageEventModel>);
            EventBusManager.Instance.Subscribe(this as K12SmartLessonForPad.EventBus.IEventHandler<DocumentConvertToImageEventModel>);
        }



        private void FrmPageControl_Load(object sender, EventArgs e)
        {
            this.BackColor = Color.FromArgb(150, Color.Black);
            this.Radius = 10;
            // The width is the 160-pixel thumbnail plus 48 on each side (256). The height leaves
            // 100 pixels of the working area free, and Left leaves an 8-pixel margin at the right
            // edge.
            this.Width = 160 + 48 + 48;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height - 100;
            this.Left = Screen.PrimaryScreen.WorkingArea.Width - this.Width - 8;
            this.Top = 0;
            this.TopMost = true;
            mListbox = CreateListbox();
            this.Controls.Add(mListbox);
            // The list starts with this header row. Its placeholder text is replaced once
            // freshHeader runs.
            var header = CreateHeader(string.Format("{0}/{1}", 1, 1));
            mListbox.Items.Add(header);

            this.VisibleChanged += FrmPageControl_VisibleChanged;
        }


        private void FrmPageControl_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible)
            {
                try
                {
                    LoggerManager.LogInstance.Info("[FrmPageControl]当前图片文件夹路径:" + this.lastDir);
                    // If the expected count differs from the rows present (header excluded), the
                    // list is rebuilt from lastDir. Example: fileCount 12 with the header plus 8
                    // rows gives 12 != 8, so it reloads.
                    if (this.fileCount != this.mListbox.Items.Count - 1)
                    {
                        LoggerManager.LogInstance.Info("[FrmPageControl]当前图片未加载,重新加载");
                        this.mListbox.Items.Clear();
                        mListbox.Items.Add(CreateHeader(""));
                        // Restarting at 1 makes LoadItems create every row from page 1 upward.
                        this.index = 1;
                        this.LoadItems(this.lastDir);
                        this.freshHeader();
                        // LoadItems highlights page 1, so the current page is highlighted again
                        // afterwards.
                        this.refreshSelectedItem(currentPage);
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }
        }

        private DSkin.Controls.DSkinListBox CreateListbox()
        {
            // The scrollbar is hidden; scrolling is done by the drag handlers.
            var listbox = new DSkin.Controls.DSkinListBox() { ShowScrollBar = false, Width = this.Width, Height = this.Height };
            listbox.MouseMove += MListBox_MouseMove;
            listbox.MouseDown += MListBox_MouseDown;
            listbox.MouseUp += MListBox_MouseUp;
            return listbox;
        }
        /// <summary>
        /// Builds a 110-high row tagged with its 1-based page number. The picture box must be child
        /// 0 and the number label child 1, because setSelected reads them by position.
        /// </summary>
        private DuiBaseControl CreateListItem(int index, string fullName)
        {
            var listitem = new DuiBaseControl()
            {
                BackColor = Color.Transparent,
                Width = this.Width,
                Height = 110,
                Tag = index
            };
            var picturebox = new DuiPictureBox();

            picturebox.Width = 160;
            // A 16:9 thumbnail: 160 × 90.
            picturebox.Height = 160 * 9 / 16;
            picturebox.Location = new Point(53, 0);
            picturebox.SizeMode = PictureBoxSizeMode.StretchImage;
            picturebox.Image = getImageFromFile(fullName);
            listitem.Controls.Add(picturebox);
            mPictureBoxs.Add(picturebox);
            var idlabel = new DuiLabel();
            idlabel.Text = index + ".";
            idlabel.AutoSize = true;
            idlabel.ForeColor = Color.White;
            idlabel.Font = new Font("微软雅黑", 12f);
            listitem.Controls.Add(idlabel);
            // Aligns the bottom of the number with the thumbnail's bottom edge at 90.
            idlabel.Location = new Point(20, picturebox.Height - idlabel.Height);

            return listitem;
        }
        /// <summary>
        /// Builds the 46-high header row and replaces mheader with its new label, so later header
        /// updates go to the newest header.
        /// </summary>
        private DuiBaseControl CreateHeader(string title)
        {
            var header = new DuiBaseControl();
            header.Width = this.Width;
            header.Height = 46;
            mheader = new DuiLabel();
            mheader.Text = title;
            mheader.AutoSize = true;
            mheader.TextAlign = ContentAlignment.MiddleCenter;
            mheader.Width = header.Width;
            mheader.ForeColor = Color.White;
            mheader.Font = new Font("微软雅黑", 12f);
            mheader.Location = new Point((header.Width - mheader.Width) / 2, (header.Height - mheader.Height) / 2);
            header.Controls.Add(mheader);
            return header;
        }

        /// <summary>
        /// A close request hides the panel and empties its list instead of disposing it, so the bus
        /// subscriptions remain.
        /// </summary>
        private void FrmPageControl_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = true;
            this.Visible = false;
            this.Clear();
        }
        private void Item_MouseClick(object sender, DuiMouseEventArgs e)
        {
            try
            {
                this.isItemClick = true;
                // Tag holds the page number set in CreateListItem; a non-control sender is
                // ignored.
                if (!(sender is DuiBaseControl sd))
                {
                    return;
                }
                this.setSelected(sd);
                // This form also handles PageEventModel. If the bus delivers the event back
                // synchronously, isItemClick is still true, so the row is highlighted but the list
                // is not scrolled.
                var evt = new PageEventModel(DocumentName, (int)sd.Tag, pageType);
                evt.PageHandled = false;
                EventBusManager.Instance.Publish<PageEventModel>(evt);
                this.isItemClick = false;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
        /// <summary>
        /// The three page handlers share one shape: store the page, update the header, then
        /// highlight and scroll on the UI thread.
        /// </summary>
        public NextPageEventModel EventHandle(NextPageEventModel evt)
        {
            currentPage = evt.Page;
            this.freshHeader();
            this.Invoke(new Action(() => {
                this.refreshSelectedItem(currentPage);
            }));

            return evt;
        }
        public PreviousPageEventModel EventHandle(PreviousPageEventModel evt)
        {
            currentPage = evt.Page;
            this.freshHeader();
            this.Invoke(new Action(() => {
                this.refreshSelectedItem(currentPage);
            }));
            return evt;
        }
        public PageEventModel EventHandle(PageEventModel evt)
        {
            currentPage = evt.Page;
            this.freshHeader();
            this.Invoke(new Action(() => {
                this.refreshSelectedItem(currentPage);
            }));
            return evt;
        }

        public DocumentConvertToImageEventModel EventHandle(DocumentConvertToImageEventModel evt)
        {
            LoggerManager.LogInstance.Info("[PageControl]监测到文件转换结束,当前路径为:" + evt.FullName+" 类型:"+evt.PageType.ToString());

            // Only conversions of this panel's page type are shown.
            if (evt.PageType != pageType)
            {
                return evt;
            }

            fileCount = evt.TotalCount;
            // An empty FullName keeps the previous folder.
            if (!String.IsNullOrEmpty(evt.FullName))
            {
                lastDir = System.IO.Path.GetDirectoryName(evt.FullName);
            }

            // Images before the last one are appended as they arrive. For the last image, a list
            // holding only the header means earlier images were not added, so the whole folder is
            // loaded; otherwise the last image is appended like the rest. Example: Index 5 of 5
            // with only the header present loads all five files.
            if (evt.Index != evt.TotalCount)
            {
                this.Invoke(new Action(() => { this.AddItem(evt.FullName); }));
            }
            else
            {
                this.Invoke(new Action(() => {
                    if (mListbox.Items.Count <= 1)
                    {
                        string dir = Path.GetDirectoryName(evt.FullName);
                        this.LoadItems(dir);
                    }
                    else
                    {
                        this.AddItem(evt.FullName);
                    }
                }));
            }
            return evt;
        }


        #region 拖拽
        /// <summary>
        /// Scroll-bar units moved per mouse-move event during a drag, whatever distance the pointer
        /// actually moved.
        /// </summary>
        int Step { get; set; } = 100;
        private void MListBox_MouseDown(object sender, MouseEventArgs e)
        {
            IsPress = true;
        }
        private void MListBox_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (!IsPress)
                {
                    return;
                }
                if (e.Location == prevLocation)
                {
                    return;
                }
                var gap = e.Location.Y - prevLocation.Y;
                // Dragging down (positive gap) scrolls up, and dragging up scrolls down, like
                // touch scrolling. Example: Value 300 with a downward move gives 200.
                var currentScollPosition = this.mListbox.InnerScrollBar.Value + (gap > 0 ? -1 * Step : Step);

                this.mListbox.InnerScrollBar.Value = currentScollPosition;
                // The list's own Value is a 0–1 fraction of the scroll maximum, kept in step with
                // the raw scroll-bar value.
                mListbox.Value = (double)currentScollPosition / (double)mListbox.InnerScrollBar.Maximum;
                prevLocation = e.Location;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
        private void MListBox_MouseUp(object sender, MouseEventArgs e)
        {
            IsPress = false;
        }
        #endregion

        /// <summary>
        /// Static, so it is shared by all instances. LoadItems and AddItem both take it, so their
        /// updates to index and the list do not interleave.
        /// </summary>
        private static object _lock = new object();
        private void LoadItems(string dirName)
        {
            lock (_lock)
            {
                try
                {
                    DirectoryInfo dir = new DirectoryInfo(dirName);
                    // A file counts as a page only if its name without extension parses as an
                    // integer. Pages are ordered by creation time, not by that number.
                    var files = dir.GetFiles().OrderBy(p => p.CreationTime).Where(p =>
                    {
                        try
                        {
                            var fileName = Path.GetFileNameWithoutExtension(p.FullName);
                            int result = 0;
                            return int.TryParse(fileName, out result);

                        }
                        catch (Exception)
                        {
                            return false;
                        }
                    }).ToList();

                    fileCount = files.Count();
                    // Rows are created starting from index, so rows already in the list are not
                    // added twice. Example: index 4 with 6 files adds rows 4, 5 and 6; index 7
                    // adds nothing.
                    if (index > fileCount)
                    {
                        return;
                    }

                    while (index <= files.Count())
                    {
                        FileInfo file = files[index - 1];
                        var listitem = CreateListItem(index, file.FullName);

                        // Page 1 is highlighted as soon as it is created.
                        if (index == 1)
                        {
                            this.setSelected(listitem);
                        }
                        listitem.MouseClick += Item_MouseClick;
                        mListbox.Items.Add(listitem);
                        index++;
                    }

                    mListbox.LayoutContent();
                    this.freshHeader();
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }
        }

        private void AddItem(string fullName)
        {
            lock (_lock)
            {
                try
                {
                    Console.WriteLine(fullName);
                    // index is used and then advanced, so successive calls number rows 1, 2, 3 in
                    // arrival order.
                    var listitem = CreateListItem(index++, fullName);
                    if ((int)listitem.Tag == 1)
                    {
                        this.setSelected(listitem);
                    }
                    listitem.MouseClick += Item_MouseClick;
                    mListbox.Items.Add(listitem);

                    mListbox.LayoutContent();
                    this.freshHeader();
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }
        }

        /// <summary>
        /// Removes the previous highlight, then gives the row's picture box a 2-pixel blue border
        /// and turns its number blue. It remembers both so the next call can undo them.
        /// </summary>
        private void setSelected(DuiBaseControl duiBase)
        {
            try
            {
                if (duiBase == null)
                {
                    return;
                }

                if (previousSelectedPictureBox != null)
                {
                    (previousSelectedPictureBox as DuiBaseControl).ShowBorder = false;
                }
                if (previousSelectedDuiLabel != null)
                {
                    (previousSelectedDuiLabel as DuiBaseControl).ForeColor = Color.White;
                }


                var dpictureBox = duiBase.Controls[0] as DuiPictureBox;
                dpictureBox.ShowBorder = true;
                dpictureBox.Borders.AllColor = Color.Blue;
                dpictureBox.Borders.AllWidth = 2;
                var duiLabel = duiBase.Controls[1] as DuiLabel;
                duiLabel.ForeColor = Color.Blue;

                previousSelectedPictureBox = dpictureBox;
                previousSelectedDuiLabel = duiLabel;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
        /// <summary>
        /// Finds the first row whose Tag equals the page, then highlights it and scrolls to it. The
        /// header has no Tag and is skipped. If no row matches, nothing changes.
        /// </summary>
        private void refreshSelectedItem(int index)
        {
            try
            {
                foreach (var item in this.mListbox.Items)
                {
                    if (!(item is DuiBaseControl control) || control.Tag == null)
                    {
                        continue;
                    }
                    if ((int)control.Tag == index)
                    {
                        this.setSelected(control);
                        this.scollToListItem(index);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// Within 5 pages of the end it jumps to the bottom; otherwise it scrolls to the page's
        /// fraction of the total. Example: page 3 of 20 gives 2/20 = 0.1, while page 16 of 20 gives
        /// 20-16 = 4 ≤ 5, so it scrolls to the end.
        /// </summary>
        private void scollToListItem(int index)
        {
            if (this.isItemClick)
            {
                return;
            }
            if (fileCount - index <= 5)
            {
                this.mListbox.Value = 1;
                return;
            }
            this.mListbox.Value = (double)(index - 1) / (double)fileCount;
        }
        /// <summary>
        /// Sets the text to "currentPage/fileCount", then recenters the auto-sized label in the
        /// 46-high header.
        /// </summary>
        private void freshHeader()
        {
            this.Invoke(new Action(() => {
                this.mheader.Text = string.Format("{0}/{1}", currentPage, fileCount);
                this.mheader.Location = new Point((this.Width - mheader.Width) / 2, (46 - mheader.Height) / 2);
            }));
        }

        /// <summary>
        /// Copies the file into a 160 × 90 bitmap and disposes the loaded original, so the image
        /// file is not kept open. If loading fails it returns null, which leaves the thumbnail
        /// blank.
        /// </summary>
        private Image getImageFromFile(string fullName)
        {
            try
            {
                var tmpV = Image.FromFile(fullName);
                var img = new Bitmap(tmpV, new Size(160, 160 * 9 / 16));
                tmpV.Dispose();
                return img;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                return null;
            }
        }
        /// <summary>
        /// Repeats the sizing from Load but leaves the position unchanged.
        /// </summary>
        public void RefreshWidthHeight()
        {
            this.Width = 160 + 48 + 48;
            this.Height = Screen.PrimaryScreen.WorkingArea.Height - 100;
        }
        /// <summary>
        /// Resets page and numbering to 1, disposes the thumbnail images and leaves only a new
        /// empty header, which becomes the label freshHeader updates. fileCount and lastDir are
        /// kept, so when a nonzero count no longer matches the rows the next show rebuilds the list
        /// from lastDir.
        /// </summary>
        public new void Clear()
        {
            currentPage = 1;
            index = 1;
            this.Invoke(new Action(()=> {
                ClearPictureBox();
                this.mListbox.Items.Clear();
                mListbox.Items.Add(CreateHeader(""));
            }));


        }

        /// <summary>
        /// Errors while disposing an image, such as a null image from a failed load, are ignored,
        /// so every box is still processed before the list is emptied.
        /// </summary>
        private void ClearPictureBox()
        {
            mPictureBoxs.ForEach(p =>
            {
                try
                {
                    p.Image.Dispose();
                }
                catch (Exception)
                {

                }
            });
            mPictureBoxs.Clear();
        }
    }
}
