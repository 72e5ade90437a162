// Stand-in for the Microsoft Word interop types and the Word host (not served; there is no COM under
// Mono): written from this project's callers only, and compiled into K12SmartLessonForPad.Forms like
// the other Office stand-ins here. `new Application()` gives a word processor that opens a .docx,
// counts its pages (laid out as in FixedFormat.cs, a page break starting a new page) and exports it
// as a PDF of its paragraphs' text. A file that is not a .docx fails to open.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.Word
{
    public enum WdStatistic { wdStatisticPages }
    public enum WdExportFormat { wdExportFormatPDF }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint }
    public enum WdExportRange { wdExportAllDocument }
    public enum WdExportItem { wdExportDocumentContent }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks }

    [ComImport, Guid("1E64A0F8-6636-4140-A7C3-4FCA33E9809F"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        Template NormalTemplate { get; }
        bool Visible { get; set; }
        Documents Documents { get; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Template
    {
        bool Saved { get; set; }
    }

    public interface Documents
    {
        Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform);
    }

    public interface Document
    {
        int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes);
        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr);
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public class ApplicationClass : Application, Template, Documents
    {
        private readonly List<DocumentClass> documents = new List<DocumentClass>();

        public Template NormalTemplate => this;
        public bool Saved { get; set; }
        public bool Visible { get; set; }
        public Documents Documents => this;

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            var document = new DocumentClass((string)FileName);
            documents.Add(document);
            return document;
        }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (var document in documents)
                document.Close(ref SaveChanges, ref OriginalFormat, ref RouteDocument);
            documents.Clear();
        }
    }

    public class DocumentClass : Document
    {
        private readonly List<List<string>> pages;
        private bool closed;

        public DocumentClass(string fileName)
        {
            pages = FixedFormat.Paginate(FixedFormat.ReadDocx(fileName));
        }

        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes) => Open().Count;

        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr) => FixedFormat.WritePdf(OutputFileName, Open());

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => closed = true;

        private List<List<string>> Open() => closed ? throw new InvalidOperationException("The document is closed") : pages;
    }
}
