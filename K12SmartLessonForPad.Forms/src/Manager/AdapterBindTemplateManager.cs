/*
 * Manages the table that binds student numbers to device serial numbers (SN), kept as Excel
 * workbooks through NPOI. Export writes a blank template for users to fill in, and Import checks a
 * filled template. Save writes a list to a hidden config workbook, and Read loads that workbook
 * back. Import, Save and Read each replace the shared static _cache when they succeed.
 * MatchStudents looks up student numbers in that cache, so one of them has to run first for
 * matching to find anything.
 */
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Data.Dto.Models;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using NPOI.SS.Util;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class AdapterBindTemplateManager
    {
        /// <summary>
        /// Name of the stored workbook inside rootFolder. Inside Import, the parameter with the
        /// same name hides this constant.
        /// </summary>
        private const string fileName = "adapterbind.xlsx";
        private const string rootFolder = ".SmartLessonConfig";
        private static AdapterBindTemplateManager _instance;
        /// <summary>
        /// Static, so every caller shares the last list that was loaded or saved. It starts empty,
        /// which keeps HasLocalAdapterList false until Import, Save or Read succeeds.
        /// </summary>
        private static List<LocalAdapterBindModel> _cache = new List<LocalAdapterBindModel>();
        public static AdapterBindTemplateManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AdapterBindTemplateManager();
                }
                return _instance;
            }
        }

        public bool HasLocalAdapterList
        {
            get { return _cache.Count > 0; }
        }

        /// <summary>
        /// Returns true when the template was written, null when the save dialog is cancelled, and
        /// false when an exception occurred, which is logged. The workbook is closed in every case.
        /// </summary>
        public bool? Export()
        {
            IWorkbook workbook = new XSSFWorkbook();
            try
            {
                ISheet sheet = workbook.CreateSheet("答题器");

                // Row 0 is one merged cell across columns 0 to 5 that holds the fill-in notes:
                // numbers must be numeric, start at 1 and be contiguous, and SN is the full device
                // number. The header follows on row 1, so filled rows begin at row 2, which is
                // where Import starts reading.
                CellRangeAddress region = new CellRangeAddress(0, 0, 0, 5);
                sheet.AddMergedRegion(region);
                var notesRow = sheet.CreateRow(0);
                // NPOI row height is in twentieths of a point, so 1600 gives 80 points, room for
                // the four wrapped lines.
                notesRow.Height = 1600;
                var notesCell = notesRow.CreateCell(0);
                ICellStyle style = workbook.CreateCellStyle();
                style.WrapText = true;
                var sb = new System.Text.StringBuilder();
                sb.Append("注意事项;\n");
                sb.Append("1.学号必须为数字，例如:1,2,3,4;\n");
                sb.Append("2.学号必须从1开始且连续;\n");
                sb.Append("3.SN号为答题器完整设备号;\n");
                style.WrapText = true;
                notesCell.CellStyle = style;
                notesCell.SetCellValue(sb.ToString());


                var headerRow = sheet.CreateRow(1);
                headerRow.CreateCell(0).SetCellValue("学号");
                headerRow.CreateCell(1).SetCellValue("SN号");

                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Title = "保存导出文件";
                saveFileDialog.FileName = "答题器绑定名单.xlsx";
                saveFileDialog.Filter = "所有文件|*.*|Excel表格|*.xlsx;";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // File.Create overwrites any existing file at the chosen path.
                    using (var excelStream = File.Create(saveFileDialog.FileName))
                    {
                        workbook.Write(excelStream);
                    }
                    return true;
                }
                return null;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                return false;
            }
            finally
            {
                if (workbook != null)
                {
                    workbook.Close();
                }
            }
        }

        /// <summary>
        /// Returns the rows sorted by number, while the cache receives them in sheet order.
        /// Validation failures reach the caller as ExcelTemplateException with their own message;
        /// any other exception is logged and replaced by a generic import-failed exception.
        /// </summary>
        public List<LocalAdapterBindModel> Import(string fileName)
        {
            IWorkbook hssfworkbook = null;
            try
            {

                if (!File.Exists(fileName))
                {
                    throw new Exception("文件不存在");
                }
                // The workbook is read from a copy named copyFile in the source's folder. Any
                // earlier copy is deleted first, because File.Copy without overwrite throws if the
                // target exists.
                string CopyPath = Path.Combine(Path.GetDirectoryName(fileName), "copyFile");
                File.Delete(CopyPath);
                File.Copy(fileName, CopyPath);
                fileName = CopyPath;
                using (FileStream file = new FileStream(fileName, FileMode.OpenOrCreate))
                {
                    hssfworkbook = new XSSFWorkbook(file);
                }
                List<LocalAdapterBindModel> list = new List<LocalAdapterBindModel>();
                ISheet sheet = hssfworkbook.GetSheetAt(0);
                // Rows 0 and 1 are the notes and header, so i runs until i + 2 reaches LastRowNum,
                // which is zero-based. With LastRowNum 5, rows 2 to 5 are read.
                for (int i = 0; i < sheet.LastRowNum - 1; i++)
                {
                    IRow row = sheet.GetRow(i + 2);
                    // Missing rows and rows with fewer than two cells are skipped, as are rows
                    // whose number or SN is blank.
                    if (row != null && row.Cells.Count >= 2)
                    {
                        // Forcing the string type lets a numeric cell such as 1 be read through
                        // StringCellValue as "1".
                        row.GetCell(0).SetCellType(CellType.String);
                        row.GetCell(1).SetCellType(CellType.String);

                        string numberString = row.GetCell(0).StringCellValue;
                        string snString = row.GetCell(1).StringCellValue;
                        if ((!string.IsNullOrWhiteSpace(numberString)) && !string.IsNullOrWhiteSpace(snString))
                        {
                            int number = 0;
                            if (!int.TryParse(numberString, out number))
                            {
                                throw new ExcelTemplateException("学号必须为数字");
                            }
                            // This check throws a plain Exception, so the caller gets the generic
                            // import-failed message rather than this one.
                            if (snString.Length != 13)
                            {
                                throw new Exception("SN号长度不正确");
                            }
                            // Each row is compared with the rows already accepted, so a repeated
                            // student number rejects the whole import.
                            if (list.Exists(p => p.Number == number || p.SN == snString))
                            {
                                throw new ExcelTemplateException("存在相同的学号/SN号");
                            }
                            // Only the last six characters of the 13-character SN are stored:
                            // ABCDEFG123456 becomes 123456.
                            LocalAdapterBindModel m = new LocalAdapterBindModel()
                            {
                                Number = number,
                                SN = snString.Substring(snString.Length - 6, 6)
                            };
                            list.Add(m);
                        }
                    }
                }
                if (list.Count <= 0)
                {
                    throw new ExcelTemplateException("不能导入空数据");
                }
                // After sorting, position i must hold number i + 1. Numbers 3, 1, 2 sort to 1, 2,
                // 3 and pass, while 1, 2, 4 fail at index 2 because 4 is not 3.
                var data = list.OrderBy(p => p.Number).ToList();
                if (data.Count() > 0 && data.First().Number != 1)
                {
                    throw new ExcelTemplateException("起始学号必须为1");
                }
                //判断学号是否连续
                for (int i = 0; i < data.Count(); i++)
                {
                    LocalAdapterBindModel model = data[i];
                    if ((i + 1) != model.Number)
                    {
                        throw new ExcelTemplateException("学号必须是连续的");
                    }
                }
                // The copy is removed and the cache replaced only after every check has passed.
                File.Delete(CopyPath);
                _cache = list;
                return data;
            }
            catch (ExcelTemplateException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                throw new Exception("导入失败");
            }
            finally
            {
                if (hssfworkbook != null)
                {
                    hssfworkbook.Close();
                }
            }

        }

        /// <summary>
        /// Writes to adapterbind.xlsx in .SmartLessonConfig at the root of the application's drive,
        /// for example C:\.SmartLessonConfig\adapterbind.xlsx for an app under C:\. Any exception
        /// returns false without logging, and the cache is updated only after the write succeeds.
        /// </summary>
        public bool Save(List<LocalAdapterBindModel> list)
        {
            IWorkbook hssfworkbook = null;
            try
            {
                string root = Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder);
                string file = Path.Combine(root, fileName);
                if (!Directory.Exists(root))
                {
                    // The Hidden and System attributes are added only when the folder is first
                    // created here.
                    Directory.CreateDirectory(root);
                    FileAttributes attributes = File.GetAttributes(root);
                    File.SetAttributes(root, attributes | FileAttributes.System | FileAttributes.Hidden);
                }
                hssfworkbook = new XSSFWorkbook();
                ISheet sheet = hssfworkbook.CreateSheet("答题器");
                // Unlike the exported template there is no notes row. The header is row 0 and data
                // starts at row 1, which is the layout Read expects.
                IRow row = sheet.CreateRow(0);
                row.CreateCell(0).SetCellValue("学号");
                row.CreateCell(1).SetCellValue("SN号");
                for (int i = 0; i < list.Count; i++)
                {
                    LocalAdapterBindModel model = list[i];
                    IRow dataRow = sheet.CreateRow(i + 1);
                    dataRow.CreateCell(0).SetCellValue(model.Number);
                    dataRow.CreateCell(1).SetCellValue(model.SN);
                }
                // FileMode.Create truncates any earlier file, so the stored list is replaced as a
                // whole.
                using (FileStream file2 = new FileStream(file, FileMode.Create))
                {
                    hssfworkbook.Write(file2);
                }
                _cache = list;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (hssfworkbook != null)
                {
                    hssfworkbook.Close();
                }
            }
        }

        /// <summary>
        /// Loads the workbook written by Save. Any failure, such as a missing file, an empty row or
        /// a number that does not parse, returns an empty list and leaves the cache unchanged.
        /// </summary>
        public List<LocalAdapterBindModel> Read()
        {
            IWorkbook xssfWorkbook = null;
            try
            {
                xssfWorkbook = new XSSFWorkbook(Path.Combine(Path.GetPathRoot(Application.StartupPath), rootFolder, fileName));
                var list = new List<LocalAdapterBindModel>();
                ISheet sheet = xssfWorkbook.GetSheetAt(0);
                // Row 0 is the header, so with LastRowNum 3 the loop reads rows 1 to 3.
                for (int i = 0; i < sheet.LastRowNum; i++)
                {
                    IRow row = sheet.GetRow(i + 1);
                    row.GetCell(0).SetCellType(CellType.String);
                    row.GetCell(1).SetCellType(CellType.String);
                    string numberString = row.GetCell(0).StringCellValue;
                    // The SN is taken as stored, which is already six characters when the list
                    // came through Import.
                    string snString = row.GetCell(1).StringCellValue;
                    LocalAdapterBindModel m = new LocalAdapterBindModel()
                    {
                        Number = int.Parse(numberString),
                        SN = snString
                    };
                    list.Add(m);
                }
                _cache = list;
                return list;
            }
            catch (Exception)
            {
                return new List<LocalAdapterBindModel>();
            }
            finally
            {
                if (xssfWorkbook != null)
                {
                    xssfWorkbook.Close();
                }
            }
        }

        /// <summary>
        /// For each student whose SNumber parses as an integer, the cached entry with that number
        /// passes its SN to AddSN. The student's own SN is then passed to AddSN in every case, so
        /// with an empty cache only that call happens.
        /// </summary>
        public void MatchStudents(List<StudentInfo> students)
        {
            foreach (StudentInfo item in students)
            {
                int snumberInList = 0;
                if (int.TryParse(item.SNumber, out snumberInList))
                {
                    var model = _cache.FirstOrDefault(p => p.Number == snumberInList);//从配置文件里找SNUMBER
                    if (model != null)
                    {
                        item.AddSN(model.SN);
                    }
                }
                item.AddSN(item.SN);
            }
        }
    }

    /// <summary>
    /// Marks template validation errors, so Import lets them reach the caller with their own
    /// message instead of replacing them with the generic failure.
    /// </summary>
    public class ExcelTemplateException : Exception
    {
        public ExcelTemplateException(string message) : base(message)
        {
        }
    }
}
