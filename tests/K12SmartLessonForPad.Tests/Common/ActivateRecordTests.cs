using System;
using System.IO;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Utility.Tools;
using Newtonsoft.Json;
using Xunit;

namespace K12SmartLessonForPad.Tests.Common
{
    public class ActivateRecordTests
    {
        [Fact]
        public void ActivationRecordFileIsWrittenEncryptedAndReadBack()
        {
            // Written and read as ActivateManager's WriteActivateInfo and GetActivateInfo do.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dat");
            var model = new ActivateModel { MachineCode = "M-01", ActiveCode = "CODE-42", SchoolCode = "学校-7", ExpirationDate = new DateTime(2030, 1, 2) };
            try
            {
                File.WriteAllText(file, JsonConvert.SerializeObject(model).EncryptAes());
                var text = File.ReadAllText(file);
                Assert.DoesNotContain("CODE-42", text);
                Assert.Equal(0, Convert.FromBase64String(text).Length % 16);

                var back = JsonConvert.DeserializeObject<ActivateModel>(text.DecryptAes());
                Assert.Equal((model.MachineCode, model.ActiveCode, model.SchoolCode, model.ExpirationDate),
                    (back.MachineCode, back.ActiveCode, back.SchoolCode, back.ExpirationDate));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
