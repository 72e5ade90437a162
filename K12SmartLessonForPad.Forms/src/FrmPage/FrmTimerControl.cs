using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// The classroom timer window (TimerControlInfo, opened by ToolsPagesManager). The page forms
    /// and the slide toolbar step aside while it shows. It counts the seconds since start; the pad
    /// starts (S), pauses (P), resets (R) and closes (C) it.
    /// </summary>
    public class FrmTimerControl : Form
    {
        private readonly Timer _timer = new Timer { Interval = 1000 };
        private readonly Label _label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Font = new Font(FontFamily.GenericSansSerif, 48) };

        public int Seconds { get; private set; }

        public FrmTimerControl()
        {
            Text = "计时器";
            TopMost = true;
            Controls.Add(_label);
            _timer.Tick += (s, e) => { Seconds++; ShowTime(); };
            FormClosed += (s, e) => _timer.Dispose();
            ShowTime();
        }

        public void Start() { _timer.Start(); }

        public void Pause() { _timer.Stop(); }

        public void Reset()
        {
            Seconds = 0;
            ShowTime();
        }

        private void ShowTime()
        {
            _label.Text = TimeSpan.FromSeconds(Seconds).ToString(@"mm\:ss");
        }
    }
}
