// Stand-in for the DSkin library (not served): written from this project's callers only.
using System.Drawing;
using System.Windows.Forms;
using DSkin.Common;
using DSkin.DirectUI;

namespace DSkin.Controls
{
    /// <summary>
    /// Panel that also paints the DirectUI elements of DUIControls, its Borders and the
    /// RightBottom image in its bottom-right corner. The panel does not scroll its elements:
    /// VScrollBar and HScrollBar keep the style the code gives them.
    /// </summary>
    public class DSkinPanel : Panel
    {
        private readonly DuiHost host;
        private Image rightBottom;

        public DSkinPanel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            host = new DuiHost(this);
            Borders = new Borders(Invalidate);
            VScrollBar = new DuiScrollBar(true);
            HScrollBar = new DuiScrollBar(false);
        }

        public DuiControlCollection DUIControls => host.Content.Controls;
        public Borders Borders { get; }
        public DuiScrollBar VScrollBar { get; }
        public DuiScrollBar HScrollBar { get; }

        public Image RightBottom
        {
            get { return rightBottom; }
            set { rightBottom = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (rightBottom != null)
                e.Graphics.DrawImage(rightBottom, Width - rightBottom.Width, Height - rightBottom.Height, rightBottom.Width, rightBottom.Height);
            host.Paint(e.Graphics);
            Borders.Draw(e.Graphics, ClientRectangle);
        }

        protected override void OnMouseMove(MouseEventArgs e) { host.MouseMove(e); base.OnMouseMove(e); }
        protected override void OnMouseLeave(System.EventArgs e) { host.MouseLeave(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { host.MouseDown(e); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { host.MouseUp(e); base.OnMouseUp(e); }
        protected override void OnResize(System.EventArgs e) { host.Changed(); base.OnResize(e); }
    }
}
