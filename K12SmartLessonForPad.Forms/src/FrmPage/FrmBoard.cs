/*
 * Keeps a transparent, borderless, maximized top-most board whose chart holds each ink stroke or
 * shape as one series named "Ch" plus an id. Mouse input arrives from the companion FrmTransport
 * form: a press opens a new series, each move maps the point into image coordinates, draws it and
 * records it, and the release sends the whole stroke to the teacher. Execute replays received draw
 * commands onto the same series, and event-bus handlers undo the last series, clear all, change
 * the pen colour or show and hide the board. SetBackImage must supply the image size and InitChart
 * must run on the sized form before points can be mapped.
 */
using K12AnswerAdapter;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Properties;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.UForms;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    public class FrmBoard : Form, IEventHandler<DocumentDrawRedoEventModel>, IEventHandler<ImagePenColorChangedEventModel>,
        IEventHandler<DocumentDrawClearEventModel>, IEventHandler<FrmVisbleStatusChangedEventModel>
    {
        /// <summary>
        /// Set at the end of a mouse press and reset on release; moves draw only while this and
        /// canPaint are both true.
        /// </summary>
        private bool isChartPress = false;

        /// <summary>
        /// Set by SetCanPaint and by the pen-status event, and used to restore the companion form's
        /// visibility when the board is shown again.
        /// </summary>
        private bool canPaint;

        /// <summary>
        /// Pen for local strokes, replaced by SetPen or the slide colour event; while it is null,
        /// the first move creates a default pen.
        /// </summary>
        private Pen mLastPaintPen;

        /// <summary>
        /// Original image size from SetBackImage, used as divisors in ChartPointToImagePoint; while
        /// they are 0 the scale is infinite and every point maps to 0.
        /// </summary>
        public int initImageWidth;
        public int initImageHeight;

        public int initZImageWidth; //原始图片放大2倍的宽
        public int initZImageHeight;//原始图片放大2倍的高


        /// <summary>
        /// Text of the current series' points as "(x-y)" pairs; it restarts each time
        /// DrawSeriesCurve adds a new series.
        /// </summary>
        private StringBuilder trailStr = new StringBuilder();

        /// <summary>
        /// Raised on every mouse release of the companion form, before the stroke is sent.
        /// </summary>
        public event Action OnDrawEnd;//鼠标绘制屏幕涂鸦成功后发生事件


        #region 构造方法
        public FrmBoard()
        {
            this.InitializeComponent();
            // Making the back colour the transparency key lets the screen beneath show through, so
            // only the strokes on the transparent chart are seen.
            this.TransparencyKey = this.BackColor;
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            // This static switch turns off the cross-thread check for every control in the
            // process, not only this form.
            CheckForIllegalCrossThreadCalls = false;
            this.Load += new EventHandler(DrawingBoard_Load);
            // Drawing input comes from the companion form's mouse events, not from this form or
            // the chart.
            this.frmTransport.MouseDown += new MouseEventHandler(this.Chart1_MouseDown);
            this.frmTransport.MouseMove += new MouseEventHandler(this.Chart1_MouseMove);
            this.frmTransport.MouseUp += new MouseEventHandler(this.Chart1_MouseUp);
            this.FormClosing += FrmBoard_FormClosing;

            // Each subscription here is paired with an unsubscribe in FrmBoard_FormClosing, so
            // both lists must be changed together.
            EventBusManager.Instance.Subscribe<DocumentDrawRedoEventModel>(this);
            EventBusManager.Instance.Subscribe<ImagePenColorChangedEventModel>(this);
            EventBusManager.Instance.Subscribe<DocumentDrawClearEventModel>(this);
            EventBusManager.Instance.Subscribe<FrmVisbleStatusChangedEventModel>(this);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// 窗体加载完毕后初始化相关位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DrawingBoard_Load(object sender, EventArgs e)
        {
            // Showing and then hiding the companion creates its window at load but keeps it hidden
            // until painting is enabled.
            TopMost = true;
            this.frmTransport.Show();
            this.frmTransport.Visible = false;
        }

        private void FrmBoard_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing the companion and leaving the bus stops events from reaching a closed form.
            frmTransport.Close();

            EventBusManager.Instance.Unsubscribe<DocumentDrawRedoEventModel>(this);
            EventBusManager.Instance.Unsubscribe<ImagePenColorChangedEventModel>(this);
            EventBusManager.Instance.Unsubscribe<DocumentDrawClearEventModel>(this);
            EventBusManager.Instance.Unsubscribe<FrmVisbleStatusChangedEventModel>(this);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Page and document name are copied into every draw message sent to the teacher.
        /// </summary>
        public int Page { get; set; }

        public string DocuementName { get; set; }

        #endregion

        #region --鼠标绘制事件 涂鸦

        /// <summary>
        /// 鼠标拖动事件的关闭方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chart1_MouseUp(object sender, MouseEventArgs e)
        {
            //恢复默认值
            this.isChartPress = false;

            // Only the release event is handled here; isChartPress is not checked, so a release
            // with no press still sends the current trail.
            if (OnDrawEnd != null)
            {
                OnDrawEnd();
            }
            // The release message carries the whole trail with flag 0, whereas ScreenDrawPoint
            // records single points with flag 1, both under the same id.
            var newId = this.currentPenId;
            ImageDraw imageDraw = new ImageDraw();
            imageDraw.cmd = 0;
            imageDraw.Color = ColorHelper.GetColorHex(this.mLastPaintPen.Color);
            imageDraw.flag = 0;
            imageDraw.id = newId;
            imageDraw.points = this.tempTrailList.ToArray();
            imageDraw.width = (int)mLastPaintPen.Width;

            List<DocumentImageDrawModel> points = new List<DocumentImageDrawModel>()
            {
                new DocumentImageDrawModel(imageDraw, 0)
            };

            this.SendImageDrawToTeacher(points);
        }

        /// <summary>
        /// 鼠标移动过程中开始绘制线条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chart1_MouseMove(object sender, MouseEventArgs e)
        {
            // Moves are dropped unless painting is on and a press is in progress.
            if (!this.canPaint || !this.isChartPress)
                return;
            //当前坐标
            var mp = this.ToChartPoint(e.Location);
            // Screen position goes first to chart pixels, then to original image coordinates.
            var currentP = this.ChartPointToImagePoint(mp.X, mp.Y);

            // GetPen keeps its width of 4 when asked for width 1, so this default is a 4-wide pen
            // in the given colour.
            if (this.mLastPaintPen == null)
            {
                this.mLastPaintPen = GetPen(1, "#ff3b30");
            }

            this.ScreenDrawPoint(new SPoint(currentP.x, currentP.y));
        }


        /// <summary>
        /// Id of the stroke being drawn, used both as the series name suffix and as the id of every
        /// record for the stroke; it stays -1 until the first press.
        /// </summary>
        private int currentPenId = -1;

        /// <summary>
        /// Image-space points of the current stroke: cleared on press, filled by ScreenDrawPoint,
        /// sent on release.
        /// </summary>
        private List<SPoint> tempTrailList = new List<SPoint>();

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Chart1_MouseDown(object sender, MouseEventArgs e)
        {
            // Each press starts a new series named "Ch{id}". The id is the current series count
            // plus one, or the next id no series holds, and every point of this stroke is appended
            // to that one series.
            this.currentPenId = this.chart1.Series.Count + 1;
            while (this.chart1.Series.FindByName("Ch" + this.currentPenId) != null) this.currentPenId++;
            tempTrailList.Clear();
            var mp = ToChartPoint(e.Location);
            var currentP = ChartPointToImagePoint(mp.X, mp.Y);
            // The press point is drawn at once, so a click without movement still leaves a point.
            ScreenDrawPoint(currentP);

            //开始绘制
            this.isChartPress = true;
        }

        /// <summary>
        /// 绘制一个涂鸦点并记录到当前轨迹
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private ImageDraw ScreenDrawPoint(SPoint p)
        {
            // Each point is recorded in AnnotationManager, appended to the stroke's series and
            // added to the trail, in that order.
            ImageDraw imageDraw = new ImageDraw();
            imageDraw.cmd = 0;
            imageDraw.Color = ColorHelper.GetColorHex(this.mLastPaintPen.Color);
            imageDraw.flag = 1;
            imageDraw.id = this.currentPenId;
            imageDraw.points = new SPoint[] { p };
            imageDraw.width = (int)this.mLastPaintPen.Width;
            AnnotationManager.Instance.AddImageDraw(imageDraw, 0);
            this.DrawSeriesCurve(this.currentPenId, this.mLastPaintPen, new SPoint[] { p });
            this.tempTrailList.Add(p);
            return imageDraw;
        }

        /// <summary>
        /// Companion form that captures the mouse; its visibility follows canPaint.
        /// </summary>
        private FrmTransport frmTransport = new FrmTransport();

        #endregion

        #region 设置背景图相关

        /// <summary>
        /// 设置初始图片的宽和高
        /// </summary>
        /// <param name="path"></param>
        public void SetBackImage(string path)
        {
            // A missing file returns early and keeps the previous image size.
            if (!File.Exists(path))
                return;
            // Only the dimensions are read, and the image is disposed straight away so the file is
            // not held open.
            Image image = Image.FromFile(path);
            this.initImageWidth = image.Width;
            this.initImageHeight = image.Height;
            image.Dispose();
            image = null;
        }

        /// <summary>
        /// 初始化图标
        /// </summary>
        public void InitChart()
        {
            // Size must be set before position, because the centring reads the chart's new width
            // and height.
            this.InitChartSize();

            this.InitChartPosition();

            // 设置轴为绝对坐标
            this.InitChartAreaAxis();

            // Lets pending window messages such as layout and repaint run before returning.
            System.Windows.Forms.Application.DoEvents();
        }


        /// <summary>
        /// 设置涂鸦板大小
        /// </summary>
        private void InitChartSize()
        {
            this.chart1.Width = CacheImage.ZImageWidth;
            this.chart1.Height = CacheImage.ZImageHeight;
        }

        /// <summary>
        /// 设置涂鸦板显示位置
        /// </summary>
        private void InitChartPosition()
        {

            // Centres the chart on the form, for example form 1920 and chart 1600 wide gives x =
            // 160; it relies on the form already having its final size.
            int x = (this.Width - chart1.Width) / 2;
            int y = (this.Height - chart1.Height) / 2;
            this.chart1.Location = new Point(x, y);

        }

        /// <summary>
        /// 属性的边界坐标点
        /// </summary>
        private void InitChartAreaAxis()
        {
            ChartArea area = this.chart1.ChartAreas.FirstOrDefault();

            if (area != null)
            {
                // Minimum stays 0 and the Y axis is reversed in the designer, so these maxima map
                // image units onto the chart with the origin at top left.
                area.AxisX.Maximum = CacheImage.LImageWidth;
                area.AxisY.Maximum = CacheImage.LImageHeight;
            }
        }

        #endregion


        #region --绘图 及 清空绘图

        /// <summary>
        /// 设置涂鸦状态
        /// </summary>
        /// <param name="canPaint"></param>
        public void SetCanPaint(bool canPaint)
        {
            // Turning painting on also shows the companion form, so it starts receiving mouse
            // input.
            this.canPaint = canPaint;
            this.frmTransport.Visible = canPaint;
        }

        /// <summary>
        ///设置绘图线条样式
        /// </summary>
        /// <param name="i"></param>
        /// <param name="pen"></param>
        /// <param name="lineType"></param>
        /// <returns></returns>
        private Series GetSeriesStyle(int i,Pen pen,SeriesChartType lineType)
        {
            // A new series is tagged 0 and styled from the pen, an existing one is tagged 1 and
            // returned unstyled; callers must add a Tag 0 series to the chart, or the next lookup
            // creates another.
            var name = $"Ch{i}";

            Series series = this.chart1.Series.FindByName(name);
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
        /// 最原始的绘制图像：截取的图片，需要绘制的老师的图片
        /// </summary>
        /// <param name="number"></param>
        /// <param name="pen"></param>
        /// <param name="points"></param>
        private void DrawSeriesCurve(int number,Pen pen, SPoint[] points)
        {
            // Null or empty point arrays draw nothing.
            if (points == null || points.Count() < 1)
                return;
            Series series = this.GetSeriesStyle(number, pen, SeriesChartType.Spline);
            foreach (var p in points)
            {
                series.Points.AddXY(p.x, p.y);
                Console.WriteLine(number.ToString() + " " + p.x.ToString() + " " + p.y.ToString());
            }

            // For a new series the previous series' text is handed to WriteTrail and trailStr
            // restarts with these points; for an existing series the points are appended.
            if ((int)series.Tag == 0)
            {
                this.chart1.Series.Add(series);
                this.WriteTrail(series, number, this.trailStr.ToString());
                this.trailStr.Clear();
                foreach (var p in points)
                {
                    this.trailStr.Append($"({p.x}-{p.y})");
                }
            }
            else
            {
                foreach (var p in points)
                {
                    this.trailStr.Append($"({p.x}-{p.y})");
                }
            }
        }

        private void WriteTrail(Series series, int number, string trail)
        {
            ChartArea area = this.chart1.ChartAreas.FirstOrDefault();

            if (area != null)
            {
                var xmax = area.AxisX.Maximum;
                var ymax = area.AxisY.Maximum;
            }
        }

        private void DrawSeriesRect(int number, Pen pen, SPoint[] points)
        {
            // Only the first two points count, as opposite corners.
            if (points == null || points.Count() < 2)
                return;
            Series series = this.GetSeriesStyle(number, pen, SeriesChartType.Line);

            // Clearing first makes each call replace the shape rather than add to it.
            series.Points.Clear();

            var p1X = points[0].x;
            var p2X = points[1].x;
            var p1Y = points[0].y;
            var p2Y = points[1].y;

            var dX = p2X - p1X;
            var dY = p2Y - p1Y;
            // Five points trace the closed outline, e.g. (10,20) and (50,60) give (10,20),
            // (50,20), (50,60), (10,60), (10,20).
            series.Points.AddXY(p1X, p1Y);
            series.Points.AddXY(p1X + dX, p1Y);
            series.Points.AddXY(p1X + dX, p1Y + dY);
            series.Points.AddXY(p1X, p1Y + dY);
            series.Points.AddXY(p1X, p1Y);
            Console.WriteLine(string.Format(@"****************************************************{0}-{1}    {2}-{3}",p1X, p1Y, p2X, p2Y));
            if ((int)series.Tag == 0)
            {
                this.chart1.Series.Add(series);
            }
        }

        private void DrawSeriesLine(int number, Pen pen, SPoint[] points, ChartDashStyle borderDashStyle = ChartDashStyle.Solid)
        {
            // Every point is redrawn after a clear, and the dash style is set on each call, even
            // for an existing series.
            if (points == null || points.Count() < 2)
                return;
            Series series = this.GetSeriesStyle(number, pen, SeriesChartType.Line);
            series.Points.Clear();

            foreach (var p in points)
            {
                series.Points.AddXY(p.x, p.y);
            }
            series.BorderDashStyle = borderDashStyle;
            if ((int) series.Tag == 0)
            {
                this.chart1.Series.Add(series);
            }
        }

        private void DrawSeriesCircle(int number, Pen pen, SPoint[] points)
        {
            if (points == null || points.Count() < 2)
                return;
            Series series = this.GetSeriesStyle(number, pen, SeriesChartType.Spline);

            series.Points.Clear();
            // The two points give the bounding box, origin and size rounded to whole numbers.
            int x = Convert.ToInt32(points[0].x);  //起点x 
            int y = Convert.ToInt32(points[0].y);  //起点y 
            int w = Convert.ToInt32(points[1].x - x);  //宽 
            int h = Convert.ToInt32(points[1].y - y);  //高

            var pointList = MathHelper.CircularPoint(new Rectangle(x, y, w, h));

            foreach (var pp in pointList)
            {
                series.Points.AddXY(pp[0], pp[1]);
            }
            //闭合
            series.Points.AddXY(pointList[0][0], pointList[0][1]);
            if ((int)series.Tag == 0)
            {
                this.chart1.Series.Add(series);
            }
        }

        /// <summary>
        /// 清空涂鸦线
        /// </summary>
        /// <param name="i"></param>
        public void RemoSeriesLine(int i)
        {
            if (this.chart1.Series == null)
                return;

            // Id 0 means clear every series; the lookup of "Ch0" that follows then finds nothing.
            if (i == 0 && this.chart1.Series != null)
            {
                this.chart1.Series.Clear();
            }
            //通过名称查找
            Series series = this.chart1.Series.FindByName("Ch" + i);
            if (series != null)
            {
                this.chart1.Series.Remove(series);
            }
        }
        #endregion

        #region --工具方法
        /// <summary>
        /// 获取一只画笔
        /// </summary>
        /// <param name="width"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        private Pen GetPen(int width, string color)
        {
            // Defaults are red and width 4; a width of 0 or 1 keeps 4, and a colour string
            // FromHtml cannot parse is caught and leaves the colour red.
            Pen pen = new Pen(Color.Red, 4);
            try
            {
                if (width > 1)
                    pen.Width = width;
                if (!string.IsNullOrEmpty(color))
                    pen.Color = ColorTranslator.FromHtml(color);
            }
            catch (Exception)
            {


            }
            return pen;
        }

        private SPoint ChartPointToImagePoint(int x, int y)
        {
            // Chart pixels are divided by chart-to-image scale, e.g. chart 1600 and image 800 wide
            // gives scale 2, so x = 400 becomes 200.
            var widthScale = this.chart1.Width * 1.0 / this.initImageWidth;
            var heightScale = this.chart1.Height * 1.0 / this.initImageHeight;
            return new SPoint((float)(x / widthScale), (float)(y / heightScale));
        }
        #endregion

        #region --实现 IEventHandler<T>, IDisposable 相关接口
        /// <summary>
        /// Pen commands append points to the series for the id; rectangle, line and circle commands
        /// redraw it, and any other command value is ignored.
        /// </summary>
        public void Execute(ImageDraw model)
        {
            if (model.cmd == (int)PadDrawType.Pen)
            {
                this.DrawSeriesCurve(model.id, this.GetPen(model.width, model.Color), model.points);
            }
            else if (model.cmd == (int)PadDrawType.Rect)
            {
                this.DrawSeriesRect(model.id, this.GetPen(model.width, model.Color), model.points);
            }
            else if (model.cmd == (int)PadDrawType.De)
            {
                this.RemoSeriesLine(model.id);
            }
            else if (model.cmd == (int)PadDrawType.Redo || model.cmd == (int)PadDrawType.ClearAll)
            {
                // Redo and ClearAll both remove every series.
                this.RemoSeriesLine(0);
            }
            else if (model.cmd == (int)PadDrawType.Line)
            {
                this.DrawSeriesLine(model.id, this.GetPen(model.width, model.Color), model.points);
            }
            else if (model.cmd == (int)PadDrawType.Circle)
            {
                this.DrawSeriesCircle(model.id, this.GetPen(model.width, model.Color), model.points);
            }
            else if (model.cmd == (int) PadDrawType.DashedLine)
            {
                this.DrawSeriesLine(model.id, this.GetPen(model.width, model.Color), model.points, ChartDashStyle.Dash);
            }
        }

        /// <summary>
        /// 平板撤销事件的处理
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public DocumentDrawRedoEventModel EventHandle(DocumentDrawRedoEventModel evt)
        {
            // Nothing to undo when the chart is gone or empty.
            if (this.chart1 == null || this.chart1.IsDisposed)
            {
                return evt;
            }
            else if(this.chart1.Series.Count <= 0)
            {
                return evt;
            }

            // Removes the series named after the current count, which is the newest only while
            // names run from 1 without gaps.
            this.Invoke(new Action(() =>
            {
                this.RemoSeriesLine(this.chart1.Series.Count);
            }));

            // The id sent is the count after removal, e.g. three series lose "Ch3" and the message
            // carries id 2.
            List<DocumentImageDrawModel> points = new List<DocumentImageDrawModel>();
            DocumentImageDrawModel model = new DocumentImageDrawModel(new ImageDraw() 
            {
                id = chart1.Series.Count,
                cmd = (int)DocumentOperationType.Redo
            }, 0);
            points.Add(model);
            AnnotationManager.Instance.AddImageDraw(model, 0);
            this.SendImageDrawToTeacher(points);

            return evt;
        }

        /// <summary>
        /// 涂鸦状态切换
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public DrawPenStatusChangedEventModel EventHandle(DrawPenStatusChangedEventModel evt)
        {
            // Unlike SetCanPaint, this leaves the companion form's visibility unchanged.
            this.canPaint = evt.IsDrawing;
            return evt;
        }

        public ImagePenColorChangedEventModel EventHandle(ImagePenColorChangedEventModel evt)
        {
            // Only colour changes of the PC's slide toolbar apply, and they always give a pen 4 wide.
            if (evt.Flag != Models.EventModels.SlideControlModel.PageType.PPT)
            {
                return evt;
            }

            this.mLastPaintPen = new Pen(evt.PenColor, 4);

            return evt;
        }

        /// <summary>
        /// 清除所有涂鸦
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public DocumentDrawClearEventModel EventHandle(DocumentDrawClearEventModel evt)
        {
            // Events not flagged PPT are ignored here, so only clears raised by the PC's slide
            // toolbar are applied and forwarded to the teacher.
            if (evt.Flag != Models.EventModels.SlideControlModel.PageType.PPT)
            {
                return evt;
            }

            // A disposed form cannot Invoke, so the event is returned untouched.
            if (this.IsDisposed)
            {
                return evt;
            }

            this.Invoke(new Action(() =>
            {
                this.RemoSeriesLine(0);
            }));

            // The clear runs synchronously first, so the id read here is 0.
            List<DocumentImageDrawModel> points = new List<DocumentImageDrawModel>();
            DocumentImageDrawModel model = new DocumentImageDrawModel(new ImageDraw()
            {
                id = chart1.Series.Count,
                cmd = (int)DocumentOperationType.DrawAllClear
            }, 0);
            points.Add(model);
            AnnotationManager.Instance.AddImageDraw(model, 0);
            this.SendImageDrawToTeacher(points);

            return evt;
        }

        /// <summary>
        /// 窗体显示状态改变
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public FrmVisbleStatusChangedEventModel EventHandle(FrmVisbleStatusChangedEventModel evt)
        {
            // A window that was shown hides the board; one that was hidden hides it only while any
            // other visible form, apart from the board, its companion, the slide form and that
            // window, remains.
            bool needHide = evt.Visble;

            if (!evt.Visble)
            {
                var frms = WindowsManager.GetForms();

                foreach (var item in frms)
                {
                    Type type = item.GetType();


                    if (type == typeof(FrmBoard) || type == typeof(FrmTransport) || type == typeof(FrmPowerPoint))
                    {
                        continue;
                    }

                    if (item == evt.Window)
                    {
                        continue;
                    }

                    if (item.Visible)
                    {
                        needHide = true;
                        break;
                    }

                }
            }

            this.Visible = !needHide;
            // Beside the timer form the board and companion stay visible unless the timer is
            // maximized.
            if (needHide && (evt.Window is FrmTimerControl))
            {
                Console.WriteLine("触发定时器");

                this.Visible = evt.Window.WindowState != FormWindowState.Maximized;
                frmTransport.Visible = evt.Window.WindowState != FormWindowState.Maximized;
            }
            else if (needHide)
            {
                frmTransport.Visible = false;
            }
            else
            {
                //如果不需要隐藏，则选择之前的状态
                frmTransport.Visible = canPaint;
            }
            if (this.Visible)
            {
                // Activating both brings the board and then the companion to the front.
                this.Activate();
                this.frmTransport.Activate();
            }

            Console.WriteLine("%%%当前涂鸦窗体状态:" + this.Visible);

            return evt;
        }

        private Point ToChartPoint(Point point)
        {
            // Subtracts the chart's offset, e.g. chart at (160,90) and point (200,100) give
            // (40,10).
            return new Point(point.X - chart1.Location.X, point.Y - chart1.Location.Y);
        }

        private void SendImageDrawToTeacher(List<DocumentImageDrawModel> points)
        {
            try
            {
                // The points are wrapped with the document name and page, serialized to JSON,
                // packed and sent; any failure is caught, so drawing goes on without the message.
                RequestDrawPointEventModel eventModel = new RequestDrawPointEventModel(this.DocuementName, this.Page);
                eventModel.points = points;

                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<RequestDrawPointEventModel>(3, eventModel)), "26"));

            }
            catch (Exception)
            {
                                
            }

        }
        #endregion

        #region ----
        /// <summary>
        /// 写字板调用的绘制函数
        /// </summary>
        /// <param name="color"></param>
        public void SetPen(Color color)
        {
            // The colour goes through its hex string, and the pen is always 4 wide.
            string colorStr = ColorHelper.GetColorHex(color);
            this.mLastPaintPen = this.GetPen(4, colorStr);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            this.chart1 = new System.Windows.Forms.DataVisualization.Charting.Chart();
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).BeginInit();
            this.SuspendLayout();
            // 
            // chart1
            // 
            this.chart1.BackColor = System.Drawing.Color.Transparent;
            chartArea1.AxisX.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chartArea1.AxisX.LineWidth = 0;
            chartArea1.AxisX.MajorGrid.LineWidth = 0;
            chartArea1.AxisX.Maximum = 100D;
            chartArea1.AxisX.Minimum = 0D;
            chartArea1.AxisY.Enabled = System.Windows.Forms.DataVisualization.Charting.AxisEnabled.False;
            chartArea1.AxisY.IsReversed = true;
            chartArea1.AxisY.LineWidth = 0;
            chartArea1.AxisY.MajorGrid.LineWidth = 0;
            chartArea1.AxisY.Maximum = 100D;
            chartArea1.AxisY.Minimum = 0D;
            chartArea1.BackColor = System.Drawing.Color.Transparent;
            chartArea1.Name = "Default";
            chartArea1.Position.Auto = false;
            chartArea1.Position.Height = 100F;
            chartArea1.Position.Width = 100F;
            this.chart1.ChartAreas.Add(chartArea1);
            this.chart1.Location = new System.Drawing.Point(12, 12);
            this.chart1.Name = "chart1";
            this.chart1.Size = new System.Drawing.Size(835, 579);
            this.chart1.TabIndex = 1;
            this.chart1.Text = "chart1";
            // 
            // DrawingBoard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(859, 603);
            this.Controls.Add(this.chart1);
            this.Name = "DrawingBoard";
            this.Text = "DrawingBoard";
            ((System.ComponentModel.ISupportInitialize)(this.chart1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Each series is one stroke or shape; both axes are hidden and the Y axis is reversed, so
        /// y grows downward as on screen.
        /// </summary>
        private System.Windows.Forms.DataVisualization.Charting.Chart chart1;
    }
}
