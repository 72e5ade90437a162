/*
 * Nearly invisible form: 1% opacity, borderless, maximized and topmost, so it covers the whole
 * screen while showing almost nothing and staying off the taskbar.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.UForms
{
    public partial class FrmTransport : Form
    {
        public FrmTransport()
        {
            InitializeComponent();
            this.Opacity = 0.01;
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            this.TopMost = true;
        }
       
    }
}
