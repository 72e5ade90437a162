/*
 * Base dialog for the activation windows: a borderless, shadowed 426×294 form with a coloured
 * header strip and a white body panel, both built when the form loads. Subclasses fill the areas
 * by overriding CreateHeaderControl and CreateBodyControl, and can read the activation models
 * passed in through the two SetActivateModel overloads. Setting Title updates and recentres the
 * header label. Pressing, dragging and releasing the left button on the header moves the whole
 * window, using a shared last-position field and a flag.
 */
using DSkin.Forms;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.PlatformModels;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace K12SmartLessonForPad.Forms.FrmPage.FrmActivate
{
    public class FrmActivateBaseFormClass : DSkinForm
    {
        /// <summary>
        /// Kept separately from the label text because CreateHeaderControl replaces headerLabel,
        /// and this value is what carries a title set earlier onto the new label.
        /// </summary>
        String title;

        /// <summary>
        /// 矩形标题高度
        /// </summary>
        int HeaderPanelHeight = 50;

        /// <summary>
        /// 矩框标题
        /// </summary>
        protected DSkin.Controls.DSkinLabel headerLabel = new DSkin.Controls.DSkinLabel();
        /// <summary>
        /// 当前位置
        /// </summary>
        Point currentPosition;

        /// <summary>
        /// 是否移动中
        /// </summary>
        bool isMouseDown;

        /// <summary>
        /// With no system buttons or caption, the header's close picture and drag handlers are the
        /// only built-in way to close or move the window.
        /// </summary>
        public FrmActivateBaseFormClass()
        {
            Width = 426;
            Height = 294;
            DrawIcon = false;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            ShowSystemButtons = false;
            Text = "";

            ShadowColor = Color.FromArgb(150, 0, 0, 0);
            ShadowWidth = 10;
            ShowShadow = true;
            Radius = 5;
            // Subscribed in the base constructor, so this handler runs before any Load handler a
            // subclass adds in its own constructor; subclass handlers therefore see the header and
            // body already built.
            this.Load += FrmActivateInput_Load;
        }

        private void FrmActivateInput_Load(object sender, EventArgs e)
        {
            // Header first, so its CreateHeaderControl replaces headerLabel before any later Title
            // assignment reaches it.
            CreateHeaderPanel();
            CreateBodyPanel();
        }

        /// <summary>
        /// 标题名称
        /// </summary>
        public String Title
        {
            get
            {
                return title;
            }
            set
            {
                // Before Load this writes to the initial label, which CreateHeaderControl later
                // discards; the stored title is what survives.
                this.title = value;
                this.headerLabel.Text = this.title;
                SetTitleLocation();
            }
        }

        /// <summary>
        /// 激活码授权
        /// </summary>
        public ActivateModel ActivateModel { get; protected set; }

        /// <summary>
        /// 平台激活
        /// </summary>
        public CloudActivateModel CloudActivateModel { get; protected set; }


        /// <summary>
        /// 激活码授权数据
        /// </summary>
        /// <param name="activateModel"></param>
        public virtual void SetActivateModel(ActivateModel activateModel)
        {
            // Virtual so a subclass can react when the model arrives; the base only stores it.
            this.ActivateModel = activateModel;
        }

        /// <summary>
        /// 平台激活数据
        /// </summary>
        /// <param name="activateModel"></param>
        public virtual void SetActivateModel(CloudActivateModel activateModel)
        {
            // Stored in a separate property from the code-based model, so both can be set
            // independently.
            this.CloudActivateModel = activateModel;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        /// <summary>
        /// 创建标题栏
        /// </summary>
        protected void CreateHeaderPanel()
        {
            var headerPanel = new DSkin.Controls.DSkinPanel();
            headerPanel.BackColor = Color.FromArgb(82, 167, 251);
            // Spans the full form width so the whole top strip acts as a drag handle.
            headerPanel.Width = base.Width;
            headerPanel.Height = HeaderPanelHeight;
            headerPanel.Location = new Point(0, 0);
            headerPanel.MouseDown += Header_MouseDown;
            headerPanel.MouseMove += Header_MouseMove;
            headerPanel.MouseUp += Header_MouseUp;
            // Added to the form before CreateHeaderControl runs, so overrides receive a panel that
            // is already placed.
            base.Controls.Add(headerPanel);
            CreateHeaderControl(headerPanel);
        }

        /// <summary>
        /// 创建body 版块
        /// </summary>
        protected void CreateBodyPanel()
        {
            var bodyPanel = new DSkin.Controls.DSkinPanel();
            bodyPanel.BackColor = Color.White;
            // With the default size this is 294 - 50 = 244 pixels.
            bodyPanel.Height = base.Height - this.HeaderPanelHeight;
            bodyPanel.Width = base.Width;
            // The 50 matches HeaderPanelHeight and is written separately, so both must change
            // together.
            bodyPanel.Location = new Point(0, 50);

            base.Controls.Add(bodyPanel);
            CreateBodyControl(bodyPanel);
        }

        /// <summary>
        /// 标题区创建控件
        /// </summary>
        /// <param name="header"></param>
        protected virtual void CreateHeaderControl(DSkin.Controls.DSkinPanel header)
        {
            var pb = new PictureBox();
            pb.Cursor = Cursors.Hand;
            // Placed near the right edge of the 426-pixel header and vertically centred: (50 - 19)
            // / 2 is about 16.
            pb.Location = new Point(388, 16);
            pb.Image = Properties.Resources.close;
            pb.Width = pb.Height = 19;
            pb.Click += LbClose_Click;
            header.Controls.Add(pb);
             // Replaces the label created at field initialisation; the earlier instance is never
             // added to any panel.
             headerLabel = new DSkin.Controls.DSkinLabel();
            headerLabel.Font = new Font("微软雅黑", 13.5F);
            headerLabel.Text = this.title;
            headerLabel.ForeColor = Color.White;
            headerLabel.AutoSize = true;
            headerLabel.TextAlign = ContentAlignment.MiddleCenter;
            header.Controls.Add(headerLabel);
            // Called after AutoSize has sized the label to its text, so centring uses the real
            // width.
            SetTitleLocation();
        }

        /// <summary>
        /// 点击关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LbClose_Click(object sender, EventArgs e)
        {
            // Closes without setting a DialogResult.
            base.Close();
        }

        /// <summary>
        /// 内容区创建控件
        /// </summary>
        /// <param name="body"></param>
        protected virtual void CreateBodyControl(DSkin.Controls.DSkinPanel body)
        {

        }

        /// <summary>
        /// 设置标题位置
        /// </summary>
        private void SetTitleLocation()
        {
            // Centres on the form width, e.g. a 100-pixel label on a 426-pixel form gets x = (426
            // - 100) / 2 = 163.
            headerLabel.Location = new Point((base.Width - headerLabel.Width) / 2, (HeaderPanelHeight - headerLabel.Height) / 2);
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Screen coordinates are stored rather than e.Location, because the panel moves
                // with the form and its local coordinates would shift under the cursor.
                currentPosition = Control.MousePosition;
                isMouseDown = true;
            }
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // Only the movement since the last event is applied, e.g. a cursor going from
                // (500,300) to (510,295) moves the form by (10,-5).
                var offcet = new Point(Control.MousePosition.X - currentPosition.X, Control.MousePosition.Y - currentPosition.Y);
                currentPosition = Control.MousePosition;
                // Updating currentPosition first keeps each offset incremental, so steps never add
                // up twice.
                base.Location = new Point(this.Location.X + offcet.X, this.Location.Y + offcet.Y);
            }
        }

        /// <summary>
        /// 鼠标弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Header_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = false;
                // Reset so a later move without a fresh left-button press applies no stale offset.
                currentPosition = new Point();
            }
        }
    }
}
