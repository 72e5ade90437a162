/*
 * Shows a green dot beside one line of text that SetChannel fills with a base station name and a
 * channel number.
 */
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UserControls
{
    public partial class BaseInfoControl : UserControl
    {
        public BaseInfoControl()
        {
            this.InitializeComponent();
        }

        public void SetChannel(string name, string channel)
        {
            lb_txt.Text = "基站名:"+ name+ " 频道号:" + channel;
        }
    }
}
