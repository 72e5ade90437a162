using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// 答题提示框：学生答题期间在屏幕上方居中显示的提示，
    /// 由 AnswerQuestionManager 在提示关闭或答题结束时关闭。
    /// </summary>
    public partial class FrmTipMsgForm : DSkin.Forms.DSkinForm
    {
        public FrmTipMsgForm()
        {
            InitializeComponent();
            this.Load += FrmTipMsgForm_Load;
        }

        private void FrmTipMsgForm_Load(object sender, EventArgs e)
        {
            var area = Screen.PrimaryScreen.WorkingArea;
            this.Location = new Point(area.Left + (area.Width - this.Width) / 2, area.Top + 20);
        }
    }
}
