/*
 * Shows a full-screen submission board with the class roster in a StudentListBox and a header with
 * a timer and submitted/unsubmitted counts. mHandleKids holds the ids already marked submitted,
 * and both counts come from it and StudentListBox.CurrentCount. StudentListBox is created only in
 * the Load handler, so LoadStudents, Init and SetHandKid must be called after Load. Event-bus
 * handlers registered in the constructor refresh the roster on the UI thread when devices go on or
 * offline or students log in or out, and they are unsubscribed when the form closes. A one-second
 * WinForms timer counts either up or down and redraws the header time.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using K12SmartLessonForPad.Forms.Models;
using System.Linq;
using K12SmartLessonForPad.Utility;
using K12SmartLessonForPad.Data.Dto;
using DSkin.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmStudentListAnswer : BaseCommandForm,
          EventBus.IEventHandler<DeviceOnOfflineStatusChanged>
        , EventBus.IEventHandler<StudentListChangedModel>
    {
        /// <summary>
        /// Ids of students already marked submitted. SetHandKid checks this list, so each id
        /// appears at most once.
        /// </summary>
        private List<string> mHandleKids = new List<string>();
        /// <summary>
        /// Roster given to the constructor and used on Load to build StudentListBox.
        /// </summary>
        private List<StudentInfo> students = new List<StudentInfo>();
        private K12SmartLessonForPad.Forms.UserControls.StudentListBox StudentListBox;
        public FrmStudentListAnswer(List<StudentInfo> students)
        {
            InitializeComponent();
            this.SizeChanged += FrmStudentListAnswer_SizeChanged;
            this.Load += FrmStudentListAnswer_Load;
            this.VisibleChanged += FrmStudentListAnswer_VisibleChanged;
            EventBusManager.Instance.Subscribe<DeviceOnOfflineStatusChanged>(this);
            EventBusManager.Instance.Subscribe<StudentListChangedModel>(this);
            // All three auto-sized header labels share one handler, so the header is re-centred
            // whenever a change of text changes a label's width.
            headerTimeCountLabel1.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
            headerSubmittedNumberLabel.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
            headerUnsubmittedNumberLabel.SizeChanged += HeaderTimeCountLabel1_SizeChanged;
            this.students = students;
        }

        private void FrmStudentListAnswer_VisibleChanged(object sender, EventArgs e)
        {

            EventBusManager.Instance.Publish(new FrmVisbleStatusChangedEventModel(this.Visible, this), null);
        }

        private void FrmStudentListAnswer_Load(object sender, EventArgs e)
        {
            CreateStudentListControl(students);
            // On screens 1024 pixels wide or less, the header fonts drop to 25 points so the three
            // labels fit on one row. One Font instance is shared by all three.
            if (Screen.PrimaryScreen.WorkingArea.Width <= 1024)
            {
                Font newFont = new Font(headerTimeCountLabel1.Font.FontFamily, 25, headerTimeCountLabel1.Font.Style);
                headerTimeCountLabel1.Font = newFont;
                headerSubmittedNumberLabel.Font = newFont;
                headerUnsubmittedNumberLabel.Font = newFont;
            }
            // Hiding the correcting count makes LabelControlRelocation use the three-label centred
            // layout.
            headerCorrectingCount.Visible = false;
            LabelControlRelocation();
        }

        /// <summary>
        /// Markup for the DSkinHtmlLabel header: {0} is the title and, in the second template, {1}
        /// is a subject shown in red and quotes.
        /// </summary>
        string headerContent = "<div style=\"font-size:50px;text-align:center;font-weight:bold;margin-top:20px\">{0}</div>";
        string headerContentContainSubject = "<div style=\"font-size:40px;text-align:center;font-weight:bold;margin-top:20px\">{0} <span style=\"color:red\">\"{1}\"</span></div>";
        private void HeaderTimeCountLabel1_SizeChanged(object sender, EventArgs e)
        {
            LabelControlRelocation();
        }

        public void LoadStudents(List<string> kids)
        {
            // Rebuilds the list box's table and roster before Init marks the submitted kids.
            StudentListBox.InitTableLayoutPanel(PanelBody);
            StudentListBox.InitStudentList();
            Init(kids);
            Start();
        }

        public void Init(List<string> kids)
        {
            // Clears earlier submissions but not currentCount, so the time shown continues from
            // its current value.
            mHandleKids.Clear();
            StudentListBox.ResetButtonStatus();
            RefreshTimeShower();
            SetHeader();
            RefreshStudentCount();
            // Duplicate ids in kids are harmless because SetHandKid returns early for ids it has
            // already recorded.
            kids.ForEach(p =>
            {
                SetHandKid(p);
            });
            // Orange is the count-up colour. SetCountDown switches it to red.
            headerTimeCountLabel1.ForeColor = System.Drawing.Color.FromArgb(255, 149, 0);// 橙色
            RefreshControl();
            Start();
        }

        public void SetHandKid(string studentId)
        {
            // Already-recorded ids return without touching the UI.
            if (mHandleKids.Contains(studentId)) { return; }
            this.Invoke(new Action(() =>
            {
                try
                {
                    // The id is recorded only after its status is set. If SetSingleStudentStatus
                    // throws, the id is not added, the message box shows the error and a later
                    // call can retry.
                    StudentListBox.SetSingleStudentStatus(studentId, true);
                    mHandleKids.Add(studentId);
                    RefreshStudentCount();
                }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            })); 
        }


        private int currentCount = 0;
        private bool IsDownCount = false;
        public void SetCountDown(int second)
        {
            // Zero or negative seconds leave both the mode and the count unchanged.
            if (second > 0)
            {
                IsDownCount = true;
                currentCount = second;
                headerTimeCountLabel1.ForeColor = System.Drawing.Color.FromArgb(226, 68, 60);// 红色
                // The timer is restarted only when it is stopped, so a running timer keeps its
                // tick rhythm.
                if (!timer.Enabled)
                {
                    Start();
                }
            }
        }

        /// <summary>
        /// Switches to counting up from the given value. It does not change the colour or start the
        /// timer.
        /// </summary>
        public void SetCount(int second)
        {
            IsDownCount = false;
            currentCount = second;
        }

        public void RefreshCountDownStyle()
        {
            headerTimeCountLabel1.ForeColor = System.Drawing.Color.FromArgb(226, 68, 60);
        }

        public void SetHeader()
        {
            string subject = "提交情况";
            this.headerClassNameLabel.Text = string.Format(headerContent,subject);
        }

        /// <summary>
        /// For example, subject "Math" renders the fixed title followed by "Math" in red.
        /// </summary>
        public void SetHeader(string subject)
        {
            string subject1 = "提交情况";
            this.headerClassNameLabel.Text = string.Format(headerContentContainSubject, subject1, subject);
        }

        public void RefreshControl()
        {
            // Invoke lets event handlers and other threads call this while the list box is updated
            // on the UI thread.
            this.Invoke(new Action(()=> 
            {
                StudentListBox.SyncStudentList();
                StudentListBox.RefreshStudentStatus();
            }));
        }

        private void Start()
        {
            timer.Interval = 1000;
            timer.Enabled = true;
            // Removing the handler before adding it keeps exactly one handler even though Start
            // runs repeatedly, for example twice during LoadStudents (through Init and then
            // directly).
            timer.Tick -= Timer_Tick;
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Stop()
        {
            // Resets the count but leaves IsDownCount as it was.
            timer.Stop();
            currentCount = 0;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (!IsDownCount)
            {
                currentCount++;
                RefreshTimeShower();
            }
            else
            {
                // A countdown stops once the count drops below zero. For example, SetCountDown(2)
                // ticks 1, 0, -1, then stops, and RefreshTimeShower clamps -1 so the label ends at
                // 00:00.
                currentCount--;
                if (currentCount < 0)
                {
                    timer.Stop();
                }
                RefreshTimeShower();
            }

        }

        private void RefreshTimeShower()
        {
            if(currentCount < 0)
            {
                currentCount = 0;
            }
            // Hours are dropped, so the display wraps every hour. For example, 3725 seconds gives
            // 3725 % 3600 = 125, shown as 02:05.
            int minute = (currentCount % 3600) / 60;
            int second = currentCount % 60;
            // Invoke is needed because Init and SetCountDown callers may not be on the UI thread,
            // unlike the timer's Tick.
            this.Invoke(new Action(()=> {
                string direct = (IsDownCount? "倒计时" : "计时");
                headerTimeCountLabel1.Text =  string.Format("{2} {0:D2}:{1:D2}", minute, second, direct);
            }));
        }

        private void FrmStudentListAnswer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The form is hidden first, then unsubscribed so the bus stops calling into it, then
            // the timer is stopped.
            Visible = false;
            EventBusManager.Instance.Unsubscribe<StudentListChangedModel>(this);
            EventBusManager.Instance.Unsubscribe<DeviceOnOfflineStatusChanged>(this);
            Stop();
        }

        private void FrmStudentListAnswer_SizeChanged(object sender, EventArgs e)
        {
            LabelControlRelocation();
        }

        public DeviceOnOfflineStatusChanged EventHandle(DeviceOnOfflineStatusChanged evt)
        {
            try
            {
                // A disposed form has no controls to refresh. Exceptions from Invoke are
                // swallowed, and the event is always returned unchanged.
                if (IsDisposed)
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
            try
            {
            if (IsDisposed)
            {
                return evt;
            }
            this.Invoke(new Action(() =>
            {
                try
                {
                    if (evt.IsLogin)
                    {
                        // SingleOrDefault throws if two cached students share a Kid. That
                        // exception is logged by the inner catch.
                        var student = CacheDataFactory.StudentList.SingleOrDefault(p => p.Kid == evt.Kid);
                        if (student != null)
                        {
                            StudentListBox.AddStudent(student);
                        }
                    }
                    else
                    {
                        // A student who has already submitted stays listed after logging out, so
                        // the submitted count still matches a visible entry. The return also skips
                        // the count refresh.
                        if (mHandleKids.Contains(evt.Kid)) { return; }
                        StudentListBox.RemoveStudent(evt.Kid);
                    }
                    RefreshStudentCount();
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }));
            }
            catch (Exception)
            {
            }
            return evt;
        }

        /// <summary>
        /// Re-centres the header counts. For example, with width 1360, a 243-pixel submitted label
        /// goes at (1360-243)/2-5 = 553, the 120-pixel timer at 553-120-20 = 413, and the
        /// unsubmitted label at 553+243+20 = 816.
        /// </summary>
        private void LabelControlRelocation()
        {
            headerClassNameLabel.Size = new Size(Width, headerClassNameLabel.Height);
            headerClassNameLabel.Location = new Point(0, headerClassNameLabel.Location.Y);
            headerDescriptionPanel.Size = new Size(Width, headerDescriptionPanel.Height);
            headerDescriptionPanel.Location = new Point(0, headerDescriptionPanel.Location.Y);
            if (!headerCorrectingCount.Visible)
            {
                headerSubmittedNumberLabel.Location = new Point((headerDescriptionPanel.Width - headerSubmittedNumberLabel.Width) / 2 - 5, headerSubmittedNumberLabel.Location.Y);
                headerTimeCountLabel1.Location = new Point(headerSubmittedNumberLabel.Location.X - headerTimeCountLabel1.Width - 20, headerTimeCountLabel1.Location.Y);
                headerUnsubmittedNumberLabel.Location = new Point(headerSubmittedNumberLabel.Location.X + headerSubmittedNumberLabel.Width + 20, headerUnsubmittedNumberLabel.Location.Y);
            }
            else
            {
                // When the correcting count is shown, the submitted label ends 5 pixels left of
                // centre, the unsubmitted label starts 5 pixels right of it, and the correcting
                // label follows 20 pixels after that.
                headerSubmittedNumberLabel.Location = new Point((headerDescriptionPanel.Width / 2 - headerSubmittedNumberLabel.Width) - 5, headerSubmittedNumberLabel.Location.Y);
                headerTimeCountLabel1.Location = new Point(headerSubmittedNumberLabel.Location.X - headerTimeCountLabel1.Width - 20, headerTimeCountLabel1.Location.Y);
                headerUnsubmittedNumberLabel.Location = new Point(headerDescriptionPanel.Width / 2 + 5, headerUnsubmittedNumberLabel.Location.Y);
                headerCorrectingCount.Location = new Point(headerUnsubmittedNumberLabel.Location.X + headerUnsubmittedNumberLabel.Width + 20, headerCorrectingCount.Location.Y);
            }
        }

        private void RefreshStudentCount()
        {
            headerSubmittedNumberLabel.Text = string.Format("已提交人数: {0}", mHandleKids.Count);
            // The unsubmitted count is everyone now in the list box minus those marked submitted.
            headerUnsubmittedNumberLabel.Text = string.Format("未提交人数: {0}", StudentListBox.CurrentCount - mHandleKids.Count);
        }

        private void RefreshCorrectingCount()
        {
            headerCorrectingCount.Text = string.Format("已批改人数:{0}", StudentListBox.CorrectingCount);
        }

        private void CreateStudentListControl(List<StudentInfo> students)
        {
            // The list box is built on Load from the constructor roster. Dock Fill makes it fill
            // PanelBody, overriding the fixed Size set below.
            StudentListBox = new StudentListBox(students);
            StudentListBox.columnCount = 8;
            this.StudentListBox.ColumnCount = 2;
            StudentListBox.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            StudentListBox.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            StudentListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            StudentListBox.LabelFontSize = 20;
            StudentListBox.Location = new System.Drawing.Point(0, 0);
            this.StudentListBox.RowCount = 2;
            StudentListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            StudentListBox.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.StudentListBox.ShowDisconnected = false;
            this.StudentListBox.Size = new System.Drawing.Size(1813, 740);
            this.StudentListBox.ShowDisconnected = true;
            this.StudentListBox.TabIndex = 0;
            this.PanelBody.Controls.Add(this.StudentListBox);
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the timer created in InitializeComponent, so disposing it also
            // disposes the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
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
            this.PanelHeader.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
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
            this.headerDescriptionPanel.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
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
            this.PanelBody.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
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

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// A WinForms timer, so Tick runs on the UI thread. Start sets the interval to one second.
        /// </summary>
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.Panel PanelHeader;
        private System.Windows.Forms.Label headerTimeCountLabel1;
        private System.Windows.Forms.Panel PanelBody;
        private System.Windows.Forms.Label headerSubmittedNumberLabel;
        private System.Windows.Forms.Label headerUnsubmittedNumberLabel;
        private System.Windows.Forms.Panel headerDescriptionPanel;
        /// <summary>
        /// An HTML-rendering label, which is why SetHeader fills in markup templates.
        /// </summary>
        private DSkin.Controls.DSkinHtmlLabel headerClassNameLabel;
        private System.Windows.Forms.Label headerCorrectingCount;
    }
}
