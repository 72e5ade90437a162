using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    /// <summary>
    /// One student who won the rush to answer (FrmRushtoStudent): the place (Title) in a circle
    /// above the name, 262 by 230 pixels.
    /// </summary>
    public class RushStudent : UserControl
    {
        private readonly Label lbTitle;
        private readonly Label lbName;

        public RushStudent()
        {
            Size = new Size(262, 230);
            BackColor = Color.White;
            lbTitle = new Label
            {
                Size = new Size(100, 100),
                Location = new Point(81, 30),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("微软雅黑", 32, FontStyle.Bold),
                ForeColor = Color.White,
                BackColor = Color.FromArgb(45, 140, 240)
            };
            lbName = new Label
            {
                Size = new Size(262, 60),
                Location = new Point(0, 150),
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font("微软雅黑", 20),
                ForeColor = Color.FromArgb(51, 51, 51)
            };
            Controls.Add(lbTitle);
            Controls.Add(lbName);
        }

        public string Title
        {
            get { return lbTitle.Text; }
            set { lbTitle.Text = value; }
        }

        public string StuName
        {
            get { return lbName.Text; }
            set { lbName.Text = value; }
        }
    }
}
