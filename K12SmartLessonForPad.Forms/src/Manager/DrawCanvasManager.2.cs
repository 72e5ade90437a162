/*
 * Draws annotation strokes onto a WinForms chart that has a picture as its background, then
 * renders the result to a JPEG stream. SetBackImage must run first: it works out the original and
 * screen-fitted image sizes into CacheImage, rebuilds the single chart area, and sets the axis
 * ranges to the original pixel size, so stroke coordinates are in image pixels. Execute maps each
 * command code to a draw or erase routine. Each stroke is a Series named "Ch" plus its id, which
 * GetSeriesStyle either creates or returns for reuse. SaveImage replays a command list through
 * Execute and saves the chart.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class DrawCanvasManager
    {
        private Chart mChart;

        /// <summary>
        /// Holds the text of the curve being drawn as "(x-y)" pairs; points (10,20) and (11,22)
        /// give "(10-20)(11-22)". It is handed to WriteTrail and cleared whenever a new curve
        /// series starts.
        /// </summary>
        private StringBuilder trailStr = new StringBuilder();

        public DrawCanvasManager() {}

        /// <summary>
        /// Commands are replayed in list order, so later commands for the same id extend or replace
        /// earlier strokes before the image is saved.
        /// </summary>
        public void SaveImage(MemoryStream ms, List<DocumentImageDrawModel> points)
        {
            foreach (DocumentImageDrawModel point in points)
            {
                // Codes 3 and 4 clear every series in Execute, so they are skipped here to keep
                // all strokes in the saved picture.
                if (point.cmd != 3 && point.cmd != 4)
                {
                    this.Execute(point);
                }
            }
            this.mChart.SaveImage(ms, ChartImageFormat.Jpeg);
        }

        public void SetBackImage(string path)
        {

            // A missing file leaves the chart, its area and the cached sizes as they were.
            if (!File.Exists(path))
            {
                return;
            }

            // Must come first, because InitChartSize and InitChartAreaAxis read the CacheImage
            // sizes that ZoomScale fills in.
            this.ZoomScale(path);

            // The old area is disposed, then InitChartArea clears the collection and adds a fresh
            // "Default" area.
            this.DisposeChartArea();
            this.InitChartArea();

            Image img = Image.FromFile(path);
            img.Dispose();

            ChartArea area = mChart.ChartAreas.FirstOrDefault();
            if (area != null)
            {
                area.BackImage = path;
                // Scaled stretches the picture over the whole area, which covers the chart that
                // InitChartSize sizes to the fitted image.
                area.BackImageWrapMode = ChartImageWrapMode.Scaled;
            }

            this.InitChartSize();

            // Runs after InitChartSize because the centring uses the chart's new width and height.
            this.InitChartPosition();

            // Replaces the axis maxima taken from the chart size with the original image size, so
            // a point at (LImageWidth, LImageHeight) lands in the bottom-right corner whatever the
            // on-screen scale.
            this.InitChartAreaAxis();
        }

        private void InitChartArea()
        {
            if (mChart == null)
            {
                mChart = new Chart();
            }

            this.mChart.ChartAreas.Clear();

            ChartArea area = new ChartArea("Default");
            area.AxisX.LineWidth = 0;
            area.AxisX.Minimum = 0;
            area.AxisX.Maximum = mChart.Width;
            area.AxisX.Enabled = AxisEnabled.False;
            area.AxisY.LineWidth = 0;
            area.AxisY.Minimum = 0;
            area.AxisY.Maximum = mChart.Height;
            area.AxisY.Enabled = AxisEnabled.False;
            // Reversed Y puts 0 at the top edge, matching image pixel coordinates where y grows
            // downward.
            area.AxisY.IsReversed = true;
            area.AxisX.MajorGrid.LineWidth = 0;
            area.AxisY.MajorGrid.LineWidth = 0;
            // A manual position of 0,0,100,100 (percent of the chart) makes the plot area cover
            // the whole chart, so the background picture and the axis range line up with the chart
            // bounds.
            area.Position.Auto = false;
            area.Position.X = 0;
            area.Position.Y = 0;
            area.Position.Width = 100;
            area.Position.Height = 100;
            area.BackColor = Color.Transparent;
            this.mChart.ChartAreas.Add(area);
        }

        /// <summary>
        /// The null checks let this run before the chart exists; only the first area is disposed,
        /// since InitChartArea adds just one.
        /// </summary>
        private void DisposeChartArea()
        {
            if (this.mChart == null || this.mChart.ChartAreas == null)
            {
                return;
            }

            ChartArea area = mChart.ChartAreas.FirstOrDefault();
            if (area != null)
            {
                area.Dispose();
                area = null;
            }
        }

        private void InitChartSize()
        {
            this.mChart.Width = CacheImage.ZImageWidth;
            this.mChart.Height = CacheImage.ZImageHeight;
        }

        private void InitChartPosition()
        {
            // Centres the chart on the desktop; a 1920x1080 desktop and a 1080x1080 chart give
            // location (420, 0). A chart larger than the desktop gets a negative offset.
            int pointStartX = (ScreenHelper.DESKTOP.Width - mChart.Width) / 2;
            int pointStartY = (ScreenHelper.DESKTOP.Height - mChart.Height) / 2;

            this.mChart.Location = new System.Drawing.Point(pointStartX, pointStartY);
        }

        private void InitChartAreaAxis()
        {
            ChartArea area = mChart.ChartAreas.FirstOrDefault();
            if (area != null)
            {
                area.AxisX.Maximum = CacheImage.LImageWidth;
                area.AxisY.Maximum = CacheImage.LImageHeight;
            }
        }

        /// <summary>
        /// Looks up the series named "Ch{i}". A new series gets Tag 0 plus the pen's width and
        /// colour and the given chart type. An existing one gets Tag 1 and is returned with its
        /// style unchanged. Callers add the series to the chart only when Tag is 0, so one id never
        /// yields two series.
        /// </summary>
        private Series GetSeriesStyle(int i, Pen pen, SeriesChartType lineType)
        {
            string name = string.Format("Ch{0}", i);

            Series series = this.mChart.Series.FindByName(name);
            if (series == null)
            {
                series = new Series(name);

                series.Tag = 0;

            }
            else
            {
                series.Tag = 1;
                return series;
            }

            series.ChartType = lineType;
            series.BorderWidth = Convert.ToInt32(pen.Width);
            series.IsVisibleInLegend = false;
            series.Color = pen.Color;

            return series;
        }

        /// <summary>
        /// 曲线
        /// Spline
        /// </summary>
        /// <param name="number"></param>
        /// <param name="pen"></param>
        /// <param name="points"></param>
        private void DrawSeriesCurve(int number, Pen pen, SPoint[] points)
        {
            // A curve with a single point is accepted, while the other shapes need two.
            if (points == null || points.Count() < 1) return;
            Series series = this.GetSeriesStyle(number, pen, SeriesChartType.Spline);

            // Points are appended without clearing, so repeated curve commands with the same id
            // extend one continuous stroke.
            foreach (SPoint point in points)
            {
                series.Points.AddXY(point.x, point.y);
            }
            // A new series starts a new trail: the previous curve's text is passed to WriteTrail,
            // then the buffer is reset and refilled with this curve's points.
            if(Convert.ToInt32(series.Tag) == 0) { 
                this.mChart.Series.Add(series);
                this.WriteTrail(series, number, trailStr.ToString());
                this.trailStr.Clear();
                foreach (SPoint point in points)
                {
                    this.trailStr.Append(string.Format("({0}-{1})", point.x, point.y));
                }
            }else
            {
                // A continuing curve appends its points to the same trail text.
                foreach (SPoint point in points)
                {
                    this.trailStr.Append(string.Format("({0}-{1})", point.x, point.y));
                }
            }
        }

        private void WriteTrail(Series series, int number, string trail)
        {
            ChartArea area = this.mChart.ChartAreas.FirstOrDefault();
            if (area != null)
            {
            }
        }

        /// <summary>
        /// Uses the first two points as opposite corners; any further points are ignored. Points
        /// are cleared first, so each command replaces the previous rectangle with this id.
        /// </summary>
        private void DrawSeriesRect(int number, Pen pen, SPoint[] points)
        {
            if (points == null || points.Count() < 2) return;
            Series series = this.GetSeriesStyle(number, pen, SeriesChartType.Line);
            series.Points.Clear();
            var xTemp = points[0].x;
            var x = points[1].x;
            var yTemp = points[0].y;
            var y = points[1].y;

            var width = x - xTemp;
            var height = y - yTemp;

            // Five points trace the outline and return to the start so the line closes; corners
            // (10,20) and (50,60) give (10,20),(50,20),(50,60),(10,60),(10,20). Corners may be
            // given in either order, since width and height can be negative.
            series.Points.AddXY(xTemp, yTemp);
            series.Points.AddXY(xTemp + width, yTemp);
            series.Points.AddXY(xTemp + width, yTemp + height);
            series.Points.AddXY(xTemp, yTemp + height);
            series.Points.AddXY(xTemp, yTemp);
            Console.WriteLine(string.Format("****************************************************{0}-{1}    {2}-{3}", xTemp, yTemp, x, y));
            if (Convert.ToInt32(series.Tag) == 0)
            {
                this.mChart.Series.Add(series);
            }
        }

        /// <summary>
        /// 直线
        /// Line
        /// </summary>
        /// <param name="number"></param>
        /// <param name="pen"></param>
        /// <param name="points"></param>
        private void DrawSeriesLine(int number, Pen pen, SPoint[] points, ChartDashStyle borderDashStyle = ChartDashStyle.Solid)
        {
            // Every point is plotted as one polyline that replaces earlier points of this id; the
            // dash style is what separates command 5 (solid) from command 7 (dashed).
            if (points == null || points.Count() < 2) return;
            Series series = this.GetSeriesStyle(number, pen, SeriesChartType.Line);
            series.Points.Clear();
            foreach (SPoint point in points)
            {
                series.Points.AddXY(point.x, point.y);
            }

            //虚线
            series.BorderDashStyle = borderDashStyle;

            if (Convert.ToInt32(series.Tag) == 0)
            {
                this.mChart.Series.Add(series);
            }
        }

        /// <summary>
        /// 圆
        /// Spline
        /// </summary>
        /// <param name="number"></param>
        /// <param name="pen"></param>
        /// <param name="points"></param>
        private void DrawSeriesCircle(int number, Pen pen, SPoint[] points)
        {
            // The two points are read as one corner of the bounding box and its opposite corner;
            // (100,100) and (160,140) give Rectangle(100,100,60,40). Convert.ToInt32 rounds the
            // coordinates to integers.
            if (points == null || points.Count() < 2) return;
            Series series = this.GetSeriesStyle(number, pen, SeriesChartType.Spline);
            series.Points.Clear();

            int x = Convert.ToInt32(points[0].x);
            int y = Convert.ToInt32(points[0].y);
            int width = Convert.ToInt32(points[1].x - x);
            int height = Convert.ToInt32(points[1].y - y);

            List<double[]> list = MathHelper.CircularPoint(new Rectangle(x, y, width, height));
            //系统对曲线进行自动制图存在问题，它将首尾两点的切线方向强制赋值为水平的，从而导致首尾两点的连线不光滑。
            foreach (double[] points_arr in list)
            {
                series.Points.AddXY(points_arr[0], points_arr[1]);
            }
            // Repeats the first generated point so the spline ends where it began and the outline
            // closes.
            series.Points.AddXY(list[0][0], list[0][1]);
            if (Convert.ToInt32(series.Tag) == 0)
            {
                this.mChart.Series.Add(series);
            }
        }

        /// <summary>
        /// 橡皮擦 0移除所有 其他移除对应
        /// </summary>
        /// <param name="i"></param>
        public void RemoSeriesLine(int i)
        {
            // Id 0 removes every series; any other id removes only "Ch" plus that id, and an
            // unknown id does nothing.
            if (this.mChart.Series == null) return;
            if (i == 0 && this.mChart.Series != null)
            {
                this.mChart.Series.Clear();
            }
            Series series = this.mChart.Series.FindByName("Ch" + i);
            if (series != null)
            {
                this.mChart.Series.Remove(series);
            }
        }

        /// <summary>
        /// Defaults to red at width 4. A width of 1 or less keeps 4, and an empty colour keeps red.
        /// A colour string that ColorTranslator.FromHtml rejects throws, which is caught, so the
        /// pen stays red but keeps any width already applied.
        /// </summary>
        private Pen GetPen(int width, string color)
        {
            Pen pen = new Pen(Color.Red, 4);
            try
            {
                if (width > 1)
                {
                    pen.Width = width;
                }

                if (!string.IsNullOrEmpty(color))
                {
                    pen.Color = ColorTranslator.FromHtml(color);
                }
            }
            catch (Exception)
            {
            }

            return pen;
        }

        /// <summary>
        /// Command codes: 0 curve, 1 rectangle, 2 erase one id, 3 and 4 erase all, 5 solid line, 6
        /// circle, 7 dashed line; any other code does nothing.
        /// </summary>
        public void Execute(ImageDraw model)
        {
            if (model.cmd == 0)
            {
                DrawSeriesCurve(model.id, GetPen(model.width, model.Color), model.points);
            }
            else if (model.cmd == 1)
            {
                DrawSeriesRect(model.id, GetPen(model.width, model.Color), model.points);
            }
            else if (model.cmd == 2)
            {
                RemoSeriesLine(model.id);
            }
            else if (model.cmd == 3 || model.cmd == 4)
            {
                RemoSeriesLine(0);
            }
            else if (model.cmd == 5)
            {
                DrawSeriesLine(model.id, GetPen(model.width, model.Color), model.points, ChartDashStyle.Solid);
            }
            else if (model.cmd == 6)
            {
                DrawSeriesCircle(model.id, GetPen(model.width, model.Color), model.points);
            }
            else if (model.cmd == 7)
            {
                DrawSeriesLine(model.id, GetPen(model.width, model.Color), model.points, ChartDashStyle.Dash);
            }
        }

        /// <summary>
        /// Fits the image inside the primary screen while keeping its aspect ratio. The original
        /// size goes to LImage* and the fitted size to ZImage*.
        /// </summary>
        private void ZoomScale(string filePath)
        {
            CacheImage.FormWidth = Screen.PrimaryScreen.Bounds.Width;//整个屏幕的宽
            CacheImage.FormHeight = Screen.PrimaryScreen.Bounds.Height;//整个屏幕的高

            Image img = Image.FromFile(filePath);
            CacheImage.LImageWidth = img.Width;
            CacheImage.LImageHeight = img.Height;
            img.Dispose();

            // Compares the two scale factors and fits to the tighter one. With a 1920x1080 screen
            // and a 1000x1000 image, 1.92 > 1.08, so the height becomes 1080 and the width
            // round(1000*1.08) = 1080. With a 4000x1000 image, 0.48 < 1.08, so the width becomes
            // 1920 and the height round(1000*0.48) = 480.
            bool isHeight = (double)CacheImage.FormWidth / CacheImage.LImageWidth > (double)CacheImage.FormHeight / CacheImage.LImageHeight;
            if (isHeight)
            {
                CacheImage.ZImageHeight = CacheImage.FormHeight;
                double BilHeight = (double)CacheImage.ZImageHeight / CacheImage.LImageHeight;
                CacheImage.ZImageWidth = Convert.ToInt32(Math.Round(CacheImage.LImageWidth * BilHeight));
            }
            else
            {
                CacheImage.ZImageWidth = CacheImage.FormWidth;
                double BilWidth = (double)CacheImage.ZImageWidth / CacheImage.LImageWidth;
                CacheImage.ZImageHeight = Convert.ToInt32(Math.Round(CacheImage.LImageHeight * BilWidth));
            }
        }
    }

}
