// Stand-in for System.Windows.Forms.DataVisualization (Mono's copy is a skeleton that throws, and no
// real build is served): written from this project's callers only (FrmImage, FrmBoard,
// DrawCanvasManager, FrmMutilAnswerAccuracy). A Chart is a control that draws its areas (back colour
// and back image), its line, spline and column series over the axes' ranges, value labels and
// titles, and saves the same drawing as an image.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum AxisEnabled { Auto, True, False }
    public enum ChartImageWrapMode { Tile, Unscaled, Scaled }
    public enum SeriesChartType { Line, Spline, Column }
    public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }
    public enum ChartImageFormat { Jpeg, Png, Bmp }

    public abstract class ChartNamedElement : IDisposable
    {
        public string Name { get; set; }
        public object Tag { get; set; }
        internal Chart Chart;
        public void Dispose() { }
    }

    public class ChartNamedElementCollection<T> : Collection<T> where T : ChartNamedElement
    {
        private readonly Chart chart;
        internal ChartNamedElementCollection(Chart chart) { this.chart = chart; }

        public T FindByName(string name) => this.FirstOrDefault(p => p.Name == name);

        public T this[string name] => FindByName(name);

        protected override void InsertItem(int index, T item) { item.Chart = chart; base.InsertItem(index, item); chart.Changed(); }
        protected override void SetItem(int index, T item) { item.Chart = chart; base.SetItem(index, item); chart.Changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); chart.Changed(); }
        protected override void ClearItems() { base.ClearItems(); chart.Changed(); }
    }

    public class SeriesCollection : ChartNamedElementCollection<Series> { internal SeriesCollection(Chart c) : base(c) { } }
    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea> { internal ChartAreaCollection(Chart c) : base(c) { } }
    public class LegendCollection : ChartNamedElementCollection<Legend> { internal LegendCollection(Chart c) : base(c) { } }

    public class TitleCollection : ChartNamedElementCollection<Title>
    {
        internal TitleCollection(Chart c) : base(c) { }
        public Title Add(string text) { var title = new Title(text); Add(title); return title; }
    }

    public class Legend : ChartNamedElement { }

    public class Title : ChartNamedElement
    {
        public Title() { }
        public Title(string text) { Name = Text = text; }
        public string Text { get; set; }
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
    }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public string AxisLabel { get; set; } = "";
        public Color Color { get; set; } = Color.Empty;
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series series;
        internal DataPointCollection(Series series) { this.series = series; }

        // A string X places the point at its order (1, 2, ...) and labels it with the string.
        public int AddXY(object xValue, params object[] yValue)
        {
            var point = new DataPoint { YValues = yValue.Select(Convert.ToDouble).ToArray() };
            if (xValue is string label)
            {
                point.XValue = Count + 1;
                point.AxisLabel = label;
            }
            else
                point.XValue = Convert.ToDouble(xValue);
            Add(point);
            return Count - 1;
        }

        protected override void InsertItem(int index, DataPoint item) { base.InsertItem(index, item); series.Chart?.Changed(); }
        protected override void ClearItems() { base.ClearItems(); series.Chart?.Changed(); }
    }

    public class Series : ChartNamedElement
    {
        public Series() { Points = new DataPointCollection(this); }
        public Series(string name) : this() { Name = name; }
        public DataPointCollection Points { get; }
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Column;
        public int BorderWidth { get; set; } = 1;
        public ChartDashStyle BorderDashStyle { get; set; } = ChartDashStyle.Solid;
        public Color Color { get; set; } = Color.Empty;
        public bool IsVisibleInLegend { get; set; } = true;
        public bool IsValueShownAsLabel { get; set; }
        public string LabelFormat { get; set; } = "";
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
        public string ChartArea { get; set; } = "";
        public string Legend { get; set; } = "";
    }

    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
        public int LineWidth { get; set; } = 1;
        public Color LineColor { get; set; } = Color.Black;
        public ChartDashStyle LineDashStyle { get; set; } = ChartDashStyle.Solid;
    }

    public class TickMark : Grid { }

    public class LabelStyle
    {
        public string Format { get; set; } = "";
        public Font Font { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
    }

    public class Axis
    {
        internal readonly bool IsX;
        internal Axis(bool isX) { IsX = isX; }
        public AxisEnabled Enabled { get; set; } = AxisEnabled.Auto;
        public int LineWidth { get; set; } = 1;
        /// <summary>NaN: taken from the points.</summary>
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public double Interval { get; set; }
        public bool IsReversed { get; set; }
        public bool IsStartedFromZero { get; set; } = true;
        public Grid MajorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark();
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public string Title { get; set; } = "";
        public Font TitleFont { get; set; } = new Font(FontFamily.GenericSansSerif, 8);
    }

    public class ChartArea : ChartNamedElement
    {
        public ChartArea() { AxisX = new Axis(true); AxisY = new Axis(false); }
        public ChartArea(string name) : this() { Name = name; }
        public Axis AxisX { get; }
        public Axis AxisY { get; }
        public Axis[] Axes => new[] { AxisX, AxisY };
        public ElementPosition Position { get; } = new ElementPosition();
        public Color BackColor { get; set; } = Color.Empty;
        /// <summary>The path of the picture drawn behind the area.</summary>
        public string BackImage { get; set; } = "";
        public ChartImageWrapMode BackImageWrapMode { get; set; } = ChartImageWrapMode.Tile;
    }

    public class Chart : Control, ISupportInitialize
    {
        private static readonly Color[] Palette = { Color.SteelBlue, Color.Orange, Color.SeaGreen, Color.IndianRed, Color.MediumPurple };

        public Chart()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
            Series = new SeriesCollection(this);
            ChartAreas = new ChartAreaCollection(this);
            Legends = new LegendCollection(this);
            Titles = new TitleCollection(this);
        }

        public SeriesCollection Series { get; }
        public ChartAreaCollection ChartAreas { get; }
        public LegendCollection Legends { get; }
        public TitleCollection Titles { get; }

        public void BeginInit() { }
        public void EndInit() => Changed();

        internal void Changed()
        {
            if (!IsHandleCreated || IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke((Action)Invalidate);
            else
                Invalidate();
        }

        public void SaveImage(Stream imageStream, ChartImageFormat format)
        {
            using (var bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(BackColor.A == 0 || format == ChartImageFormat.Jpeg && BackColor.A < 255 ? Color.White : BackColor);
                    Draw(g);
                }
                bitmap.Save(imageStream, format == ChartImageFormat.Png ? ImageFormat.Png : format == ChartImageFormat.Bmp ? ImageFormat.Bmp : ImageFormat.Jpeg);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
        }

        private void Draw(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.AntiAlias;
            float top = 0;
            foreach (var title in Titles.Where(t => !string.IsNullOrEmpty(t.Text)))
            {
                var size = g.MeasureString(title.Text, title.Font);
                g.DrawString(title.Text, title.Font, Brushes.Black, (Width - size.Width) / 2, top);
                top += size.Height;
            }
            foreach (var area in ChartAreas)
                DrawArea(g, area, top);
        }

        private void DrawArea(Graphics g, ChartArea area, float top)
        {
            var rect = area.Position.Auto
                ? new RectangleF(0, top, Width, Height - top)
                : new RectangleF(area.Position.X * Width / 100, area.Position.Y * Height / 100, area.Position.Width * Width / 100, area.Position.Height * Height / 100);
            bool xShown = area.AxisX.Enabled != AxisEnabled.False, yShown = area.AxisY.Enabled != AxisEnabled.False;
            // Room for the axis labels and titles.
            var plot = RectangleF.FromLTRB(rect.Left + (yShown ? 80 : 0), rect.Top + (xShown || yShown ? 20 : 0), rect.Right - (xShown || yShown ? 20 : 0), rect.Bottom - (xShown ? 70 : 0));
            if (plot.Width <= 0 || plot.Height <= 0)
                return;
            if (!area.BackColor.IsEmpty)
                using (var brush = new SolidBrush(area.BackColor))
                    g.FillRectangle(brush, plot);
            if (!string.IsNullOrEmpty(area.BackImage) && File.Exists(area.BackImage))
                using (var image = Image.FromStream(new MemoryStream(File.ReadAllBytes(area.BackImage))))
                    if (area.BackImageWrapMode == ChartImageWrapMode.Scaled)
                        g.DrawImage(image, plot);
                    else
                        g.DrawImageUnscaledAndClipped(image, Rectangle.Round(plot));

            var series = Series.Where(s => s.ChartArea == area.Name || string.IsNullOrEmpty(s.ChartArea) && area == ChartAreas[0]).ToList();
            var points = series.SelectMany(s => s.Points).ToList();
            bool columns = series.Any(s => s.ChartType == SeriesChartType.Column);
            double xMin = Range(area.AxisX.Minimum, points.Select(p => p.XValue), columns ? 0 : (double?)null, false);
            double xMax = Range(area.AxisX.Maximum, points.Select(p => p.XValue + (columns ? 1 : 0)), null, true);
            double yMin = Range(area.AxisY.Minimum, points.Select(p => p.YValues[0]), area.AxisY.IsStartedFromZero ? 0 : (double?)null, false);
            double yMax = Range(area.AxisY.Maximum, points.Select(p => p.YValues[0]), null, true);
            if (xMax <= xMin) xMax = xMin + 1;
            if (yMax <= yMin) yMax = yMin + 1;
            Func<double, float> toX = x => plot.Left + (float)((area.AxisX.IsReversed ? xMax - x : x - xMin) / (xMax - xMin) * plot.Width);
            Func<double, float> toY = y => area.AxisY.IsReversed
                ? plot.Top + (float)((y - yMin) / (yMax - yMin) * plot.Height)
                : plot.Bottom - (float)((y - yMin) / (yMax - yMin) * plot.Height);

            if (yShown)
                DrawYAxis(g, area.AxisY, plot, yMin, yMax, toY);
            if (xShown)
            {
                using (var pen = new Pen(Color.Black, area.AxisX.LineWidth))
                    if (area.AxisX.LineWidth > 0)
                        g.DrawLine(pen, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                foreach (var point in points.Where(p => p.AxisLabel != ""))
                {
                    var size = g.MeasureString(point.AxisLabel, area.AxisX.LabelStyle.Font);
                    g.DrawString(point.AxisLabel, area.AxisX.LabelStyle.Font, Brushes.Black, toX(point.XValue) - size.Width / 2, plot.Bottom + 2);
                }
                var titleSize = g.MeasureString(area.AxisX.Title, area.AxisX.TitleFont);
                g.DrawString(area.AxisX.Title, area.AxisX.TitleFont, Brushes.Black, plot.Left + (plot.Width - titleSize.Width) / 2, rect.Bottom - titleSize.Height);
            }

            for (int i = 0; i < series.Count; i++)
            {
                var s = series[i];
                var color = s.Color.IsEmpty ? Palette[Series.IndexOf(s) % Palette.Length] : s.Color;
                if (s.ChartType == SeriesChartType.Column)
                {
                    float width = (float)(0.8 / (xMax - xMin) * plot.Width);
                    foreach (var p in s.Points)
                    {
                        float y = toY(p.YValues[0]), y0 = toY(Math.Max(yMin, Math.Min(yMax, 0)));
                        using (var brush = new SolidBrush(p.Color.IsEmpty ? color : p.Color))
                            g.FillRectangle(brush, toX(p.XValue) - width / 2, Math.Min(y, y0), width, Math.Abs(y0 - y));
                        if (s.IsValueShownAsLabel)
                        {
                            var text = p.YValues[0].ToString(s.LabelFormat);
                            var size = g.MeasureString(text, s.Font);
                            g.DrawString(text, s.Font, Brushes.Black, toX(p.XValue) - size.Width / 2, Math.Min(y, y0) - size.Height);
                        }
                    }
                    continue;
                }
                var line = s.Points.Select(p => new PointF(toX(p.XValue), toY(p.YValues[0]))).ToArray();
                if (line.Length < 2)
                    continue;
                using (var pen = new Pen(color, s.BorderWidth) { DashStyle = DashStyleOf(s.BorderDashStyle), LineJoin = LineJoin.Round, StartCap = LineCap.Round, EndCap = LineCap.Round })
                    if (s.ChartType == SeriesChartType.Spline)
                        g.DrawCurve(pen, line, 0.5f);
                    else
                        g.DrawLines(pen, line);
            }
        }

        private static void DrawYAxis(Graphics g, Axis axis, RectangleF plot, double min, double max, Func<double, float> toY)
        {
            using (var pen = new Pen(Color.Black, axis.LineWidth))
                if (axis.LineWidth > 0)
                    g.DrawLine(pen, plot.Left, plot.Top, plot.Left, plot.Bottom);
            double step = axis.Interval > 0 ? axis.Interval : (max - min) / 5;
            using (var grid = new Pen(axis.MajorGrid.LineColor, axis.MajorGrid.LineWidth) { DashStyle = DashStyleOf(axis.MajorGrid.LineDashStyle) })
                for (double v = min; v <= max + step / 1000; v += step)
                {
                    float y = toY(v);
                    if (axis.MajorGrid.Enabled && axis.MajorGrid.LineWidth > 0)
                        g.DrawLine(grid, plot.Left, y, plot.Right, y);
                    var text = v.ToString(axis.LabelStyle.Format);
                    var size = g.MeasureString(text, axis.LabelStyle.Font);
                    g.DrawString(text, axis.LabelStyle.Font, Brushes.Black, plot.Left - size.Width - 2, y - size.Height / 2);
                }
            g.DrawString(axis.Title, axis.TitleFont, Brushes.Black, plot.Left - 78, plot.Top - 20);
        }

        private static double Range(double set, System.Collections.Generic.IEnumerable<double> values, double? from, bool max)
        {
            if (!double.IsNaN(set))
                return set;
            var all = from.HasValue ? values.Concat(new[] { from.Value }) : values;
            return all.Any() ? (max ? all.Max() : all.Min()) : 0;
        }

        private static DashStyle DashStyleOf(ChartDashStyle style) =>
            style == ChartDashStyle.Dash ? DashStyle.Dash : style == ChartDashStyle.Dot ? DashStyle.Dot
            : style == ChartDashStyle.DashDot ? DashStyle.DashDot : style == ChartDashStyle.DashDotDot ? DashStyle.DashDotDot : DashStyle.Solid;
    }
}
