// Stand-in for O2S.Components.PDFRender4NET (not served): written from this project's callers only.
// It hands the work on to Docnet.Core (PDFium): opens a PDF, counts its pages and renders a page at a
// given resolution onto white.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Docnet.Core;
using Docnet.Core.Models;
using Docnet.Core.Readers;

namespace O2S.Components.PDFRender4NET
{
    public class PDFFile : IDisposable
    {
        private readonly string fileName;
        private readonly IDocReader reader;

        private PDFFile(string fileName)
        {
            this.fileName = fileName;
            reader = DocLib.Instance.GetDocReader(fileName, new PageDimensions(1.0));
        }

        public static PDFFile Open(string fileName) => new PDFFile(fileName);

        public int PageCount => reader.GetPageCount();

        /// <summary>Renders the page of the zero-based index at the given dots per inch (a PDF unit is 1/72 inch).</summary>
        public Bitmap GetPageImage(int pageIndex, float dpi)
        {
            using (var scaled = DocLib.Instance.GetDocReader(fileName, new PageDimensions(dpi / 72.0)))
            using (var page = scaled.GetPageReader(pageIndex))
            {
                int width = page.GetPageWidth(), height = page.GetPageHeight();
                using (var rendered = new Bitmap(width, height, PixelFormat.Format32bppArgb))
                {
                    var data = rendered.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                    var bytes = page.GetImage();
                    for (int row = 0; row < height; row++)
                        Marshal.Copy(bytes, row * width * 4, data.Scan0 + row * data.Stride, width * 4);
                    rendered.UnlockBits(data);
                    // PDFium leaves unpainted parts transparent; a page is white paper.
                    var image = new Bitmap(width, height, PixelFormat.Format24bppRgb);
                    using (var graphics = Graphics.FromImage(image))
                    {
                        graphics.Clear(Color.White);
                        graphics.DrawImage(rendered, 0, 0, width, height);
                    }
                    return image;
                }
            }
        }

        public void Dispose() => reader.Dispose();
    }
}
