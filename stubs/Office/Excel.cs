// Stand-in for the spreadsheet host behind the Excel interop types (not served; there is no COM under
// Mono): written from this project's callers only. It adds to 001's own declarations (src/Excel/Excel.cs,
// [TypeIdentifier] types, hence compiled into K12SmartLessonForPad.Forms) the Application and Workbook
// the callers name, and the host: `new Application()` opens a workbook (.xls or .xlsx, read with NPOI)
// and exports it as a PDF of its cells' text, each sheet from a new page (see FixedFormat.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using NPOI.SS.UserModel;

namespace Excel
{
    [ComImport, Guid("E65420DA-B599-4466-86E4-6F288B933102"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application { }

    public interface Workbook : _Workbook { }

    public class ApplicationClass : Application, Workbooks
    {
        private readonly List<WorkbookClass> workbooks = new List<WorkbookClass>();

        public Workbooks Workbooks => this;

        public string _Default => "Excel";

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            var workbook = new WorkbookClass(Filename);
            workbooks.Add(workbook);
            return workbook;
        }

        public IEnumerator GetEnumerator() => workbooks.GetEnumerator();

        public void Quit()
        {
            workbooks.ForEach(w => w.Close(false, null, null));
            workbooks.Clear();
        }
    }

    public class WorkbookClass : Workbook
    {
        // Each sheet is the list of its rows, a row its cells' texts as shown.
        private readonly List<List<string>> sheets = new List<List<string>>();
        private bool closed;

        public WorkbookClass(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
            {
                var workbook = WorkbookFactory.Create(stream);
                var formatter = new DataFormatter();
                for (int i = 0; i < workbook.NumberOfSheets; i++)
                {
                    var sheet = workbook.GetSheetAt(i);
                    var rows = new List<string>();
                    for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
                    {
                        var row = sheet.GetRow(r);
                        rows.Add(row == null ? "" : string.Join("  ", row.Cells.Select(c => formatter.FormatCellValue(c))));
                    }
                    sheets.Add(rows);
                }
            }
        }

        /// <summary>Nothing is edited through the stand-in, so there is nothing to save.</summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook) => closed = true;

        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties,
            object IgnorePrintAreas, object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr)
        {
            if (closed)
                throw new InvalidOperationException("The workbook is closed");
            if (Type != XlFixedFormatType.xlTypePDF)
                throw new NotSupportedException("Only PDF is exported");
            FixedFormat.WritePdf((string)Filename, FixedFormat.Paginate(sheets));
        }
    }
}
