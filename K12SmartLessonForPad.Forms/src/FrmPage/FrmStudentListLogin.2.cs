/*
 * Shows a full-screen roster of the class, with labels for the total, online and offline counts.
 * The constructor subscribes to session-status and student-list events, and FormClosing
 * unsubscribes from both. The online count is recomputed each time by joining the connected
 * student ids from StudentStatusManager with CacheDataFactory.StudentList on Kid, and the offline
 * count is the roster size minus that number. LoadStudents fills the form only once. All control
 * changes are marshalled with Invoke, and the count labels are re-centred whenever the form or any
 * of those labels changes size.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.UserControls;
using System;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// 双向场景
    /// </summary>
    public partial class FrmStudentListLogin : BaseCommandForm, EventBus.IEventHandler<SessionStatusChangedModel>, EventBus.IEventHandler<StudentListChangedModel>
    {
        #region 初始化
        /// <summary>
        /// 自适应桌面
        /// </summary>
        private AutoSizeFormClass asc = new AutoSizeFormClass();

        /// <summary>
        /// 学生列表显示容器
        /// </summary>
        private StudentListBox studentListBox = new StudentListBox();

        /// <summary>
        /// 初始化
        /// </summary>
        public FrmStudentListLogin()
        {
            InitializeComponent();
            // These subscriptions are paired with the Unsubscribe calls in
            // FrmStudentListLogin_FormClosing.
            EventBusManager.Instance.Subscribe<SessionStatusChangedModel>(this);
            EventBusManager.Instance.Subscribe<StudentListChangedModel>(this);

            // The count labels AutoSize, so a new count text changes their width; all three share
            // this handler so the row is re-centred after each update.
            headerTotalNumberLabel.SizeChanged += new EventHandler(HeaderTotalNumberLabel_SizeChanged);
            headerOnlineNumberLabel.SizeChanged += new EventHandler(HeaderTotalNumberLabel_SizeChanged);
            headerOfflineNumberLabel.SizeChanged += new EventHandler(HeaderTotalNumberLabel_SizeChanged);
        }

        private void HeaderTotalNumberLabel_SizeChanged(object sender, EventArgs e)
        {
            LabelControlRelocation();
        }

        bool isMiniority;
        /// <summary>
        /// Set only after the Invoke has completed, and not reset in this class, so later calls to
        /// LoadStudents return at once.
        /// </summary>
        bool isLoaded;

        /// <summary>
        /// 加载学生
        /// </summary>
        public void LoadStudents()
        {
            if (isLoaded)
            {
                return;
            }
            this.Invoke(new Action(() =>
            {
                isMiniority = CacheDataFactory.IsMinority;
                headerClassNameLabel.Text = CacheDataFactory.ClassName;
                headerTotalNumberLabel.Text = $"总人数: {CacheDataFactory.StudentList.Count}";

                // The check stops the list box from being added to the panel a second time.
                if (!studentListPanel.Controls.Contains(studentListBox))
                {
                    studentListPanel.Controls.Add(studentListBox);
                }
                studentListBox.Margin = new Padding(3, 10, 3, 0);
                studentListBox.InitTableLayoutPanel(studentListPanel);
                studentListBox.InitStudentList();
                // The join keeps only connected ids that are also on the roster. For example,
                // connected {A, B, X} with roster {A, B, C, D} gives A and B: 2 online and 2
                // offline. The query is lazy and is evaluated again at each use below.
                var connectStudent = StudentStatusManager.GetAllConnectStudentKid
                    .Join(CacheDataFactory.StudentList, item => item, localItem => localItem.Kid, (item, localItem) => item);
                foreach (var item in connectStudent)
                {
                    // SetStatus also rewrites the count labels on each call; the assignments after
                    // the loop set them one final time.
                    SetStatus(item, true);
                }
                headerOnlineNumberLabel.Text = $"在线人数: {connectStudent.ToList().Count}";
                headerOfflineNumberLabel.Text = $"离线人数: {CacheDataFactory.StudentList.Count - connectStudent.ToList().Count}";
            }));
            isLoaded = true;
        }

        /// <summary>
        /// The online label is centred in the header panel, with total 20 pixels to its left and
        /// offline 20 to its right. For example, with a panel width of 1813, online width 252 and
        /// total width 201: online X = (1813 - 252) / 2 = 780, total X = 780 - 201 - 20 = 559, and
        /// offline X = 780 + 252 + 20 = 1052.
        /// </summary>
        private void LabelControlRelocation()
        {
            // The class-name label is stretched to the current form width so its centred text
            // follows the form's size.
            headerClassNameLabel.Size = new System.Drawing.Size(this.Width, headerClassNameLabel.Height);
            headerClassNameLabel.Location = new System.Drawing.Point(0, headerClassNameLabel.Location.Y);

            headerPanel.Location = new System.Drawing.Point(0, headerPanel.Location.Y);

            headerOnlineNumberLabel.Location = new System.Drawing.Point((headerPanel.Width - headerOnlineNumberLabel.Width) / 2, headerOnlineNumberLabel.Location.Y);
            headerTotalNumberLabel.Location = new System.Drawing.Point(headerOnlineNumberLabel.Location.X - headerTotalNumberLabel.Width - 20, headerTotalNumberLabel.Location.Y);
            headerOfflineNumberLabel.Location = new System.Drawing.Point(headerOnlineNumberLabel.Location.X + headerOnlineNumberLabel.Width + 20, headerOnlineNumberLabel.Location.Y);

            headerPanel.Refresh();
        }

        /// <summary>
        /// 设置学生状态
        /// </summary>
        /// <param name="studentId">学生id</param>
        /// <param name="status">状态</param>
        public void SetStatus(string studentId, bool status)
        {
            // When the caller is already on the UI thread, as in LoadStudents and the event
            // handlers, Control.Invoke runs the delegate directly.
            this.Invoke(new Action(() =>
            {
            try
            {
                var connectStudent = StudentStatusManager.GetAllConnectStudentKid
                    .Join(CacheDataFactory.StudentList, item => item, localItem => localItem.Kid, (item, localItem) => item).ToList();
                // The counts come from the manager's current connection set and the roster, not
                // from the status argument; only the single list entry uses that argument.
                int onlineStudentCount = connectStudent.Count;
                studentListBox.SetSingleStudentStatus(studentId, status);
                headerOnlineNumberLabel.Text = $"在线人数: {onlineStudentCount}";
                headerOfflineNumberLabel.Text = $"离线人数: {CacheDataFactory.StudentList.Count - onlineStudentCount}";
                Console.WriteLine($"连接人数:{StudentStatusManager.GetAllConnectStudentKid.Count}");
                Console.WriteLine($"名单人数:{CacheDataFactory.StudentList.Count}");
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so one failed update does not stop the
                // caller's loop.
                LoggerManager.LogInstance.Error(ex);
            }
            }));
        }
        #endregion

        #region 显示前界面初始化事件

        /// <summary>
        /// 窗口关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmStudentListLogin_FormClosing(object sender, FormClosingEventArgs e)
        {
            EventBusManager.Instance.Unsubscribe<StudentListChangedModel>(this);
            EventBusManager.Instance.Unsubscribe<SessionStatusChangedModel>(this);
        }

        /// <summary>
        /// 窗体加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmStudentListLogin_Load(object sender, EventArgs e)
        {
            // In vote mode only the online count is shown, centred on the form's width.
            if (CacheStatus.CurrentUsageMode == CacheStatus.UsageMode.VoteQuestion)
            {
                //隐藏离线总人数
                headerOfflineNumberLabel.Visible = false;
                //隐藏总人数
                headerTotalNumberLabel.Visible = false;
                //修改在线人数的坐标位置
                headerOnlineNumberLabel.Location = new System.Drawing.Point((this.Width - headerOnlineNumberLabel.Width) / 2, headerOnlineNumberLabel.Location.Y);
            }
        }

        private void FrmStudentListLogin_SizeChanged(object sender, EventArgs e)
        {
            LabelControlRelocation();
        }

        #endregion

        #region 消息通知方法实现

        /// <summary>
        /// 通知显示界面学生连接状态变化
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public SessionStatusChangedModel EventHandle(SessionStatusChangedModel evt)
        {
            try
            {
                // Returns before Invoke is called on a form that has already been disposed; any
                // other failure is logged by the catch below.
                if (this.IsDisposed)
                {
                    return evt;
                }

                this.Invoke(new Action(() =>
                {
                    // SetStatus updates this student's entry and the counts; the whole list's
                    // status is then refreshed.
                    SetStatus(evt.Kid, evt.IsConnection);
                    studentListBox.RefreshStudentStatus();
                }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }

            return evt;
        }
        /// <summary>
        /// 通知显示界面学生名单变化
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public StudentListChangedModel EventHandle(StudentListChangedModel evt)
        {
            Console.WriteLine("Login:学生名单发送变化");
            this.Invoke(new Action(() =>
            {
                try
                {
                    headerTotalNumberLabel.Text = $"总人数: {CacheDataFactory.StudentList.Count}";

                    // On a login, only the student with the event's Kid is added, and only if that
                    // Kid is on the roster. SingleOrDefault throws on duplicate Kids, and that
                    // exception is logged by the catch below.
                    if (evt.IsLogin)
                    {
                        var item = CacheDataFactory.StudentList.SingleOrDefault(p => p.Kid == evt.Kid);
                        if (item != null)
                        {
                            studentListBox.AddStudent(item);
                            SetStatus(item.Kid, true);
                            studentListBox.RefreshStudentStatus();
                        }
                    }
                    else
                    {
                        // In every other case the list is rebuilt from the roster, and each
                        // student's status is set from whether their Kid is in the manager's
                        // connected set.
                        var studentIdList = CacheDataFactory.StudentList.Select(p => p.Kid).ToList();
                        studentListBox.InitStudentList();
                        foreach (var item in studentIdList)
                        {
                            SetStatus(item, StudentStatusManager.GetAllConnectStudentKid.Contains(item));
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

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void RefreshControl()
        {
            // Synchronises the list box with its source and then refreshes every status, on the UI
            // thread.
            this.Invoke(new Action(() =>
            {
                studentListBox.SyncStudentList();
                studentListBox.RefreshStudentStatus();
            }));
        }

        #endregion
    }
}
