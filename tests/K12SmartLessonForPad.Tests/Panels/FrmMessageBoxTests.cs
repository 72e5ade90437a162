using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.FrmPage;
using Xunit;

namespace K12SmartLessonForPad.Tests.Panels
{
    /// <summary>
    /// The message box under Xvfb: FrmSlideControl's "save annotations?" prompt tells its three
    /// answers apart by DialogResult (是 saves and exits, 否 exits, the close icon stays).
    /// </summary>
    public class FrmMessageBoxTests
    {
        static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        /// <summary>Sends a left button press and release, as a click of the user does.</summary>
        static void Click(Control c)
        {
            var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            var at = (IntPtr)((5 << 16) | 5);
            wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x201, (IntPtr)1, at) });
            wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x202, IntPtr.Zero, at) });
            Application.DoEvents();
        }

        static DialogResult Answer(Func<Form, Control> pick)
        {
            var dialog = FrmMessageBox.GetDialog("退出提示", "是否保存批注？", "保存后可在电脑桌面查看", "否", "是", FrmMessageBox.MessageboxType.OkOrCancel);
            try
            {
                dialog.Show();
                Application.DoEvents();
                var texts = All(dialog).Where(c => c.Visible).Select(c => c.Text).ToList();
                Assert.Subset(new HashSet<string>(texts), new HashSet<string> { "退出提示", "是否保存批注？", "保存后可在电脑桌面查看", "否", "是" });
                Click(pick(dialog));
                Assert.True(dialog.IsDisposed || !dialog.Visible);
                return dialog.DialogResult;
            }
            finally
            {
                dialog.Dispose();
            }
        }

        [Fact]
        public void EachButtonGivesItsOwnResult()
        {
            Assert.Equal(DialogResult.OK, Answer(f => All(f).Single(c => c.Text == "是")));
            Assert.Equal(DialogResult.Cancel, Answer(f => All(f).Single(c => c.Text == "否")));
            Assert.Equal(DialogResult.Abort, Answer(f => All(f).OfType<PictureBox>().Single()));
        }
    }
}
