// Stand-in for the WPS writer host behind the Word interop types (there is no COM under Mono). It
// declares the Word types 011 uses and does the host's work on a .docx: opens it, counts its pages
// (one more than its page breaks) and exports it as a plain PDF, one page per document page, showing
// the page's paragraphs (characters outside ASCII print as '?').
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;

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
        private readonly List<List<string>> pages = new List<List<string>> { new List<string>() };
        private bool closed;

        public DocumentClass(string fileName)
        {
            using (var zip = new ZipArchive(File.OpenRead(fileName)))
            {
                var entry = zip.GetEntry("word/document.xml") ?? throw new InvalidDataException("Not a Word document: " + fileName);
                using (var stream = entry.Open())
                {
                    foreach (var paragraph in XDocument.Load(stream).Descendants().Where(e => e.Name.LocalName == "p"))
                    {
                        var text = new StringBuilder();
                        foreach (var run in paragraph.Descendants())
                        {
                            if (run.Name.LocalName == "t")
                                text.Append(run.Value);
                            else if (run.Name.LocalName == "br" && run.Attributes().Any(a => a.Name.LocalName == "type" && a.Value == "page"))
                            {
                                pages.Last().Add(text.ToString());
                                text.Clear();
                                pages.Add(new List<string>());
                            }
                        }
                        pages.Last().Add(text.ToString());
                    }
                }
            }
        }

        public int ComputeStatistics(WdStatistic Statistic, ref object IncludeFootnotesAndEndnotes) => Open().Count;

        public void ExportAsFixedFormat(string OutputFileName, WdExportFormat ExportFormat, bool OpenAfterExport,
            WdExportOptimizeFor OptimizeFor, WdExportRange Range, int From, int To, WdExportItem Item,
            bool IncludeDocProps, bool KeepIRM, WdExportCreateBookmarks CreateBookmarks, bool DocStructureTags,
            bool BitmapMissingFonts, bool UseISO19005_1, ref object FixedFormatExtClassPtr)
        {
            var pdf = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", Open().Select((p, i) => $"{4 + 2 * i} 0 R"))}] /Count {pages.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            foreach (var page in pages)
            {
                var content = "BT /F1 12 Tf 14 TL 72 784 Td\n" + string.Concat(page.Select(line => "(" + string.Concat(line.Select(c =>
                    c > 126 || c < 32 ? "?" : c == '(' || c == ')' || c == '\\' ? "\\" + c : c.ToString())) + ") '\n")) + "ET";
                pdf.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {pdf.Count + 2} 0 R >>");
                pdf.Add($"<< /Length {content.Length} >>\nstream\n{content}\nendstream");
            }
            var file = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < pdf.Count; i++)
            {
                offsets.Add(file.Length);
                file.Append($"{i + 1} 0 obj\n{pdf[i]}\nendobj\n");
            }
            var xref = file.Length;
            file.Append($"xref\n0 {pdf.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => file.Append($"{o:D10} 00000 n \n"));
            file.Append($"trailer\n<< /Size {pdf.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllText(OutputFileName, file.ToString(), Encoding.ASCII);
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) => closed = true;

        private List<List<string>> Open() => closed ? throw new InvalidOperationException("The document is closed") : pages;
    }
}
