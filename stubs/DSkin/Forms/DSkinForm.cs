// Stand-in for the DSkin library (not served): written from this project's callers only.
using System;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Common;
using DSkin.DirectUI;

namespace DSkin.Forms
{
    /// <summary>
    /// Borderless form that draws its own caption: when it has a Text and CaptionShowMode is not
    /// None, the icon (DrawIcon) and the Text at the top left, and the system buttons (close, and minimize or
    /// maximize where MinimizeBox and MaximizeBox allow) at the top right when ShowSystemButtons is
    /// set. It moves when dragged by its surface, toggles maximized on a double-click when
    /// DoubleClickMaximized allows, is rounded by Radius (RoundStyle All), can be resized across a
    /// BorderWidth band when CanResize is set, and asks the system for a drop shadow when
    /// ShowShadow is set (ShadowColor and ShadowWidth are kept; the system shadow has its own).
    /// </summary>
    public class DSkinForm : Form
    {
        private const int CaptionHeight = 30, ButtonWidth = 30, CS_DROPSHADOW = 0x20000;
        private const int WM_NCHITTEST = 0x84, HTLEFT = 10, HTRIGHT = 11, HTTOP = 12, HTTOPLEFT = 13,
            HTTOPRIGHT = 14, HTBOTTOM = 15, HTBOTTOMLEFT = 16, HTBOTTOMRIGHT = 17;
        private TextShowModes captionShowMode = TextShowModes.Normal;
        private bool drawIcon = true, showSystemButtons = true;
        private int radius;
        private RoundStyle roundStyle = RoundStyle.All;
        private Point dragFrom;
        private bool dragging;
        private int hoverButton = -1;

        public DSkinForm()
        {
            // A skin form may take a transparent back colour (FrmSlideControl does).
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            FormBorderStyle = FormBorderStyle.None;
        }

        public bool ShowShadow { get; set; }
        public Color ShadowColor { get; set; } = Color.FromArgb(100, 0, 0, 0);
        public int ShadowWidth { get; set; } = 4;
        public bool CanResize { get; set; } = true;
        public int BorderWidth { get; set; } = 4;
        public bool DoubleClickMaximized { get; set; } = true;

        public TextShowModes CaptionShowMode { get { return captionShowMode; } set { captionShowMode = value; Invalidate(); } }
        public bool DrawIcon { get { return drawIcon; } set { drawIcon = value; Invalidate(); } }
        public bool ShowSystemButtons { get { return showSystemButtons; } set { showSystemButtons = value; Invalidate(); } }
        public int Radius { get { return radius; } set { radius = value; UpdateRegion(); } }
        public RoundStyle RoundStyle { get { return roundStyle; } set { roundStyle = value; UpdateRegion(); } }

        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;
                if (ShowShadow)
                    cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        /// <summary>System buttons from the right: 0 close, 1 maximize, 2 minimize (those shown).</summary>
        private Rectangle[] SystemButtons()
        {
            if (!showSystemButtons)
                return new Rectangle[0];
            int count = 1 + (MaximizeBox ? 1 : 0) + (MinimizeBox ? 1 : 0);
            var rects = new Rectangle[count];
            for (int i = 0; i < count; i++)
                rects[i] = new Rectangle(ClientSize.Width - (i + 1) * ButtonWidth, 0, ButtonWidth, CaptionHeight);
            return rects;
        }

        private int ButtonAt(Point p)
        {
            var rects = SystemButtons();
            for (int i = 0; i < rects.Length; i++)
                if (rects[i].Contains(p))
                    return i;
            return -1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            int x = 8;
            bool caption = captionShowMode != TextShowModes.None && !string.IsNullOrEmpty(Text);
            if (caption && drawIcon && ShowIcon && Icon != null)
            {
                g.DrawIcon(Icon, new Rectangle(x, (CaptionHeight - 16) / 2, 16, 16));
                x += 22;
            }
            if (caption)
                TextRenderer.DrawText(g, Text, Font, new Rectangle(x, 0, ClientSize.Width - x, CaptionHeight), ForeColor,
                    TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            var rects = SystemButtons();
            for (int i = 0; i < rects.Length; i++)
            {
                var r = rects[i];
                if (i == hoverButton)
                    using (var b = new SolidBrush(i == 0 ? Color.FromArgb(200, 232, 17, 35) : Color.FromArgb(40, ForeColor)))
                        g.FillRectangle(b, r);
                float cx = r.X + r.Width / 2f, cy = r.Y + r.Height / 2f;
                using (var pen = new Pen(ForeColor))
                {
                    bool max = i == 1 && MaximizeBox;
                    if (i == 0)
                    {
                        g.DrawLine(pen, cx - 5, cy - 5, cx + 5, cy + 5);
                        g.DrawLine(pen, cx - 5, cy + 5, cx + 5, cy - 5);
                    }
                    else if (max)
                        g.DrawRectangle(pen, cx - 5, cy - 5, 10, 10);
                    else
                        g.DrawLine(pen, cx - 5, cy, cx + 5, cy);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left && ButtonAt(e.Location) < 0 && WindowState == FormWindowState.Normal)
            {
                dragging = true;
                dragFrom = e.Location;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging)
                Location = new Point(Location.X + e.X - dragFrom.X, Location.Y + e.Y - dragFrom.Y);
            int hover = ButtonAt(e.Location);
            if (hover != hoverButton)
            {
                hoverButton = hover;
                Invalidate(new Rectangle(0, 0, ClientSize.Width, CaptionHeight));
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            hoverButton = -1;
            Invalidate(new Rectangle(0, 0, ClientSize.Width, CaptionHeight));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
            if (e.Button != MouseButtons.Left)
                return;
            int button = ButtonAt(e.Location);
            if (button == 0)
                Close();
            else if (button == 1 && MaximizeBox)
                ToggleMaximized();
            else if (button >= 1)
                WindowState = FormWindowState.Minimized;
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (DoubleClickMaximized && MaximizeBox && ButtonAt(e.Location) < 0)
                ToggleMaximized();
        }

        private void ToggleMaximized()
        {
            WindowState = WindowState == FormWindowState.Maximized ? FormWindowState.Normal : FormWindowState.Maximized;
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg != WM_NCHITTEST || !CanResize || BorderWidth <= 0 || WindowState != FormWindowState.Normal)
                return;
            var p = PointToClient(new Point(unchecked((short)(long)m.LParam), unchecked((short)((long)m.LParam >> 16))));
            bool left = p.X < BorderWidth, right = p.X >= ClientSize.Width - BorderWidth;
            bool top = p.Y < BorderWidth, bottom = p.Y >= ClientSize.Height - BorderWidth;
            int hit = top ? (left ? HTTOPLEFT : right ? HTTOPRIGHT : HTTOP)
                : bottom ? (left ? HTBOTTOMLEFT : right ? HTBOTTOMRIGHT : HTBOTTOM)
                : left ? HTLEFT : right ? HTRIGHT : 0;
            if (hit != 0)
                m.Result = (IntPtr)hit;
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateRegion();
            Invalidate();
        }

        private void UpdateRegion()
        {
            if (radius <= 0 || roundStyle == RoundStyle.None || WindowState == FormWindowState.Maximized)
            {
                Region = null;
                return;
            }
            using (var path = Shapes.RoundRect(new Rectangle(Point.Empty, Size), radius))
                Region = new Region(path);
        }
    }
}
