/*
 * Shows a borderless, maximized grid for a timed answering round, with a header row above seven
 * columns holding one cell per logged-in student. Students and class details come from the shared
 * CacheDataFactory, and the form fills in placeholder values when they are empty. The constructor
 * creates the TableLayoutPanel and its row and column styles. Load then adds the header and
 * student buttons and calls StartAnswerQuestions, which swaps the first header set for a timer
 * header and a submission header. After that, the one-second timer ticks a 15-second countdown on
 * the "Head6" button, which it finds by name each tick.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmRushtoAnswer : Form
    {
        private TableLayoutPanel layoutPanel;
        /// <summary>
        /// Parameterless signature shared by the close event below.
        /// </summary>
        public delegate void FormClose();

        /// <summary>
        /// Because the event is private, only code inside this class can attach handlers to it.
        /// </summary>
        private event FormClose RandomFormClose;        //关闭窗口的事件
        /// <summary>
        /// Runs on FormClosed and passes the close on to RandomFormClose; the null check skips the
        /// call when nothing is attached.
        /// </summary>
        private void FrmRushtoAnswer_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (RandomFormClose != null)
            {
                RandomFormClose();
            }
        }
        public FrmRushtoAnswer()
        {
            // Must come first: it creates panelBody and timer1, which InitTableLayoutPanel and the
            // tick handler use.
            InitializeComponent();
            ///窗口关闭事件
            FormClosed += FrmRushtoAnswer_FormClosed;
            // Only when the shared StudentList is empty does construction fill it with 50 entries.
            if (CacheDataFactory.StudentList.Count() == 0)
            for (int i = 0; i < 50; i++)
            {
                // Every placeholder is marked IsLogin, so all 50 get a named cell in the grid; for
                // i = 0 this gives ClassId 1 and Kid "2".
                StudentInfo info = new StudentInfo() { ClassId = i + 1, IsLogin = true, Kid = (i + 2).ToString(), Name = "学生" + i };
                CacheDataFactory.StudentList.Add(info);
            }

            // By this point the list is non-empty, so rowCount sizes the grid from the filled
            // list.
            InitTableLayoutPanel();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this holds the count from before
        /// any placeholders are added; rowCount overwrites it on every read.
        /// </summary>
        int count = CacheDataFactory.StudentList.Count();

        /// <summary>
        /// Fixed grid width, used by rowCount, DynamicLayout and the cell loop in
        /// BuildTableStudent.
        /// </summary>
        int columnCount = 7;
        /// <summary>
        /// Seconds left in the countdown; it matches the "00:15" start text and is never reset, so
        /// the countdown runs only once per form instance.
        /// </summary>
        int countdowntime = 15;
        /// <summary>
        /// 计算表格行数的
        /// </summary>
        int rowCount
        {
            get
            {
                // Re-read on every access, so the row count follows the current list rather than
                // the value taken when the field was initialized.
                count = CacheDataFactory.StudentList.Count();
                // A remainder means a partly filled last row, so the division is rounded up; for
                // example 50 students gives 50 / 7 = 7 rem 1, so 8 rows.
                int mod = count % columnCount;
                int rowCount = 0;
                if (mod > 0)
                {
                    rowCount = count / columnCount + 1;
                }
                else
                {
                    rowCount = count / columnCount;
                }
                // One extra row for the header, so 50 students give 9 and an empty list gives 1
                // (header only).
                return rowCount + 1;
            }
        }

        /// <summary>
        /// 初始化一个TableLayoutPanel
        /// 负责控制显示什么样的表格
        /// </summary>
        void InitTableLayoutPanel()
        {
            //设置面板PanelBody距离边界1/10
            int w = Convert.ToInt32(this.Width * 0.1);
            // The bottom gap is also taken from Width. Top is left at 0, which keeps the header
            // flush with the top edge.
            int h = Convert.ToInt32(this.Width * 0.1);
            this.panelBody.Padding = new Padding()
            {
                Left = w,
                Right = w,
                Bottom = h
            };

            // Docked to fill the padded panel, so the grid gets whatever space the padding leaves.
            layoutPanel = new TableLayoutPanel();
            layoutPanel.Dock = DockStyle.Fill;
            layoutPanel.CellBorderStyle = TableLayoutPanelCellBorderStyle.None;
            this.panelBody.Controls.Add(layoutPanel);
            // Row and column styles are added here, before Load puts any buttons in.
            DynamicLayout();
        }


        /// <summary>
        /// 设置一个动态排序算法
        /// </summary>
        private void DynamicLayout()
        {
            //创建行
            for (int r = 0; r < rowCount; r++)
            {
                // Every row gets the same 100 percent weight, so all rows share the height
                // equally, header row included.
                layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            }
            //创建列
            layoutPanel.ColumnCount = columnCount;
            for (int c = 0; c < columnCount; c++)
            {
                // Equal weights split the width evenly across the seven columns.
                layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            }
        }

        private void FrmRushtoAnswer_Load(object sender, EventArgs e)
        {
            // Maximizing happens before the buttons are built, so their SizeChanged handlers size
            // fonts for the full-screen cells.
            this.WindowState = FormWindowState.Maximized;
            // With no class loaded, placeholder class and teacher details are filled in so the
            // header has a name to show.
            if (string.IsNullOrEmpty(CacheDataFactory.ClassName))
            {
                CacheDataFactory.ClassId = 1;
                CacheDataFactory.ClassName = "班级01";
                CacheDataFactory.TeacherKid = "1";
                CacheDataFactory.TeacherName = "老师01";
            }
            BuildTableStudent();
            // Must follow BuildTableStudent, because it looks up and removes the Head1–Head3
            // buttons that this call adds.
            StartAnswerQuestions();
        }

        /// <summary>
        /// 通过整个容器来完成创建
        /// 这个方法执行一个循环 用来创建按钮
        /// </summary>
        void BuildTableStudent()
        {
            // The header buttons are flat, borderless and keep the grey background on hover and
            // press, so they look like labels.
            Button btnTitle = new Button();
            btnTitle.Dock = DockStyle.Fill;
            btnTitle.Text = CacheDataFactory.ClassName;
            btnTitle.FlatStyle = FlatStyle.Flat;
            btnTitle.FlatAppearance.BorderSize = 0;
            btnTitle.BackColor = Color.FromArgb(255, 240, 240, 240);
            btnTitle.Name = "Head1";
            btnTitle.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
            btnTitle.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
            btnTitle.SizeChanged += Button_SizeChanged;
            layoutPanel.Controls.Add(btnTitle, 0, 0);
            // Head1 covers columns 0 and 1 of the header row.
            layoutPanel.SetColumnSpan(btnTitle, 2);


            Button btnRealNumber = new Button();
            btnRealNumber.Dock = DockStyle.Fill;
            // Both this count and the offline count below are taken from the full StudentList
            // size.
            btnRealNumber.Text = "实到人数 " + CacheDataFactory.StudentList.Count().ToString();
            btnRealNumber.FlatStyle = FlatStyle.Flat;
            btnRealNumber.FlatAppearance.BorderSize = 0;
            btnRealNumber.BackColor = Color.FromArgb(255, 240, 240, 240);
            btnRealNumber.Name = "Head2";
            btnRealNumber.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
            btnRealNumber.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
            btnRealNumber.SizeChanged += Button_SizeChanged;
            layoutPanel.Controls.Add(btnRealNumber, 3, 0);
            layoutPanel.SetColumnSpan(btnRealNumber, 2);

            Button btnOffLine = new Button();
            btnOffLine.Dock = DockStyle.Fill;
            btnOffLine.Text = "离线人数 " + CacheDataFactory.StudentList.Count().ToString();
            btnOffLine.FlatStyle = FlatStyle.Flat;
            btnOffLine.FlatAppearance.BorderSize = 0;
            btnOffLine.BackColor = Color.FromArgb(255, 240, 240, 240);
            btnOffLine.ForeColor = Color.Silver;
            btnOffLine.Name = "Head3";
            btnOffLine.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
            btnOffLine.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
            btnOffLine.SizeChanged += Button_SizeChanged;
            layoutPanel.Controls.Add(btnOffLine, 4, 0);
            layoutPanel.SetColumnSpan(btnOffLine, 2);


            // Runs over every cell of rows 1 to rowCount-1, so blank cells fill out the last row;
            // 50 students give 8 × 7 = 56 cells, indices 0–49 named and 50–55 left blank.
            int index = 0;
            for (int r = 1; r < rowCount; r++)
            {
                for (int c = 0; c < columnCount; c++)
                {
                    Button btn = new Button();
                    btn.Dock = DockStyle.Fill;
                    btn.FlatAppearance.BorderSize = 0;
                    btn.FlatStyle = FlatStyle.Flat;
                    btn.Margin = new Padding(6);
                    btn.Padding = new Padding(0);
                    //如果索引小于登录人数 判断此时学生已登录 执行操作
                    if (index < CacheDataFactory.StudentList.Where(o => o.IsLogin).Count())
                    {
                        // The index-th logged-in student, in list order, is placed in cell index;
                        // students who are not logged in get no cell.
                        btn.Text = CacheDataFactory.StudentList.Where(o => o.IsLogin).ToList()[index].Name;
                        btn.BackColor = System.Drawing.Color.White;
                        btn.FlatAppearance.MouseDownBackColor = Color.White;
                        btn.FlatAppearance.MouseOverBackColor = Color.White;
                    }
                    else
                    {
                        //如果索引大于登录人数 说明学生没有登录 执行下列操作
                        btn.BackColor = Color.FromArgb(255, 240, 240, 240);
                        btn.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
                        btn.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
                    }
                    // Names run 1 upward in reading order, blank cells included, and they stay
                    // clear of the "Head" names that the tick and removal loops search for.
                    btn.Name = (index + 1).ToString();

                    // This starting bold font lasts only until the first SizeChanged, when
                    // Btn_SizeChanged replaces it with a regular one.
                    btn.Font = new System.Drawing.Font("Microsoft YaHei UI", 20F, System.Drawing.FontStyle.Bold);
                    btn.SizeChanged += Btn_SizeChanged;
                    layoutPanel.Controls.Add(btn, c, r);
                    index++;
                }
            }

        }
        /// <summary>
        /// Header font is 30% of the button height; for example a 50-pixel-high header gets a
        /// 15-point font.
        /// </summary>
        private void Button_SizeChanged(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            btn.Font = new System.Drawing.Font("Microsoft YaHei UI", Convert.ToSingle(btn.Height * 0.3));
            btn.FlatAppearance.BorderSize = 0;
        }
        private void Btn_SizeChanged(object sender, EventArgs e)
        {
            Button btn = sender as Button;
            // Uses a third of the larger side, then halves it, so the size comes to one sixth of
            // the larger side; for example 120 × 90 gives 40 × 0.5 = 20 points.
            double a = btn.Width > btn.Height ? btn.Width / 3d : btn.Height / 3d;
            btn.Font = new System.Drawing.Font("Microsoft YaHei UI", Convert.ToSingle(a * 0.5));
            btn.FlatAppearance.BorderSize = 0;
        }

        public void StartAnswerQuestions()
        {
            // Removal is queued with BeginInvoke rather than done inline, so the Controls
            // collection is not changed while this foreach is still enumerating it.
            foreach (Control item in layoutPanel.Controls)
            {
                if (item.GetType() == typeof(Button))
                {
                    if (item.Name == "Head1" || item.Name == "Head2" || item.Name == "Head3")
                    {
                        // The queued removals run after this method returns, so the new headers
                        // below are added while the old ones are still in place.
                        this.BeginInvoke(new Action(() =>
                        {
                            layoutPanel.Controls.Remove(item);
                        }));
                    }
                }
            }
            Button btnTime = new Button();
            btnTime.Dock = DockStyle.Fill;
            btnTime.Text = "计时： ";
            btnTime.FlatStyle = FlatStyle.Flat;
            btnTime.FlatAppearance.BorderSize = 0;
            btnTime.BackColor = Color.FromArgb(255, 240, 240, 240);
            btnTime.Name = "Head4";
            btnTime.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
            btnTime.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
            btnTime.SizeChanged += Button_SizeChanged;
            // Caption for the countdown, which sits next to it in column 3.
            layoutPanel.Controls.Add(btnTime, 2, 0);


            Button submitType = new Button();
            submitType.Dock = DockStyle.Fill;
            submitType.Text = "已提交人数： ";
            submitType.FlatStyle = FlatStyle.Flat;
            submitType.FlatAppearance.BorderSize = 0;
            submitType.BackColor = Color.FromArgb(255, 240, 240, 240);
            submitType.Name = "Head5";
            submitType.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
            submitType.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
            submitType.SizeChanged += Button_SizeChanged;
            // Takes over column 4 from Head3, which is removed through the queued removal above.
            layoutPanel.Controls.Add(submitType, 4, 0);
            layoutPanel.SetColumnSpan(submitType, 2);


            Button dokeep = new Button();
            dokeep.Dock = DockStyle.Fill;
            // Start text matches countdowntime's initial 15; the tick handler rewrites it each
            // second.
            dokeep.Text = "00:15";
            dokeep.FlatStyle = FlatStyle.Flat;
            dokeep.FlatAppearance.BorderSize = 0;
            dokeep.BackColor = Color.FromArgb(255, 240, 240, 240);
            dokeep.Name = "Head6";
            dokeep.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
            dokeep.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
            dokeep.SizeChanged += Button_SizeChanged;
            layoutPanel.Controls.Add(dokeep, 3, 0);


            Button number = new Button();
            number.Dock = DockStyle.Fill;
            number.Text = "0";
            number.FlatStyle = FlatStyle.Flat;
            number.FlatAppearance.BorderSize = 0;
            number.BackColor = Color.FromArgb(255, 240, 240, 240);
            number.Name = "Head7";
            number.FlatAppearance.MouseDownBackColor = Color.FromArgb(255, 240, 240, 240);
            number.FlatAppearance.MouseOverBackColor = Color.FromArgb(255, 240, 240, 240);
            number.SizeChanged += Button_SizeChanged;
            // Value cell for the submission count, placed in the last column.
            layoutPanel.Controls.Add(number, 6, 0);



            // The designer already enables timer1, so this leaves it running rather than starting
            // it fresh.
            timer1.Enabled = true;

        }
        /// <summary>
        /// On each one-second tick, finds the countdown button by its "Head6" name and queues the
        /// update on the UI thread.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            foreach (Control item in layoutPanel.Controls)
            {
                if (item.GetType() == typeof(Button))
                {
                    if (item.Name == "Head6")
                    {
                        this.BeginInvoke(new Action(() =>
                        {
                            // Stops at zero; the timer keeps ticking afterwards, but the label
                            // stays at "00:00".
                            if (countdowntime > 0)
                            {
                                countdowntime--;
                                if (countdowntime >= 10)
                                {
                                    item.Text = "00:" + countdowntime.ToString();
                                }
                                else
                                {
                                    // Single digits get a leading zero, so 9 shows as "00:09"
                                    // instead of "00:9".
                                    item.Text = "00:0" + countdowntime.ToString();
                                }
                            }
                        }));
                        
                    }
                }
            }
        }

    }
}
