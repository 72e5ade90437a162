using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Forms.FrmPage.LocalAdapterBind;
using Xunit;

namespace K12SmartLessonForPad.Tests.DSkin
{
    /// <summary>The clicker add/edit screen, built on DSkin controls, under Xvfb.</summary>
    public class FrmAddOrEditTests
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

        static FrmAddOrEdit Open(List<LocalAdapterBindModel> items, string number, string sn)
        {
            var form = new FrmAddOrEdit(items);
            form.Show();
            Application.DoEvents();
            var boxes = All(form).OfType<TextBox>().ToList();
            boxes[0].Text = number;
            boxes[1].Text = sn;
            return form;
        }

        [Fact]
        public void SaveAddsTheFirstClicker()
        {
            var items = new List<LocalAdapterBindModel>();
            var form = Open(items, "1", "A1B2C3");
            try
            {
                var texts = All(form).Where(c => c.Visible).Select(c => c.Text).ToList();
                Assert.Subset(new HashSet<string>(texts), new HashSet<string> { "新增", "取消", "保存", "编号/学号", "S/N" });
                Click(All(form).Single(c => c.Text == "保存"));
                Assert.Equal(DialogResult.OK, form.DialogResult);
                var added = Assert.Single(items);
                Assert.Equal(1, added.Number);
                Assert.Equal("A1B2C3", added.SN);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void SaveRefusesANumberThatSkipsOne()
        {
            var items = new List<LocalAdapterBindModel> { new LocalAdapterBindModel { Number = 1, SN = "AAAAAA" } };
            var form = Open(items, "3", "BBBBBB");
            try
            {
                Click(All(form).Single(c => c.Text == "保存"));
                Assert.Single(items);
                Assert.Contains(All(form), c => c.Visible && c.Text == "学号必须连续");
            }
            finally
            {
                form.Dispose();
            }
        }
    }
}
