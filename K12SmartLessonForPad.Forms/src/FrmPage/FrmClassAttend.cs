using K12SmartLessonForPad.Data.Dto.DataCache;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// 上课悬浮条：教师端登录后显示在屏幕右上角，显示授课教师与上课时长；
    /// 教师端断开时由 LoginPageManager 关闭。
    /// </summary>
    public partial class FrmClassAttend : DSkin.Forms.DSkinForm
    {
        private DateTime mStartTime = DateTime.Now;

        public FrmClassAttend()
        {
            InitializeComponent();
            this.Load += FrmClassAttend_Load;
            this.FormClosed += (s, e) => timerClass.Stop();
        }

        private void FrmClassAttend_Load(object sender, EventArgs e)
        {
            var area = Screen.PrimaryScreen.WorkingArea;
            this.Location = new Point(area.Right - this.Width - 20, area.Top + 20);
            ShowStatus();
            timerClass.Start();
        }

        /// <summary>
        /// 教师端（重新）登录：刷新教师信息并把悬浮条提到最前。上课时长不清零。
        /// 可在非界面线程调用。
        /// </summary>
        public void ReconnectEvent()
        {
            if (this.IsDisposed)
            {
                return;
            }
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(ReconnectEvent));
                return;
            }
            ShowStatus();
            this.TopMost = true;
            this.BringToFront();
        }

        private void ShowStatus()
        {
            lbStatus.Text = string.IsNullOrWhiteSpace(CacheDataFactory.TeacherName) ? "正在上课" : CacheDataFactory.TeacherName + " 正在上课";
            ShowTime();
        }

        private void ShowTime()
        {
            TimeSpan ts = DateTime.Now - mStartTime;
            lbTime.Text = string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }

        private void timerClass_Tick(object sender, EventArgs e)
        {
            ShowTime();
        }
    }
}
