using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DSkin.Controls;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.FrmPage.LocalAdapterBind;
using K12SmartLessonForPad.Forms.Manager;
using static K12SmartLessonForPad.Tests.Menu.SettingTests;
using Xunit;

namespace K12SmartLessonForPad.Tests.AnswerAdapter
{
    /// <summary>
    /// More→Setting→录入 under Xvfb: the clicker binding dialog (FrmAdapterBindMain) lists the saved
    /// bindings, 新增答题器 adds one through FrmAddOrEdit, and the list is saved as adapterbind.xlsx.
    /// </summary>
    public class AdapterBindScreensTests
    {
        static T Open<T>() where T : Form => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);

        static string[] Rows(Form bindMain) =>
            All(bindMain).OfType<DSkinListBox>().Single().Items.OfType<AdapterBindListItemControl>().Select(i => i.Data.Number + " " + i.Data.SN).ToArray();

        [Fact]
        public void TheBindingDialogListsTheSavedClickersAndAddsOne()
        {
            var manager = AdapterBindTemplateManager.Instance;
            manager.Save(new List<LocalAdapterBindModel> { new LocalAdapterBindModel { Number = 1, SN = "CK0701" } });
            string[] shown = null, added = null;
            // The dialogs are modal: each step is posted from a timer once its dialog is up (posted, so
            // the timer keeps ticking in the dialog the step opens).
            var steps = new Queue<Tuple<Func<bool>, Action>>();
            steps.Enqueue(Tuple.Create<Func<bool>, Action>(() => Open<FrmAdapterBindMain>() != null, () =>
            {
                shown = Rows(Open<FrmAdapterBindMain>());
                Click(All(Open<FrmAdapterBindMain>()).Single(c => c.Text == "新增答题器"));
            }));
            steps.Enqueue(Tuple.Create<Func<bool>, Action>(() => Open<FrmAddOrEdit>() != null, () =>
            {
                var boxes = All(Open<FrmAddOrEdit>()).OfType<TextBox>().ToList();
                boxes[0].Text = "2";
                boxes[1].Text = "CK0702";
                Click(All(Open<FrmAddOrEdit>()).Single(c => c.Text == "保存"));
            }));
            steps.Enqueue(Tuple.Create<Func<bool>, Action>(() => Open<FrmAddOrEdit>() == null && Rows(Open<FrmAdapterBindMain>()).Length == 2, () =>
            {
                added = Rows(Open<FrmAdapterBindMain>());
                Click(All(Open<FrmAdapterBindMain>()).OfType<DSkinPictureBox>().Single(p => p.Width == 17));
            }));
            var setting = new FrmSetting();
            var deadline = DateTime.Now.AddSeconds(20);
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                if (DateTime.Now > deadline)
                    foreach (var f in Application.OpenForms.OfType<Form>().Where(f => f.Modal).ToList()) f.Close();
                else if (steps.Count > 0 && steps.Peek().Item1())
                    setting.BeginInvoke(steps.Dequeue().Item2);
            };
            try
            {
                setting.Show();
                Application.DoEvents();
                timer.Start();
                Click(All(setting).Single(c => c.Text == "录入"));

                Assert.Equal(new[] { "1 CK0701" }, shown);
                Assert.Equal(new[] { "1 CK0701", "2 CK0702" }, added);
                Assert.Equal(new[] { "1 CK0701", "2 CK0702" }, manager.Read().Select(m => m.Number + " " + m.SN));
            }
            finally
            {
                timer.Dispose();
                setting.Close();
                manager.Save(new List<LocalAdapterBindModel>());
                File.Delete(Path.Combine(Path.GetPathRoot(Application.StartupPath), ".SmartLessonConfig", "adapterbind.xlsx"));
            }
        }
    }
}
