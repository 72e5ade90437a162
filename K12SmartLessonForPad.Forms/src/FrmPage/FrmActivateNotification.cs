/*
 * Shows an activation reminder whose two buttons are built at load time and whose picture switches
 * between two steps every three seconds. Load calls LoadControl, which adds the buttons to
 * dSkinPanel and starts a background loop that calls SetImage and then sleeps while isStart stays
 * true. SetImage hands its work to the UI thread. Closing the form clears isStart, so the loop
 * exits at its next check.
 */
using DSkin.Forms;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Properties;
using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmActivateNotification : DSkinForm
    {
        /// <summary>
        /// Shared between the UI thread and the background loop: set in LoadControl, cleared in
        /// FormClosing.
        /// </summary>
        private bool isStart = false;
        /// <summary>
        /// Step counter for SetImage. It is reduced modulo 2 before use, so the steps alternate.
        /// </summary>
        private int i = 0;
        public FrmActivateNotification()
        {
            InitializeComponent();
            Load += FrmActivateNotification_Load;
            FormClosing += FrmActivateNotification_FormClosing;
        }

        private void FrmActivateNotification_FormClosing(object sender, FormClosingEventArgs e)
        {
            isStart = false;
        }

        private void FrmActivateNotification_Load(object sender, EventArgs e)
        {
            LoadControl();
        }

        private void pbClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void LoadControl()
        {
            DSkin.Controls.DSkinButton cancelBtn = new DSkin.Controls.DSkinButton();
            cancelBtn.IsPureColor = true;
            cancelBtn.Size = new Size(140, 45);
            cancelBtn.BaseColor = Models.StyleConstants.ButtonBlueColor;
            cancelBtn.ButtonBorderWidth = 1;
            cancelBtn.Click += BtnOk_Click;
            cancelBtn.Radius = 40;
            cancelBtn.ForeColor = Color.White;
            cancelBtn.TextInnerPadding = new Padding(0, 5, 0, 0);
            cancelBtn.Font = new System.Drawing.Font("微软雅黑", 12F);
            cancelBtn.ForeColor = Color.White;
            cancelBtn.ButtonBorderColor = Models.StyleConstants.ButtonBorderColor;
            // Sits 35 px from the form's right edge and 15 px above the panel bottom. With the
            // designer's panel height of 310, y = 310 - 15 - 45 = 250.
            cancelBtn.Location = new Point(this.Width - 35 - cancelBtn.Width, dSkinPanel.Height - 15 - cancelBtn.Height);
            cancelBtn.Text = "立即激活";

            DSkin.Controls.DSkinButton cancelBtn1 = new DSkin.Controls.DSkinButton();
            cancelBtn1.Size = new Size(140, 45);
            cancelBtn1.IsPureColor = true;
            cancelBtn1.BaseColor = Color.White;
            cancelBtn1.ButtonBorderColor = Color.Gray;
            cancelBtn1.ButtonBorderWidth = 1;
            cancelBtn1.TextInnerPadding = new Padding(0, 0, 0, 0);
            cancelBtn1.Text = "不再提醒";
            cancelBtn1.ForeColor = Color.Black;
            cancelBtn1.Radius = 40;
            cancelBtn1.Click += BtnCancel_Click;
            // Same y as the other button, placed 35 px from the left edge.
            cancelBtn1.Location = new Point(35, dSkinPanel.Height - 15 - cancelBtn1.Height);
            cancelBtn1.Font = new System.Drawing.Font("微软雅黑", 12F);

            dSkinPanel.Controls.Add(cancelBtn);
            dSkinPanel.Controls.Add(cancelBtn1);
            isStart = true;
            // Runs off the UI thread so Sleep does not freeze the form. The first image appears at
            // once, then changes every 3000 ms.
            Task.Factory.StartNew(() =>
            {
                while (isStart)
                {
                    SetImage();
                    Thread.Sleep(3000);
                }
            });
        }
        private void BtnCancel_Click(object sender, EventArgs e)
        {
            // Stores the choice not to be reminded again before closing.
            CustomerSettingManager.SetActivateNotify(false);
            this.Close();
        }

        private void BtnOk_Click(object sender, EventArgs e)
        {
            // Hands the activation request to event bus subscribers, then closes this form.
            EventBusManager.Instance.Publish(new PlatformActivateRequestModel(), null);
            this.Close();
        }
        private void SetImage()
        {
            // Called from the background task, so control changes are marshalled to the UI thread.
            this.Invoke(new Action(() =>
            {
                // Starting from 0, the first call shows step one and sets i to 1. The next shows
                // step two and sets i to 2, which the modulo turns back to 0.
                i %= 2;
                if (i == 0)
                {
                    pbImage.Width = 244;
                    pbImage.Height = 183;
                    pbImage.Image = Resources.notify1;
                    lbStep.Text = "第①步";
                }
                else
                {
                    pbImage.Width = 293;
                    pbImage.Height = 190;
                    pbImage.Image = Resources.notify2;
                    lbStep.Text = "第②步";
                }
                // Centres the picture horizontally at a fixed top of 45, since its width differs
                // per step.
                pbImage.Location = new Point((Width - pbImage.Width) / 2, 45);
                i++;
            }));
        }
    }
}
