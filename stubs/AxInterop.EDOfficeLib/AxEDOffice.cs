// Stand-in for the EDOffice ActiveX office viewer (namespace AxEDOfficeLib, not served): written from
// this project's callers only. The viewer hosts PowerPoint, which Mono cannot: this control opens a
// .pptx itself, runs its slide show in the control (drawing the current slide's text, a click moves
// on unless clicks are turned off), exports a slide as an image, and hands out an application object
// with the PowerPoint members the callers reach through `dynamic` (see PowerPointApplication.cs).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace AxEDOfficeLib
{
    public class AxEDOffice : Control, ISupportInitialize
    {
        private PowerPointApplication application;

        public AxEDOffice()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
        }

        public event EventHandler DocumentOpened;
        public event EventHandler BeforeDocumentClosed;
        public event EventHandler SlideShowBegin;
        public event EventHandler SlideShowNextSlide;

        /// <summary>The state the designer stored for the ActiveX control; the stand-in keeps it and reads nothing from it.</summary>
        public AxHost.State OcxState { get; set; }

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>Opens the presentation; the three numbers are the viewer's open options, which the stand-in does not need.</summary>
        public void OpenPowerPoint(string fileName, int option1, int option2, int option3)
        {
            if (application != null)
                ExitOfficeApp();
            application = new PowerPointApplication(new Presentation(fileName));
            application.ActivePresentation.SlideChanged += () =>
            {
                Invalidate();
                SlideShowNextSlide?.Invoke(this, EventArgs.Empty);
            };
            Invalidate();
            DocumentOpened?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Starts the slide show at the first slide; the flag is the viewer's show option, which the stand-in does not need.</summary>
        public void SlideShowPlay(bool option)
        {
            if (application == null)
                throw new InvalidOperationException("No presentation is open");
            application.ActivePresentation.Run();
            Invalidate();
            SlideShowBegin?.Invoke(this, EventArgs.Empty);
        }

        public bool IsOpened() => application != null;

        public object GetApplication() => application;

        public void ExitOfficeApp()
        {
            if (application == null)
                return;
            BeforeDocumentClosed?.Invoke(this, EventArgs.Empty);
            application = null;
            Invalidate();
        }

        /// <summary>The stand-in shows no menu of its own, so there is none to turn off.</summary>
        public void DisableViewRightClickMenu(bool disable) { }

        /// <summary>Writes the slide of the one-based index as an image in the format of the extension (".jpg", ".png", ".bmp").</summary>
        public void SlideExportSlideToImage(int slideIndex, string fileName, string extension)
        {
            if (application == null)
                throw new InvalidOperationException("No presentation is open");
            var slide = application.ActivePresentation.Slides[slideIndex];
            ImageFormat format;
            switch (extension.TrimStart('.').ToLowerInvariant())
            {
                case "jpg": case "jpeg": format = ImageFormat.Jpeg; break;
                case "png": format = ImageFormat.Png; break;
                case "bmp": format = ImageFormat.Bmp; break;
                default: throw new ArgumentException("No image format " + extension, nameof(extension));
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            using (var bitmap = new Bitmap(960, 540))
            {
                using (var graphics = Graphics.FromImage(bitmap))
                    slide.Draw(graphics, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                bitmap.Save(fileName, format);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var presentation = application?.ActivePresentation;
            if (presentation != null && presentation.Running)
                presentation.CurrentSlide.Draw(e.Graphics, ClientRectangle);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var presentation = application?.ActivePresentation;
            if (e.Button == MouseButtons.Left && presentation != null && presentation.Running && presentation.AdvanceOnClick != 0)
                presentation.Next();
        }
    }
}
