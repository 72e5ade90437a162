/*
 * Shows a class roster as a grid of rounded buttons, one per student, inside a TableLayoutPanel.
 * Call InitTableLayoutPanel first so that ColumnCount and RowCount exist, then InitStudentList to
 * build one StudentDisplayModel and one button per student. The models in studentDisplayModels
 * hold the state: selected, correcting, name and number. The buttons carry no identity of their
 * own. RefreshControl re-sorts the models and writes text and colors onto buttons found by Name,
 * which must equal their grid index ("0", "1", …), creating missing buttons and removing surplus
 * ones.
 */
using DSkin.Controls;
using DSkin.DirectUI;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    [System.ComponentModel.ToolboxItem(true)]
    public class StudentListBox : TableLayoutPanel
    {
        #region 变量

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Used only by CreateButton for a new button's first font; Button_SizeChanged replaces
        /// that font when the text changes.
        /// </summary>
        private int labelFontSize = 18;

        public int LabelFontSize
        {
            get { return labelFontSize; }
            set { labelFontSize = value; }
        }

        /// <summary>
        /// When true, RefreshControl splits unselected students into connected and unconnected, and
        /// SetControl gives unselected buttons a light background instead of gray.
        /// </summary>
        public bool ShowDisconnected { get; set; }

        /// <summary>
        /// 总人数
        /// </summary>
        public int CurrentCount
        {
            get
            {
                // Counts display models, so in Online mode it excludes students who were not
                // connected when InitStudentList ran.
                return studentDisplayModels.Count;
            }
        }

        /// <summary>
        /// 纠错人数
        /// </summary>
        public int CorrectingCount
        {
            get
            {
                return studentDisplayModels.Count(p => p.IsCorrecting);
            }
        }

        /// <summary>
        /// One entry per shown student in insertion order; display order is decided separately in
        /// RefreshControl.
        /// </summary>
        private List<StudentDisplayModel> studentDisplayModels = new List<StudentDisplayModel>();

        #endregion

        #region 构造方法

        /// <summary>
        /// Holds the caller's list reference, so later edits to that list reach SyncStudentList and
        /// InitStudentList.
        /// </summary>
        private List<StudentInfo> studentInfos = new List<StudentInfo>();

        /// <summary>
        /// Overwritten with 7 or 8 by InitTableLayoutPanel.
        /// </summary>
        public int columnCount { get; set; } = 8;

        public StudentListBox(List<StudentInfo> students)
        {
            InitializeComponent();
            studentInfos = students;

            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }
        #endregion 构造方法

        #region 方法

        /// <summary>
        /// Example: a 1000×600 container gets padding of 100 left and right, 60 at the bottom and
        /// 12 at the top.
        /// </summary>
        public void InitTableLayoutPanel(Control container)
        {
            int containerWidth = container.Width;
            int containerHeight = container.Height;

            //左右边距为罩子宽度的10%
            int horizontalMargin = Convert.ToInt32((containerWidth * 0.1));
            //下边距为罩子高度的10%
            int bottomMargin = Convert.ToInt32((containerHeight * 0.1));
            //上边距为罩子高度的2%
            int topMargin = Convert.ToInt32((containerHeight * 0.02));
            //计算内边距
            container.Padding = new Padding()
            {
                Left = horizontalMargin,
                Right = horizontalMargin,
                Bottom = bottomMargin,
                Top = topMargin
            };

            this.RowStyles.Clear();
            this.ColumnStyles.Clear();

            this.Dock = DockStyle.Fill;
            this.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            columnCount = CacheDataFactory.IsMinority ? 7 : 8;
            #region 处理标志
            // Rounds up the row count: 50 students in 8 columns gives 6 rows plus 2 left over, so
            // 7, then raised to the minimum of 9.
            int rowCount = Convert.ToInt32(studentInfos.Count / columnCount);
            if (studentInfos.Count % columnCount > 0)
            {
                rowCount++;
            }
            rowCount = Math.Max(rowCount, 9);//最少行数是9，防止只有一行最后控件填不满的情况。

            this.RowCount = rowCount;
            for (int i = 0; i < rowCount; i++)
            {
                // Equal percent weights make all rows the same height; the columns below follow
                // the same rule.
                this.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            }
            this.ColumnCount = columnCount;

            for (int i = 0; i < columnCount; i++)
            {
                this.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            }
            #endregion 设置表格布局

        }

        /// <summary>
        /// 初始化名单列表
        /// </summary>
        public void InitStudentList()
        {
            // Runs synchronously on the UI thread because it clears and adds child controls; any
            // exception is only written to the console.
            this.Invoke(new Action(() =>
            {
                try
                {
                    int count = 0;
                    this.Controls.Clear();
                    studentDisplayModels.Clear();
                    var tempStudentInfos = studentInfos;
                    // In Online mode only students whose Kid appears as Item1 in ConnectStudent
                    // get a button.
                    if (CacheStatus.CurrentNetworkMode == CacheStatus.NetworkMode.Online)
                    {
                        var connectedStudentKids = StudentStatusManager.ConnectStudent.Select(p => p.Item1);
                        tempStudentInfos = studentInfos.Where(p => connectedStudentKids.Contains(p.Kid)).ToList();
                    }

                    foreach (var student in tempStudentInfos)
                    {
                        // The button is named after count and placed at cell (count % ColumnCount,
                        // count / ColumnCount); RefreshControl fills in its text afterwards.
                        var Btn = CreateButton(count);

                        studentDisplayModels.Add(new StudentDisplayModel(student.Kid, student.Name, student.SNumber, false));//刚初始化的默认都未选择的。

                        AddButtonToLayoutPanel(count, Btn);
                        count++;
                    }
                    RefreshControl();
                }
                catch (System.Exception ex)
                {
                    System.Console.WriteLine(ex);
                }

            }));

        }

        /// <summary>
        /// 刷新学生在线状态
        /// </summary>
        public void RefreshStudentStatus()
        {
            // Only re-sorts and recolors; it does not re-filter students by connection as
            // InitStudentList does.
            RefreshControl();
        }

        /// <summary>
        /// 重置按钮状态（选中、纠错中、常规）
        /// </summary>
        public void ResetButtonStatus()
        {
            // Only IsSelected is cleared; IsCorrecting is cleared by ClearCorrectStudent.
            studentDisplayModels.ForEach((p) => { p.IsSelected = false; });
            RefreshControl();
        }

        /// <summary>
        /// A Kid already shown only gets its name replaced, assigned without the '·' split the
        /// constructor applies. A new student gets a button at the next index, which stays blank
        /// until the next RefreshControl.
        /// </summary>
        public void AddStudent(StudentInfo item)
        {
            var studentDisplayModel = studentDisplayModels.FirstOrDefault(p => p.Kid == item.Kid);
            if (studentDisplayModel != null)
            {
                studentDisplayModel.Name = item.Name;
                return;
            }
            var count = studentDisplayModels.Count;
            var Btn = CreateButton(count);
            studentDisplayModels.Add(new StudentDisplayModel(item.Kid, item.Name, item.SNumber, false));
            AddButtonToLayoutPanel(count, Btn);
        }

        /// <summary>
        /// 发起纠错
        /// </summary>
        /// <param name="kid"></param>
        public void CorrectStudent(string kid)
        {
            // An unknown kid changes nothing and skips the refresh.
            var displayModel = studentDisplayModels.FirstOrDefault(p => p.Kid == kid);
            if (displayModel != null)
            {
                displayModel.IsCorrecting = true;
                RefreshControl();
            }
        }

        /// <summary>
        /// 清除已纠错
        /// </summary>
        public void ClearCorrectStudent()
        {
            studentDisplayModels.ForEach(p => p.IsCorrecting = false);
            RefreshControl();
        }

        /// <summary>
        /// Static, so it is shared by every StudentListBox instance.
        /// </summary>
        private static object _lcok = new object();
        public void RemoveStudent(string kid)
        {
            lock (_lcok)//防止方法重入
            {
                var removeStudent = studentDisplayModels.FirstOrDefault(p => p.Kid == kid);
                if (removeStudent == null)
                {
                    return;
                }
                else
                {
                    studentDisplayModels.Remove(removeStudent);
                }
                // The first child control is removed, whichever student it showed. This works
                // because RefreshControl later rewrites every button's content from the models.
                DSkinButton btn = null;
                foreach (var obj in this.Controls)
                {
                    btn = (DSkinButton)obj;
                    break;
                }
                if (btn != null)
                {
                    this.Controls.Remove(btn);
                }
                // The remaining buttons are copied out, removed and re-added so they occupy
                // consecutive cells with names 0..n-1 again. Without this, index lookups in
                // RefreshControl would hit a gap at the removed name.
                List<DSkinButton> lists = new List<DSkinButton>();
                foreach (DSkinButton item in this.Controls)
                {
                    lists.Add(item);
                }
                foreach (var item in lists)
                {
                    this.Controls.Remove(item);
                }

                int index = 0;
                foreach (var item in lists)
                {

                    var x = index % this.ColumnCount;
                    var y = index / this.ColumnCount;

                    item.Name = index.ToString();
                    this.Controls.Add(item, x, y);
                    index++;
                }

                RefreshControl();
            }


        }

        /// <summary>
        /// 同步名单
        /// </summary>
        public void SyncStudentList()
        {
            // Updates only students already shown; it neither adds nor removes buttons and does
            // not refresh, so new names appear at the next RefreshControl.
            foreach (var item in studentDisplayModels)
            {
                var student = studentInfos.FirstOrDefault(p => p.Kid == item.Kid);
                if (student != null)
                {
                    item.Name = student.Name;
                    item.SNumber = student.SNumber;
                }
            }
        }

        public void SetSingleStudentStatus(string studentId, bool status)
        {
            // Marshals to the UI thread; an unknown studentId still triggers a refresh.
            this.Invoke(new Action(() =>
            {
                try
                {
                    Console.WriteLine("studentId:" + studentId + " status:" + status);
                    var singleStudent = studentDisplayModels.FirstOrDefault(p => p.Kid == studentId);
                    if (singleStudent != null)
                    {
                        singleStudent.IsSelected = status;
                    }
                    RefreshControl();

                }
                catch (System.Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }));


        }

        #endregion 方法

        #region 私有方法
        /// <summary>
        /// Three looks: null shows an unconnected student (gray on gray), true a selected one (blue
        /// text and border), false an unselected one. The status is also stored in Tag, and Radius
        /// 10 replaces the 4 set by CreateButton.
        /// </summary>
        private void SetControl(DSkinButton control, bool? status)
        {
            if (control == null)
                return;

            control.Radius = 10;

            if (!status.HasValue)
            {
                control.BaseColor = Color.LightGray;
                control.ForeColor = Color.Gray;
                control.ButtonBorderColor = Color.Transparent;
                control.ButtonBorderWidth = 0;
            }
            else if (status.Value)
            {
                control.BaseColor = Color.FromArgb(249, 249, 249);
                control.ForeColor = Color.FromArgb(98, 180, 251);
                control.ButtonBorderColor = Color.FromArgb(98, 180, 251);
                control.ButtonBorderWidth = 1;
            }
            else if (!status.Value)
            {
                if (ShowDisconnected)
                {
                    control.BaseColor = Color.FromArgb(249, 249, 249);
                    control.ForeColor = Color.Black;
                    control.ButtonBorderColor = Color.Transparent;
                    control.ButtonBorderWidth = 0;
                }
                else
                {
                    control.BaseColor = Color.LightGray;
                    control.ForeColor = Color.Black;
                    control.ButtonBorderColor = Color.Transparent;
                    control.ButtonBorderWidth = 0;
                }
            }

            control.Tag = status;
        }
        #region

        /// <summary>
        /// Static, so refreshes of all instances are serialized against each other.
        /// </summary>
        static object _lock = new object();

        /// <summary>
        /// 重新排列对象
        /// </summary>
        private void RefreshControl()
        {


            //未选中 -> 已选中

            /**
             * 已选中：蓝色边框，蓝色字体，未选中：灰色，无边框
             */

            try
            {

                /**
                 * 显示选中的，选中的默认排前面。
                 */
                lock (_lock)
                {
                    // Display order is selected students first, then unselected ones. When
                    // ShowDisconnected is set, unconnected students come last, and they are shown
                    // only in Offline mode.
                    List<StudentDisplayModel> shouldCorrectList = new List<StudentDisplayModel>();
                    List<StudentDisplayModel> notCorrectList = new List<StudentDisplayModel>();

                    List<StudentDisplayModel> notConnectList = new List<StudentDisplayModel>();

                    if (CacheStatus.CurrentNetworkMode == CacheStatus.NetworkMode.Online)
                    {
                        // Online, students are ordered by SNumber read as an int. A null or
                        // non-numeric SNumber sorts after all numeric ones.
                        shouldCorrectList = studentDisplayModels.Where(p => p.IsSelected).OrderBy(p => SNumberOrder(p.SNumber)).ToList();
                        notCorrectList = studentDisplayModels.Where(p => !p.IsSelected).OrderBy(p => SNumberOrder(p.SNumber)).ToList();
                    }
                    else
                    {
                        // Offline, sorting by Kid length and then by Kid puts numeric ids in
                        // numeric order: "9" comes before "10", although plain string order would
                        // put "10" first.
                        shouldCorrectList = studentDisplayModels.Where(p => p.IsSelected).OrderBy(p => p.Kid.Length).ThenBy(p => p.Kid).ToList();
                        notCorrectList = studentDisplayModels.Where(p => !p.IsSelected).OrderBy(p => p.Kid.Length).ThenBy(p => p.Kid).ToList();
                    }

                    #region 分开显示已连接和未连接的学生
                    // Except compares by reference, which works because temp holds the same model
                    // objects taken from notCorrectList.
                    if (ShowDisconnected)
                    {
                        //未连接的学生
                        var connectedStudentKids = StudentStatusManager.ConnectStudent.Select(p => p.Item1);
                        List<StudentDisplayModel> temp = notCorrectList.Where(p => connectedStudentKids.Contains(p.Kid)).ToList();

                        notConnectList = notCorrectList.Except(temp).ToList();

                        notCorrectList = temp;
                    }
                    #endregion

                    int index = 0;
                    foreach (var item in shouldCorrectList)
                    {
                        // A button is found by its index name; if none exists yet, one is created
                        // and placed in that cell.
                        DSkinButton btn = this.Controls[index.ToString()] as DSkinButton;
                        if (btn == null)
                        {
                            btn = CreateButton(index);
                            AddButtonToLayoutPanel(index, btn);
                        }
                        SetControl(btn, true);
                        SetButtonContent(btn, item);
                        index++;
                    }
                    foreach (var item in notCorrectList)
                    {
                        DSkinButton btn = this.Controls[index.ToString()] as DSkinButton;
                        if (btn == null)
                        {
                            btn = CreateButton(index);
                            AddButtonToLayoutPanel(index, btn);
                        }
                        SetControl(btn, false);
                        SetButtonContent(btn, item);
                        index++;
                    }
                    // Unconnected students only reuse existing buttons. If the button is missing,
                    // the student is skipped and index does not advance. In Online mode they get
                    // no button at all, and their leftover buttons are removed below.
                    if (CacheStatus.CurrentNetworkMode == CacheStatus.NetworkMode.Offline)
                    {
                        foreach (var item in notConnectList)
                        {
                            DSkinButton btn = this.Controls[index.ToString()] as DSkinButton;
                            if (btn != null)
                            {
                                SetControl(btn, null);
                                SetButtonContent(btn, item);
                                index++;
                            }
                        }
                    }
                    try
                    {
                        /**
                         * 当人数比按钮少时，就得删除空余的按钮
                         */
                        List<DSkinButton> removeInfoList = new List<DSkinButton>();
                        // Removes buttons named from index upward. Example: with 30 buttons and 28
                        // shown students, "28" and "29" go. Removal happens after the scan so that
                        // Controls.Count stays fixed while looping.
                        if (index < this.Controls.Count)
                        {
                            for (int i = index; i < this.Controls.Count; i++)
                            {
                                DSkinButton btn = this.Controls[i.ToString()] as DSkinButton;
                                if (btn != null)
                                {
                                    removeInfoList.Add(btn);
                                }
                            }
                            //删除
                            removeInfoList.ForEach((p) => { this.Controls.Remove(p); });
                        }
                    }
                    catch (System.Exception ex)
                    {
                        LoggerManager.LogInstance.Error("删除多余名单时出错", ex);
                    }

                }

            }
            catch (System.Exception ex)
            {
                LoggerManager.LogInstance.Error("RefreshControl", ex);
            }
        }

        private static int SNumberOrder(string sNumber)
        {
            int number;
            // Example: "07" sorts as 7, next to "7".
            return int.TryParse(sNumber, out number) ? number : int.MaxValue;
        }

        private void SetButtonContent(DSkinButton button, StudentDisplayModel model)
        {
            if (CacheStatus.CurrentNetworkMode == CacheStatus.NetworkMode.Online)
            {
                // Online with SingleListDisabled shows the Kid instead of the name.
                button.Text = CacheDataFactory.SingleListDisabled ? model.Kid : model.Name;
            }
            else
            {
                button.Text = model.Name;
            }
            // The first DUI control is the correcting badge added by CreateButton; it is visible
            // only while the student is being corrected.
            var correctingControl = button.DUIControls.FirstOrDefault();
            if (correctingControl != null)
            {
                correctingControl.Visible = model.IsCorrecting;
            }

        }

        private DSkinButton CreateButton(int idx)
        {

            // Name must be the grid index, because RefreshControl and RemoveStudent find buttons
            // by it.
            DSkinButton Btn = new DSkinButton()
            {
                BackColor = System.Drawing.Color.Transparent,
                BaseColor = System.Drawing.Color.LightGray,
                Dock = System.Windows.Forms.DockStyle.Fill,
                Font = new System.Drawing.Font("微软雅黑", labelFontSize),
                ForeColor = Color.Black,
                Margin = new System.Windows.Forms.Padding(8),
                Name = idx.ToString(),
                Padding = new System.Windows.Forms.Padding(0),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                IsPureColor = true,
                Radius = 4,
                ButtonBorderWidth = 0,
                Tag = false,
            };

            // A 25×27 badge kept in the bottom-right corner by Btn_SizeChanged.
            DuiPictureBox correctingImg = new DuiPictureBox()
            {
                Image = Resources.correcting,

                Width = 25,
                Height = 27,
                Visible = false
            };
            Btn.DUIControls.Add(correctingImg);

            Btn.SizeChanged += Btn_SizeChanged;
            Btn.TextChanged += Button_SizeChanged;//名字变化时保持字体大小一致
            return Btn;
        }

        private void AddButtonToLayoutPanel(int idx, DSkinButton button)
        {
            // Example: with 8 columns, index 19 goes to column 3, row 2.
            var x = idx % this.ColumnCount;
            var y = idx / this.ColumnCount;

            this.Controls.Add(button, x, y);
        }

        #endregion

        private void Button_SizeChanged(object sender, EventArgs e)
        {
            DSkinButton btn = sender as DSkinButton;
            if (btn == null)
            {
                return;
            }


            // The font is half of a third of the larger side: a 120×80 button gives 120 / 3 × 0.5
            // = 20.
            double fontSize = ((btn.Width > btn.Height ? btn.Width / 3.00 : btn.Height / 3.00) * 0.5);

            // Each character beyond 4 cuts the size by 15%, capped at 3 characters (45%). A
            // 6-character text gives 20 − 20 × 2 × 0.15 = 14.
            if (btn.Text.Length > 4)
            {
                var removeCountLength = (btn.Text.Length - 4);
                removeCountLength = Math.Min(removeCountLength, 3);
                fontSize -= fontSize * removeCountLength * 0.15;
            }

            btn.Font = new Font("微软雅黑", Convert.ToSingle(fontSize));
        }

        private void Btn_SizeChanged(object sender, EventArgs e)
        {
            DSkinButton btn = sender as DSkinButton;
            if (btn == null)
            {
                return;
            }

            var btnControls = btn.DUIControls.FirstOrDefault();
            if (btnControls == null)
            {
                return;
            }
            // Pins the badge to the bottom-right corner: a 100×60 button puts it at (75, 33).
            btnControls.Location = new Point(btn.Width - btnControls.Width, btn.Height - btnControls.Height);
        }
        #endregion 私有方法

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #region 学生模型类
        /// <summary>
        /// 学生样式模型类
        /// </summary>
        private class StudentDisplayModel
        {
            public StudentDisplayModel(string kid, string name, string snumber, bool isSelected)
            {
                Kid = kid;
                if (!String.IsNullOrWhiteSpace(name))
                {
                    // Keeps only the part before the first '·', so "X·Y" becomes "X"; a null or
                    // blank name leaves Name null.
                    Name = name.Split(new char[] { '·' })[0];
                }
                SNumber = snumber;
                IsSelected = isSelected;
            }

            /**
             * 学生ID
             */
            public string Kid { get; set; }

            /**
             * 学生名称
             */
            public string Name { get; set; }

            /**
             * 学生的学号
             * */
            public string SNumber { get; set; }

            /// <summary>
            /// 是否选中
            /// </summary>
            public bool IsSelected { get; set; }

            /// <summary>
            /// Drives the badge's visibility in SetButtonContent and is counted by CorrectingCount.
            /// </summary>
            public bool IsCorrecting { get; set; }
        }
        #endregion 学生模型类
    }


}
