/*
 * Shows a full-screen board of which students have submitted an answer, with a header of submitted
 * and unsubmitted counts and a clock that counts up or down. A caller builds the grid with
 * LoadStudents or Init and passes the ids already handed in, then reports later submissions
 * through SetHandKid. mHandleKids holds the submitted ids and feeds both header counts. Event-bus
 * handlers for session and login changes redraw student status on the UI thread. A one-second
 * timer moves currentCount, RefreshTimeShower formats it, and the header labels are re-centred
 * whenever the form or any of the three labels changes size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.UserControls;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// 学生作答提交情况
    /// </summary>
    public partial class FrmStudentListAnswer : BaseCommandForm,
         IEventHandler<SessionStatusChangedModel>,
         IEventHandler<StudentListChangedModel>
    {
        /// <summary>
        /// Ids of students who have submitted. SetHandKid keeps it free of duplicates, and its
        /// Count is the submitted number shown in the header.
        /// </summary>
        List<string> mHandleKids = new List<string> ();
        /// <summary>
        /// Seconds shown by the clock. It goes up in timing mode and down in countdown mode, and is
        /// clamped to zero before display.
        /// </summary>
        private int currentCount = 0;
        private bool IsDownCount = false;//false:计时；true:倒计时
        /// <summary>
        /// HTML for the title label: {0} is the heading text, and the second template also shows
        /// {1} as a quoted subject in red.
        /// </summary>
        string headerContent = "<div style=\"font-size:50px;text-align:center;font-weight:bold;margin-top:20px\">{0}</div>";
        string headerContentContainSubject = "<div style=\"font-size:40px;text-align:center;font-weight:bold;margin-top:20px\">{0} <span style=\"color:red\">\"{1}\"</span></div>";

        public FrmStudentListAnswer()
        {
            InitializeComponent ();

            SizeChanged += FrmStudentListAnswer_SizeChanged;
            Load += FrmStudentListAnswer_Load;

            // Overrides the designer's false, so disconnected students still appear in the list.
            StudentListBox.ShowDisconnected = true;

            // Subscribed for the form's lifetime and unsubscribed again in
            // FrmStudentListAnswer_FormClosing.
            EventBusManager.Instance.Subscribe<SessionStatusChangedModel> (this);
            EventBusManager.Instance.Subscribe<StudentListChangedModel> (this);

            //解决分辨率越高显示时间空间越少的问题
            headerTimeCountLabel1.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
            // All three labels are AutoSize, so a text change alters their width and they must be
            // re-centred as a group.
            headerSubmittedNumberLabel.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
            headerUnsubmittedNumberLabel.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
        }

        #region Tools

        /// <summary>
        /// 窗体加载时，解决分辨率较低造成的横向滚动条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmStudentListAnswer_Load(object sender, EventArgs e)
        {
            //画板窗体分辨率不够解决办法
            var ratio = System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width;
            // When the working area is 1024 pixels wide or narrower, the three header labels drop
            // from the designer's 30-point font to one shared 25-point font so they fit in one
            // row.
            if (ratio <= 1024)
            {
                var newFont = new System.Drawing.Font(headerTimeCountLabel1.Font.FontFamily, 25, headerTimeCountLabel1.Font.Style);
                headerTimeCountLabel1.Font = newFont;
                headerSubmittedNumberLabel.Font = newFont;
                headerUnsubmittedNumberLabel.Font = newFont;
            }
        }

        private void HeaderTimeCountLabel1_SizeChanged (object sender, EventArgs e)
        {
            LabelControlRelocation ();
        }
        #endregion

        #region Opration API

        /// <summary>
        /// Builds the grid inside PanelBody and the student list before Init marks the submitted
        /// ids. Start then runs twice, here and in Init. That is harmless because Start detaches
        /// the Tick handler before adding it again.
        /// </summary>
        public void LoadStudents (List<string> kids)
        {
            StudentListBox.InitTableLayoutPanel (PanelBody);
            StudentListBox.InitStudentList ();
            Init (kids);
            Start ();
        }

        /// <summary>
        /// 初始化对话框
        /// </summary>
        /// <param name="kids"></param>
        public void Init (List<string> kids)
        {
            // Resets for a new round by clearing submitted ids and button states. The clock is
            // redrawn from whatever currentCount already holds.
            mHandleKids.Clear ();
            StudentListBox.ResetButtonStatus ();
            RefreshTimeShower ();

            SetHeader ();
            RefreshStudentCount ();

            // Each id goes through SetHandKid, so an id repeated in kids is counted once.
            kids.ForEach (p => SetHandKid (p));
            // Restores the orange timing colour, which SetCountDown or RefreshCountDownStyle may
            // have switched to red.
            headerTimeCountLabel1.ForeColor = System.Drawing.Color.FromArgb (255, 149, 00);
            RefreshControl ();
            Start ();
        }

        public void SetHandKid (string studentId)
        {
            // The duplicate check runs on the calling thread, while the add happens inside Invoke
            // on the UI thread.
            if (mHandleKids.Contains (studentId))
            {
                return;
            }
            this.Invoke (new Action (() =>
            {
                try
                {
                    // The student is marked before the id is recorded, so if the list box throws,
                    // the id is not added and the counts stay as they were.
                    StudentListBox.SetSingleStudentStatus (studentId, true);
                    mHandleKids.Add (studentId);
                    RefreshStudentCount ();
                }
                catch (Exception ex)
                {
                    MessageBox.Show (ex.Message);
                }
            }));
        }

        /// <summary>
        /// 设置倒计时状态
        /// </summary>
        /// <param name="second"></param>
        public void SetCountDown (int second)
        {
            // Zero or a negative value leaves the mode, count and colour unchanged. For example,
            // SetCountDown(90) makes the next tick show 01:29.
            if (second > 0)
            {
                IsDownCount = true;
                currentCount = second;
                headerTimeCountLabel1.ForeColor = System.Drawing.Color.FromArgb (226, 68, 60);
            }
        }

        /// <summary>
        /// 设置计时状态
        /// </summary>
        /// <param name="second"></param>
        public void SetCount (int second)
        {
            // Switches to counting up from second. Unlike SetCountDown, it leaves the label colour
            // as it is.
            IsDownCount = false;
            currentCount = second;
        }

        /// <summary>
        /// 倒计时结束刷新样式
        /// </summary>
        public void RefreshCountDownStyle()
        {
            headerTimeCountLabel1.ForeColor = System.Drawing.Color.FromArgb(226, 68, 60);
        }

        public void SetHeader ()
        {
            string cn = "提交情况";
            headerClassNameLabel.Text = string.Format (headerContent, cn);
        }

        public void SetHeader (string subject)
        {
            string cn = "提交情况";
            // Same heading, using the smaller 40px template with the subject in red quotes.
            headerClassNameLabel.Text = string.Format (headerContentContainSubject, cn, subject);
        }

        public void RefreshControl ()
        {
            this.Invoke (new Action (() =>
            {
                // The student list is synced before statuses are refreshed, so newly synced
                // students get a status too.
                StudentListBox.SyncStudentList ();
                StudentListBox.RefreshStudentStatus ();
            }));
        }

        void Start ()
        {
            // One tick per second. Detaching before attaching means repeated Start calls leave
            // exactly one Tick subscription.
            timer.Interval = 1000;
            timer.Enabled = true;
            timer.Tick -= Timer_Tick;
            timer.Tick += Timer_Tick;
            timer.Start ();
        }

        void Stop ()
        {
            timer.Stop ();
            // Zeroing the count means a later redraw starts from 00:00.
            currentCount = 0;
        }

        void Timer_Tick (object sender, EventArgs e)
        {
            // Timing mode adds a second and redraws. Countdown subtracts one and stops the timer
            // once the count drops below zero.
            if (!IsDownCount)
            {
                currentCount++;
                RefreshTimeShower ();
                return;
            }
            else
            {
                currentCount--;
                // Trace: a count of 1 ticks to 0 and shows 00:00. The next tick reaches -1, stops
                // the timer, and RefreshTimeShower clamps the count back to 0, so the label stays
                // at 00:00.
                if (currentCount < 0)
                {
                    timer.Stop ();
                }
            }
            RefreshTimeShower ();
        }

        private void RefreshTimeShower ()
        {
            if (currentCount < 0)
            {
                currentCount = 0;
            }
            // Keeps minutes within the hour plus seconds, dropping hours. For example, 3725
            // seconds gives 3725 % 3600 = 125, which is 2 minutes and 5 seconds, shown as 02:05.
            int tM = currentCount % (60 * 60) / 60;
            int tS = currentCount % 60;
            this.Invoke (new Action (() =>
            {
                // The prefix reads 倒计时 in countdown mode and 计时 otherwise.
                var title = IsDownCount ? "倒计时" : "计时";
                headerTimeCountLabel1.Text = string.Format ("{2} {0:D2}:{1:D2}", tM, tS, title);
            }));
        }
        #endregion

        #region 自身事件

        private void FrmStudentListAnswer_FormClosing (object sender, FormClosingEventArgs e)
        {
            // Hides the form and drops both subscriptions before stopping the timer, so the bus
            // handlers stop being called for a closing form.
            this.Visible = false;
            EventBusManager.Instance.Unsubscribe<StudentListChangedModel> (this);
            EventBusManager.Instance.Unsubscribe<SessionStatusChangedModel> (this);
            Stop ();
        }

        private void FrmStudentListAnswer_SizeChanged (object sender, EventArgs e)
        {
            LabelControlRelocation ();
        }
        #endregion

        #region 接受订阅事件

        /// <summary>
        /// 会话连接状态改变事件
        /// </summary>
        /// <param name="evt"></param>
        public SessionStatusChangedModel EventHandle (SessionStatusChangedModel evt)
        {
            try
            {
                // A disposed form is skipped. Any exception from Invoke is swallowed below,
                // because the form can be torn down between this check and the call.
                if (IsDisposed)
                {
                    return evt;
                }

                this.Invoke ((Action)delegate ()
                {
                    // A connection change can alter how students are shown, so statuses and the
                    // counts are redrawn together.
                    StudentListBox.RefreshStudentStatus ();
                    RefreshStudentCount ();
                });
            }
            catch (Exception)
            {
                //不能渲染 窗体已释放
            }
            return evt;
        }

        /// <summary>
        /// 学生登录状态发生改变
        /// </summary>
        /// <param name="evt"></param>
        public StudentListChangedModel EventHandle (StudentListChangedModel evt)
        {
            Console.WriteLine ("Answer:学生名单发送变化");
            try
            {
            if (IsDisposed)
            {
                return evt;
            }
            this.Invoke (new Action (() =>
            {
                try
                {
                    if (evt.IsLogin)//登录时
                    {
                        // Looks up the logged-in id in the shared student cache, and an unknown id
                        // is ignored. SingleOrDefault throws if the id appears twice, and that
                        // exception is logged below.
                        var student = CacheDataFactory.StudentList.SingleOrDefault (p => p.Kid == evt.Kid);
                        if (student != null)
                        {
                            StudentListBox.AddStudent (student);
                        }
                    }
                    else//未登陆时
                    {
                        //已完成作答的情况不进行处理
                        if (mHandleKids.Contains (evt.Kid))
                        {
                            return;
                        }
                        // A student who logs out without having submitted is removed from the
                        // list, while a submitted student keeps their entry.
                        StudentListBox.RemoveStudent (evt.Kid);
                    }
                    // Runs after an add or remove so the unsubmitted count, CurrentCount minus
                    // submitted ids, reflects the change.
                    RefreshStudentCount ();
                }
                catch (Exception ex)
                {
                    Forms.Manager.LoggerManager.LogInstance.Error (ex);
                }
            }));
            }
            catch (Exception)
            {
                //不能渲染 窗体已释放
            }
            return evt;
        }


        /// <summary>
        /// label控件重新定义位置
        /// </summary>
        void LabelControlRelocation ()
        {
            //重新定义时钟文本所在位置
            headerClassNameLabel.Size = new System.Drawing.Size (this.Width, headerClassNameLabel.Height);
            headerClassNameLabel.Location = new System.Drawing.Point (0, headerClassNameLabel.Location.Y);

            // Widens the title and the count strip to the form width, so the centring below uses
            // the full width.
            headerDescriptionPanel.Size = new System.Drawing.Size (this.Width, headerDescriptionPanel.Height);
            headerDescriptionPanel.Location = new System.Drawing.Point (0, headerDescriptionPanel.Location.Y);

            // Centres the submitted label 5 pixels left of middle, then places the clock 20 pixels
            // to its left and the unsubmitted label 20 pixels to its right. Example: a 1813-wide
            // strip and a 303-wide label give x = (1813 − 303) / 2 − 5 = 750.
            headerSubmittedNumberLabel.Location = new System.Drawing.Point ((headerDescriptionPanel.Width - headerSubmittedNumberLabel.Width) / 2 - 5, headerSubmittedNumberLabel.Location.Y);
            headerTimeCountLabel1.Location = new System.Drawing.Point (headerSubmittedNumberLabel.Location.X - headerTimeCountLabel1.Width - 20, headerTimeCountLabel1.Location.Y);
            headerUnsubmittedNumberLabel.Location = new System.Drawing.Point (headerSubmittedNumberLabel.Location.X + headerSubmittedNumberLabel.Width + 20, headerUnsubmittedNumberLabel.Location.Y);
        }

        void RefreshStudentCount ()
        {
            headerSubmittedNumberLabel.Text = string.Format ("已提交人数: {0}", mHandleKids.Count);
            // Example: 40 students in the list with 12 submitted shows 28 unsubmitted.
            headerUnsubmittedNumberLabel.Text = string.Format ("未提交人数: {0}", StudentListBox.CurrentCount - mHandleKids.Count);
        }
        #endregion
    }
}
#pragma warning restore 1591
