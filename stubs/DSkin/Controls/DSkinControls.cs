// Stand-in for the DSkin library (not served): written from this project's callers only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DSkin.DirectUI;

namespace DSkin.Controls
{
    /// <summary>Label; draws as the WinForms Label does.</summary>
    public class DSkinLabel : Label
    {
    }

    /// <summary>Check box; draws as the WinForms CheckBox does.</summary>
    public class DSkinCheckBox : CheckBox
    {
    }

    /// <summary>User control the project's panels derive from.</summary>
    public class DSkinUserControl : UserControl
    {
    }

    /// <summary>Picture box; a non-empty Images list shows its first picture.</summary>
    public class DSkinPictureBox : PictureBox
    {
        private List<Image> images;

        public List<Image> Images
        {
            get { return images; }
            set
            {
                images = value;
                if (value != null && value.Count > 0)
                    Image = value[0];
            }
        }
    }

    /// <summary>Text box that shows WaterText in WaterFont, greyed, while it is empty and unfocused.</summary>
    public class DSkinTextBox : TextBox
    {
        private const int WM_PAINT = 0x000F;
        private string waterText = string.Empty;
        private Font waterFont;

        public string WaterText
        {
            get { return waterText; }
            set { waterText = value ?? string.Empty; Invalidate(); }
        }

        public Font WaterFont
        {
            get { return waterFont ?? Font; }
            set { waterFont = value; Invalidate(); }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused && waterText.Length > 0)
                using (var g = CreateGraphics())
                    TextRenderer.DrawText(g, waterText, WaterFont, ClientRectangle, SystemColors.GrayText, BackColor,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        }

        protected override void OnGotFocus(EventArgs e) { Invalidate(); base.OnGotFocus(e); }
        protected override void OnLostFocus(EventArgs e) { Invalidate(); base.OnLostFocus(e); }
    }

    /// <summary>
    /// Radio button drawn as a round mark CheckRectWidth wide: outlined in CheckRectColor, filled
    /// with the back colour of its state (normal, hover, pressed) and, when checked, a
    /// CheckFlagColor dot; the text follows in ForeColor.
    /// </summary>
    public class DSkinRadioButton : RadioButton
    {
        private bool hover, pressed;
        private Color checkFlagColor = Color.Black, checkRectColor = Color.Gray;
        private Color backNormal = Color.White, backHighLight = Color.White, backPressed = Color.White;
        private int checkRectWidth = 14;

        public DSkinRadioButton()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.SupportsTransparentBackColor, true);
        }

        public Color CheckFlagColor { get { return checkFlagColor; } set { checkFlagColor = value; Invalidate(); } }
        public Color CheckRectColor { get { return checkRectColor; } set { checkRectColor = value; Invalidate(); } }
        public Color CheckRectBackColorNormal { get { return backNormal; } set { backNormal = value; Invalidate(); } }
        public Color CheckRectBackColorHighLight { get { return backHighLight; } set { backHighLight = value; Invalidate(); } }
        public Color CheckRectBackColorPressed { get { return backPressed; } set { backPressed = value; Invalidate(); } }
        public int CheckRectWidth { get { return checkRectWidth; } set { checkRectWidth = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            using (var back = new SolidBrush(BackColor.A == 0 && Parent != null ? Parent.BackColor : BackColor))
                g.FillRectangle(back, ClientRectangle);
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            int w = Math.Min(checkRectWidth, Height - 1);
            var mark = new Rectangle(1, (Height - w) / 2, w - 1, w - 1);
            using (var fill = new SolidBrush(pressed ? backPressed : hover ? backHighLight : backNormal))
                g.FillEllipse(fill, mark);
            using (var pen = new Pen(checkRectColor))
                g.DrawEllipse(pen, mark);
            if (Checked)
            {
                var dot = Rectangle.Inflate(mark, -w / 4, -w / 4);
                using (var flag = new SolidBrush(checkFlagColor))
                    g.FillEllipse(flag, dot);
            }
            var text = new Rectangle(w + 5, 0, Width - w - 5, Height);
            TextRenderer.DrawText(g, Text, Font, text, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPadding);
        }

        protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(EventArgs e) { hover = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { pressed = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { pressed = false; Invalidate(); base.OnMouseUp(e); }
    }

    /// <summary>Tree view; it keeps its native scroll bars, and these two hold the style the code sets.</summary>
    public class DSkinTreeView : TreeView
    {
        public DuiScrollBar InnerScrollBar { get; } = new DuiScrollBar(true);
        public DuiScrollBar HorizontalScrollBar { get; } = new DuiScrollBar(false);
    }

    /// <summary>Busy indicator: after Start, a ring of dots turns in ForeColor.</summary>
    public class DSkinProgressIndicator : Control
    {
        private const int Dots = 12;
        private readonly Timer timer = new Timer { Interval = 80 };
        private int step;

        public DSkinProgressIndicator()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            timer.Tick += (s, e) => { step = (step + 1) % Dots; Invalidate(); };
        }

        public void Start()
        {
            timer.Start();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            float size = Math.Min(Width, Height), dot = size / 8, ring = size / 2 - dot;
            for (int i = 0; i < Dots; i++)
            {
                double angle = 2 * Math.PI * i / Dots;
                int alpha = 40 + 215 * ((i - step + Dots) % Dots) / (Dots - 1);
                using (var b = new SolidBrush(Color.FromArgb(alpha, ForeColor)))
                    g.FillEllipse(b, Width / 2f + ring * (float)Math.Cos(angle) - dot / 2, Height / 2f + ring * (float)Math.Sin(angle) - dot / 2, dot, dot);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
