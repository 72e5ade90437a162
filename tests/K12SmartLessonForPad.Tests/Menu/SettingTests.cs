using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Manager;
using Xunit;

namespace K12SmartLessonForPad.Tests.Menu
{
    /// <summary>
    /// More→Setting under Xvfb: the office type and Word definition picked on FrmSetting are kept in
    /// Config\CustomerSetting.xml, shown again when the screen reopens, and PowerPointManager takes
    /// the controller of the new office type from the published OfficeTypeSettingModel.
    /// </summary>
    public class SettingTests
    {
        internal static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));

        internal static void Click(Control c)
        {
            var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            var at = (IntPtr)((5 << 16) | 5);
            wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x201, (IntPtr)1, at) });
            wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x202, IntPtr.Zero, at) });
            Application.DoEvents();
        }

        static ComboBox Combo(Form f, string value) =>
            All(f).OfType<ComboBox>().Single(c => c.Items.Cast<FrmSetting.ComboxItem>().Any(i => i.Value == value && i.Name.Contains(value == "4" ? "超清" : "WPS")));

        [Fact]
        public void OfficeTypeChosenOnTheScreenIsStoredAndSwitchesTheController()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CustomerSetting.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var before = File.Exists(file) ? File.ReadAllBytes(file) : null;
            var host = new Form();
            PowerPointManager manager = null;
            try
            {
                CustomerSettingManager.SetOfficeUsageType(1);
                host.Show();
                manager = new PowerPointManager();
                var controller = typeof(PowerPointManager).GetField("_powerPointControler", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Equal("OfficePowerPointControler", controller.GetValue(manager).GetType().Name);

                var setting = new FrmSetting();
                setting.Show();
                Application.DoEvents();
                var office = Combo(setting, "2");
                var word = Combo(setting, "4");
                office.SelectedItem = office.Items.Cast<FrmSetting.ComboxItem>().Single(i => i.Value == "2");
                word.SelectedItem = word.Items.Cast<FrmSetting.ComboxItem>().Single(i => i.Value == "4");
                Click(All(setting).Single(c => c.Text == "确定"));
                Assert.True(setting.IsDisposed || !setting.Visible);

                Assert.Equal(2, CustomerSettingManager.GetOfficeUsageType());
                Assert.Equal(4, CustomerSettingManager.GetWordDefinitionType());
                Assert.Equal("WPSPowerPointControler", controller.GetValue(manager).GetType().Name);

                var again = new FrmSetting();
                again.Show();
                Application.DoEvents();
                Assert.Equal("2", ((FrmSetting.ComboxItem)Combo(again, "2").SelectedItem).Value);
                Assert.Equal("4", ((FrmSetting.ComboxItem)Combo(again, "4").SelectedItem).Value);
                again.Close();
            }
            finally
            {
                if (manager != null)
                {
                    // The manager leaves the bus, so later tests' events do not reach it.
                    var off = typeof(K12SmartLessonForPad.EventBus.EventBusManager).GetMethod("Unsubscribe");
                    foreach (var i in typeof(PowerPointManager).GetInterfaces().Where(i => i.IsGenericType))
                        off.MakeGenericMethod(i.GetGenericArguments()).Invoke(K12SmartLessonForPad.EventBus.EventBusManager.Instance, new object[] { manager });
                }
                foreach (var f in Application.OpenForms.Cast<Form>().ToList()) f.Close();
                host.Dispose();
                if (before == null) File.Delete(file); else File.WriteAllBytes(file, before);
            }
        }

        /// <summary>
        /// The Office box is editable: text typed into it that names no item leaves its stored type
        /// as it was, and OK still saves the Word definition and closes the screen.
        /// </summary>
        [Fact]
        public void OkWithTextTypedIntoTheOfficeBoxKeepsItsTypeAndSavesTheWordDefinition()
        {
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "CustomerSetting.xml");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var before = File.Exists(file) ? File.ReadAllBytes(file) : null;
            try
            {
                CustomerSettingManager.SetOfficeUsageType(1);
                CustomerSettingManager.SetWordDefinitionType(2);
                var setting = new FrmSetting();
                setting.Show();
                Application.DoEvents();
                var office = Combo(setting, "2");
                var word = Combo(setting, "4");
                // Windows drops the selection when the typed text names no item; Mono keeps it, so
                // the test drops it as Windows would.
                office.SelectedIndex = -1;
                office.Text = "Office 2016";
                Application.DoEvents();
                Assert.Null(office.SelectedItem);
                word.SelectedItem = word.Items.Cast<FrmSetting.ComboxItem>().Single(i => i.Value == "4");
                Click(All(setting).Single(c => c.Text == "确定"));
                Assert.True(setting.IsDisposed || !setting.Visible);

                Assert.Equal(1, CustomerSettingManager.GetOfficeUsageType());
                Assert.Equal(4, CustomerSettingManager.GetWordDefinitionType());
            }
            finally
            {
                foreach (var f in Application.OpenForms.OfType<FrmSetting>().ToList()) f.Close();
                if (before == null) File.Delete(file); else File.WriteAllBytes(file, before);
            }
        }
    }
}
