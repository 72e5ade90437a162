using K12SmartLessonForPad.EventBus;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Processer
{
    /// <summary>
    /// Shows the download of a new version (PCUpdateProgressInfo) and closes itself when all of it
    /// has come.
    /// </summary>
    public class FrmUpgrading : Form, IEventHandler<PCUpdateProgressInfo>
    {
        private readonly ProgressBar progressBar;
        private readonly Label label;

        public FrmUpgrading()
        {
            Text = "更新";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(400, 90);
            label = new Label { Text = "正在下载新版本...", Location = new Point(20, 15), AutoSize = true };
            progressBar = new ProgressBar { Location = new Point(20, 45), Size = new Size(360, 22), Maximum = 100 };
            Controls.Add(label);
            Controls.Add(progressBar);
            EventBusManager.Instance.Subscribe<PCUpdateProgressInfo>(this);
            FormClosed += (s, e) => EventBusManager.Instance.Unsubscribe<PCUpdateProgressInfo>(this);
        }

        public PCUpdateProgressInfo EventHandle(PCUpdateProgressInfo evt)
        {
            if (IsDisposed || !IsHandleCreated) return evt;
            int percent = evt.TotalCount > 0 ? (int)Math.Min(100, evt.CurrentCount * 100 / evt.TotalCount) : 0;
            BeginInvoke(new Action(() =>
            {
                if (IsDisposed) return;
                progressBar.Value = percent;
                label.Text = $"正在下载新版本... {percent}%";
                if (evt.TotalCount > 0 && evt.CurrentCount >= evt.TotalCount)
                {
                    Close();
                }
            }));
            return evt;
        }
    }
}
