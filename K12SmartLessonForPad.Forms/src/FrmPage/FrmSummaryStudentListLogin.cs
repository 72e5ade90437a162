/*
 * Shows a full-screen student list with one card per class, each giving the class size and how
 * many of its students are logged in. On load the cards are built from the cached local class and
 * the other classes and kept in controlList. They are laid out two per row whenever the set of
 * cards changes. Login counts are re-read from the cache: for the local card by EventHandle or
 * RefreshLocalStudentCount, and for a remote card by RefreshRemoteStudentCount with its key.
 * Adding and removing cards runs through Invoke, but the count refreshers update the cards
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmSummaryStudentListLogin : BaseCommandForm
    {
        #region 成员变量定义
        /// <summary>
        /// 班级控件列表
        /// </summary>
        List<UserControls.ClassroomSummaryControl> controlList = new List<UserControls.ClassroomSummaryControl>();

        private IContainer components;
        private Label label1;
        private Panel container;
        #endregion

        public FrmSummaryStudentListLogin()
        {
            InitializeComponent();

            this.Load += FrmSummaryStudentListLogin_Load;
            this.FormClosed += FrmSummaryStudentListLogin_FormClosed;
        }

        private void FrmSummaryStudentListLogin_Load(object sender, EventArgs e)
        {
            // Runs once the window handle exists, which the Invoke calls in RefreshClass need.
            RefreshClass();
        }

        private void FrmSummaryStudentListLogin_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        #region 事件处理
        /// <summary>
        /// On a device online/offline change, recounts the logged-in students of the local class,
        /// the card with no key. Remote cards are left alone and the event is returned unchanged.
        /// </summary>
        public K12SmartLessonForPad.Forms.Models.EventModels.DeviceOnOfflineStatusChanged EventHandle(K12SmartLessonForPad.Forms.Models.EventModels.DeviceOnOfflineStatusChanged evt)
        {
            var localclassControl = this.controlList.FirstOrDefault(p => string.IsNullOrEmpty(p.ClassKey));

            if (localclassControl == null)
            {
                return evt;
            }

            localclassControl.SetSubmitCount(CacheDataFactory.StudentList.Where(p => p.IsLogin).Count());

            return evt;
        }
        #endregion

        #region 公共方法

        /// <summary>
        /// 刷新本地学生人数
        /// </summary>
        public void RefreshLocalStudentCount()
        {
            // Does the same recount as EventHandle for callers that have no event. If there is no
            // local card, nothing is updated.
            var localclassControl = this.controlList.FirstOrDefault(p => string.IsNullOrEmpty(p.ClassKey));

            if (localclassControl == null)
            {
                return;
            }

            localclassControl.SetSubmitCount(CacheDataFactory.StudentList.Where(p => p.IsLogin).Count());
        }

        /// <summary>
        /// 刷新远程学生人数
        /// </summary>
        /// <param name="classKey"></param>
        public void RefreshRemoteStudentCount(string classKey)
        {
            try
            {
                var remoteclassControl = this.controlList.FirstOrDefault(p => p.ClassKey == classKey);

                if (remoteclassControl == null)
                {
                    return;
                }

                // If the key has no card or no cached student list, the method returns and the
                // card keeps its last count.
                if (!CacheDataFactory.OtherClassStudentList.ContainsKey(classKey))
                {
                    return;
                }

                var studentList = CacheDataFactory.OtherClassStudentList[classKey];

                remoteclassControl.SetSubmitCount(studentList.Where(p => p.IsLogin).Count());
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, and the card keeps its previous count.
                K12SmartLessonForPad.Forms.Manager.LoggerManager.LogInstance.Error(ex);
                return;
            }
        }

        /// <summary>
        /// 刷新班级
        /// </summary>
        public void RefreshClass()
        {
            // Rebuilds from scratch: the local card first, without a key, then each remote class
            // in ascending key order through AddClass.
            this.controlList.Clear();
            this.container.Controls.Clear();

            //先添加本机班级
            this.Invoke(new Action(() =>
            {
                //创建学生控件
                var localclassControl = CreateClassControl(CacheDataFactory.SchoolName, CacheDataFactory.ClassName, CacheDataFactory.StudentList);
                this.container.Controls.Add(localclassControl);
                this.controlList.Add(localclassControl);
            }));

            //添加其他班级
            foreach (var item in CacheDataFactory.OtherClassStudentList.OrderBy(p => p.Key))
            {
                AddClass(item.Key, item.Value);
            }

            // Lays the cards out once more after all are added. This is needed when there are no
            // remote classes, because then AddClass never runs and the local card would stay
            // unplaced.
            this.Invoke(new Action(() =>
            {
                SetClassLocation();
            }));
        }

        /// <summary>
        /// 添加班级
        /// </summary>
        /// <param name="classKey"></param>
        /// <param name="student"></param>
        public void AddClass(string classKey, List<Data.Dto.Models.StudentInfo> student)
        {
            this.Invoke(new Action(() =>
            {
                //先移除目标班级，防止重复添加
                var removetarget = this.controlList.FirstOrDefault(p => p.ClassKey == classKey);
                // A card with the same key is replaced rather than duplicated, and both the
                // removal and the addition are written to the console.
                if (removetarget != null)
                {
                    this.controlList.Remove(removetarget);
                    this.container.Controls.Remove(removetarget);
                    System.Console.WriteLine("移除班级：" + classKey);
                }

                System.Console.WriteLine("添加班级：" + classKey);

                //创建学生控件
                var roomInfo = CacheDataFactory.RoomInfoList.FirstOrDefault(p => p.key == classKey);
                string schoolName = string.Empty;
                string className = string.Empty;
                // Unknown keys still get a card, shown with empty school and class names.
                if (roomInfo != null)
                {
                    schoolName = roomInfo.schoolName;
                    className = roomInfo.className;
                }
                var classControl = CreateClassControl(schoolName, className, student);
                // Only remote cards get a key. The local card's unset key sorts it first and is
                // how the local recount finds it.
                classControl.ClassKey = classKey;
                this.container.Controls.Add(classControl);
                this.controlList.Add(classControl);

                SetClassLocation();
            }));
        }

        /// <summary>
        /// 移除班级
        /// </summary>
        /// <param name="classKey"></param>
        public void RemoveClass(string classKey)
        {
            // Unknown keys are ignored.
            var removetarget = this.controlList.FirstOrDefault(p => p.ClassKey == classKey);
            if (removetarget == null)
            {
                return;
            }

            this.Invoke(new Action(() =>
            {
                this.container.Controls.Remove(removetarget);
                this.controlList.Remove(removetarget);

                SetClassLocation();
            }));
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 设置班级控件展示位置
        /// </summary>
        private void SetClassLocation()
        {
            // Places cards in two columns, 20 px either side of the panel's centre, with rows 40
            // px apart and starting 40 px down, ordered by ClassKey. Example: a panel 1073 wide
            // with cards 400 wide gives a centre of 536, column 0 at x=536-20-400=116 and column 1
            // at x=556.
            var index = 0;
            // Clearing first removes cards no longer in the list before the sorted re-add.
            this.container.Controls.Clear();
            foreach (var item in this.controlList.OrderBy(p => p.ClassKey))
            {
                var row = index / 2;
                var col = index % 2;

                int padding = 20;
                int rowSpace = 40;

                int containerCenter = this.container.Width / 2;

                int haveX = 0;
                if (col == 0)
                {
                    haveX = containerCenter - padding - item.Width;
                }
                else
                {
                    haveX = containerCenter + padding;
                }

                int haveY = row * (item.Height + rowSpace);

                item.Location = new System.Drawing.Point(haveX, haveY + rowSpace);

                index++;

                this.container.Controls.Add(item);
            }
        }

        private UserControls.ClassroomSummaryControl CreateClassControl(string schoolName, string className, List<Data.Dto.Models.StudentInfo> students)
        {
            var classControl = new UserControls.ClassroomSummaryControl(schoolName, className, UserControls.ClassroomSummaryControl.Type.Login);
            classControl.SetTotalCount(students.Count);
            // Login cards show the class size as total and the number of students with IsLogin set
            // as the current count.
            classControl.SetSubmitCount(students.Where(p => p.IsLogin).Count());
            return classControl;
        }

        #endregion

        #region 窗体设计器生成的代码

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// A title bar of 84 px sits at the top and the card panel fills the rest; the form is
        /// borderless, shows no icon and opens maximized.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.container = new Panel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.BackColor = Color.White;
            this.label1.Dock = DockStyle.Top;
            this.label1.Font = new Font("微软雅黑", 30F);
            this.label1.ForeColor = Color.FromArgb(51, 51, 51);
            this.label1.Location = new Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new Size(1073, 84);
            this.label1.TabIndex = 0;
            this.label1.Text = "学生名单";
            this.label1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // container
            // 
            this.container.BackColor = Color.FromArgb(249, 249, 249);
            this.container.Dock = DockStyle.Fill;
            this.container.Location = new Point(0, 84);
            this.container.Name = "container";
            this.container.Size = new Size(1073, 479);
            this.container.TabIndex = 1;
            // 
            // FrmSummaryStudentListLogin
            // 
            this.AutoScaleDimensions = new SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(1073, 563);
            this.Controls.Add(this.container);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrmSummaryStudentListLogin";
            this.ShowIcon = false;
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
