// Stand-in for the WPS writer host behind the Word interop types (there is no COM under Mono). It
// declares the Word types 011 uses and does the host's work on a .docx: opens it, counts its pages
// (one more than its page breaks) and exports it as a plain PDF, one page per document page, showing
// the page's paragraphs (characters outside ASCII print as '?'). The .docx reading and the PDF writing
// are the Office stand-ins' (stubs/Office/FixedFormat.cs, linked into 011).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;

namespace Word
{
    public enum WdStatistic { wdStatisticPages }
    public enum WdExportFormat { wdExportFormatPDF }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint }
    public enum WdExportRange { wdExportAllDocument }
    public enum WdExportItem { wdExportDocumentContent }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks }

    [ComImport, Guid("F6D6756F-9DF0-467A-8BA1-10FE6C0FEAED"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application { }

    public interface _Application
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

    public interface _Document
    {
        int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes);
        void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr);
        void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    public interface Document : _Document { }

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
        // Each page is the list of its paragraphs' texts.
        private readonly List<List<string>> pages;
        private bool closed;

        public DocumentClass(string fileName)
        {
            pages = FixedFormat.ReadDocx(fileName);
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
