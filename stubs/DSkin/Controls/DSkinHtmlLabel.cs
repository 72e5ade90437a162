// Stand-in for the DSkin library (not served): written from this project's callers only.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DSkin.Controls
{
    /// <summary>
    /// Label whose Text is a small piece of HTML: block (div, p) and inline (span, b) elements
    /// with the inline style properties color, font-size (px), font-weight, text-align and
    /// margin-top. BaseStylesheet may hold rules of the form "tag { property: value; }" that apply
    /// before an element's own style. Each block is one line; text starts in the label's Font and
    /// ForeColor.
    /// </summary>
    public class DSkinHtmlLabel : Label
    {
        private static readonly Regex Token = new Regex(@"<(/?)(\w+)([^>]*)>|([^<]+)", RegexOptions.Compiled);
        private static readonly Regex StyleAttr = new Regex(@"style\s*=\s*[""']([^""']*)[""']", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex Rule = new Regex(@"([\w\s,]+)\{([^}]*)\}", RegexOptions.Compiled);
        private string baseStylesheet;

        public DSkinHtmlLabel()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        public string BaseStylesheet
        {
            get { return baseStylesheet; }
            set { baseStylesheet = value; Invalidate(); }
        }

        private class Style
        {
            internal Color Color;
            internal float Size;
            internal bool Bold;
            internal string Align = "left";
            internal int MarginTop;

            internal Style Inherit() => new Style { Color = Color, Size = Size, Bold = Bold, Align = Align };
        }

        private class Run
        {
            internal string Text;
            internal Font Font;
            internal Color Color;
        }

        private class Line
        {
            internal readonly List<Run> Runs = new List<Run>();
            internal string Align = "left";
            internal int MarginTop;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics;
            using (var back = new SolidBrush(BackColor.A == 0 && Parent != null ? Parent.BackColor : BackColor))
                g.FillRectangle(back, ClientRectangle);
            var lines = Parse();
            float y = Padding.Top;
            foreach (var line in lines)
            {
                y += line.MarginTop;
                float width = 0, height = 0;
                var sizes = new List<SizeF>();
                foreach (var run in line.Runs)
                {
                    var s = g.MeasureString(run.Text, run.Font, PointF.Empty, StringFormat.GenericTypographic);
                    sizes.Add(s);
                    width += s.Width;
                    height = Math.Max(height, s.Height);
                }
                float x = line.Align == "center" ? (Width - width) / 2 : line.Align == "right" ? Width - Padding.Right - width : Padding.Left;
                for (int i = 0; i < line.Runs.Count; i++)
                {
                    var run = line.Runs[i];
                    using (var brush = new SolidBrush(run.Color))
                        g.DrawString(run.Text, run.Font, brush, x, y + height - sizes[i].Height, StringFormat.GenericTypographic);
                    x += sizes[i].Width;
                    run.Font.Dispose();
                }
                y += height;
            }
        }

        private List<Line> Parse()
        {
            var rules = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(baseStylesheet))
                foreach (Match m in Rule.Matches(baseStylesheet))
                    foreach (var tag in m.Groups[1].Value.Split(','))
                        rules[tag.Trim()] = m.Groups[2].Value;

            var lines = new List<Line>();
            var stack = new Stack<Style>();
            var root = new Style { Color = ForeColor, Size = Font.SizeInPoints * 96 / 72, Bold = Font.Bold };
            stack.Push(root);
            var line = new Line();
            lines.Add(line);
            foreach (Match m in Token.Matches(Text ?? string.Empty))
            {
                if (m.Groups[4].Success)
                {
                    var text = WebUtility.HtmlDecode(m.Groups[4].Value.Replace("\r", "").Replace("\n", " "));
                    if (text.Trim().Length == 0 && line.Runs.Count == 0)
                        continue;
                    var st = stack.Peek();
                    line.Runs.Add(new Run
                    {
                        Text = text,
                        Color = st.Color,
                        Font = new Font(Font.FontFamily, Math.Max(1, st.Size), st.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Pixel)
                    });
                    continue;
                }
                string tagName = m.Groups[2].Value.ToLowerInvariant();
                bool block = tagName == "div" || tagName == "p" || tagName == "br";
                if (m.Groups[1].Value == "/")
                {
                    if (stack.Count > 1)
                        stack.Pop();
                    if (block)
                        lines.Add(line = new Line { Align = stack.Peek().Align });
                    continue;
                }
                var style = stack.Peek().Inherit();
                if (tagName == "b" || tagName == "strong")
                    style.Bold = true;
                string css;
                if (rules.TryGetValue(tagName, out css))
                    Apply(style, css);
                var attr = StyleAttr.Match(m.Groups[3].Value);
                if (attr.Success)
                    Apply(style, attr.Groups[1].Value);
                if (block)
                {
                    if (line.Runs.Count > 0)
                        lines.Add(line = new Line());
                    line.Align = style.Align;
                    line.MarginTop = style.MarginTop;
                }
                if (tagName != "br" && !m.Groups[3].Value.TrimEnd().EndsWith("/"))
                    stack.Push(style);
            }
            return lines;
        }

        private static void Apply(Style style, string css)
        {
            foreach (var declaration in css.Split(';'))
            {
                var parts = declaration.Split(new[] { ':' }, 2);
                if (parts.Length < 2)
                    continue;
                string name = parts[0].Trim().ToLowerInvariant(), value = parts[1].Trim().ToLowerInvariant();
                switch (name)
                {
                    case "color":
                        try { style.Color = ColorTranslator.FromHtml(value); } catch (Exception) { }
                        break;
                    case "font-size":
                        float px;
                        if (float.TryParse(value.Replace("px", ""), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out px))
                            style.Size = px;
                        break;
                    case "font-weight":
                        style.Bold = value == "bold" || value == "bolder" || (int.TryParse(value, out int w) && w >= 600);
                        break;
                    case "text-align":
                        style.Align = value;
                        break;
                    case "margin-top":
                        int top;
                        if (int.TryParse(value.Replace("px", ""), out top))
                            style.MarginTop = top;
                        break;
                }
            }
        }
    }
}
