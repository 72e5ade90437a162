/*
 * Replays a list of drawing commands onto a WinForms chart that serves as a canvas, then writes
 * the result as a JPEG into a stream. SetBackImage loads a background picture and fits its size to
 * the screen in CacheImage. It then rebuilds the single chart area with hidden axes and a reversed
 * Y axis, sizes and centers the chart, and sets the axis ranges to the picture's own pixel size.
 * Execute sends each command, by its cmd code, to a routine that draws one stroke in a series
 * named "Ch" plus the command id. SetBackImage is the only path that creates the chart, so it has
 * to run before Execute or SaveImage.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using S = System.Windows.Forms.DataVisualization.Charting;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;

namespace K12SmartLessonForPad.Forms.Manager
{
    //<summary>
    //管理系统画板
    //</summary>
    public class DrawCanvasManager
    {
        /// <summary>
        /// Canvas chart, created lazily by InitChartArea; it stays null until SetBackImage has run
        /// with a file that exists.
        /// </summary>
        S.Chart mChart = null;

        /// <summary>
        /// Collects curve points as "(x-y)" text; it is emptied each time a new curve series is
        /// added to the chart.
        /// </summary>
        StringBuilder trailStr = new StringBuilder();

        public DrawCanvasManager()
        {
            
        }

        //将画板输出到文件流进行存储到本地文件
        public void SaveImage(MemoryStream ms, List<DocumentImageDrawModel> points)
        {
            // Commands 3 and 4 are skipped because Execute would clear every series for them,
            // wiping the strokes already replayed into this image.
            foreach (var item in points)
            {
                if (item.cmd != 3 && item.cmd != 4)
                {
                    Execute(item);
                }
            }
            this.mChart.SaveImage(ms, System.Windows.Forms.DataVisualization.Charting.ChartImageFormat.Jpeg);
        }


        /// <summary>
        /// A missing file returns at once and leaves the chart as it was. The order below matters:
        /// ZoomScale must fill the CacheImage sizes before InitChartSize and InitChartAreaAxis read
        /// them.
        /// </summary>
        public void SetBackImage(String path)
        {
            if (!File.Exists(path))
                return;

            ZoomScale(path);

            // The old area is disposed, then InitChartArea clears the collection and adds a fresh
            // area named "Default".
            DisposeChartArea();
            InitChartArea();

            //图像资源路径问题，需要释放，使用完要释图。
            Image image = Image.FromFile(path);
            image.Dispose();

            S.ChartArea area = mChart.ChartAreas.FirstOrDefault();
            if (area != null)
            {
                area.BackImage = path;
                // Scaled mode stretches the background picture over the whole area.
                area.BackImageWrapMode = S.ChartImageWrapMode.Scaled;
            }
            // Size is set before position because centering uses the chart's width and height.
            InitChartSize();
            InitChartPosition();
            InitChartAreaAxis();
        }

        void InitChartArea()
        {
            if (this.mChart == null)
                this.mChart = new S.Chart();

            this.mChart.ChartAreas.Clear();

            S.ChartArea area = new S.ChartArea("Default");

            area.AxisX.LineWidth = 0;
            area.AxisX.Minimum = 0;
            // These maxima use the chart's current size; SetBackImage replaces them in
            // InitChartAreaAxis.
            area.AxisX.Maximum = this.mChart.Width;
            area.AxisX.Enabled = S.AxisEnabled.False;
            area.AxisY.LineWidth = 0;
            area.AxisY.Minimum = 0;
            area.AxisY.Maximum = this.mChart.Height;
            area.AxisY.Enabled = S.AxisEnabled.False;
            // Reversing Y puts the origin at the top left, with Y growing downward as in image
            // coordinates.
            area.AxisY.IsReversed = true;

            area.AxisX.MajorGrid.LineWidth = 0;
            area.AxisY.MajorGrid.LineWidth = 0;

            // Position values are percentages, so 0,0,100,100 makes the area fill the whole chart.
            area.Position.Auto = false;
            area.Position.X = 0;
            area.Position.Y = 0;
            area.Position.Width = 100;
            area.Position.Height = 100;

            area.BackColor = Color.Transparent;
            this.mChart.ChartAreas.Add(area);
        }

        //销毁图形，释放图像资源
        void DisposeChartArea()
        {
            if (this.mChart == null || this.mChart.ChartAreas == null)
            {
                return;
            }

            S.ChartArea area = mChart.ChartAreas.FirstOrDefault();
            if (area != null)
            {
                area.Dispose();
                area = null;
            }
        }

        void InitChartSize()
        {
            this.mChart.Width = CacheImage.ZImageWidth;
            this.mChart.Height = CacheImage.ZImageHeight;
        }

        void InitChartPosition()
        {
            //居中
            int x = (ScreenHelper.DESKTOP.Width - this.mChart.Width) / 2;
            int y = (ScreenHelper.DESKTOP.Height - this.mChart.Height) / 2;

            this.mChart.Location = new System.Drawing.Point(x, y);
        }

        void InitChartAreaAxis()
        {
            S.ChartArea area = mChart.ChartAreas.FirstOrDefault();
            if (area != null)
            {
                // Axis ranges are set to the source image's pixel size, so points given in source
                // pixels land on the right spot of the scaled background. Example: with a
                // 4000-wide image shown 1440 wide, x = 2000 plots at the horizontal center.
                area.AxisX.Maximum = CacheImage.LImageWidth;
                area.AxisY.Maximum = CacheImage.LImageHeight;
            }
        }

        /// <summary>
        /// Tag is 0 for a new series not yet in the chart and 1 for an existing one. An existing
        /// series comes back unchanged, so pen and chart type only take effect when the series is
        /// first created.
        /// </summary>
        S.Series GetSeriesStyle(int i, Pen pen, S.SeriesChartType lineType)
        {
            String ChName = String.Format("Ch{0}", i);
            var series = this.mChart.Series.FindByName(ChName);
            if (series == null)
            {
                series = new S.Series(ChName);
                series.Tag = 0;
            }
            else
            {
                series.Tag = 1;
                return series;
            }

            series.ChartType = lineType;
            // The pen's float width is rounded to a whole border width.
            series.BorderWidth = Convert.ToInt32(pen.Width);
            series.IsVisibleInLegend = false;
            series.Color = pen.Color;
            return series;
        }

        /// <summary>
        /// Curve points are appended without clearing, so repeated commands with the same id extend
        /// one stroke. The rectangle, line and circle routines clear their series and replace it.
        /// </summary>
        void DrawSeriesCurve(int number, Pen pen, SPoint[] points)
        {
            if (points == null || points.Count() < 1)
                return;
            var series = GetSeriesStyle(number, pen, S.SeriesChartType.Spline);
            foreach (var item in points)
            {
                series.Points.AddXY(item.x, item.y);
            }

            // Only a newly created series is added to the chart; an existing one is already there.
            if ((int)series.Tag == 0)
            {
                this.mChart.Series.Add(series);

                WriteTrail(series, number, trailStr.ToString());
                trailStr.Clear();
                //记录系列留下的轨迹
                foreach (var item in points)
                {
                    trailStr.Append(string.Format("({0}-{1})", item.x, item.y));
                }
            }
            else
            {
                //记录系列留下的轨迹
                foreach (var item in points)
                {
                    trailStr.Append(string.Format("({0}-{1})", item.x, item.y));
                }
            }
        }

        private void WriteTrail(S.Series series, int number, string trail)
        {
            S.ChartArea area = mChart.ChartAreas.FirstOrDefault();
            if (area != null)
            {
                int screenX = (int)area.AxisX.Maximum;
                int screenY = (int)area.AxisY.Maximum;
            }
        }

        /// <summary>
        /// The two points are opposite corners, drawn as a closed five-point loop. Example: (10,20)
        /// and (50,80) give (10,20),(50,20),(50,80),(10,80),(10,20). A negative width or height
        /// just draws toward the other side.
        /// </summary>
        void DrawSeriesRect(int number, Pen pen, SPoint[] points)
        {
            if (points == null || points.Count() < 2)
                return;
            var series = GetSeriesStyle(number, pen, S.SeriesChartType.Line);
            series.Points.Clear();
            var x0 = points[0].x;
            var x1 = points[1].x;
            var y0 = points[0].y;
            var y1 = points[1].y;

            var width = x1 - x0;
            var height = y1 - y0;

            series.Points.AddXY(x0, y0);
            series.Points.AddXY(x0 + width, y0);
            series.Points.AddXY(x0 + width, y0 + height);
            series.Points.AddXY(x0, y0 + height);
            series.Points.AddXY(x0, y0);
            var log = String.Format("****************************************************{0}-{1}    {2}-{3}", x0, y0, x1, y1);
            Console.WriteLine(log);

            if ((int)series.Tag == 0)
                this.mChart.Series.Add(series);
        }

        //实线
        //虚线
        void DrawSeriesLine(int number, Pen pen, SPoint[] points, S.ChartDashStyle borderDashStyle = S.ChartDashStyle.Solid)
        {
            if (points == null || points.Count() < 2)
                return;
            var series = GetSeriesStyle(number, pen, S.SeriesChartType.Line);
            series.Points.Clear();


            foreach (var point in points)
            {
                series.Points.AddXY(point.x, point.y);
            }

            series.BorderDashStyle = borderDashStyle;

            if ((int)series.Tag == 0)
                this.mChart.Series.Add(series);
        }

        void DrawSeriesCircle(int number, Pen pen, SPoint[] points)
        {
            if (points == null || points.Count() < 2)
                return;

            var series = GetSeriesStyle(number, pen, S.SeriesChartType.Spline);
            series.Points.Clear();

            int x = Convert.ToInt32(points[0].x);
            int y = Convert.ToInt32(points[0].y);

            // The two points define the bounding rectangle of the ellipse, with width and height
            // rounded to integers.
            int width = Convert.ToInt32(points[1].x - x);
            int height = Convert.ToInt32(points[1].y - y);

            List<double[]> pointsArr = MathHelper.CircularPoint(new Rectangle(x, y, width, height));
            foreach (var item in pointsArr)
            {
                series.Points.AddXY(item[0], item[1]);
            }
            // Repeating the first point closes the spline back to its start.
            series.Points.AddXY(pointsArr[0][0], pointsArr[0][1]);

            if ((int)series.Tag == 0)
                this.mChart.Series.Add(series);
        }

        /// <summary>
        /// Id 0 clears every series. Any id then removes the series named "Ch" plus the id, if one
        /// exists.
        /// </summary>
        public void RemoSeriesLine(int i)
        {
            if (this.mChart.Series == null)
                return;
            if (i == 0)
                if (this.mChart.Series != null)
                    this.mChart.Series.Clear();

            var series = this.mChart.Series.FindByName("Ch" + i.ToString());
            if (series != null)
            {
                this.mChart.Series.Remove(series);
            }
        }

        /// <summary>
        /// The pen defaults to red and width 4, and a width of 1 or less keeps the 4. A color
        /// string that ColorTranslator.FromHtml can't parse throws; the exception is swallowed,
        /// which leaves the pen red.
        /// </summary>
        Pen GetPen(int width, String color)
        {
            Pen pen = new Pen(Color.Red, 4);
            try
            {
                if (width > 1)
                    pen.Width = width;
                if (!String.IsNullOrEmpty(color))
                {
                    pen.Color = ColorTranslator.FromHtml(color); ;
                }
            }
            catch (Exception)
            {

            }
            return pen;
        }

        /// <summary>
        /// Codes: 0 curve, 1 rectangle, 2 remove one stroke, 3 or 4 clear all, 5 solid line, 6
        /// circle, 7 dashed line. Any other code does nothing.
        /// </summary>
        public void Execute(Data.Dto.Models.ImageDraw model)
        {
            if (model.cmd == 0)
            {
                DrawSeriesCurve(model.id, GetPen(model.width, model.Color), model.points);
                return;
            }

            if (model.cmd == 1)
            {
                DrawSeriesRect(model.id, GetPen(model.width, model.Color), model.points);
                return;
            }

            if (model.cmd == 2)
            {
                RemoSeriesLine(model.id);
                return;
            }

            if (model.cmd == 3
                || model.cmd == 4)
            {
                RemoSeriesLine(0);
                return;
            }

            if (model.cmd == 5)
            {
                DrawSeriesLine(model.id, GetPen(model.width, model.Color), model.points);
                return;
            }

            if (model.cmd == 6)
            {
                DrawSeriesCircle(model.id, GetPen(model.width, model.Color), model.points);
                return;
            }

            if (model.cmd == 7)
            {
                DrawSeriesLine(model.id, GetPen(model.width, model.Color), model.points, S.ChartDashStyle.Dash);
                return;
            }
        }

        //缩放图像
        private void ZoomScale(string filePath)
        {
            // The image is fitted inside the primary screen while keeping its aspect ratio, and
            // the results are stored in CacheImage.
            CacheImage.FormWidth = Screen.PrimaryScreen.Bounds.Width;
            CacheImage.FormHeight = Screen.PrimaryScreen.Bounds.Height;

            using (Image im = Image.FromFile(filePath))
            {
                CacheImage.LImageWidth = im.Width;
                CacheImage.LImageHeight = im.Height;
            }
            // A larger width ratio means height is the limiting side. Example: screen 1920x1080
            // and image 4000x3000 give 0.48 > 0.36, so height becomes 1080, scale 0.36, and width
            // 1440.
            if (((double)CacheImage.FormWidth / (double)CacheImage.LImageWidth) > ((double)(CacheImage.FormHeight) / (double)CacheImage.LImageHeight))
            {
                CacheImage.ZImageHeight = CacheImage.FormHeight;
                double zoomScale = ((double)CacheImage.ZImageHeight / (double)CacheImage.LImageHeight);
                CacheImage.ZImageWidth = Convert.ToInt32(Math.Round(CacheImage.LImageWidth * zoomScale));
            }
            else
            {
                CacheImage.ZImageWidth = CacheImage.FormWidth;
                double zoomScale = ((double)CacheImage.ZImageWidth / (double)CacheImage.LImageWidth);
                CacheImage.ZImageHeight = Convert.ToInt32(Math.Round(CacheImage.LImageHeight * zoomScale));
            }
        }
    }
}
