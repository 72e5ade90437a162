/*
 * Shows a class's students as a grid under a header of total, online and offline counts, or
 * signed-in and not-signed-in counts in sign-in mode, and keeps the grid current from event-bus
 * messages. The constructor subscribes to device online/offline events and student-list-change
 * events, and FormClosing unsubscribes both. LoadStudents has to run once, after SetLoginType if
 * sign-in wording is wanted, to build the StudentListBox that SetStatus, both EventHandle
 * overloads and RefreshControl then use. All UI changes go through Invoke, and the header row is
 * re-laid out whenever the form or any count label resizes.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.UserControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmStudentListLogin : BaseCommandForm, IEventHandler<DeviceOnOfflineStatusChanged>
        ,IEventHandler<StudentListChangedModel>
    {
        /// <summary>
        /// Created in LoadStudents and null until then, so status updates that arrive earlier throw
        /// inside SetStatus's or the handlers' try blocks and are only logged.
        /// </summary>
        private StudentListBox mainStudentListBox = null;
        private bool isMiniority = false;
        AutoSizeFormClass asc = new AutoSizeFormClass();

        /// <summary>
        /// Holds the same list object passed to LoadStudents, and its IsLogin flags decide the
        /// online and offline counts in the header.
        /// </summary>
        List<StudentInfo> _students = new List<StudentInfo>();
        /// <summary>
        /// Works as a one-shot guard: once a load finishes, later LoadStudents calls return without
        /// rebuilding anything.
        /// </summary>
        bool isLoaded = false;
        /// <summary>
        /// Only SetLoginType changes this, and LoadStudents reads it for the header title, so that
        /// call must come first to get sign-in wording.
        /// </summary>
        int loginType = 0;//0是云端登录 1是签到

        public FrmStudentListLogin()
        {
            InitializeComponent();
            EventBusManager.Instance.Subscribe<DeviceOnOfflineStatusChanged>(this);
            EventBusManager.Instance.Subscribe<StudentListChangedModel>(this);
            // The three count labels share one handler because their AutoSize widths change with
            // the number text, and the row has to be re-centred after each change.
            headerTotalNumberLabel.SizeChanged += HeaderTotalNumberLabel_SizeChanged;
            headerOnlineNumberLabel.SizeChanged += HeaderTotalNumberLabel_SizeChanged;
            headerOfflineNumberLabel.SizeChanged += HeaderTotalNumberLabel_SizeChanged;
            VisibleChanged += FrmStudentListLogin_VisibleChanged;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }

        private void FrmStudentListLogin_VisibleChanged(object sender, EventArgs e)
        {
            // Announces every show or hide of this form on the event bus, with the form attached,
            // and the form takes focus when it becomes visible.
            EventBusManager.Instance.Publish(new FrmVisbleStatusChangedEventModel(
                this.Visible, this));
            if (this.Visible)
            {
                this.Activate();
            }
        }

        private void HeaderTotalNumberLabel_SizeChanged(object sender, EventArgs e)
        {
            LabelControlRelocation();
        }

        public void LoadStudents(List<StudentInfo> students, string className)
        {
            if (isLoaded)
                return;
            _students = students;
            // Invoke runs the block on the UI thread and waits for it, so callers may be on any
            // thread. An exception inside the block reaches the caller and leaves isLoaded false,
            // so a later call can try again.
            this.Invoke(new Action(() =>
            {
                isMiniority = CacheDataFactory.IsMinority;
                if (loginType == 1)
                {
                    headerClassNameLabel.Text = "签到";
                }
                else
                {
                    headerClassNameLabel.Text = className;
                }
                headerTotalNumberLabel.Text = string.Format("总人数: {0}", students.Count);
                mainStudentListBox = new StudentListBox(students);
                if (!studentListPanel.Controls.Contains(mainStudentListBox))
                {
                    studentListPanel.Controls.Add(mainStudentListBox);
                }
                mainStudentListBox.Margin = new Padding(3, 10, 3, 0);
                mainStudentListBox.InitTableLayoutPanel(studentListPanel);
                mainStudentListBox.InitStudentList();
                // SetStatus calls Invoke again, and from the UI thread that runs at once, so each
                // logged-in student is marked before the counts below are written.
                students.Where(p => p.IsLogin == true).ToList().ForEach(p =>
                  {
                      SetStatus(p.Kid, true);
                  });
                // For example, 40 students with 32 of them IsLogin true give 32 online and 8
                // offline.
                int onlineNum = students.Count(p => p.IsLogin == true);
                if (loginType == 1)
                {
                    headerOnlineNumberLabel.Text = string.Format("已签到人数: {0}", onlineNum);
                    headerOfflineNumberLabel.Text = string.Format("未签到人数: {0}", students.Count - onlineNum);
                }
                else
                {
                    headerOnlineNumberLabel.Text = string.Format("在线人数: {0}", onlineNum);
                    headerOfflineNumberLabel.Text = string.Format("离线人数: {0}", students.Count - onlineNum);
                }

            }));
            isLoaded = true;
        }

        private void LabelControlRelocation()
        {
            // Centres the online label in the header panel and places total 20 px to its left and
            // offline 20 px to its right. With the designer sizes (panel 1813, online 252, total
            // 201), online X = (1813-252)/2 = 780, total X = 780-201-20 = 559 and offline X =
            // 780+252+20 = 1052. Offline reuses the online label's Y.
            headerClassNameLabel.Size = new Size(this.Width, headerClassNameLabel.Height);
            headerClassNameLabel.Location = new Point(0, headerClassNameLabel.Location.Y);
            headerPanel.Location = new Point(0, headerPanel.Location.Y);
            headerOnlineNumberLabel.Location = new Point((headerPanel.Width - headerOnlineNumberLabel.Width) / 2, headerOnlineNumberLabel.Location.Y);
            headerTotalNumberLabel.Location = new Point(headerOnlineNumberLabel.Location.X - headerTotalNumberLabel.Width - 20, headerTotalNumberLabel.Location.Y);
            headerOfflineNumberLabel.Location = new Point(headerOnlineNumberLabel.Location.X + headerOnlineNumberLabel.Width + 20, headerOnlineNumberLabel.Location.Y);
            headerPanel.Refresh();
        }

        /// <summary>
        /// 设置学生状态
        /// </summary>
        /// <param name="studentId"></param>
        /// <param name="status"></param>
        public void SetStatus(string studentId, bool status)
        {
            this.Invoke(new Action(() =>
            {
                try
                {
                    // The count comes only from IsLogin flags in _students, not from the status
                    // argument, so the labels change only when those flags change.
                    int onlineNum = _students.Count(p => p.IsLogin == true);
                    mainStudentListBox.SetSingleStudentStatus(studentId, status);
                    if (loginType == 1)
                    {
                        headerOnlineNumberLabel.Text = string.Format("已签到人数: {0}", onlineNum);
                        headerOfflineNumberLabel.Text = string.Format("未签到人数: {0}", _students.Count - onlineNum);
                    }
                    else
                    {
                        headerOnlineNumberLabel.Text = string.Format("在线人数: {0}", onlineNum);
                        headerOfflineNumberLabel.Text = string.Format("离线人数: {0}", _students.Count - onlineNum);
                    }
                    
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }));

        }

        public void SetLoginType()
        {
            loginType = 1;
        }

        private void FrmStudentListLogin_FormClosing(object sender, FormClosingEventArgs e)
        {
            EventBusManager.Instance.Unsubscribe<StudentListChangedModel>(this);
            EventBusManager.Instance.Unsubscribe<DeviceOnOfflineStatusChanged>(this);
        }

        private void FrmStudentListLogin_Load(object sender, EventArgs e)
        {
            // In offline network mode only the online label stays, centred on the form width. A
            // later resize runs LabelControlRelocation, which centres it on the header panel width
            // instead.
            if (CacheStatus.CurrentNetworkMode == CacheStatus.NetworkMode.Offline)
            {
                headerOfflineNumberLabel.Visible = false;
                headerTotalNumberLabel.Visible = false;
                headerOnlineNumberLabel.Location = new Point((this.Width - headerOnlineNumberLabel.Width) / 2, headerOnlineNumberLabel.Location.Y);
            }
        }

        private void FrmStudentListLogin_SizeChanged(object sender, EventArgs e)
        {
            LabelControlRelocation();
        }

        public DeviceOnOfflineStatusChanged EventHandle(DeviceOnOfflineStatusChanged evt)
        {
            try
            {
                // A disposed form is skipped because Invoke on it would throw, and the event is
                // returned unchanged either way.
                if (this.IsDisposed)
                    return evt;
                this.Invoke(new Action(() =>
                {
                    SetStatus(evt.Kid, evt.IsConnection);
                    mainStudentListBox.RefreshStudentStatus();
                }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
            return evt;
        }

        public StudentListChangedModel EventHandle(StudentListChangedModel evt)
        {
            Console.WriteLine("Login:学生名单发送变化");
            // Invoke sits outside the try, so only exceptions thrown inside the block are logged
            // here. One thrown by Invoke itself goes back to the publisher.
            this.Invoke(new Action(() =>
            {
                try
                {
                    headerTotalNumberLabel.Text = string.Format("总人数: {0}", CacheDataFactory.StudentList.Count);
                    if (evt.IsLogin)
                    {
                        // SingleOrDefault throws if two cached students share the Kid. That
                        // exception is caught and logged, and no student is added.
                        var student = CacheDataFactory.StudentList.SingleOrDefault(p => p.Kid == evt.Kid);
                        if (student != null)
                        {
                            mainStudentListBox.AddStudent(student);
                            SetStatus(student.Kid, true);
                            mainStudentListBox.RefreshStudentStatus();
                        }
                    }
                    else
                    {
                        // The grid is rebuilt, and then every logged-in student in the cache is
                        // marked with status true.
                        var kids = CacheDataFactory.StudentList.Where(p => p.IsLogin == true).Select(p => p.Kid).ToList();
                        mainStudentListBox.InitStudentList();
                        foreach (var sid in kids)
                        {
                            SetStatus(sid, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }));

            return evt;
        }

        public void RefreshControl()
        {
            // Re-syncs the grid with its student list and redraws statuses on the UI thread. There
            // is no try here, so failures reach the caller.
            this.Invoke(new Action(() =>
            {
                this.mainStudentListBox.SyncStudentList();
                this.mainStudentListBox.RefreshStudentStatus();
            }));
        }
    }
}
