// Stand-in for the DSkin library (not served): written from this project's callers only.
using System.Drawing;

namespace DSkin.Common
{
    /// <summary>
    /// The four edge lines a control or element draws around itself. Colours start transparent,
    /// so nothing shows until the code gives a side a colour.
    /// </summary>
    public class Borders
    {
        private readonly System.Action changed;
        private Color top = Color.Transparent, bottom = Color.Transparent, left = Color.Transparent, right = Color.Transparent;
        private int width = 1;

        internal Borders(System.Action changed)
        {
            this.changed = changed;
        }

        public Color AllColor
        {
            get { return top; }
            set { top = bottom = left = right = value; changed?.Invoke(); }
        }

        public int AllWidth
        {
            get { return width; }
            set { width = value; changed?.Invoke(); }
        }

        public Color BottomColor
        {
            get { return bottom; }
            set { bottom = value; changed?.Invoke(); }
        }

        internal void Draw(Graphics g, Rectangle r)
        {
            if (width <= 0)
                return;
            int half = width / 2;
            Line(g, top, r.Left, r.Top + half, r.Right, r.Top + half);
            Line(g, bottom, r.Left, r.Bottom - width + half, r.Right, r.Bottom - width + half);
            Line(g, left, r.Left + half, r.Top, r.Left + half, r.Bottom);
            Line(g, right, r.Right - width + half, r.Top, r.Right - width + half, r.Bottom);
        }

        private void Line(Graphics g, Color c, int x1, int y1, int x2, int y2)
        {
            if (c.A == 0)
                return;
            using (var pen = new Pen(c, width))
                g.DrawLine(pen, x1, y1, x2, y2);
        }
    }
}
