// Stand-in for the DSkin library (not served): written from this project's callers only.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Common;

namespace DSkin.DirectUI
{
    /// <summary>Mouse data of a DirectUI element; the location is relative to the element.</summary>
    public class DuiMouseEventArgs : MouseEventArgs
    {
        internal DuiMouseEventArgs(MouseButtons button, int clicks, int x, int y, int delta)
            : base(button, clicks, x, y, delta)
        {
        }
    }

    /// <summary>
    /// A light element without a window of its own. The WinForms control that holds it (through
    /// DUIControls or Items) paints it and hit-tests the mouse; mouse events go to the element
    /// under the pointer and then to each element that contains it.
    /// </summary>
    public class DuiBaseControl : IDisposable
    {
        private Point location;
        private Size size = new Size(100, 23);
        private bool visible = true;
        private Color backColor = Color.Transparent;
        private Color foreColor = Color.Black;
        private Font font = Control.DefaultFont;
        private string text = string.Empty;
        private bool showBorder;

        public DuiBaseControl()
        {
            Controls = new DuiControlCollection(this);
            Borders = new Borders(Invalidate);
        }

        /// <summary>Child elements, painted in order (the last on top).</summary>
        public DuiControlCollection Controls { get; }

        internal DuiBaseControl Parent { get; set; }

        /// <summary>Set on the root element of a host control.</summary>
        internal DuiHost Host { get; set; }

        public string Name { get; set; }

        public object Tag { get; set; }

        public Cursor Cursor { get; set; }

        public Padding Margin { get; set; }

        public Borders Borders { get; }

        public virtual string Text
        {
            get { return text; }
            set { text = value ?? string.Empty; OnContentChanged(); }
        }

        public Font Font
        {
            get { return font; }
            set { font = value ?? Control.DefaultFont; OnContentChanged(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; Invalidate(); }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; Invalidate(); }
        }

        public bool ShowBorder
        {
            get { return showBorder; }
            set { showBorder = value; Invalidate(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Invalidate(); }
        }

        public Point Location
        {
            get { return location; }
            set { location = value; Invalidate(); }
        }

        public Size Size
        {
            get { return size; }
            set { size = value; Invalidate(); }
        }

        public int Width
        {
            get { return size.Width; }
            set { Size = new Size(value, size.Height); }
        }

        public int Height
        {
            get { return size.Height; }
            set { Size = new Size(size.Width, value); }
        }

        internal Rectangle Bounds => new Rectangle(location, size);

        public event EventHandler<DuiMouseEventArgs> MouseClick;
        public event EventHandler<DuiMouseEventArgs> MouseUp;
        public event EventHandler<MouseEventArgs> MouseEnter;
        public event EventHandler MouseLeave;

        /// <summary>Asks the host control to repaint.</summary>
        internal void Invalidate()
        {
            var e = this;
            while (e.Parent != null)
                e = e.Parent;
            e.Host?.Changed();
        }

        /// <summary>Text or font changed; an auto-sized element measures itself again.</summary>
        protected virtual void OnContentChanged()
        {
            Invalidate();
        }

        /// <summary>Draws the element's own content; (0,0) is its top-left corner.</summary>
        protected virtual void OnPaint(Graphics g)
        {
        }

        internal void PaintTree(Graphics g)
        {
            if (!visible || size.Width <= 0 || size.Height <= 0)
                return;
            var state = g.Save();
            g.TranslateTransform(location.X, location.Y);
            g.IntersectClip(new Rectangle(Point.Empty, size));
            if (backColor.A > 0)
                using (var b = new SolidBrush(backColor))
                    g.FillRectangle(b, new Rectangle(Point.Empty, size));
            OnPaint(g);
            foreach (var child in Controls)
                child.PaintTree(g);
            if (showBorder)
                Borders.Draw(g, new Rectangle(Point.Empty, size));
            g.Restore(state);
        }

        /// <summary>The deepest visible element at p (p in the parent's coordinates), or null.</summary>
        internal DuiBaseControl HitTest(Point p)
        {
            if (!visible || !Bounds.Contains(p))
                return null;
            var local = new Point(p.X - location.X, p.Y - location.Y);
            for (int i = Controls.Count - 1; i >= 0; i--)
            {
                var hit = Controls[i].HitTest(local);
                if (hit != null)
                    return hit;
            }
            return this;
        }

        /// <summary>Converts a point of the host control into this element's coordinates.</summary>
        internal Point FromHost(Point p)
        {
            for (var e = this; e != null; e = e.Parent)
                p = new Point(p.X - e.location.X, p.Y - e.location.Y);
            return p;
        }

        internal DuiMouseEventArgs ArgsFor(MouseEventArgs e)
        {
            var p = FromHost(e.Location);
            return new DuiMouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
        }

        internal virtual void OnMouseDown(DuiMouseEventArgs e) { }
        internal virtual void OnMouseMove(DuiMouseEventArgs e) { }
        internal virtual void OnMouseUp(DuiMouseEventArgs e) { MouseUp?.Invoke(this, e); }
        internal virtual void OnMouseClick(DuiMouseEventArgs e) { MouseClick?.Invoke(this, e); }
        internal virtual void OnMouseEnter(DuiMouseEventArgs e) { MouseEnter?.Invoke(this, e); }
        internal virtual void OnMouseLeave() { MouseLeave?.Invoke(this, EventArgs.Empty); }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                foreach (var child in Controls)
                    child.Dispose();
        }
    }

    /// <summary>Child elements of an element or of a host control; changes repaint the host.</summary>
    public class DuiControlCollection : Collection<DuiBaseControl>
    {
        private readonly DuiBaseControl owner;

        internal DuiControlCollection(DuiBaseControl owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, DuiBaseControl item)
        {
            item.Parent?.Controls.Remove(item);
            base.InsertItem(index, item);
            item.Parent = owner;
            owner.Invalidate();
        }

        protected override void SetItem(int index, DuiBaseControl item)
        {
            this[index].Parent = null;
            base.SetItem(index, item);
            item.Parent = owner;
            owner.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
            owner.Invalidate();
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                item.Parent = null;
            base.ClearItems();
            owner.Invalidate();
        }
    }
}
