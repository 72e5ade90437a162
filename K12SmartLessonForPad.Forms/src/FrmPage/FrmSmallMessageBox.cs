/*
 * Small modal confirm box whose buttons depend on the message-box type. Load builds the buttons in
 * code: OK gives one centered acknowledge button, and OKCancel gives a cancel/confirm pair with
 * optional custom captions. The buttons and the close image set DialogResult to OK, Cancel or
 * Abort and then close the form. Callers either use the static ShowDialog, optionally with a
 * three-second auto close, or take an unshown form from GetDialog.
 */
using DSkin;
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmSmallMessageBox : DSkin.Forms.DSkinForm
    {
        /// <summary>
        /// Chooses the button layout built on Load.
        /// </summary>
        private FrmMessageBox.MessageboxType mType;
        private string mMessage;
        private string mHeader;
        private string mTitle;
        private string mCancelText;
        private string mConfirmText;
        #region 初始化窗口

        /// <summary>
        /// 初始化窗口
        /// </summary>
        /// <param name="message"></param>
        public FrmSmallMessageBox(string title, string header, string message, FrmMessageBox.MessageboxType type)
        {
            InitializeComponent();
            mType = type;
            mMessage = message;
            mHeader = header;
            mTitle = title;
            Load += FrmMessageBox_Load;
        }

        /// <summary>
        /// The custom captions are used only by OKCancel; a null or blank caption falls back to 取消
        /// or 确定.
        /// </summary>
        public FrmSmallMessageBox(string title, string header, string message, string cancelText, string confirmText, FrmMessageBox.MessageboxType type) : this(title, header, message, type)
        {
            mCancelText = cancelText;
            mConfirmText = confirmText;
        }
        #endregion

        #region 窗口载入

        /// <summary>
        /// 窗口载入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmMessageBox_Load(object sender, EventArgs e)
        {
            // Starts as a blue filled button; the OK type restyles it to white with a grey border.
            var BtnOk = new DSkin.Controls.DSkinButton();
            BtnOk.IsPureColor = true;
            BtnOk.Size = new System.Drawing.Size(140, 45);
            BtnOk.BaseColor = Models.StyleConstants.ButtonBlueColor;
            BtnOk.ButtonBorderColor = Models.StyleConstants.ButtonBlueColor;
            BtnOk.ButtonBorderWidth = 1;
            BtnOk.Click += BtnOk_Click;
            BtnOk.Radius = 40;
            BtnOk.ForeColor = System.Drawing.Color.White;
            BtnOk.TextInnerPadding = new Padding(0, 5, 0, 0);
            BtnOk.Font = new System.Drawing.Font("微软雅黑", 12);
            if (mType == FrmMessageBox.MessageboxType.OK)
            {
                BtnOk.BaseColor = System.Drawing.Color.White;
                BtnOk.ForeColor = Models.StyleConstants.TextGreyColor;
                BtnOk.ButtonBorderColor = Models.StyleConstants.ButtonBorderColor;
                // Centered at the bottom of the panel with a 15px margin: in the 340-wide form
                // with a 153px panel, x = (340-140)/2 = 100 and y = 153-15-45 = 93.
                BtnOk.Location = new System.Drawing.Point((this.Width - BtnOk.Width) / 2, this.dSkinPanel.Height - 15 - BtnOk.Height);
                BtnOk.Text = "我知道了";
            }
            else if (mType == FrmMessageBox.MessageboxType.OKCancel)
            {
                DSkin.Controls.DSkinButton BtnCancel = new DSkin.Controls.DSkinButton();
                BtnCancel.Size = new System.Drawing.Size(140, 45);
                BtnCancel.IsPureColor = true;
                BtnCancel.BaseColor = System.Drawing.Color.White;
                BtnCancel.ButtonBorderColor = System.Drawing.Color.Gray;
                BtnCancel.ButtonBorderWidth = 1;
                BtnCancel.TextInnerPadding = new Padding(0, 5, 0, 0);
                BtnCancel.Text = string.IsNullOrWhiteSpace(mCancelText) ? "取消" : mCancelText;
                BtnCancel.ForeColor = System.Drawing.Color.Black;
                BtnCancel.Radius = 40;
                BtnCancel.Click += BtnCancel_Click;
                BtnCancel.Location = new System.Drawing.Point(20, this.dSkinPanel.Height - 15 - BtnCancel.Height);
                BtnCancel.Font = new System.Drawing.Font("微软雅黑", 12);
                this.dSkinPanel.Controls.Add(BtnCancel);
                BtnOk.Text = string.IsNullOrWhiteSpace(mConfirmText) ? "确定" : mConfirmText;
                // Cancel sits 20px from the left edge and confirm 20px from the right: x =
                // 340-20-140 = 180, with both at y = 93.
                BtnOk.Location = new System.Drawing.Point(this.Width - 20 - BtnCancel.Width, this.dSkinPanel.Height - 15 - BtnOk.Height);
            }
            this.DoubleClickMaximized = false;
            this.dSkinPanel.Controls.Add(BtnOk);
            // The header goes in the white panel body and the title in the blue caption strip.
            lbHeader.Text = mHeader;
            label1.Text = mTitle;
        }


        #endregion

        #region 确定
        private void BtnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }
        #endregion
        #region 取消
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion

        /// <summary>
        /// Closes the form after three seconds from a background task, using Invoke to run Close on
        /// the UI thread. The IsDisposed check skips forms already gone, and the catch absorbs a
        /// failure if the form is disposed between that check and the call. A modal form closed
        /// this way returns Cancel from ShowDialog, because no DialogResult is set.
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
                catch (Exception ex)
                {
                }
            });
        }

        /// <summary>
        /// Starts the auto-close timer before showing the form, so the three seconds include the
        /// time before the dialog appears. The call blocks until the form closes.
        /// </summary>
        public static DialogResult ShowDialog(string title, string header, string message, FrmMessageBox.MessageboxType type = FrmMessageBox.MessageboxType.OK, bool autoClose = false)
        {
            var frm = new FrmSmallMessageBox(title, header, message, type);
            if (autoClose)
            {
                frm.SetAutoClose();
            }
            return frm.ShowDialog();
        }

        /// <summary>
        /// Returns the form without showing it, so the caller can call SetAutoClose or show it as
        /// needed.
        /// </summary>
        public static FrmSmallMessageBox GetDialog(string title, string header, string message, FrmMessageBox.MessageboxType type)
        {
            return new FrmSmallMessageBox(title, header, message, type);
        }

        public static FrmSmallMessageBox GetDialog(string title, string header, string message, string cancelText, string confirmText, FrmMessageBox.MessageboxType type)
        {
            return new FrmSmallMessageBox(title, header, message, cancelText, confirmText, type);
        }

        /// <summary>
        /// Abort lets callers tell the close image apart from the Cancel button.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Abort;
            this.Close();
        }
    }
}
