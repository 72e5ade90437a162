// Stand-in for the DSkin library (not served): written from this project's callers only.
using System.Drawing;
using System.Windows.Forms;
using DSkin.Common;
using DSkin.DirectUI;

namespace DSkin.Controls
{
    /// <summary>How the DirectUI background of a button is drawn.</summary>
    public class DuiBackgroundRender
    {
        private readonly System.Action changed;

        internal DuiBackgroundRender(System.Action changed)
        {
            this.changed = changed;
        }

        private int borderWidth;

        /// <summary>Width of the frame drawn in ForeColor around the button; 0 draws none.</summary>
        public int BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; changed(); }
        }
    }

    /// <summary>
    /// Owner-drawn button: BaseColor (HoverColor, PressColor when set) fills a shape rounded by
    /// Radius, the state's image is drawn over it, ButtonBorderColor outlines it, then the text and
    /// the DirectUI elements of DUIControls. Clicks are the Button's own.
    /// </summary>
    public class DSkinButton : Button
    {
        private readonly DuiHost host;
        private bool hover, pressed;
        private Color baseColor = SystemColors.Control, hoverColor = Color.Empty, pressColor = Color.Empty;
        private Color buttonBorderColor = Color.Gray;
        private int buttonBorderWidth = 1, radius, textPadding;
        private bool adaptImage, isPureColor, showButtonBorder = true;
        private Image normalImage, hoverImage, pressedImage;
        private Padding textInnerPadding;

        public DSkinButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            host = new DuiHost(this);
            Borders = new Borders(Invalidate);
            DuiBackgroundRender = new DuiBackgroundRender(Invalidate);
        }

        public DuiControlCollection DUIControls => host.Content.Controls;
        public Borders Borders { get; }
        public DuiBackgroundRender DuiBackgroundRender { get; }

        public bool AdaptImage { get { return adaptImage; } set { adaptImage = value; Invalidate(); } }
        public Color BaseColor { get { return baseColor; } set { baseColor = value; Invalidate(); } }
        public Color HoverColor { get { return hoverColor; } set { hoverColor = value; Invalidate(); } }
        public Color PressColor { get { return pressColor; } set { pressColor = value; Invalidate(); } }
        public Color ButtonBorderColor { get { return buttonBorderColor; } set { buttonBorderColor = value; Invalidate(); } }
        public int ButtonBorderWidth { get { return buttonBorderWidth; } set { buttonBorderWidth = value; Invalidate(); } }
        public bool ShowButtonBorder { get { return showButtonBorder; } set { showButtonBorder = value; Invalidate(); } }
        public bool IsPureColor { get { return isPureColor; } set { isPureColor = value; Invalidate(); } }
        public int Radius { get { return radius; } set { radius = value; Invalidate(); } }
        public Image NormalImage { get { return normalImage; } set { normalImage = value; Invalidate(); } }
        public Image HoverImage { get { return hoverImage; } set { hoverImage = value; Invalidate(); } }
        public Image PressedImage { get { return pressedImage; } set { pressedImage = value; Invalidate(); } }
        public int TextPadding { get { return textPadding; } set { textPadding = value; Invalidate(); } }
        public Padding TextInnerPadding { get { return textInnerPadding; } set { textInnerPadding = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            var r = new Rectangle(0, 0, Width - 1, Height - 1);
            var fill = pressed && pressColor != Color.Empty ? pressColor : hover && hoverColor != Color.Empty ? hoverColor : baseColor;
            Shapes.FillButton(g, r, fill, isPureColor, radius);

            var image = (pressed ? pressedImage : null) ?? (hover ? hoverImage : null) ?? normalImage ?? Image;
            if (image != null)
                Shapes.DrawImage(g, image, ClientRectangle, adaptImage ? PictureBoxSizeMode.StretchImage : PictureBoxSizeMode.CenterImage);

            if (showButtonBorder)
                Shapes.DrawButtonBorder(g, r, buttonBorderColor, buttonBorderWidth, radius);
            Borders.Draw(g, ClientRectangle);
            if (DuiBackgroundRender.BorderWidth > 0)
                using (var pen = new Pen(ForeColor, DuiBackgroundRender.BorderWidth))
                    g.DrawRectangle(pen, r);

            var text = new Rectangle(
                Padding.Left + textInnerPadding.Left + textPadding,
                Padding.Top + textInnerPadding.Top + textPadding,
                Width - Padding.Horizontal - textInnerPadding.Horizontal - 2 * textPadding,
                Height - Padding.Vertical - textInnerPadding.Vertical - 2 * textPadding);
            Shapes.DrawText(g, Text, Font, Enabled ? ForeColor : SystemColors.GrayText, text, TextAlign, false);
            host.Paint(g);
        }

        protected override void OnMouseEnter(System.EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(System.EventArgs e) { hover = false; host.MouseLeave(); Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseMove(MouseEventArgs e) { host.MouseMove(e); base.OnMouseMove(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = e.Button == MouseButtons.Left; host.MouseDown(e); Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; host.MouseUp(e); Invalidate(); base.OnMouseUp(e); }
        protected override void OnResize(System.EventArgs e) { host.Changed(); base.OnResize(e); }
    }
}
