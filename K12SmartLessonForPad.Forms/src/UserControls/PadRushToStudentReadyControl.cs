using System;
using System.Drawing;
using System.Windows.Forms;

using K12SmartLessonForPad.Forms.Properties;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// 平板抢答准备：抢答文案图片，下方居中显示倒计时数字。
    /// </summary>
    public partial class PadRushToStudentReadyControl : UserControl
    {
        public PadRushToStudentReadyControl()
        {
            this.InitializeComponent();
        }

        public string CountDown
        {
            get { return this.lblCountDown.Text; }
        }

        /// <summary>
        /// 在父控件中居中
        /// </summary>
        public void SetCenter(Control parentControl)
        {
            this.Location = new Point((parentControl.Width - this.Width) / 2, (parentControl.Height - this.Height) / 2);
        }

        public void SetCountDown(string str)
        {
            // 倒计时由计时器或其他线程调用
            this.Invoke(new Action(delegate
            {
                this.lblCountDown.Text = str;
            }));
        }
    }
}
