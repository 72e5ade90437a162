using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Runtime.Serialization;
using System.Threading;
using K12AdapterLibrary.DataCache;
using K12SmartLessonForPad.Forms;
using Xunit;

namespace K12SmartLessonForPad.Tests.AnswerAdapter
{
    /// <summary>
    /// The clickers joined as the program joins them at start (MainForm.AnswerAdapterInitial), in
    /// an application domain of its own so the base station is opened afresh, as at a real start.
    /// </summary>
    public class AnswerAdapterStartTests
    {
        public class Start : MarshalByRefObject
        {
            public bool Run()
            {
                var form = (MainForm)FormatterServices.GetUninitializedObject(typeof(MainForm));
                form.AnswerAdapterInitial();
                // The library asks an arrived base for its info; the answer marks it connected.
                var deadline = DateTime.Now.AddSeconds(5);
                while (!DeviceInfo.IsConnect && DateTime.Now < deadline)
                    Thread.Sleep(50);
                return DeviceInfo.IsConnect;
            }
        }

        [Fact]
        public void TheBaseStationFoundAtStartIsAskedForItsInfo()
        {
            // The program's settings, with the base station's clicker port moved off the one the
            // other clicker tests use in this process.
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            config.Descendants("add").Single(e => (string)e.Attribute("key") == "AnswerAdapterDevicePort").SetAttributeValue("value", "18502");
            var file = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N") + ".config");
            config.Save(file);
            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = file,
            };
            var domain = AppDomain.CreateDomain("start", null, setup);
            try
            {
                var start = (Start)domain.CreateInstanceAndUnwrap(typeof(Start).Assembly.FullName, typeof(Start).FullName);
                Assert.True(start.Run());
            }
            finally
            {
                AppDomain.Unload(domain);
                File.Delete(file);
            }
        }
    }
}
