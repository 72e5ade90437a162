// Stand-in for the DSkin library (not served): written from this project's callers only.
using System;
using System.Drawing;
using System.Windows.Forms;
using DSkin.DirectUI;

namespace DSkin.Controls
{
    /// <summary>
    /// List of DirectUI items: LayoutContent puts them one after another along Orientation, and
    /// the list scrolls them with the mouse wheel or InnerScrollBar. Value is the scroll position
    /// as a fraction, 0 at the start and 1 at the end.
    /// </summary>
    public class DSkinListBox : Panel
    {
        private readonly DuiHost host;
        private Orientation orientation = Orientation.Vertical;

        public DSkinListBox()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.Selectable, true);
            host = new DuiHost(this);
            host.SetScrollBar(new DuiScrollBar(true));
        }

        public DuiControlCollection Items => host.Content.Controls;

        public DuiScrollBar InnerScrollBar
        {
            get { host.EnsureLayout(); return host.ScrollBar; }
        }

        public bool ShowScrollBar
        {
            get { return host.ShowScrollBar; }
            set { host.ShowScrollBar = value; host.Changed(); }
        }

        public Orientation Orientation
        {
            get { return orientation; }
            set
            {
                orientation = value;
                var bar = host.ScrollBar;
                bar.Vertical = value == Orientation.Vertical;
                bar.Size = new Size(bar.Height, bar.Width);
                host.Changed();
            }
        }

        public double Value
        {
            get
            {
                var bar = InnerScrollBar;
                return bar.Maximum == 0 ? 0 : (double)bar.Value / bar.Maximum;
            }
            set
            {
                var bar = InnerScrollBar;
                double v = double.IsNaN(value) ? 0 : Math.Max(0, Math.Min(1, value));
                bar.Value = (int)Math.Round(v * bar.Maximum);
            }
        }

        /// <summary>Places the items in order and updates the scroll range.</summary>
        public void LayoutContent()
        {
            Shapes.Stack(Items, orientation);
            host.Layout();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            host.Paint(e.Graphics);
        }

        protected override void OnMouseMove(MouseEventArgs e) { host.MouseMove(e); base.OnMouseMove(e); }
        protected override void OnMouseLeave(EventArgs e) { host.MouseLeave(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { Focus(); host.MouseDown(e); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { host.MouseUp(e); base.OnMouseUp(e); }
        protected override void OnMouseWheel(MouseEventArgs e) { host.MouseWheel(e); base.OnMouseWheel(e); }
        protected override void OnResize(EventArgs e) { host.Changed(); base.OnResize(e); }
    }
}
