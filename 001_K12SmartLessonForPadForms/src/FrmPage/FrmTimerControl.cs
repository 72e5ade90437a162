using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// The classroom timer window (TimerControlInfo, opened by ToolsPagesManager). The page forms
    /// and the slide toolbar step aside while it shows.
    /// </summary>
    public class FrmTimerControl : Form
    {
    }
}
