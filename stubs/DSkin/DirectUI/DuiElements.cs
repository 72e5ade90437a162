// Stand-in for the DSkin library (not served): written from this project's callers only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DSkin.DirectUI
{
    /// <summary>Text element; with AutoSize it takes the size of its text.</summary>
    public class DuiLabel : DuiBaseControl
    {
        private bool autoSize;
        private ContentAlignment textAlign = ContentAlignment.TopLeft;

        public bool AutoSize
        {
            get { return autoSize; }
            set { autoSize = value; OnContentChanged(); }
        }

        public bool AutoEllipsis { get; set; }

        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set { textAlign = value; Invalidate(); }
        }

        protected override void OnContentChanged()
        {
            if (autoSize)
                Size = TextRenderer.MeasureText(Text, Font);
            base.OnContentChanged();
        }

        protected override void OnPaint(Graphics g)
        {
            Shapes.DrawText(g, Text, Font, ForeColor, new Rectangle(Point.Empty, Size), textAlign, AutoEllipsis);
        }
    }

    /// <summary>Image element, drawn as its SizeMode says.</summary>
    public class DuiPictureBox : DuiBaseControl
    {
        private Image image;
        private PictureBoxSizeMode sizeMode;

        public Image Image
        {
            get { return image; }
            set { image = value; Fit(); Invalidate(); }
        }

        public PictureBoxSizeMode SizeMode
        {
            get { return sizeMode; }
            set { sizeMode = value; Fit(); Invalidate(); }
        }

        private void Fit()
        {
            if (sizeMode == PictureBoxSizeMode.AutoSize && image != null)
                Size = image.Size;
        }

        protected override void OnPaint(Graphics g)
        {
            if (image != null)
                Shapes.DrawImage(g, image, new Rectangle(Point.Empty, Size), sizeMode);
        }
    }

    /// <summary>Button element: a filled, optionally rounded and outlined shape with its text.</summary>
    public class DuiButton : DuiBaseControl
    {
        private Color baseColor = SystemColors.Control;
        private Color buttonBorderColor = Color.Gray;
        private bool isPureColor, showButtonBorder = true;
        private int radius;

        public Color BaseColor { get { return baseColor; } set { baseColor = value; Invalidate(); } }
        public Color ButtonBorderColor { get { return buttonBorderColor; } set { buttonBorderColor = value; Invalidate(); } }
        public bool IsPureColor { get { return isPureColor; } set { isPureColor = value; Invalidate(); } }
        public bool ShowButtonBorder { get { return showButtonBorder; } set { showButtonBorder = value; Invalidate(); } }
        public int Radius { get { return radius; } set { radius = value; Invalidate(); } }

        protected override void OnPaint(Graphics g)
        {
            var r = new Rectangle(0, 0, Width - 1, Height - 1);
            Shapes.FillButton(g, r, baseColor, isPureColor, radius);
            if (showButtonBorder)
                Shapes.DrawButtonBorder(g, r, buttonBorderColor, 1, radius);
            Shapes.DrawText(g, Text, Font, ForeColor, new Rectangle(Point.Empty, Size), ContentAlignment.MiddleCenter, false);
        }
    }

    /// <summary>Check box element; a click toggles Checked and raises CheckedChanged.</summary>
    public class DuiCheckBox : DuiBaseControl
    {
        private bool isChecked;

        public DuiCheckBox()
        {
            Size = new Size(16, 16);
        }

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                Invalidate();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnPaint(Graphics g)
        {
            int side = Math.Min(Width, Height) - 1;
            var box = new Rectangle(0, (Height - 1 - side) / 2, side, side);
            g.FillRectangle(Brushes.White, box);
            using (var pen = new Pen(ForeColor))
                g.DrawRectangle(pen, box);
            if (isChecked)
                using (var pen = new Pen(ForeColor, 2))
                    g.DrawLines(pen, new[]
                    {
                        new PointF(box.X + side * 0.2f, box.Y + side * 0.5f),
                        new PointF(box.X + side * 0.42f, box.Y + side * 0.72f),
                        new PointF(box.X + side * 0.8f, box.Y + side * 0.28f)
                    });
        }

        internal override void OnMouseClick(DuiMouseEventArgs e)
        {
            Checked = !Checked;
            base.OnMouseClick(e);
        }
    }

    /// <summary>List element: LayoutContent puts its items one after another.</summary>
    public class DuiListBox : DuiBaseControl
    {
        public DuiControlCollection Items => Controls;

        public Orientation Orientation { get; set; } = Orientation.Vertical;

        /// <summary>Places the items in order and grows the list to hold them.</summary>
        public void LayoutContent()
        {
            var extent = Shapes.Stack(Items, Orientation);
            Size = new Size(Math.Max(Width, extent.Width), Math.Max(Height, extent.Height));
        }
    }

    /// <summary>Drawing helpers shared by the controls and elements.</summary>
    internal static partial class Shapes
    {
        /// <summary>Places items one after another, each inside its Margin; returns the size they take.</summary>
        internal static Size Stack(IEnumerable<DuiBaseControl> items, Orientation orientation)
        {
            int along = 0, across = 0;
            foreach (var item in items)
            {
                if (!item.Visible)
                    continue;
                var m = item.Margin;
                if (orientation == Orientation.Horizontal)
                {
                    item.Location = new Point(along + m.Left, m.Top);
                    along += m.Left + item.Width + m.Right;
                    across = Math.Max(across, m.Top + item.Height + m.Bottom);
                }
                else
                {
                    item.Location = new Point(m.Left, along + m.Top);
                    along += m.Top + item.Height + m.Bottom;
                    across = Math.Max(across, m.Left + item.Width + m.Right);
                }
            }
            return orientation == Orientation.Horizontal ? new Size(along, across) : new Size(across, along);
        }

        internal static void DrawText(Graphics g, string text, Font font, Color color, Rectangle r, ContentAlignment align, bool ellipsis)
        {
            if (string.IsNullOrEmpty(text) || color.A == 0)
                return;
            using (var format = new StringFormat())
            using (var brush = new SolidBrush(color))
            {
                int a = (int)align;
                format.Alignment = (a & 0x111) != 0 ? StringAlignment.Near : (a & 0x222) != 0 ? StringAlignment.Center : StringAlignment.Far;
                format.LineAlignment = a <= 0x4 ? StringAlignment.Near : a <= 0x40 ? StringAlignment.Center : StringAlignment.Far;
                if (ellipsis)
                {
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                }
                g.DrawString(text, font, brush, r, format);
            }
        }

        internal static void DrawImage(Graphics g, Image image, Rectangle r, PictureBoxSizeMode mode)
        {
            switch (mode)
            {
                case PictureBoxSizeMode.StretchImage:
                    g.DrawImage(image, r);
                    break;
                case PictureBoxSizeMode.CenterImage:
                    g.DrawImage(image, r.X + (r.Width - image.Width) / 2, r.Y + (r.Height - image.Height) / 2, image.Width, image.Height);
                    break;
                case PictureBoxSizeMode.Zoom:
                    float scale = Math.Min((float)r.Width / image.Width, (float)r.Height / image.Height);
                    float w = image.Width * scale, h = image.Height * scale;
                    g.DrawImage(image, r.X + (r.Width - w) / 2, r.Y + (r.Height - h) / 2, w, h);
                    break;
                default:
                    g.DrawImage(image, r.X, r.Y, image.Width, image.Height);
                    break;
            }
        }

        /// <summary>Fills a button shape: one colour when pure, else a light-to-colour gradient.</summary>
        internal static void FillButton(Graphics g, Rectangle r, Color color, bool pure, int radius)
        {
            if (color.A == 0 || r.Width <= 0 || r.Height <= 0)
                return;
            using (var path = RoundRect(r, radius))
            using (Brush brush = pure ? (Brush)new SolidBrush(color)
                : new LinearGradientBrush(new Rectangle(r.X, r.Y - 1, r.Width, r.Height + 2), ControlPaint.Light(color), color, LinearGradientMode.Vertical))
                g.FillPath(brush, path);
        }

        internal static void DrawButtonBorder(Graphics g, Rectangle r, Color color, int width, int radius)
        {
            if (color.A == 0 || width <= 0 || r.Width <= 0 || r.Height <= 0)
                return;
            using (var path = RoundRect(r, radius))
            using (var pen = new Pen(color, width))
                g.DrawPath(pen, path);
        }
    }
}
