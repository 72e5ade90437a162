/*
 * Shows a full-screen answer summary: a header, a timer label and a panel with one card per class,
 * each card giving the class size and how many students have submitted. On load the cards are
 * built from the cached local class and the other classes and kept in controlList.
 * SetClassLocation lays them out two per row whenever a card is added or removed. The public
 * methods push their UI changes through Invoke, which needs the window handle to exist. SetCount
 * starts a one-second timer that counts up from the given seconds until the form closes.
 */
using K12SmartLessonForPad.Forms.UserControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmSummaryStudentListAnswer : BaseCommandForm
    {
        #region 成员变量定义

        /// <summary>
        /// Cards currently shown, one per class. The panel's children are rebuilt from this list,
        /// so it decides what is shown.
        /// </summary>
        List<ClassroomSummaryControl> controlList = new List<ClassroomSummaryControl>();
        Timer timer = new Timer();
        /// <summary>
        /// Seconds shown on lbTime. Each tick moves it up or down according to IsDownCount, and
        /// Stop resets it to 0.
        /// </summary>
        int currentCount;
        /// <summary>
        /// Chooses the tick direction and the label prefix; SetCount sets it false, so each tick
        /// adds a second.
        /// </summary>
        bool IsDownCount;

        private IContainer components;
        private Label lbHeader;
        private Label lbTime;
        private Panel container;

        #endregion

        public FrmSummaryStudentListAnswer()
        {
            InitializeComponent();
            this.Load += FrmSummaryStudentListAnswer_Load;
            this.FormClosing += FrmSummaryStudentListAnswer_FormClosing;
        }

        private void FrmSummaryStudentListAnswer_Load(object sender, EventArgs e)
        {
            // Cards are built on Load rather than in the constructor because RefreshClass calls
            // Invoke, which needs the window handle.
            RefreshClass();
        }

        private void FrmSummaryStudentListAnswer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Halts the timer on close so no later Tick tries to update the closing form.
            this.Stop();
        }

        #region 公开方法

        public void RefreshClass()
        {
            // Starts from an empty list and panel: first the local card, which has no key, then
            // each remote class in ascending key order through AddClass.
            this.controlList.Clear();
            this.container.Controls.Clear();

            //先添加本机班级
            this.Invoke(new Action(() =>
            {
                //创建学生控件
                var localclassControl = CreateClassControl(CacheDataFactory.SchoolName, CacheDataFactory.ClassName, CacheDataFactory.StudentList);
                this.container.Controls.Add(localclassControl);
                this.controlList.Add(localclassControl);
                SetClassLocation();
            }));

            //添加其他班级
            foreach (var item in CacheDataFactory.OtherClassStudentList.OrderBy(p => p.Key))
            {
                AddClass(item.Key, item.Value);
            }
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
                // Removing any card with the same key makes AddClass a replace, so calling it
                // again for a class leaves one card whose submitted count restarts at 0.
                if (removetarget != null)
                {
                    this.controlList.Remove(removetarget);
                    this.container.Controls.Remove(removetarget);
                }

                //创建学生控件
                var roomInfo = CacheDataFactory.RoomInfoList.FirstOrDefault(p => p.key == classKey);
                string schoolName = string.Empty;
                string className = string.Empty;
                // A key with no room entry still gets a card, shown with empty school and class
                // names.
                if (roomInfo != null)
                {
                    schoolName = roomInfo.schoolName;
                    className = roomInfo.className;
                }
                var classControl = CreateClassControl(schoolName, className, student);
                // Only remote cards get a key. The local card's key is left unset, which sorts it
                // before any non-empty key and lets the keyless SetStudentKid overloads find it.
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
            // Unknown keys are ignored. Otherwise the card leaves the list and the panel, and the
            // remaining cards are laid out again.
            var removetarget = this.controlList.FirstOrDefault(p => p.ClassKey == classKey);
            if (removetarget == null)
            {
                return;
            }

            this.controlList.Remove(removetarget);

            this.Invoke(new Action(() =>
            {
                this.container.Controls.Remove(removetarget);
                this.controlList.Remove(removetarget);

                SetClassLocation();
            }));
        }

        /// <summary>
        /// 设置学生学号
        /// </summary>
        /// <param name="key"></param>
        /// <param name="handKids"></param>
        public void SetStudentKid(string key, List<string> handKids)
        {
            var classControl = this.controlList.FirstOrDefault(p => p.ClassKey == key);
            if (classControl == null)
            {
                return;
            }
            this.Invoke(new Action(() =>
            {
                // Overwrites the class's submitted count with the number of ids in the list rather
                // than adding to it.
                classControl.SetSubmitCount(handKids.Count);
            }));
        }

        public void SetStudentKid(string kid)
        {
            var classControl = this.controlList.FirstOrDefault(p => string.IsNullOrEmpty(p.ClassKey));
            if (classControl == null)
            {
                return;
            }

            this.Invoke(new Action(() =>
            {
                // Each call adds one to the local card's submitted count.
                classControl.AddSubmitCount();
            }));
        }

        public void SetStudentKid(List<string> handKids)
        {
            var classControl = this.controlList.FirstOrDefault(p => string.IsNullOrEmpty(p.ClassKey));
            if (classControl == null)
            {
                return;
            }

            this.Invoke(new Action(() =>
            {
                classControl.SetSubmitCount(handKids.Count);
            }));
        }

        public void ClearStatus()
        {
            this.Invoke(new Action(() =>
            {
                // Resets the submitted count of every card to 0; totals stay as they are.
                this.controlList.ForEach(p => p.SetSubmitCount(0));
            }));
        }

        /// <summary>
        /// 设置计时时间（经过了多少秒）
        /// </summary>
        /// <param name="second">经过的秒数</param>
        public void SetCount(int second)
        {
            // Switches to counting up from the given seconds. If the timer is already running,
            // Start returns early, so only the starting value changes.
            this.IsDownCount = false;
            currentCount = second;
            this.Start();
        }

        /// <summary>
        /// 设置标题
        /// </summary>
        /// <param name="header"></param>
        public void SetHeader(string header)
        {
            this.Invoke(new Action(() =>
            {
                this.lbHeader.Text = header;
            }));
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// Places cards in two columns around the panel's centre, ordered by ClassKey. Example: a
        /// panel 1000 wide with cards 300x200 puts column 0 at x=500-20-300=180 and column 1 at
        /// x=520. Row 0 is at y=40 and row 1 at y=240+40=280.
        /// </summary>
        private void SetClassLocation()
        {
            var index = 0;
            // Clearing and re-adding in sorted order keeps the panel's children in step with
            // controlList and drops cards that were removed from it.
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
                    // The left card's right edge sits 20 px left of the centre line, and the right
                    // card starts 20 px right of it.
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

        private ClassroomSummaryControl CreateClassControl(string schoolName, string className, List<Data.Dto.Models.StudentInfo> students)
        {
            var classControl = new ClassroomSummaryControl(schoolName, className, ClassroomSummaryControl.Type.Answer);
            // Answer cards start with the class size as total and zero submitted.
            classControl.SetTotalCount(students.Count);
            classControl.SetSubmitCount(0);
            return classControl;
        }

        private void Start()
        {
            // If the timer is already running, repeated SetCount calls neither restart nor speed
            // up the ticking.
            if (timer != null && timer.Enabled)
            {
                return;
            }

            // With a 1000 ms interval, each tick counts one second.
            timer.Interval = 1000;
            timer.Enabled = true;
            // Unsubscribing first keeps exactly one Tick handler however many times Start runs.
            timer.Tick -= Timer_Tick;
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Stop()
        {
            try
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                currentCount = 0;
            }
            catch (Exception ex)
            {
                // Any failure while stopping is logged and swallowed, so closing goes on.
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 计时事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (IsDownCount == false)//正计时
            {
                currentCount++;
                RefreshTimeShower();
            }
            else
            {
                currentCount--;
                // When counting down past zero the timer stops. RefreshTimeShower then clamps the
                // value to 0, so the label shows 00:00.
                if (currentCount < 0)
                {
                    timer.Stop();
                }
                RefreshTimeShower();
            }
        }

        /// <summary>
        /// 刷新倒计时时间标签
        /// </summary>
        private void RefreshTimeShower()
        {
            if (currentCount < 0)
            {
                currentCount = 0;
            }
            // Shows minutes within the hour and seconds, and hours are dropped. Example: 3725 s
            // gives 3725 % 3600 = 125, and 125 / 60 = 2 min; 3725 % 60 = 5 s, shown as 计时 02:05.
            int totalM = currentCount % (60 * 60) / 60;
            int totalS = currentCount % 60;

            this.Invoke(new Action(() =>
            {
                string title = IsDownCount ? "倒计时" : "计时";
                this.lbTime.Text = string.Format("{2} {0:D2}:{1:D2}", totalM, totalS, title);
            }));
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
        /// Stacks the header (140 px) and the timer bar (90 px) at the top and lets the card panel
        /// fill the rest. The form is borderless and opens maximized.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbHeader = new Label();
            this.lbTime = new Label();
            this.container = new Panel();
            this.SuspendLayout();
            // 
            // lbHeader
            // 
            this.lbHeader.BackColor = Color.White;
            this.lbHeader.Dock = DockStyle.Top;
            this.lbHeader.Font = new Font("微软雅黑", 50F);
            this.lbHeader.ForeColor = Color.FromArgb(51, 51, 51);
            this.lbHeader.Location = new Point(0, 0);
            this.lbHeader.Name = "lbHeader";
            this.lbHeader.Size = new Size(981, 140);
            this.lbHeader.TabIndex = 0;
            this.lbHeader.Text = "习题包";
            this.lbHeader.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lbTime
            // 
            this.lbTime.BackColor = Color.FromArgb(255, 252, 242);
            this.lbTime.Dock = DockStyle.Top;
            this.lbTime.Font = new Font("微软雅黑", 30F);
            this.lbTime.ForeColor = Color.FromArgb(255, 149, 0);
            this.lbTime.Location = new Point(0, 140);
            this.lbTime.Name = "lbTime";
            this.lbTime.Size = new Size(981, 90);
            this.lbTime.TabIndex = 1;
            this.lbTime.Text = "计时:10:00";
            this.lbTime.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // container
            // 
            this.container.Dock = DockStyle.Fill;
            this.container.Location = new Point(0, 230);
            this.container.Name = "container";
            this.container.Size = new Size(981, 321);
            this.container.TabIndex = 2;
            // 
            // FrmSummaryStudentListAnswer
            // 
            this.AutoScaleDimensions = new SizeF(8F, 15F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.FromArgb(249, 249, 249);
            this.ClientSize = new Size(981, 551);
            this.Controls.Add(this.container);
            this.Controls.Add(this.lbTime);
            this.Controls.Add(this.lbHeader);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "FrmSummaryStudentListAnswer";
            this.Text = "FrmSummaryStudentListAnswer";
            this.WindowState = FormWindowState.Maximized;
            this.ResumeLayout(false);
        }

        #endregion
    }
}
