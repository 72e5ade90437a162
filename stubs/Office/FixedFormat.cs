// Part of the Office stand-ins (hosts, not served): the .docx reading and the fixed-format (PDF)
// export that the Word and Excel stand-ins share, linked also into 011 for the WPS writer's stand-in
// (stubs/WPS/Word.cs). Lines are laid out on A4 pages, 50 to a page and wrapped at 90 characters;
// a section (a part of a document after a page break, a sheet) starts a new page. The text is set in
// Helvetica, so characters outside ASCII print as '?'.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Office.Core
{
    internal static class FixedFormat
    {
        private const int LinesPerPage = 50, CharactersPerLine = 90;

        /// <summary>
        /// The paragraphs' texts of a .docx, a new section after each page break. A file that is not
        /// a .docx fails.
        /// </summary>
        public static List<List<string>> ReadDocx(string fileName)
        {
            var sections = new List<List<string>> { new List<string>() };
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
                                sections.Last().Add(text.ToString());
                                text.Clear();
                                sections.Add(new List<string>());
                            }
                        }
                        sections.Last().Add(text.ToString());
                    }
                }
            }
            return sections;
        }

        public static List<List<string>> Paginate(IEnumerable<IEnumerable<string>> sections)
        {
            var pages = new List<List<string>>();
            foreach (var section in sections)
            {
                pages.Add(new List<string>());
                foreach (var line in section.SelectMany(Wrap))
                {
                    if (pages.Last().Count == LinesPerPage)
                        pages.Add(new List<string>());
                    pages.Last().Add(line);
                }
            }
            return pages;
        }

        public static void WritePdf(string fileName, List<List<string>> pages)
        {
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>",
                $"<< /Type /Pages /Kids [{string.Join(" ", pages.Select((p, i) => $"{4 + 2 * i} 0 R"))}] /Count {pages.Count} >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            foreach (var page in pages)
            {
                var content = "BT /F1 11 Tf 15 TL 50 800 Td\n" + string.Concat(page.Select(line => "(" + string.Concat(line.Select(c =>
                    c > 126 || c < 32 ? "?" : c == '(' || c == ')' || c == '\\' ? "\\" + c : c.ToString())) + ") '\n")) + "ET";
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count + 2} 0 R >>");
                objects.Add($"<< /Length {content.Length} >>\nstream\n{content}\nendstream");
            }
            var file = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(file.Length);
                file.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = file.Length;
            file.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => file.Append($"{o:D10} 00000 n \n"));
            file.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            File.WriteAllText(fileName, file.ToString(), Encoding.ASCII);
        }

        private static IEnumerable<string> Wrap(string line)
        {
            if (line.Length == 0)
                yield return line;
            for (int start = 0; start < line.Length; start += CharactersPerLine)
                yield return line.Substring(start, System.Math.Min(CharactersPerLine, line.Length - start));
        }
    }
}
