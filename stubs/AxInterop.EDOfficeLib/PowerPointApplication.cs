// Stand-in for the PowerPoint application behind the EDOffice viewer (written from this project's
// callers only, which reach it through `dynamic`): a presentation read from a .pptx (its slides'
// texts), its slides and a slide show with one show window that pages as told.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace AxEDOfficeLib
{
    public class PowerPointApplication
    {
        public PowerPointApplication(Presentation presentation)
        {
            ActivePresentation = presentation;
        }

        public Presentation ActivePresentation { get; }

        public SlideShowWindows SlideShowWindows => new SlideShowWindows(ActivePresentation);
    }

    public class Presentation
    {
        private readonly List<Slide> slides = new List<Slide>();
        private int current;

        public Presentation(string fileName)
        {
            using (var zip = new ZipArchive(File.OpenRead(fileName)))
            {
                foreach (var entry in zip.Entries
                    .Select(e => new { e, m = Regex.Match(e.FullName, @"^ppt/slides/slide(\d+)\.xml$") })
                    .Where(x => x.m.Success).OrderBy(x => int.Parse(x.m.Groups[1].Value)))
                {
                    using (var stream = entry.e.Open())
                        slides.Add(new Slide(slides.Count + 1, XDocument.Load(stream).Descendants().Where(d => d.Name.LocalName == "t").Select(d => d.Value).ToList()));
                }
            }
            if (slides.Count == 0)
                throw new InvalidDataException("No slides in " + fileName);
            Slides = new Slides(this, slides);
        }

        internal event Action SlideChanged;

        public Slides Slides { get; }

        public SlideShowWindow SlideShowWindow => Running ? new SlideShowWindow(new SlideShowView(this)) : throw new InvalidOperationException("No slide show is running");

        internal bool Running { get; private set; }

        internal int AdvanceOnClick { get; set; } = -1;

        internal Slide CurrentSlide => slides[current - 1];

        internal void Run()
        {
            Running = true;
            current = 1;
        }

        internal void Next() => MoveTo(Math.Min(current + 1, slides.Count));

        internal void Previous() => MoveTo(Math.Max(current - 1, 1));

        internal void MoveTo(int index)
        {
            if (!Running)
                throw new InvalidOperationException("No slide show is running");
            if (index < 1 || index > slides.Count)
                throw new ArgumentOutOfRangeException(nameof(index), index, "No slide " + index);
            if (index == current)
                return;
            current = index;
            SlideChanged?.Invoke();
        }
    }

    public class Slides
    {
        private readonly Presentation presentation;
        private readonly List<Slide> slides;

        internal Slides(Presentation presentation, List<Slide> slides)
        {
            this.presentation = presentation;
            this.slides = slides;
        }

        public int Count => slides.Count;

        /// <summary>One-based, as in PowerPoint.</summary>
        public Slide this[int index] => index >= 1 && index <= slides.Count ? slides[index - 1] : throw new ArgumentOutOfRangeException(nameof(index), index, "No slide " + index);

        public SlideRange Range() => new SlideRange(presentation);
    }

    public class SlideRange
    {
        internal SlideRange(Presentation presentation)
        {
            SlideShowTransition = new SlideShowTransition(presentation);
        }

        public SlideShowTransition SlideShowTransition { get; }
    }

    public class SlideShowTransition
    {
        private readonly Presentation presentation;

        internal SlideShowTransition(Presentation presentation)
        {
            this.presentation = presentation;
        }

        /// <summary>0 (false) turns off moving on by a click in the show.</summary>
        public int AdvanceOnClick
        {
            get => presentation.AdvanceOnClick;
            set => presentation.AdvanceOnClick = value;
        }
    }

    public class Slide
    {
        private readonly List<string> texts;

        internal Slide(int index, List<string> texts)
        {
            SlideIndex = index;
            this.texts = texts;
        }

        public int SlideIndex { get; }

        internal void Draw(Graphics graphics, Rectangle bounds)
        {
            using (var font = new Font(FontFamily.GenericSansSerif, Math.Max(bounds.Height / 18f, 1f), GraphicsUnit.Pixel))
            {
                graphics.FillRectangle(Brushes.White, bounds);
                graphics.DrawString(string.Join(Environment.NewLine, texts), font, Brushes.Black,
                    new RectangleF(bounds.X + bounds.Width / 16f, bounds.Y + bounds.Height / 10f, bounds.Width * 7 / 8f, bounds.Height * 8 / 10f));
                graphics.DrawString(SlideIndex.ToString(), font, Brushes.Gray, bounds.Right - bounds.Height / 6f, bounds.Bottom - bounds.Height / 8f);
            }
        }
    }

    public class SlideShowWindows
    {
        private readonly Presentation presentation;

        internal SlideShowWindows(Presentation presentation)
        {
            this.presentation = presentation;
        }

        /// <summary>The show has one window, number 1.</summary>
        public SlideShowWindow this[int index] => index == 1 ? presentation.SlideShowWindow : throw new ArgumentOutOfRangeException(nameof(index), index, "No slide show window " + index);
    }

    public class SlideShowWindow
    {
        internal SlideShowWindow(SlideShowView view)
        {
            View = view;
        }

        public SlideShowView View { get; }
    }

    public class SlideShowView
    {
        private readonly Presentation presentation;

        internal SlideShowView(Presentation presentation)
        {
            this.presentation = presentation;
        }

        public Slide Slide => presentation.CurrentSlide;

        public void Next() => presentation.Next();

        public void Previous() => presentation.Previous();

        public void GotoSlide(int index) => presentation.MoveTo(index);
    }
}
