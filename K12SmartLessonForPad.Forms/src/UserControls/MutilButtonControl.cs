using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// One cell of the accuracy table (FrmMutilMoreAnswerAccuracy): the question number above its
    /// accuracy in percent; the cell is green from 60% up, else red.
    /// </summary>
    public class MutilButtonControl : UserControl
    {
        private readonly Label lbNumber;
        private readonly Label lbAccuracy;

        public MutilButtonControl()
        {
            Dock = DockStyle.Fill;
            BackColor = Color.White;
            lbAccuracy = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.TopCenter };
            lbNumber = new Label { Dock = DockStyle.Top, TextAlign = ContentAlignment.BottomCenter };
            Controls.Add(lbAccuracy);
            Controls.Add(lbNumber);
            SizeChanged += (s, e) =>
            {
                lbNumber.Height = Height / 2;
                float size = Math.Max(6F, Height * 0.2F);
                lbNumber.Font = new Font("Microsoft YaHei UI", size);
                lbAccuracy.Font = new Font("Microsoft YaHei UI", size);
            };
        }

        public void SetMutilNumber(int number, double accuracy)
        {
            lbNumber.Text = $"第{number}题";
            BackColor = accuracy >= 60 ? Color.FromArgb(220, 245, 225) : Color.FromArgb(250, 225, 225);
        }

        public void SetMutilAccruracy(double accuracy)
        {
            lbAccuracy.Text = $"{Math.Round(accuracy, 1)}%";
        }
    }
}
