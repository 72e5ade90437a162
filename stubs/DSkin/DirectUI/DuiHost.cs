// Stand-in for the DSkin library (not served): written from this project's callers only.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DSkin.DirectUI
{
    /// <summary>
    /// Paints and hit-tests the DirectUI elements of one WinForms control. Root covers the
    /// control; Content (a child of Root) holds the elements and is moved by the scroll bar, when
    /// the control has one.
    /// </summary>
    internal sealed class DuiHost
    {
        private readonly Control control;
        private Cursor savedCursor;
        private List<DuiBaseControl> hovered = new List<DuiBaseControl>();
        private List<DuiBaseControl> pressed = new List<DuiBaseControl>();
        private bool laidOut, layingOut;

        internal DuiHost(Control control)
        {
            this.control = control;
            Root = new DuiBaseControl { Host = this };
            Content = new DuiBaseControl();
            Root.Controls.Add(Content);
        }

        internal DuiBaseControl Root { get; }

        internal DuiBaseControl Content { get; }

        /// <summary>Scrolls Content along the bar's axis; null for a control that does not scroll.</summary>
        internal DuiScrollBar ScrollBar { get; private set; }

        internal bool ShowScrollBar { get; set; } = true;

        internal void SetScrollBar(DuiScrollBar bar)
        {
            ScrollBar = bar;
            Root.Controls.Add(bar);
            bar.Scrolled += Changed;
        }

        internal void Changed()
        {
            if (layingOut)
                return;
            laidOut = false;
            control.Invalidate();
        }

        internal void EnsureLayout()
        {
            if (!laidOut)
                Layout();
        }

        /// <summary>Sizes Content to its elements and places the scroll bar.</summary>
        internal void Layout()
        {
            layingOut = true;
            var client = control.ClientSize;
            Root.Size = client;
            int right = 0, bottom = 0;
            foreach (var e in Content.Controls.Where(c => c.Visible))
            {
                right = System.Math.Max(right, e.Location.X + e.Width + e.Margin.Right);
                bottom = System.Math.Max(bottom, e.Location.Y + e.Height + e.Margin.Bottom);
            }
            Content.Size = new Size(System.Math.Max(right, client.Width), System.Math.Max(bottom, client.Height));
            var bar = ScrollBar;
            if (bar != null)
            {
                if (bar.Vertical)
                {
                    bar.Maximum = System.Math.Max(0, bottom - client.Height);
                    bar.Location = new Point(client.Width - bar.Width, 0);
                    bar.Height = client.Height;
                }
                else
                {
                    bar.Maximum = System.Math.Max(0, right - client.Width);
                    bar.Location = new Point(0, client.Height - bar.Height);
                    bar.Width = client.Width;
                }
                bar.Visible = ShowScrollBar && bar.Maximum > 0;
            }
            int v = bar == null ? 0 : bar.Value;
            Content.Location = bar != null && bar.Vertical ? new Point(0, -v) : new Point(-v, 0);
            layingOut = false;
            laidOut = true;
        }

        internal void Paint(Graphics g)
        {
            EnsureLayout();
            var oldMode = g.SmoothingMode;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            Root.PaintTree(g);
            g.SmoothingMode = oldMode;
        }

        /// <summary>The element under p and every element that contains it, deepest first.</summary>
        private List<DuiBaseControl> ChainAt(Point p)
        {
            var list = new List<DuiBaseControl>();
            for (var e = Root.HitTest(p); e != null && e != Root && e != Content; e = e.Parent)
                list.Add(e);
            return list;
        }

        internal void MouseMove(MouseEventArgs e)
        {
            var chain = ChainAt(e.Location);
            foreach (var p in pressed.Union(chain).ToList())
                p.OnMouseMove(p.ArgsFor(e));
            foreach (var old in hovered.Where(h => !chain.Contains(h)).ToList())
                old.OnMouseLeave();
            foreach (var now in chain.Where(c => !hovered.Contains(c)).Reverse().ToList())
                now.OnMouseEnter(now.ArgsFor(e));
            hovered = chain;
            var withCursor = chain.FirstOrDefault(c => c.Cursor != null);
            if (withCursor == null)
            {
                RestoreCursor();
                return;
            }
            if (savedCursor == null)
                savedCursor = control.Cursor;
            control.Cursor = withCursor.Cursor;
        }

        private void RestoreCursor()
        {
            if (savedCursor != null)
                control.Cursor = savedCursor;
            savedCursor = null;
        }

        internal void MouseLeave()
        {
            foreach (var old in hovered)
                old.OnMouseLeave();
            hovered = new List<DuiBaseControl>();
            RestoreCursor();
        }

        internal void MouseDown(MouseEventArgs e)
        {
            pressed = ChainAt(e.Location);
            foreach (var p in pressed)
                p.OnMouseDown(p.ArgsFor(e));
        }

        /// <summary>Like a WinForms control, the pressed elements get the MouseUp wherever it happens.</summary>
        internal void MouseUp(MouseEventArgs e)
        {
            var chain = ChainAt(e.Location);
            var down = pressed;
            pressed = new List<DuiBaseControl>();
            foreach (var c in down.Count > 0 ? down : chain)
                c.OnMouseUp(c.ArgsFor(e));
            foreach (var c in chain.Where(down.Contains).ToList())
                c.OnMouseClick(c.ArgsFor(e));
        }

        internal void MouseWheel(MouseEventArgs e)
        {
            ScrollBar?.Scroll(-e.Delta / 120 * 40);
        }
    }
}
