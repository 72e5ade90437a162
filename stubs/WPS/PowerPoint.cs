// Stand-in for the WPS presentation host behind the PowerPoint interop types (there is no COM under
// Mono). It declares the interop types 011 uses and does not declare, and does the host's work on a
// .pptx: opens it, counts its slides (ppt/slides/slideN.xml), runs a slide show that pages as told,
// and exports a slide as an image that shows the slide's text. Compiled into K12SmartLessonWPS beside
// 011's own PowerPoint declarations, which carry [TypeIdentifier] and so cannot live in another assembly.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace PowerPoint
{
    [ComImport, Guid("3D36A845-86D9-4FC3-91F5-A65C498A1B03"), CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        Presentations Presentations { get; }
        void Quit();
    }

    public interface Collection { }

    public interface Presentation
    {
        Slides Slides { get; }
        SlideShowSettings SlideShowSettings { get; }
        SlideShowWindow SlideShowWindow { get; }
        void Save();
        void Close();
    }

    public interface _Slide
    {
        int SlideIndex { get; }
        void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight);
    }

    public interface Slide : _Slide { }

    public class ApplicationClass : Application, Presentations
    {
        private readonly List<PresentationClass> presentations = new List<PresentationClass>();

        public Presentations Presentations => this;

        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            var presentation = new PresentationClass(FileName);
            presentations.Add(presentation);
            return presentation;
        }

        public void Quit()
        {
            presentations.ForEach(p => p.Close());
            presentations.Clear();
        }
    }

    public class PresentationClass : Presentation, Slides, SlideShowSettings, SlideShowWindow, SlideShowView
    {
        private readonly List<SlideClass> slides = new List<SlideClass>();
        private bool closed, running;
        private int current;

        public PresentationClass(string fileName)
        {
            using (var zip = new ZipArchive(File.OpenRead(fileName)))
            {
                foreach (var entry in zip.Entries
                    .Select(e => new { e, m = Regex.Match(e.FullName, @"^ppt/slides/slide(\d+)\.xml$") })
                    .Where(x => x.m.Success).OrderBy(x => int.Parse(x.m.Groups[1].Value)))
                {
                    using (var stream = entry.e.Open())
                    {
                        var texts = XDocument.Load(stream).Descendants().Where(d => d.Name.LocalName == "t").Select(d => d.Value);
                        slides.Add(new SlideClass(slides.Count + 1, texts.ToList()));
                    }
                }
            }
            if (slides.Count == 0)
                throw new InvalidDataException("No slides in " + fileName);
        }

        public Slides Slides => Open(this);
        public SlideShowSettings SlideShowSettings => Open(this);
        public SlideShowWindow SlideShowWindow => running ? Open(this) : throw new InvalidOperationException("No slide show is running");
        // Nothing is edited through the stand-in, so there is nothing to write.
        public void Save() => Open(this);
        public void Close() => closed = true;

        public int Count => slides.Count;
        public Slide this[object Index] => slides[Convert.ToInt32(Index) - 1];

        public int StartingSlide { get; set; } = 1;
        public int EndingSlide { get; set; }
        public MsoTriState LoopUntilStopped { get; set; }

        public SlideShowWindow Run()
        {
            current = StartingSlide;
            running = true;
            return this;
        }

        public SlideShowView View => Open(this);
        public Slide Slide => Show()[current - 1];

        public void Next()
        {
            Show();
            if (current < EndingSlide)
                current++;
            else if (LoopUntilStopped == MsoTriState.msoTrue)
                current = StartingSlide;
            else
                running = false;
        }

        public void Previous()
        {
            Show();
            if (current > StartingSlide)
                current--;
        }

        public void GotoSlide(int Index, MsoTriState ResetSlide)
        {
            Show();
            if (Index < 1 || Index > slides.Count)
                throw new ArgumentOutOfRangeException(nameof(Index), Index, "No slide " + Index);
            current = Index;
        }

        private List<SlideClass> Show()
        {
            Open(this);
            if (!running)
                throw new InvalidOperationException("The slide show has ended");
            return slides;
        }

        private T Open<T>(T value) => closed ? throw new InvalidOperationException("The presentation is closed") : value;
    }

    public class SlideClass : Slide
    {
        private readonly List<string> texts;

        public SlideClass(int index, List<string> texts)
        {
            SlideIndex = index;
            this.texts = texts;
        }

        public int SlideIndex { get; }

        public void Export(string FileName, string FilterName, int ScaleWidth, int ScaleHeight)
        {
            var format = new Dictionary<string, ImageFormat> { ["jpg"] = ImageFormat.Jpeg, ["png"] = ImageFormat.Png, ["bmp"] = ImageFormat.Bmp }[FilterName.ToLowerInvariant()];
            using (var bitmap = new Bitmap(ScaleWidth > 0 ? ScaleWidth : 960, ScaleHeight > 0 ? ScaleHeight : 540))
            using (var graphics = Graphics.FromImage(bitmap))
            using (var font = new Font(FontFamily.GenericSansSerif, bitmap.Height / 18f))
            {
                graphics.Clear(Color.White);
                graphics.DrawString(string.Join(Environment.NewLine, texts), font, Brushes.Black,
                    new RectangleF(bitmap.Width / 16f, bitmap.Height / 10f, bitmap.Width * 7 / 8f, bitmap.Height * 8 / 10f));
                graphics.DrawString(SlideIndex.ToString(), font, Brushes.Gray, bitmap.Width - bitmap.Height / 6f, bitmap.Height - bitmap.Height / 8f);
                bitmap.Save(FileName, format);
            }
        }
    }
}
