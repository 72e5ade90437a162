using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Manager;
using NPOI.XSSF.UserModel;
using Xunit;

namespace K12SmartLessonForPad.Tests.AnswerAdapter
{
    /// <summary>
    /// The clicker binding list of FrmAdapterBindMain: a sheet laid out as the exported template is
    /// imported, saved as adapterbind.xlsx, read back at the next start and matched to the roster.
    /// </summary>
    public class AdapterBindTemplateTests
    {
        [Fact]
        public void AnImportedBindingListIsSavedReadBackAndBindsTheStudentsClickers()
        {
            var template = Path.Combine(Path.GetTempPath(), "adapterbind-" + System.Guid.NewGuid().ToString("N") + ".xlsx");
            {
                var workbook = new XSSFWorkbook();
                var sheet = workbook.CreateSheet("答题器");
                sheet.CreateRow(0).CreateCell(0).SetCellValue("注意事项");
                var header = sheet.CreateRow(1);
                header.CreateCell(0).SetCellValue("学号");
                header.CreateCell(1).SetCellValue("SN号");
                var row = sheet.CreateRow(2);
                row.CreateCell(0).SetCellValue(2);
                row.CreateCell(1).SetCellValue("CLICKERCK0502");
                row = sheet.CreateRow(3);
                row.CreateCell(0).SetCellValue(1);
                row.CreateCell(1).SetCellValue("CLICKERCK0501");
                using (var file = File.Create(template))
                    workbook.Write(file);
            }
            var manager = AdapterBindTemplateManager.Instance;
            try
            {
                var imported = manager.Import(template);
                Assert.Equal(new[] { "1 CK0501", "2 CK0502" }, imported.Select(m => m.Number + " " + m.SN));

                Assert.True(manager.Save(imported));
                var read = manager.Read();
                Assert.Equal(new[] { "1 CK0501", "2 CK0502" }, read.Select(m => m.Number + " " + m.SN));

                var students = new List<StudentInfo> { new StudentInfo { Kid = "kid-501", SNumber = "1" }, new StudentInfo { Kid = "kid-502", SNumber = "02" } };
                manager.MatchStudents(students);
                Assert.True(students[0].Match(Encoding.ASCII.GetBytes("CK0501")));
                Assert.True(students[1].Match(Encoding.ASCII.GetBytes("CK0502")));
            }
            finally
            {
                File.Delete(template);
                manager.Save(new List<K12AdapterLibrary.Models.LocalAdapterBindModel>());
                File.Delete(Path.Combine(Path.GetPathRoot(System.Windows.Forms.Application.StartupPath), ".SmartLessonConfig", "adapterbind.xlsx"));
            }
        }
    }
}
