/*
 * Shows a full-screen grid of students, marks each one reported as corrected, and keeps corrected
 * and uncorrected counts beside a clock that counts up or down. The constructor stores the student
 * list and subscribes to three event-bus messages. The Load handler builds the StudentListBox
 * inside PanelBody, so LoadStudents and Init only work after the form has loaded. Bus handlers and
 * public setters route UI work through Invoke onto the form's thread. The list of handled ids in
 * mHandleKids drives the counts, blocks duplicate marking, and keeps corrected students from being
 * removed. Closing the form unsubscribes and stops the clock.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.CorrectingQuestion;
using K12SmartLessonForPad.Forms.UserControls;
using K12SmartLessonForPad.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmStudentCorrectingListAnswer : BaseCommandForm, IEventHandler<DeviceOnOfflineStatusChanged>, IEventHandler<StudentListChangedModel>, IEventHandler<StudentSorrectingCompletedModel>
    {
        /// <summary>
        /// 已批改的学生
        /// </summary>
        List<string> mHandleKids = new List<string>();

        /// <summary>
        /// HTML for the header label; {0} receives the title text in large bold centred type.
        /// </summary>
        string headerContent = "<div style=\"font-size:50px;text-align:center;font-weight:bold;margin-top:20px\">{0}</div>";
        /// <summary>
        /// Variant of the header template: {0} is the title and {1} is the subject, shown in red
        /// inside quotes.
        /// </summary>
        string headerContentContainSubject = "<div style=\"font-size:40px;text-align:center;font-weight:bold;margin-top:20px\">{0} <span style=\"color:red\">\"{1}\"</span></div>";
        #region Private Members
        /// <summary>
        /// Seconds shown on the clock: elapsed time when counting up, remaining time when counting
        /// down.
        /// </summary>
        private int currentCount = 0;
        /// <summary>
        /// Selects the tick direction in Timer_Tick and the clock prefix in RefreshTimeShower.
        /// </summary>
        private bool IsDownCount = false;
        private StudentListBox StudentListBox { get; set; }
        /// <summary>
        /// Held only until the Load handler passes it to the StudentListBox constructor.
        /// </summary>
        private List<StudentInfo> students = new List<StudentInfo>();

        #endregion
        #region Life Cycle
        /// <summary>
        /// Form init here
        /// </summary>
        /// <param name="students">Students shown in the list</param>
        public FrmStudentCorrectingListAnswer(List<StudentInfo> students)
        {
            // The designer fields must exist before the label SizeChanged handlers below are
            // attached.
            InitializeComponent();
            this.SizeChanged += FrmStudentListAnswer_SizeChanged;
            this.Load += FrmStudentListAnswer_Load;
            this.VisibleChanged += FrmStudentListAnswer_VisibleChanged;
            // Subscriptions last until FormClosing, which removes all three.
            EventBusManager.Instance.Subscribe<DeviceOnOfflineStatusChanged>(this);
            EventBusManager.Instance.Subscribe<StudentListChangedModel>(this);
            EventBusManager.Instance.Subscribe<StudentSorrectingCompletedModel>(this);
            // These labels auto-size, so a text change alters their width; re-centring the row on
            // each resize keeps them evenly spaced.
            this.headerTimeCountLabel1.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
            this.headerSubmittedNumberLabel.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
            this.headerUnsubmittedNumberLabel.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
            this.students = students;
        }

        private void FrmStudentListAnswer_VisibleChanged(object sender, EventArgs e)
        {
            // Tells other listeners through the bus whether this form is currently shown.
            EventBusManager.Instance.Publish(new FrmVisbleStatusChangedEventModel(Visible, this));
        }

        private void FrmStudentListAnswer_Load(object sender, EventArgs e)
        {
            CreateStudentListControl(this.students);
            // On working areas 1024 pixels wide or narrower, all three header labels share one
            // 25-point font so the row fits.
            if (Screen.PrimaryScreen.WorkingArea.Width <= 1024)
            {
                Font font = new Font(headerTimeCountLabel1.Font.FontFamily, 25, headerTimeCountLabel1.Font.Style);
                headerTimeCountLabel1.Font = font;
                headerSubmittedNumberLabel.Font = font;
                headerUnsubmittedNumberLabel.Font = font;
            }
            // With this label hidden, LabelControlRelocation uses its three-label layout.
            headerCorrectingCount.Visible = false;
            LabelControlRelocation();
        }

        private void HeaderTimeCountLabel1_SizeChanged(object sender, EventArgs e)
        {
            LabelControlRelocation();
        }

        /// <summary>
        /// Rebuilds the grid layout inside PanelBody and reloads the student entries, then resets
        /// state through Init with the ids already corrected.
        /// </summary>
        public void LoadStudents(List<string> kids)
        {
            StudentListBox.InitTableLayoutPanel(this.PanelBody);
            StudentListBox.InitStudentList();
            Init(kids);
        }

        /// <summary>
        /// The handled list and buttons are cleared first so each id in kids marks its student
        /// again, and the counts rise from zero. Start leaves currentCount unchanged, so the clock
        /// resumes from the value last set by SetCount, SetCountDown or Stop.
        /// </summary>
        public void Init(List<string> kids)
        {
            this.mHandleKids.Clear();
            StudentListBox.ResetButtonStatus();
            RefreshTimeShower();
            SetHeader();
            RefreshStudentCount();
            kids.ForEach(p =>
            {
                SetHandKid(p);
            });
            this.headerTimeCountLabel1.ForeColor = Color.FromArgb(255, 149, 0);
            this.RefreshControl();
            Start();
        }

        /// <summary>
        /// Repeat ids and calls after disposal are ignored. The list check runs before Invoke, but
        /// the id is added inside it on the UI thread. Any failure is shown in a message box, and
        /// the id is not recorded.
        /// </summary>
        public void SetHandKid(string studentId)
        {
            if (this.mHandleKids.Contains(studentId))
            {
                return;
            }
            if (this.IsDisposed)
            {
                return;
            }
            this.Invoke(new Action(() =>
            {
                try
                {
                    StudentListBox.SetSingleStudentStatus(studentId, true);
                    this.mHandleKids.Add(studentId);
                    RefreshStudentCount();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }));
        }

        /// <summary>
        /// Zero or negative values are ignored. A positive value switches to countdown mode,
        /// colours the clock red, and starts the timer only if it is idle.
        /// </summary>
        public void SetCountDown(int second)
        {
            if (second > 0)
            {
                IsDownCount = true;
                currentCount = second;
                this.headerTimeCountLabel1.ForeColor = Color.FromArgb(226, 68, 60);
                if (!timer.Enabled)
                {
                    Start();
                }
            }
        }

        /// <summary>
        /// Switches back to counting up from the given value; the timer state and clock colour stay
        /// as they are.
        /// </summary>
        public void SetCount(int second)
        {
            IsDownCount = false;
            currentCount = second;
        }

        public void RefreshCountDownStyle()
        {
            this.headerTimeCountLabel1.ForeColor = Color.FromArgb(226, 68, 60);
        }

        /// <summary>
        /// Sets the header to the fixed title with no subject.
        /// </summary>
        public void SetHeader()
        {
            string className = "批改情况";
            this.headerClassNameLabel.Text = string.Format(headerContent, className);
        }

        /// <summary>
        /// Same title as the other overload, with the subject added after it.
        /// </summary>
        public void SetHeader(string subject)
        {
            var className = "批改情况";
            this.headerClassNameLabel.Text = string.Format(headerContentContainSubject, className, subject);
        }

        /// <summary>
        /// Runs synchronously on the UI thread so the grid syncs its student list before the status
        /// display is redrawn.
        /// </summary>
        public void RefreshControl()
        {
            this.Invoke(new Action(() =>
            {
                StudentListBox.SyncStudentList();
                StudentListBox.RefreshStudentStatus();
            }));
        }
        /// <summary>
        /// 开始记时
        /// </summary>
        private void Start()
        {
            //启用定时器
            timer.Interval = 1000;
            // Tick is removed before it is added again, so repeated starts leave a single handler
            // and the clock advances one second per tick.
            timer.Enabled = true;
            timer.Tick -= Timer_Tick;
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// 结束记时
        /// </summary>
        private void Stop()
        {
            // Resets the count so a later Start with no SetCount runs from zero.
            timer.Stop();
            currentCount = 0;
        }

        /// <summary>
        /// Example of a countdown: at 1 a tick shows 00:00. The next tick drops the count to -1 and
        /// stops the timer; RefreshTimeShower then clamps the count back to 0.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!IsDownCount)
            {
                currentCount += 1;
                RefreshTimeShower();
            }
            else
            {
                currentCount -= 1;
                if (currentCount < 0)
                {
                    timer.Stop();
                }
                RefreshTimeShower();
            }
        }

        /// <summary>
        /// Hours are dropped: 3725 seconds gives M = 125 / 60 = 2 and S = 5, shown as the count-up
        /// label with 02:05.
        /// </summary>
        private void RefreshTimeShower()
        {
            if (currentCount < 0)
            {
                currentCount = 0;
            }
            int M = (currentCount % 3600) / 60;
            int S = currentCount % 60;
            this.Invoke(new Action(() =>
            {
                var countTypeShow = IsDownCount ? "倒计时" : "计时";
                headerTimeCountLabel1.Text = string.Format("{2} {0:D2}:{1:D2}", M, S, countTypeShow);
            }));
        }

        /// <summary>
        /// Hides the form before unsubscribing, so the VisibleChanged handler publishes the hidden
        /// state while the form is still subscribed.
        /// </summary>
        private void FrmStudentListAnswer_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Visible = false;
            EventBusManager.Instance.Unsubscribe<StudentListChangedModel>(this);
            EventBusManager.Instance.Unsubscribe<DeviceOnOfflineStatusChanged>(this);
            EventBusManager.Instance.Unsubscribe<StudentSorrectingCompletedModel>(this);
            Stop();
        }

        private void FrmStudentListAnswer_SizeChanged(object sender, EventArgs e)
        {
            LabelControlRelocation();
        }

        /// <summary>
        /// Redraws statuses and counts when a device goes online or offline. A disposed form is
        /// skipped, and any exception, including one from Invoke, is swallowed; evt is returned
        /// either way.
        /// </summary>
        public DeviceOnOfflineStatusChanged EventHandle(DeviceOnOfflineStatusChanged evt)
        {
            try
            {
                if (this.IsDisposed)
                {
                    return evt;
                }
                this.Invoke(new Action(() =>
                {
                    StudentListBox.RefreshStudentStatus();
                    RefreshStudentCount();
                }));
            }
            catch (Exception)
            {

            }

            return evt;
        }
        public StudentListChangedModel EventHandle(StudentListChangedModel evt)
        {
            Console.WriteLine("Answer:学生名单发送变化");
            // Invoke blocks the publishing thread until the grid has been updated on the UI
            // thread.
            this.Invoke(new Action(() =>
            {
                try
                {
                    if (evt.IsLogin)
                    {
                        // Looks the student up in the shared cache by Kid. SingleOrDefault throws
                        // if the id appears twice, and the catch below logs that.
                        StudentInfo student = K12SmartLessonForPad.Data.Dto.DataCache.CacheDataFactory.StudentList.SingleOrDefault(p => p.Kid == evt.Kid);
                        if (student != null)
                        {
                            StudentListBox.AddStudent(student);
                        }
                    }
                    else
                    {
                        // Students already corrected stay in the grid after logout. This return
                        // exits only the lambda, so the counts are not refreshed in that case.
                        if (this.mHandleKids.Contains(evt.Kid))
                        {
                            return;
                        }
                        StudentListBox.RemoveStudent(evt.Kid);
                    }
                    this.RefreshStudentCount();
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }));

            return evt;
        }

        public StudentSorrectingCompletedModel EventHandle(StudentSorrectingCompletedModel evt)
        {
            // Delegates to SetHandKid, which handles duplicates, disposal and thread marshalling.
            this.SetHandKid(evt.kid);
            return evt;
        }
        #endregion 


        /// <summary>
        /// Stretches the header label and the description panel to the form width, then lays out
        /// the labels. Example with the row hidden, panel 1360 wide, submitted label 243 wide and
        /// time label 120 wide: submitted at (1360 - 243) / 2 - 5 = 553, time at 553 - 120 - 20 =
        /// 413, unsubmitted at 553 + 243 + 20 = 816.
        /// </summary>
        private void LabelControlRelocation()
        {
            this.headerClassNameLabel.Size = new Size(this.Width, this.headerClassNameLabel.Height);
            this.headerClassNameLabel.Location = new Point(0, this.headerClassNameLabel.Location.Y);
            this.headerDescriptionPanel.Size = new Size(this.Width, this.headerDescriptionPanel.Height);
            this.headerDescriptionPanel.Location = new Point(0, this.headerDescriptionPanel.Location.Y);
            if (!this.headerCorrectingCount.Visible)
            {
                this.headerSubmittedNumberLabel.Location = new Point((this.headerDescriptionPanel.Width - this.headerSubmittedNumberLabel.Width) / 2 - 5, this.headerSubmittedNumberLabel.Location.Y);
                this.headerTimeCountLabel1.Location = new Point(this.headerSubmittedNumberLabel.Location.X - this.headerTimeCountLabel1.Width - 20, this.headerTimeCountLabel1.Location.Y);
                this.headerUnsubmittedNumberLabel.Location = new Point(this.headerSubmittedNumberLabel.Location.X + this.headerSubmittedNumberLabel.Width + 20, this.headerUnsubmittedNumberLabel.Location.Y);
            }
            else
            {
                // Four-label layout: the submitted and unsubmitted labels sit 5 pixels on either
                // side of the panel centre, the time label goes to their left, and the correcting
                // count follows on the right.
                this.headerSubmittedNumberLabel.Location = new Point(this.headerDescriptionPanel.Width / 2 - this.headerSubmittedNumberLabel.Width - 5, this.headerSubmittedNumberLabel.Location.Y);
                this.headerTimeCountLabel1.Location = new Point(this.headerSubmittedNumberLabel.Location.X - this.headerTimeCountLabel1.Width - 20, this.headerTimeCountLabel1.Location.Y);
                this.headerUnsubmittedNumberLabel.Location = new Point(this.headerDescriptionPanel.Width / 2+5 , this.headerUnsubmittedNumberLabel.Location.Y);
                this.headerCorrectingCount.Location = new Point(this.headerUnsubmittedNumberLabel.Location.X + this.headerUnsubmittedNumberLabel.Width + 20, this.headerCorrectingCount.Location.Y);
            }
        }

        /// <summary>
        /// Uncorrected means shown students minus handled ids: 30 in the grid with 12 handled gives
        /// 18. StudentListBox must already exist.
        /// </summary>
        private void RefreshStudentCount()
        {
            this.headerSubmittedNumberLabel.Text = string.Format("已批改人数: {0}", this.mHandleKids.Count);
            this.headerUnsubmittedNumberLabel.Text = string.Format("未批改人数: {0}", this.StudentListBox.CurrentCount - this.mHandleKids.Count);
        }


        /// <summary>
        /// The box fills PanelBody, so its final size follows the panel and not the fixed Size set
        /// here.
        /// </summary>
        private void CreateStudentListControl(List<StudentInfo> students)
        {
            this.StudentListBox = new K12SmartLessonForPad.Forms.UserControls.StudentListBox(students);
            this.StudentListBox.columnCount = 8;
            this.StudentListBox.ColumnCount = 2;
            this.StudentListBox.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.StudentListBox.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.StudentListBox.Dock = DockStyle.Fill;
            this.StudentListBox.LabelFontSize = 20;
            this.StudentListBox.Location = new Point(0, 0);
            this.StudentListBox.RowCount = 2;
            this.StudentListBox.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.StudentListBox.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
            this.StudentListBox.ShowDisconnected = false;
            this.StudentListBox.Size = new Size(1813, 740);
            this.StudentListBox.ShowDisconnected = true;
            this.StudentListBox.TabIndex = 0;
            this.PanelBody.Controls.Add(this.StudentListBox);
        }

        /// <summary>
        /// Disposes the designer container, which owns the timer, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 代码生成的组件
        /// <summary>
        /// Designer layout: a top header panel with the HTML title over a bottom strip of four
        /// count labels, and a white body panel that fills the rest and later holds the student
        /// grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.PanelHeader = new System.Windows.Forms.Panel();
            this.headerClassNameLabel = new DSkin.Controls.DSkinHtmlLabel();
            this.headerDescriptionPanel = new System.Windows.Forms.Panel();
            this.headerSubmittedNumberLabel = new System.Windows.Forms.Label();
            this.headerUnsubmittedNumberLabel = new System.Windows.Forms.Label();
            this.headerTimeCountLabel1 = new System.Windows.Forms.Label();
            this.PanelBody = new System.Windows.Forms.Panel();
            this.headerCorrectingCount = new System.Windows.Forms.Label();
            this.PanelHeader.SuspendLayout();
            this.headerDescriptionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // PanelHeader
            // 
            this.PanelHeader.BackColor = System.Drawing.Color.Transparent;
            this.PanelHeader.Controls.Add(this.headerClassNameLabel);
            this.PanelHeader.Controls.Add(this.headerDescriptionPanel);
            this.PanelHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.PanelHeader.Location = new System.Drawing.Point(0, 0);
            this.PanelHeader.Margin = new System.Windows.Forms.Padding(2);
            this.PanelHeader.Name = "PanelHeader";
            this.PanelHeader.Size = new System.Drawing.Size(1360, 176);
            this.PanelHeader.TabIndex = 0;
            // 
            // headerClassNameLabel
            // 
            this.headerClassNameLabel.AutoSize = false;
            this.headerClassNameLabel.BaseStylesheet = null;
            this.headerClassNameLabel.Font = new System.Drawing.Font("微软雅黑", 30F, System.Drawing.FontStyle.Bold);
            this.headerClassNameLabel.Location = new System.Drawing.Point(3, 0);
            this.headerClassNameLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.headerClassNameLabel.Name = "headerClassNameLabel";
            this.headerClassNameLabel.Size = new System.Drawing.Size(1360, 104);
            this.headerClassNameLabel.TabIndex = 4;
            this.headerClassNameLabel.Text = "班级";
            // 
            // headerDescriptionPanel
            // 
            this.headerDescriptionPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(30)))), ((int)(((byte)(255)))), ((int)(((byte)(204)))), ((int)(((byte)(0)))));
            this.headerDescriptionPanel.Controls.Add(this.headerCorrectingCount);
            this.headerDescriptionPanel.Controls.Add(this.headerSubmittedNumberLabel);
            this.headerDescriptionPanel.Controls.Add(this.headerUnsubmittedNumberLabel);
            this.headerDescriptionPanel.Controls.Add(this.headerTimeCountLabel1);
            this.headerDescriptionPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.headerDescriptionPanel.Location = new System.Drawing.Point(0, 104);
            this.headerDescriptionPanel.Margin = new System.Windows.Forms.Padding(2);
            this.headerDescriptionPanel.Name = "headerDescriptionPanel";
            this.headerDescriptionPanel.Size = new System.Drawing.Size(1360, 72);
            this.headerDescriptionPanel.TabIndex = 3;
            // 
            // headerSubmittedNumberLabel
            // 
            this.headerSubmittedNumberLabel.AutoSize = true;
            this.headerSubmittedNumberLabel.BackColor = System.Drawing.Color.Transparent;
            this.headerSubmittedNumberLabel.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.headerSubmittedNumberLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(149)))), ((int)(((byte)(0)))));
            this.headerSubmittedNumberLabel.Location = new System.Drawing.Point(524, 16);
            this.headerSubmittedNumberLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.headerSubmittedNumberLabel.Name = "headerSubmittedNumberLabel";
            this.headerSubmittedNumberLabel.Size = new System.Drawing.Size(243, 40);
            this.headerSubmittedNumberLabel.TabIndex = 1;
            this.headerSubmittedNumberLabel.Text = "已提交人数:";
            // 
            // headerUnsubmittedNumberLabel
            // 
            this.headerUnsubmittedNumberLabel.AutoSize = true;
            this.headerUnsubmittedNumberLabel.BackColor = System.Drawing.Color.Transparent;
            this.headerUnsubmittedNumberLabel.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.headerUnsubmittedNumberLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(149)))), ((int)(((byte)(0)))));
            this.headerUnsubmittedNumberLabel.Location = new System.Drawing.Point(860, 16);
            this.headerUnsubmittedNumberLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.headerUnsubmittedNumberLabel.Name = "headerUnsubmittedNumberLabel";
            this.headerUnsubmittedNumberLabel.Size = new System.Drawing.Size(243, 40);
            this.headerUnsubmittedNumberLabel.TabIndex = 2;
            this.headerUnsubmittedNumberLabel.Text = "未提交人数:";
            // 
            // headerTimeCountLabel1
            // 
            this.headerTimeCountLabel1.AutoSize = true;
            this.headerTimeCountLabel1.BackColor = System.Drawing.Color.Transparent;
            this.headerTimeCountLabel1.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.headerTimeCountLabel1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(149)))), ((int)(((byte)(0)))));
            this.headerTimeCountLabel1.Location = new System.Drawing.Point(202, 16);
            this.headerTimeCountLabel1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.headerTimeCountLabel1.Name = "headerTimeCountLabel1";
            this.headerTimeCountLabel1.Size = new System.Drawing.Size(120, 40);
            this.headerTimeCountLabel1.TabIndex = 0;
            this.headerTimeCountLabel1.Text = "计时:";
            // 
            // PanelBody
            // 
            this.PanelBody.BackColor = System.Drawing.Color.White;
            this.PanelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.PanelBody.Location = new System.Drawing.Point(0, 176);
            this.PanelBody.Margin = new System.Windows.Forms.Padding(2);
            this.PanelBody.Name = "PanelBody";
            this.PanelBody.Size = new System.Drawing.Size(1360, 592);
            this.PanelBody.TabIndex = 1;
            // 
            // headerCorrectingCount
            // 
            this.headerCorrectingCount.AutoSize = true;
            this.headerCorrectingCount.BackColor = System.Drawing.Color.Transparent;
            this.headerCorrectingCount.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold);
            this.headerCorrectingCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(149)))), ((int)(((byte)(0)))));
            this.headerCorrectingCount.Location = new System.Drawing.Point(1107, 16);
            this.headerCorrectingCount.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.headerCorrectingCount.Name = "headerCorrectingCount";
            this.headerCorrectingCount.Size = new System.Drawing.Size(243, 40);
            this.headerCorrectingCount.TabIndex = 3;
            this.headerCorrectingCount.Text = "已批改人数:";
            this.headerCorrectingCount.Visible = false;
            // 
            // FrmStudentListAnswer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(1360, 768);
            this.Controls.Add(this.PanelBody);
            this.Controls.Add(this.PanelHeader);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmStudentListAnswer";
            this.ShowInTaskbar = false;
            this.Text = "FrmStudentListAnswer";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmStudentListAnswer_FormClosing);
            this.PanelHeader.ResumeLayout(false);
            this.headerDescriptionPanel.ResumeLayout(false);
            this.headerDescriptionPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// A Windows Forms timer raises Tick on the UI thread; it is created in the components
        /// container and disposed with it.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Panel PanelHeader;
        private System.Windows.Forms.Label headerTimeCountLabel1;
        private System.Windows.Forms.Panel PanelBody;
        #region private component
        private System.Windows.Forms.Label headerSubmittedNumberLabel;
        private System.Windows.Forms.Label headerUnsubmittedNumberLabel;
        private System.Windows.Forms.Panel headerDescriptionPanel;
        private DSkin.Controls.DSkinHtmlLabel headerClassNameLabel;
        private System.Windows.Forms.Label headerCorrectingCount;
        #endregion
    }
}
