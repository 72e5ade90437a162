using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// 消息提示框：标题栏显示 title，正文显示 header（大字）与 message（说明）。
    /// 确定返回 OK，取消返回 Cancel，右上角关闭返回 Abort。
    /// </summary>
    public partial class FrmMessageBox : DSkin.Forms.DSkinForm
    {
        /// <summary>
        /// 按钮类型。OkOrCancel 与 OKCancel 是同一种（确定、取消两个按钮），
        /// 调用方两个名字都在用。
        /// </summary>
        public enum MessageboxType
        {
            OK,
            OKCancel,
            OkOrCancel = OKCancel
        }

        private MessageboxType mType;
        private string mTitle;
        private string mHeader;
        private string mMessage;
        private string mCancelText;
        private string mConfirmText;
        private Color? mHeaderColor;

        #region 初始化窗口

        public FrmMessageBox(string title, string header, string message, MessageboxType type)
        {
            InitializeComponent();
            mType = type;
            mTitle = title;
            mHeader = header;
            mMessage = message;
            Load += FrmMessageBox_Load;
        }

        public FrmMessageBox(string title, string header, string message, string cancelText, string confirmText, MessageboxType type) : this(title, header, message, type)
        {
            mCancelText = cancelText;
            mConfirmText = confirmText;
        }

        #endregion

        #region 窗口载入

        private void FrmMessageBox_Load(object sender, EventArgs e)
        {
            var BtnOk = CreateButton();
            BtnOk.BaseColor = Models.StyleConstants.ButtonBlueColor;
            BtnOk.ButtonBorderColor = Models.StyleConstants.ButtonBlueColor;
            BtnOk.ForeColor = Color.White;
            BtnOk.Click += BtnOk_Click;
            int top = this.dSkinPanel.Height - 20 - BtnOk.Height;
            if (mType == MessageboxType.OK)
            {
                // 只有一个按钮时为白底灰字，居中
                BtnOk.BaseColor = Color.White;
                BtnOk.ForeColor = Models.StyleConstants.TextGreyColor;
                BtnOk.ButtonBorderColor = Models.StyleConstants.ButtonBorderColor;
                BtnOk.Text = string.IsNullOrWhiteSpace(mConfirmText) ? "我知道了" : mConfirmText;
                BtnOk.Location = new Point((this.Width - BtnOk.Width) / 2, top);
            }
            else
            {
                var BtnCancel = CreateButton();
                BtnCancel.BaseColor = Color.White;
                BtnCancel.ButtonBorderColor = Color.Gray;
                BtnCancel.ForeColor = Color.Black;
                BtnCancel.Text = string.IsNullOrWhiteSpace(mCancelText) ? "取消" : mCancelText;
                BtnCancel.Location = new Point(40, top);
                BtnCancel.Click += BtnCancel_Click;
                this.dSkinPanel.Controls.Add(BtnCancel);
                BtnOk.Text = string.IsNullOrWhiteSpace(mConfirmText) ? "确定" : mConfirmText;
                BtnOk.Location = new Point(this.Width - 40 - BtnOk.Width, top);
            }
            this.dSkinPanel.Controls.Add(BtnOk);
            this.DoubleClickMaximized = false;
            lbTitle.Text = mTitle;
            lbHeader.Text = mHeader;
            lbMessage.Text = mMessage;
            if (mHeaderColor.HasValue)
            {
                lbHeader.ForeColor = mHeaderColor.Value;
            }
        }

        private static DSkin.Controls.DSkinButton CreateButton()
        {
            var button = new DSkin.Controls.DSkinButton();
            button.IsPureColor = true;
            button.Size = new Size(140, 45);
            button.ButtonBorderWidth = 1;
            button.Radius = 40;
            button.TextInnerPadding = new Padding(0, 5, 0, 0);
            button.Font = new Font("微软雅黑", 12);
            return button;
        }

        #endregion

        #region 按钮

        private void BtnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }

        #endregion

        /// <summary>
        /// 3秒后自动关闭
        /// </summary>
        public void SetAutoClose()
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                try
                {
                    System.Threading.Thread.Sleep(3000);
                    if (!this.IsDisposed)
                    {
                        this.Invoke(new Action(() =>
                        {
                            this.Close();
                        }));
                    }
                }
                catch (Exception)
                {
                }
            });
        }

        public static DialogResult ShowDialog(string title, string header, string message, MessageboxType type, bool autoClose = false)
        {
            using (var frm = new FrmMessageBox(title, header, message, type))
            {
                if (autoClose)
                {
                    frm.SetAutoClose();
                }
                return frm.ShowDialog();
            }
        }

        /// <summary>
        /// header 用指定颜色显示（如错误提示用红色）
        /// </summary>
        public static DialogResult ShowDialog(string title, string header, string message, MessageboxType type, Color headerColor)
        {
            using (var frm = new FrmMessageBox(title, header, message, type))
            {
                frm.mHeaderColor = headerColor;
                return frm.ShowDialog();
            }
        }

        public static FrmMessageBox GetDialog(string title, string header, string message, string cancelText, string confirmText, MessageboxType type)
        {
            return new FrmMessageBox(title, header, message, cancelText, confirmText, type);
        }
    }
}
