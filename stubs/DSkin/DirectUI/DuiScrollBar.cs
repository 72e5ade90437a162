// Stand-in for the DSkin library (not served): written from this project's callers only.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DSkin.DirectUI
{
    /// <summary>
    /// Scroll bar element of a list box: a track with a thumb and, when ShowArrow is set, an arrow
    /// at each end. Value runs from 0 to Maximum, the pixels the content is longer than the view.
    /// With CanActive the bar takes the mouse (arrows step, the thumb drags, the track pages).
    /// </summary>
    public class DuiScrollBar : DuiBaseControl
    {
        private const int Step = 40;
        private int value, maximum;
        private int dragFrom = -1, dragValue;
        private int hoverPart, pressPart; // 0 none, 1 first arrow, 2 second arrow, 3 thumb, 4 track

        internal DuiScrollBar(bool vertical)
        {
            Vertical = vertical;
            Size = new Size(8, 8);
            ScrollBarNormalColor = Color.FromArgb(100, 0, 0, 0);
            ArrowNormalColor = ArrowHoverColor = ArrowPressColor = Color.FromArgb(100, 0, 0, 0);
        }

        internal bool Vertical { get; set; }

        internal event Action Scrolled;

        public int Value
        {
            get { return value; }
            set
            {
                int v = Math.Max(0, Math.Min(maximum, value));
                if (v == this.value)
                    return;
                this.value = v;
                Scrolled?.Invoke();
            }
        }

        public int Maximum
        {
            get { return maximum; }
            internal set { maximum = value; Value = this.value; }
        }

        public bool CanActive { get; set; }
        public bool ShowArrow { get; set; }
        public bool Fillet { get; set; }
        public Color ScrollBarNormalColor { get; set; }
        public Color ArrowNormalColor { get; set; }
        public Color ArrowHoverColor { get; set; }
        public Color ArrowPressColor { get; set; }

        internal void Scroll(int delta)
        {
            Value += delta;
        }

        private int Thickness => Vertical ? Width : Height;
        private int Length => Vertical ? Height : Width;
        private int ArrowLength => ShowArrow ? Math.Max(Thickness, 8) : 0;
        private int TrackLength => Math.Max(0, Length - 2 * ArrowLength);
        private int ThumbLength => maximum <= 0 ? TrackLength : Math.Max(10, TrackLength * Length / (Length + maximum));
        private int ThumbStart => ArrowLength + (maximum <= 0 ? 0 : (TrackLength - ThumbLength) * value / maximum);

        private Rectangle Along(int start, int length)
        {
            return Vertical ? new Rectangle(0, start, Thickness, length) : new Rectangle(start, 0, length, Thickness);
        }

        private int PartAt(Point p)
        {
            int at = Vertical ? p.Y : p.X;
            if (at < ArrowLength) return 1;
            if (at >= Length - ArrowLength) return 2;
            if (at >= ThumbStart && at < ThumbStart + ThumbLength) return 3;
            return 4;
        }

        protected override void OnPaint(Graphics g)
        {
            var thumb = Along(ThumbStart, ThumbLength);
            using (var b = new SolidBrush(ScrollBarNormalColor))
            {
                if (Fillet && thumb.Width > 1 && thumb.Height > 1)
                    using (var path = Shapes.RoundRect(thumb, Thickness / 2f))
                        g.FillPath(b, path);
                else
                    g.FillRectangle(b, thumb);
            }
            if (ShowArrow)
            {
                DrawArrow(g, Along(0, ArrowLength), true, 1);
                DrawArrow(g, Along(Length - ArrowLength, ArrowLength), false, 2);
            }
        }

        private void DrawArrow(Graphics g, Rectangle r, bool first, int part)
        {
            var color = pressPart == part ? ArrowPressColor : hoverPart == part ? ArrowHoverColor : ArrowNormalColor;
            float cx = r.X + r.Width / 2f, cy = r.Y + r.Height / 2f, h = Math.Min(r.Width, r.Height) / 3f;
            PointF[] pts = Vertical
                ? (first ? new[] { new PointF(cx, cy - h), new PointF(cx - h, cy + h), new PointF(cx + h, cy + h) }
                         : new[] { new PointF(cx, cy + h), new PointF(cx - h, cy - h), new PointF(cx + h, cy - h) })
                : (first ? new[] { new PointF(cx - h, cy), new PointF(cx + h, cy - h), new PointF(cx + h, cy + h) }
                         : new[] { new PointF(cx + h, cy), new PointF(cx - h, cy - h), new PointF(cx - h, cy + h) });
            using (var b = new SolidBrush(color))
                g.FillPolygon(b, pts);
        }

        internal override void OnMouseDown(DuiMouseEventArgs e)
        {
            if (!CanActive || e.Button != MouseButtons.Left)
                return;
            pressPart = PartAt(e.Location);
            int at = Vertical ? e.Y : e.X;
            switch (pressPart)
            {
                case 1: Value -= Step; break;
                case 2: Value += Step; break;
                case 3: dragFrom = at; dragValue = value; break;
                case 4: Value += at < ThumbStart ? -Length : Length; break;
            }
            Invalidate();
        }

        internal override void OnMouseMove(DuiMouseEventArgs e)
        {
            if (dragFrom < 0)
            {
                int part = CanActive ? PartAt(e.Location) : 0;
                if (part != hoverPart)
                {
                    hoverPart = part;
                    Invalidate();
                }
                return;
            }
            if (TrackLength > ThumbLength)
                Value = dragValue + ((Vertical ? e.Y : e.X) - dragFrom) * maximum / (TrackLength - ThumbLength);
        }

        internal override void OnMouseUp(DuiMouseEventArgs e)
        {
            dragFrom = -1;
            pressPart = 0;
            Invalidate();
            base.OnMouseUp(e);
        }

        internal override void OnMouseLeave()
        {
            hoverPart = 0;
            Invalidate();
            base.OnMouseLeave();
        }
    }

    /// <summary>Rounded shapes shared by the controls and elements.</summary>
    internal static partial class Shapes
    {
        internal static GraphicsPath RoundRect(RectangleF r, float radius)
        {
            var path = new GraphicsPath();
            float d = Math.Min(2 * radius, Math.Min(r.Width, r.Height));
            if (d <= 0)
            {
                path.AddRectangle(r);
                return path;
            }
            path.AddArc(r.X, r.Y, d, d, 180, 90);
            path.AddArc(r.Right - d, r.Y, d, d, 270, 90);
            path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
            path.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
            return path;
        }
    }
}
