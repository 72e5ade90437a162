/*
 * Shows a full-screen grid of student name buttons and, on each timer tick, highlights a chosen
 * set of students. The chosen set is either the students assigned by number or a weighted random
 * draw, and the weights can be lowered for students already picked. Each button's Name is its
 * 1-based grid position, which is the same number stored in arrayRandom, weigthRandom,
 * lstRandomNumber and _AssignBtnList. Its AccessibleName holds the student's Kid. The layout has
 * to exist before the buttons are built, and the buttons have to exist before assignments can be
 * turned into positions. Student-list events re-label the grid only until the first tick has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.DataCache;
using System.Threading;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmRandomAnswer : BaseCommandForm, IEventHandler<StudentListChangedModel>, IEventHandler<SingleListEnabledChanged>, IEventHandler<SingleListContentChanged>
    {
        /// <summary>
        /// Set on the first timer tick. From then on, the three event handlers skip refreshing so
        /// the grid stays put during picking.
        /// </summary>
        private bool isLaunched = false;
        /// <summary>
        /// 1-based button positions from the most recent pick. When assignments exist it is the
        /// same list instance as _AssignBtnList.
        /// </summary>
        public List<int> lstRandomNumber = new List<int>();
        /// <summary>
        /// Candidate positions 1..n, one for each student.
        /// </summary>
        private int[] arrayRandom;
        /// <summary>
        /// Pick weights, parallel to arrayRandom and indexed by position minus 1. Each starts at
        /// 100.
        /// </summary>
        private int[] weigthRandom;
        /// <summary>
        /// Kid values of the students to be picked instead of drawing at random.
        /// </summary>
        private List<string> _AssignStudentNumberList = new List<string>();
        TableLayoutPanel layoutPanel;

        /// <summary>
        /// Grid positions resolved from the assigned Kids by GetNumberByAssign.
        /// </summary>
        List<int> _AssignBtnList = new List<int>();
        List<StudentInfo> mStudentList = new List<StudentInfo>();
        List<Button> mStudentButtonList = new List<Button>();
        private int columnCount = 8;
        /// <summary>
        /// Student count cache. The rowCount getter overwrites it, and GetRowCount divides by it
        /// instead of by its argument.
        /// </summary>
        int count = 0;
        /// <summary>
        /// How many students a random draw returns. It must not exceed the student count, or
        /// GetRange in ControllerRandomExtract throws.
        /// </summary>
        public int RandomNumber { get; set; }


        public delegate void FormClose();
        private event FormClose RandomFormClose;

        /// <summary>
        /// Setting this resolves the Kids into grid positions at once, so it only finds matches
        /// after BuildTableStudent has run.
        /// </summary>
        public List<string> AssignStudentNumberList
        {
            get
            {
                return _AssignStudentNumberList;
            }
            set
            {
                _AssignStudentNumberList = value;
                GetNumberByAssign();
            }
        }

        public string ClassKey { get; set; }

        /// <summary>
        /// Total grid rows, header included, recomputed from the current student count each time it
        /// is read.
        /// </summary>
        private int rowCount
        {
            get
            {
                count = mStudentList.Count();
                return GetRowCount(count);
            }
        }

        /// <summary>
        /// The three bus subscriptions made here are removed again in FrmRandomAnswer_FormClosed.
        /// </summary>
        public FrmRandomAnswer(List<StudentInfo> students, string classKey)
        {
            InitializeComponent();
            // A non-numeric SNumber sorts as 0 here, as in the online-mode sorts in
            // BuildTableStudent and RefreshTableButtonName.
            mStudentList = students.OrderBy(p =>
            {
                int i = 0;
                int.TryParse(p.SNumber, out i);
                return i;
            }).ToList(); ;
            count = mStudentList.Count;
            ClassKey = classKey;
            FormClosed += FrmRandomAnswer_FormClosed;
            InitTableLayoutPanel();
            InitSettingRandom();
            EventBusManager.Instance.Subscribe<StudentListChangedModel>(this);
            EventBusManager.Instance.Subscribe<SingleListEnabledChanged>(this);
            EventBusManager.Instance.Subscribe<SingleListContentChanged>(this);
        }

        private void FrmRandomAnswer_Load(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Maximized;
            BuildTableStudent();
        }

        #region 方法
        /// <summary>
        /// init layoutpanel
        /// </summary>
        private void InitTableLayoutPanel()
        {
            // Width is still the design-time size here because the form is only maximized on Load.
            // For example, 762 wide gives 76 px of padding on each side and at the bottom.
            int panelWidth = Convert.ToInt32(Width * 0.1);
            int panelBottom = Convert.ToInt32(Width * 0.1);
            panelBody.Padding = new Padding() { Left = panelWidth, Right = panelWidth, Bottom = panelBottom };
            //实例化动态布局
            layoutPanel = new TableLayoutPanel();
            //表格填充整个面板容器 
            layoutPanel.Dock = DockStyle.Fill;
            //不显示单元格边框
            layoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;

            this.panelBody.Controls.Add(layoutPanel);

            // Must be set before DynamicLayout, because rowCount depends on columnCount.
            columnCount = CacheDataFactory.IsMinority ? 7 : 8;
            //动态布局
            DynamicLayout();
        }
        /// <summary>
        /// 动态创建panel
        /// </summary>
        private void DynamicLayout()
        {
            // Every row and column gets the same percent weight, so all cells share the space
            // evenly.
            for (int i = 0; i < rowCount; i++)
            {
                layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            }

            layoutPanel.ColumnCount = columnCount;
            for (int j = 0; j < columnCount; j++)
            {
                layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            }
        }
        /// <summary>
        /// 更新列表
        /// </summary>
        public void RefreshControl()
        {
            RefreshTableButtonName();
            InitSettingRandom();
        }

        /// <summary>
        /// Grows mStudentButtonList with new buttons or trims buttons from its end so its count
        /// matches the student list. The trimmed buttons are also removed from the panel.
        /// </summary>
        private void FillTableStudent()
        {
            if (mStudentButtonList.Count < mStudentList.Count)
            {
                int difCount = mStudentList.Count - mStudentButtonList.Count;
                for (int i = 0; i < difCount; i++)
                {
                    Button btn = CreateButton();

                    GetRowCount(mStudentButtonList.Count + i);

                    int colIndex = mStudentButtonList.Count % columnCount;

                    mStudentButtonList.Add(btn);

                }
            }
            else if (mStudentButtonList.Count > mStudentList.Count)
            {
                int difCount = mStudentButtonList.Count - mStudentList.Count;
                mStudentButtonList.Skip(mStudentButtonList.Count - difCount).Take(difCount).ToList().ForEach(p =>
                {
                    mStudentButtonList.Remove(p);
                    layoutPanel.Controls.Remove(p);
                });
            }
        }

        private void RefreshTableButtonName()
        {
            // The same button count must be at least the student count, or the indexing below
            // throws.
            List<StudentInfo> lst = new List<StudentInfo>();
            if (CacheStatus.CurrentNetworkMode.Equals(CacheStatus.NetworkMode.Online))
            {
                lst = mStudentList.OrderBy(p => { int i = 0; int.TryParse(p.SNumber, out i); return i; }).ToList();
            }
            else
            {
                // Sorting by length and then by text makes digit-only Kids sort numerically, so
                // "9" comes before "10".
                lst = mStudentList.OrderBy(p => p.Kid.Length).ThenBy(p => p.Kid).ToList();
            }

            for (int s = 0; s < lst.Count; s++)
            {
                Button button = mStudentButtonList[s];
                StudentInfo studentInfo = lst[s];
                // Unlike BuildTableStudent, this uses the full name without cutting it at the
                // middle dot.
                button.Text = studentInfo.Name;
                button.AccessibleName = studentInfo.Kid.ToString();
            }

            // Cells past the last student are greyed out and blanked.
            for (int d = lst.Count; d < mStudentButtonList.Count; d++)
            {
                Button button = mStudentButtonList[d];
                button.BackColor = Color.FromArgb(255, 240, 240, 240);
                button.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
                button.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
                button.Text = string.Empty;
            }
        }
        /// <summary>
        /// 创建table按钮
        /// </summary>
        public void BuildTableStudent()
        {

            //创建特殊按钮
            Button spcButton = new Button();
            spcButton.Dock = DockStyle.Fill;
            spcButton.Text = "随机挑人";
            spcButton.FlatStyle = FlatStyle.Flat;
            spcButton.FlatAppearance.BorderSize = 0;
            spcButton.BackColor = Color.FromArgb(255, 240, 240, 240);
            spcButton.Name = "Head";
            spcButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.FromArgb(255, 240, 240, 240);
            spcButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(255, 240, 240, 240);
            spcButton.SizeChanged += Button_SizeChanged;
            layoutPanel.Controls.Add(spcButton, 0, 0);
            //设置第一行跨越
            layoutPanel.SetColumnSpan(spcButton, columnCount);

            List<StudentInfo> lst = new List<StudentInfo>();
            if (CacheStatus.CurrentNetworkMode.Equals(CacheStatus.NetworkMode.Offline))
            {
                lst = mStudentList.OrderBy(p => p.Kid.Length).ThenBy(p => p.Kid).ToList();
            }
            else
            {
                lst = mStudentList.OrderBy(p => { int i = 0; int.TryParse(p.SNumber, out i); return i; }).ToList();
            }
            Int32 dataCounter = 0;

            mStudentButtonList.Clear();
            // Starts at 1 because row 0 belongs to the header.
            for (int i = 1; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    Button btn = CreateButton();
                    // Spare cells still get numbered Names. Their numbers are above the student
                    // count, which is how timer1_Tick tells them apart.
                    if (dataCounter < lst.Count())
                    {
                        btn.AccessibleName = lst[dataCounter].Kid.ToString();
                        var name = lst[dataCounter].Name;
                        if (!string.IsNullOrWhiteSpace(name))
                        {
                            // Keeps only the part before the first middle dot.
                            btn.Text = name.Split('·')[0];
                        }
                        btn.BackColor = Color.White;
                        btn.FlatAppearance.MouseDownBackColor = Color.White;
                        btn.FlatAppearance.MouseOverBackColor = Color.White;
                    }
                    else
                    {
                        btn.BackColor = Color.FromArgb(255, 240, 240, 240);
                        btn.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
                        btn.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
                    }
                    btn.Name = (dataCounter + 1).ToString();
                    layoutPanel.Controls.Add(btn, j, i);
                    mStudentButtonList.Add(btn);
                    dataCounter++;
                }
            }
        }
        /// <summary>
        /// 清空数据
        /// </summary>
        public void ClearStore()
        {
            _AssignBtnList.Clear();
            _AssignStudentNumberList.Clear();
        }

        #endregion

        /// <summary>
        ///  更新最新提问权重
        /// </summary>
        public void UpdataWeight()
        {
            foreach (int num in lstRandomNumber)
            {
                if ((weigthRandom[num - 1] / 2) == 0)
                {
                    weigthRandom[num - 1] = 1;
                }
                else
                {
                    weigthRandom[num - 1] = weigthRandom[num - 1] / 2;
                }
            }
        }

        #region 随机提人效果
        /// <summary>
        /// 设置SIZE_CHANGE后触发的样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_SizeChanged(object sender, EventArgs e)
        {
            Button button = sender as Button;

            // The header font is half the button height in points.
            button.Font = new Font("Microsoft YaHei UI", Convert.ToSingle(button.Height * 0.5));
            button.FlatAppearance.BorderSize = 0;
        }
        /// <summary>
        /// 设置SIZE_CHANGE后触发的样式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_SizeChanged(object sender, EventArgs e)
        {
            Button button = sender as Button;

            button.Font = GetFont(button);
            button.FlatAppearance.BorderSize = 0;
        }
        /// <summary>
        /// 窗口关闭触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmRandomAnswer_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (RandomFormClose != null)  //窗口关闭 断掉操作函数
            {
                RandomFormClose();
            }
            // Unsubscribing stops the bus from calling Invoke on a form that is already closed.
            EventBusManager.Instance.Unsubscribe<StudentListChangedModel>(this);
            EventBusManager.Instance.Unsubscribe<SingleListEnabledChanged>(this);
            EventBusManager.Instance.Unsubscribe<SingleListContentChanged>(this);
        }

        /// <summary>
        /// Runs every 260 ms from the designer-enabled timer. Each tick clears the old highlights
        /// and then highlights a fresh pick.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            isLaunched = true;

            if (layoutPanel == null) { return; }

            foreach (var item in layoutPanel.Controls)
            {
                // Only buttons numbered up to the student count are reset, so the grey spare cells
                // keep their grey.
                if (item.GetType() == typeof(Button) && (item as Button).Name != "Head" && int.Parse((item as Button).Name) <= mStudentList.Count)
                {
                    // The timer ticks on the UI thread, so BeginInvoke only queues these updates.
                    // All resets are queued before the highlights below, so highlighted buttons
                    // end up blue.
                    this.BeginInvoke(new Action(() =>
                    {
                        (item as Button).BackColor = Color.White;
                        (item as Button).ForeColor = Color.Black;
                        (item as Button).FlatAppearance.MouseDownBackColor = Color.White;
                        (item as Button).FlatAppearance.MouseOverBackColor = Color.White;
                    }));
                }
            }
            Random rand = new Random();

            List<int> datas = new List<int>(arrayRandom);
            if (_AssignBtnList != null && _AssignBtnList.Count > 0)
            {
                // Assigned students take priority over the random draw. The list is used as is,
                // without the weights.
                lstRandomNumber = _AssignBtnList;
            }
            else
            {
                lstRandomNumber = ControllerRandomExtract(rand, datas, weigthRandom, RandomNumber);
            }

            foreach (var item in layoutPanel.Controls)
            {
                // Find returns 0 when nothing matches. Positions start at 1, so "> 0" means this
                // button's position was picked.
                if (item.GetType() == typeof(Button) && lstRandomNumber.Find(p => p.ToString() == (item as Button).Name) > 0 && (item as Button).Name != "Head")
                {
                    this.BeginInvoke(new Action(() =>
                    {
                        (item as Button).BackColor = Color.FromArgb(98, 180, 251);
                        (item as Button).ForeColor = Color.White;
                        (item as Button).FlatAppearance.MouseDownBackColor = Color.FromArgb(98, 180, 251);
                        (item as Button).FlatAppearance.MouseOverBackColor = Color.FromArgb(98, 180, 251);
                    }));
                }
            }
        }
        #endregion

        #region implements IEventHanler
        /// <summary>
        /// The event's content is not read. The grid is re-labeled from mStudentList as it stands.
        /// Invoke blocks the publishing thread until the refresh finishes.
        /// </summary>
        public StudentListChangedModel EventHandle(StudentListChangedModel evt)
        {
            if (isLaunched == true)
            {
                return evt;
            }
            this.Invoke(new Action(() =>
            {
                RefreshControl();
            }));

            return evt;
        }

        public SingleListEnabledChanged EventHandle(SingleListEnabledChanged evt)
        {
            if (isLaunched == true)
            {
                return evt;
            }
            this.Invoke(new Action(() =>
            {
                RefreshControl();
            }));
            return evt;
        }

        public SingleListContentChanged EventHandle(SingleListContentChanged evt)
        {
            if (isLaunched == true)
            {
                return evt;
            }
            this.Invoke(new Action(() =>
            {
                RefreshControl();
            }));

            return evt;
        }

        #endregion

        #region 方法
        /// <summary>
        /// The same handler runs on both TextChanged and SizeChanged, so the font tracks both the
        /// cell size and the name length.
        /// </summary>
        private Button CreateButton()
        {
            Button button = new Button();
            button.TextChanged += Btn_SizeChanged;
            button.Dock = DockStyle.Fill;
            button.FlatAppearance.BorderSize = 0;
            button.FlatStyle = FlatStyle.Flat;
            button.Margin = new Padding(6);
            button.Padding = new Padding(0);
            button.SizeChanged += Btn_SizeChanged;
            return button;
        }
        /// <summary>
        /// 随机出来的数字
        /// </summary>
        /// <param name="rand"></param>
        /// <param name="datas">数据集</param>
        /// <param name="weights">权重两两相同</param>
        /// <param name="count">随机出来的数量</param>
        /// <returns></returns>
        private List<int> ControllerRandomExtract(Random rand, List<int> datas, int[] weights, int count)
        {
            List<int> weading = new List<int>();
            if (rand == null)
            {
                return weading;
            }

            // Keys are positions 1..n, so no key repeats.
            Dictionary<int, int> dic = new Dictionary<int, int>(datas.Count);
            for (int i = datas.Count - 1; i >= 0; i--)
            {
                dic.Add(datas[i], rand.Next(100) * weights[i]);
            }

            // GetRange throws if count exceeds the number of candidates.
            foreach (var si in SortByValue(dic).GetRange(0, count))
            {
                weading.Add(si.Key);
            }
            return weading;
        }

        /// <summary>
        /// Returns the entries from highest to lowest value. With scores at most 9900, the
        /// subtraction cannot overflow.
        /// </summary>
        private List<KeyValuePair<int, int>> SortByValue(Dictionary<int, int> dict)
        {
            List<KeyValuePair<int, int>> list = new List<KeyValuePair<int, int>>();
            if (dict == null)
            {
                return list;
            }

            list.AddRange(dict);
            list.Sort((kvp1, kvp2) =>
            {
                return kvp2.Value - kvp1.Value;
            });
            return list;
        }
        /// <summary>
        /// Appends the position of each button whose Kid is assigned. It never clears first, so
        /// repeated sets add up until ClearStore is called. An empty list leaves the earlier
        /// positions in place.
        /// </summary>
        private void GetNumberByAssign()
        {
            if (_AssignStudentNumberList.Count == 0)
                return;

            foreach (Control item in layoutPanel.Controls)
            {
                if (item.GetType() == typeof(Button) && _AssignStudentNumberList.Contains(item.AccessibleName))
                {
                    _AssignBtnList.Add(Convert.ToInt32(item.Name));
                }
            }
        }
        /// <summary>
        /// 初始化array
        /// </summary>
        private void InitSettingRandom()
        {
            arrayRandom = new int[mStudentList.Count()];
            weigthRandom = new int[mStudentList.Count()];
            for (int i = 0; i < mStudentList.Count(); i++)
            {
                arrayRandom[i] = i + 1;
                weigthRandom[i] = 100;
            }
        }

        /// <summary>
        /// Result is the number of student rows, rounded up, plus one for the header, with a
        /// minimum of 9. With 8 columns, 30 students give max(4+1, 9) = 9 and 70 students give
        /// max(9+1, 9) = 10.
        /// </summary>
        private int GetRowCount(int sum)
        {
            int remainder = sum % columnCount;
            int rowCount1 = 0;
            if (remainder > 0)
            {
                rowCount1 = count / columnCount + 1;
            }
            else
            {
                rowCount1 = count / columnCount;
            }

            var max = Math.Max(rowCount1 + 1, 9);
            return max;
        }
        /// <summary>
        /// 自适应字体大小
        /// </summary>
        /// <param name="btn"></param>
        /// <returns></returns>
        private Font GetFont(Button btn)
        {

            Double size = ((btn.Width > btn.Height) ? btn.Width / 3.0 : btn.Height / 3.0) * 0.5;
            if (btn.Text.Length >= 4)
            {
                int f = btn.Text.Length - 3;
                f = Math.Min(f, 4);
                size = size - (size * f * 0.15);
            }
            return new Font("微软雅黑", Convert.ToSingle(size));
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelBody = new System.Windows.Forms.Panel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // panelBody
            // 
            this.panelBody.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBody.Location = new System.Drawing.Point(0, 0);
            this.panelBody.Name = "panelBody";
            this.panelBody.Size = new System.Drawing.Size(762, 507);
            this.panelBody.TabIndex = 4;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 260;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // FrmRandomAnswer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(762, 507);
            this.Controls.Add(this.panelBody);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmRandomAnswer";
            this.Text = "FrmRandomAnswer";
            this.Load += new System.EventHandler(this.FrmRandomAnswer_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelBody;
        /// <summary>
        /// Public, so code outside this form can start or stop the picking animation.
        /// </summary>
        public System.Windows.Forms.Timer timer1;
    }
}
