/*
 * Runs a classroom quick-answer round on a borderless, maximized form with three full-size panels,
 * shown one at a time: a ready panel holding a countdown control, a rush panel showing elapsed
 * time and progress, and a student panel listing who answered. Load picks the countdown control by
 * CacheDataFactory.Type and shows the ready panel. Once timerCountDown is started, each tick
 * lowers the countdown until it reads 1. The form then switches to the rush panel, starts
 * timerSecond and raises OnRushStart. ShowStudent later reads Kids and lays out one card per
 * answering student.
 */
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.UserControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public partial class FrmRushtoStudent : BaseCommandForm
    {
        /// <summary>
        /// Only one of these three is created in Load, chosen by CacheDataFactory.Type.
        /// timerCountDown_Tick branches on the same value to reach it.
        /// </summary>
        private PadRushToStudentReadyControl mPadReadyPanel = null;
        private AdapterRushToStudentReadyControl mAdapterReadyPanel = null;
        private WritingPadRushToStudentReadyControl mWritingPadRushToStudentReadyPanel = null;

        /// <summary>
        /// 是否开始
        /// </summary>
        public bool IsStart { get; private set; }

        /// <summary>
        /// Comma-separated student Kid values read by ShowStudent. Blank entries are skipped, and
        /// each entry's position sets its card number.
        /// </summary>
        public string Kids { get; set; }

        int timesecond = 0;

        /// <summary>
        /// When blank or missing from OtherClassStudentList, ShowStudent looks names up in
        /// CacheDataFactory.StudentList instead.
        /// </summary>
        private string classKey = string.Empty;
        public FrmRushtoStudent(string classKey)
        {
            InitializeComponent();
            this.FormClosed += FrmFrmRushtoStudent_FormClosed;
            this.classKey = classKey;
        }

        private void FrmRushtoStudent_Load(object sender, EventArgs e)
        {
            if (CacheDataFactory.Type == PCUsageType.Adapter)
            {
                mAdapterReadyPanel = new AdapterRushToStudentReadyControl();
                this.panelReady.Controls.Add(mAdapterReadyPanel);
                mAdapterReadyPanel.SetCenter(panelReady);
            }
            else if (CacheDataFactory.Type == PCUsageType.WritingPad)
            {
                mWritingPadRushToStudentReadyPanel = new WritingPadRushToStudentReadyControl();
                this.panelReady.Controls.Add(mWritingPadRushToStudentReadyPanel);
                mWritingPadRushToStudentReadyPanel.SetCenter(panelReady);
            }
            else
            {
                mPadReadyPanel = new PadRushToStudentReadyControl();
                this.panelReady.Controls.Add(mPadReadyPanel);
                mPadReadyPanel.SetCenter(panelReady);
            }
            // Centers the labels horizontally at load time; ShowStudent re-centers lblTitle after
            // changing its text and font.
            lblProgress.Left = (panelRush.Width - lblProgress.Width) / 2;
            lblTime.Left = (panelRush.Width - lblTime.Width) / 2;
            lblTitle.Left = (panelStudent.Width - lblTitle.Width) / 2;
            panelReady.Visible = true;
            panelRush.Visible = false;
            panelStudent.Visible = false;
        }

        private void timerSecond_Tick(object sender, EventArgs e)
        {
            timesecond++;
            string str = "";
            // Only the Minutes and Seconds parts are shown, so hours drop out: 75 gives "01:15"
            // and 3661 gives "01:01".
            TimeSpan ts = new TimeSpan(0, 0, timesecond);
            str = string.Format("{0}:{1}", ts.Minutes.ToString("00"), ts.Seconds.ToString("00"));
            lblTime.Text = str;
        }

        /// <summary>
        /// 开始显示学生
        /// </summary>
        public void ShowStudent()
        {
            if (this.IsDisposed)
            {
                return;
            }
            panelReady.Visible = false;
            panelRush.Visible = false;
            panelStudent.Visible = true;
            IsStart = false;
            // Example: "a,,b, " yields two items, a and b.
            var items = Kids.Split(',').Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
            if (items.Count() <= 0)
            {
                // Invoke runs the title change on the form's UI thread. When nobody answered, the
                // title is enlarged and centered vertically.
                this.Invoke(new Action(() =>
                {
                    lblTitle.Text = "无人抢答成功";
                    lblTitle.Font = new Font("微软雅黑", 42, FontStyle.Bold);
                    lblTitle.Left = (panelStudent.Width - lblTitle.Width) / 2;
                    lblTitle.Top = (panelStudent.Height - lblTitle.Height) / 2;
                }));
            }
            else
            {
                this.Invoke(new Action(() =>
                {
                    lblTitle.Text = "以下学生抢答成功";
                    lblTitle.Font = new Font("微软雅黑", 18, FontStyle.Bold);
                    lblTitle.Left = (panelStudent.Width - lblTitle.Width) / 2;
                    lblTitle.Top = 180;
                }));
            }
            int y = 218;
            int w = 262 ;
            // Three or more students use two rows. Row 0 gets count/rows cards and row 1 gets
            // count/rows + count%2, so 5 splits into 2 and 3, 4 into 2 and 2, and 3 into 1 and 2.
            // With one or two students only row 0 runs, and zero students adds no cards.
            int rows = items.Count() >= 3 ? 2 : 1;
            int num = 0;
            List<StudentInfo> student =
                CacheDataFactory.StudentList;
            // Uses the cached roster of the class named by classKey when present, otherwise the
            // default roster.
            if (!string.IsNullOrWhiteSpace(classKey) && CacheDataFactory.OtherClassStudentList.ContainsKey(classKey))
            {
                student = CacheDataFactory.OtherClassStudentList[classKey];
            }
            for (int r = 0; r < rows; r++)
            {
                int columns = 0;
                if (r == 0)
                {
                    columns = items.Count() / rows;
                }
                else
                {

                    columns = items.Count() / rows
                        + items.Count() % 2;
                }
                // Cards are 262 pixels wide with 20-pixel gaps, and the row is centered on the
                // panel.
                int totalWidth = columns * w + (columns - 1) * 20;
                int x = (panelStudent.Width - totalWidth) / 2 + 20;
                for (int c = 0; c < columns; c++)
                {
                    // num runs across both rows and advances even when no student matches. Card
                    // numbers therefore follow positions in Kids, and an unknown Kid leaves a gap
                    // in the numbering.
                    string kid = items[num];
                    var info = student.Where(o => o.Kid == kid).FirstOrDefault();
                    if (info != null)
                    {
                        var control = new RushStudent();
                        control.Title = (num + 1).ToString();
                        if (!string.IsNullOrWhiteSpace(info.Name))
                        {
                            // Only the part of the name before the first '·' is shown.
                            control.StuName = info.Name.Split('·')[0];
                        }
                        // At c = 0 the (c - 1) * 20 term is -20, which cancels the +20 added to x.
                        // Rows are 250 pixels apart, starting from y = 218.
                        control.Location = new Point(x + c * control.Width + (c - 1) * 20, y + r * 250);
                        panelStudent.Controls.Add(control);
                    }

                    num++;
                }
            }
        }

        /// <summary>
        ///  抢答设置
        /// </summary>
        /// <param name="progress">进度</param>
        public void SetlblProgress(string progress, string num)
        {
            // Example: ("1", "3") shows "抢答人数：1/3".
            lblProgress.Text = string.Format("抢答人数：{0}/{1}", progress, num);
        }

        private void timerCountDown_Tick(object sender, EventArgs e)
        {
            string count = string.Empty;
            if (CacheDataFactory.Type == PCUsageType.Adapter)
            {
                count = mAdapterReadyPanel.CountDown;
            }
            else if (CacheDataFactory.Type == PCUsageType.WritingPad)
            {
                count = mWritingPadRushToStudentReadyPanel.CountDown;
            }
            else
            {
                count = mPadReadyPanel.CountDown;
            }
            // The countdown is stored as text in the ready control and parsed on each tick.
            // Starting from "3", the ticks write "2" and then "1", and the third tick, reading 1,
            // ends the countdown.
            int num = int.Parse(count.Trim());
            if (num == 1)
            {
                timerCountDown.Stop();
                this.panelReady.Visible = false;
                this.panelRush.Visible = true;
                timerSecond.Start();
                IsStart = true;
                if (OnRushStart != null)
                {
                    OnRushStart();
                }
            }
            else
            {
                num--;
                if (CacheDataFactory.Type == PCUsageType.Adapter)
                {
                    mAdapterReadyPanel.SetCountDown(num.ToString());
                }
                else if (CacheDataFactory.Type == PCUsageType.WritingPad)
                {
                    mWritingPadRushToStudentReadyPanel.SetCountDown(num.ToString());
                }
                else
                {
                    mPadReadyPanel.SetCountDown(num.ToString());
                }
            }

        }

        public event Action OnRushStart;

        /// <summary>
        /// Closing the form raises RushtoStudentClose if any handler is attached.
        /// </summary>
        void FrmFrmRushtoStudent_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (RushtoStudentClose != null)
            {
                RushtoStudentClose();
            }
        }

        public delegate void FormClose();

        private event FormClose RushtoStudentClose;

    }
}
