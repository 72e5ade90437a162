/*
 * Shows one image full-screen as the background of a chart control and lets strokes be drawn over
 * it, either with the mouse or from drawing commands passed to Execute. Execute switches on a
 * flag: 0 opens a file (gif files go to an embedded browser, other files become the chart area's
 * background), 1 zooms, moves, rotates or resets, 2 draws or erases strokes, and 3 loads an
 * uploaded image at full width and pans it. Each stroke lives twice: as a chart Series named by
 * its numeric id, and as a SeriesObj record in SeriesBack, so RotateFlip can clear the chart, swap
 * in a rotated copy of the image and redraw every record. Stroke points are kept in the unrotated
 * image's pixel frame; GetAbsolutePoint maps them to the current rotation when drawn, and
 * GetAbsolutePoint2 maps mouse points back. Mouse strokes go to AnnotationManager one point at a
 * time and to the teacher as a whole stroke on button release.
 */
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.DocumentModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Models.EventModels.SlideControlModel;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace K12SmartLessonForPad.Forms.FrmPage
{
    /// <summary>
    /// 图片播放窗体
    /// </summary>
    public partial class FrmImage : BaseCommandForm,
        IEventHandler<DrawPenStatusChangedEventModel>,
        IEventHandler<ImagePenColorChangedEventModel>
    {
        #region [ Fields ]

        /// <summary>
        /// Path of the file shown as background right now; after a rotation this is the rotated
        /// copy, and RotateFlip builds the next copy's file name from it.
        /// </summary>
        private string imagePath = string.Empty;   //背景图

        /// <summary>
        /// Unrotated source image, set only when SetBackImage runs with flag 1 or 2; RotateFlip
        /// always builds rotated copies from this file and returns to it for no rotation.
        /// </summary>
        private string backImagePath = string.Empty;   //备份背景图

        /// <summary>
        /// Chart width chosen by InitChartSize to fit the form; ZoomImage multiplies this value, so
        /// a scale of 1 gives back the fitted size.
        /// </summary>
        private int initChartWidth = 1;  //chart1可伸缩宽度

        /// <summary>
        /// Chart height chosen by InitChartSize; the base that ZoomImage multiplies.
        /// </summary>
        private int initChartHeight = 1;  //chart1可伸缩高度

        /// <summary>
        /// Pixel width of the background currently shown, so it becomes the old height after a 90
        /// or 270 rotation. It is the X axis maximum and a divisor in the ratio math; starting at 1
        /// keeps those divisions defined before any image has loaded.
        /// </summary>
        private int initImageWidth = 1;  //背景图片原始宽度

        /// <summary>
        /// Pixel height of the background currently shown; the Y axis maximum and a divisor,
        /// starting at 1 for the same reason as the width.
        /// </summary>
        private int initImageHeight = 1;  //背景图片原始高度

        /// <summary>
        /// Width of the unrotated image, set only for flag 1 or 2; the rotation mappings subtract
        /// coordinates from it, so it stays fixed while the image is rotated.
        /// </summary>
        private int imageWidth = 1;  //htm文档显示区域的宽

        /// <summary>
        /// Height of the unrotated image; like imageWidth it is the fixed reference for the
        /// rotation mappings.
        /// </summary>
        private int imageHeight = 1;  //htm文档显示区域的高

        /// <summary>
        /// 轨迹集合
        /// </summary>
        private List<SeriesObj> SeriesBack = new List<SeriesObj>();

        /// <summary>
        /// 临时轨迹列表
        /// </summary>
        private List<SPoint> tempTrailList = new List<SPoint>();

        #endregion [ Fields ]

        // 当前老师涂鸦的ID
        private int currentPenId = 0;

        // 用来显示班级和姓名
        private Label mNameLabel;

        #region [ Constructor ]

        /// <summary>
        /// Opens maximized, borderless and hidden from the taskbar, wires the chart's mouse events
        /// for local drawing, and subscribes to two event types that FrmImage_FormClosed
        /// unsubscribes again.
        /// </summary>
        public FrmImage()
        {
            this.InitializeComponent();
            this.WindowState = FormWindowState.Maximized;
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.Load += FrmImage_Load;
            this.FormClosed += FrmImage_FormClosed;
            this.SizeChanged += FrmImage_SizeChanged;
            this.chart1.MouseDown += Chart1_MouseDown;
            this.chart1.MouseMove += Chart1_MouseMove;
            this.chart1.MouseUp += Chart1_MouseUp;
            EventBusManager.Instance.Subscribe<DrawPenStatusChangedEventModel>(this);
            EventBusManager.Instance.Subscribe<ImagePenColorChangedEventModel>(this);
        }

        /// <summary>
        /// True only between a MouseDown that passed the canPaint check and the next MouseUp;
        /// MouseMove adds points only while it is set.
        /// </summary>
        private bool isChartPress = false;
        /// <summary>
        /// Set by DrawPenStatusChangedEventModel and SetCanPaint. It gates MouseDown and MouseMove,
        /// but not MouseUp, which relies on isChartPress alone.
        /// </summary>
        private bool canPaint = false;
        /// <summary>
        /// Pen for local strokes; null until MouseDown creates a default one or a pen color event
        /// or SetPen replaces it.
        /// </summary>
        private Pen mLastPaintPen;

        /// <summary>
        /// 旋转类型 默认为不旋转
        /// </summary>
        public RotateFlipType rotateType = RotateFlipType.RotateNoneFlipNone;

        /// <summary>
        /// Pan offsets for MoveUp, MoveDown, MoveLeft and MoveRight. They are kept apart from
        /// chart1.Location and reset to 0 only when flag 3 command 0 loads an image at (0,0).
        /// </summary>
        private int positionX;
        private int positionY;

        /// <summary>
        /// 是否为gif动画播放
        /// </summary>
        private bool PictureFlag;

        /// <summary>
        /// Ends a local stroke: every point gathered in tempTrailList goes into one Draw command
        /// under currentPenId, with the pen's hex color and width and the rotation code, and is
        /// sent to the teacher. The points are in the unrotated frame, because GetAbsolutePoint2
        /// was applied to each one as it was captured.
        /// </summary>
        private void Chart1_MouseUp(object sender, MouseEventArgs e)
        {
            // A press that started while painting was off recorded nothing and never set the flag,
            // so there is nothing to send.
            if (!isChartPress)
                return;

            isChartPress = false;
            var imageDraw = new ImageDraw();
            imageDraw.cmd = (int)ImageDrawCodeEnum.Draw;
            imageDraw.Color = ColorHelper.GetColorHex(mLastPaintPen.Color);
            imageDraw.flag = 0;
            imageDraw.id = currentPenId;
            imageDraw.points = this.tempTrailList.ToArray();
            imageDraw.width = (int)mLastPaintPen.Width;

            List<DocumentImageDrawModel> points = new List<DocumentImageDrawModel>();
            points.Add(new DocumentImageDrawModel(imageDraw, RotateFlipTypeToInt(rotateType)));
            this.SendImageDrawToTeacher(points);
        }

        /// <summary>
        /// Adds one point to the current stroke for each mouse move while painting is allowed and
        /// the button is held down.
        /// </summary>
        private void Chart1_MouseMove(object sender, MouseEventArgs e)
        {
            if (!canPaint)
                return;

            if (!isChartPress)
            {
                return;
            }
            // Any exception while converting or drawing this point is caught and dropped, so the
            // stroke just goes on with the next move.
            try
            {
                // Chart pixels are scaled to pixels of the displayed (possibly rotated) image,
                // then GetAbsolutePoint2 turns them into the unrotated frame used for storage;
                // ScreenDrawPoint maps them back for display.
                var chartPoint = ChartPointToImagePoint(e.X, e.Y);
                float x = chartPoint.x;
                float y = chartPoint.y;
                GetAbsolutePoint2(ref x, ref y);
                var sPoint = new SPoint(x, y);
                ScreenDrawPoint(sPoint);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Starts a local stroke with a new pen id and draws its first point.
        /// </summary>
        private void Chart1_MouseDown(object sender, MouseEventArgs e)
        {
            if (!canPaint)
                return;

            // Emptied so that the new stroke sends only its own points on MouseUp.
            this.tempTrailList.Clear();

            // GetPen ignores a width of 1 and keeps its default of 4, so the default pen is 4
            // wide, with its color parsed from the hex string.
            if (mLastPaintPen == null)
                mLastPaintPen = GetPen(1, "#ff3b30");
            //画笔编号赋值
            int number = 0;

            // The new id is one more than the largest numeric series name: with series "1", "2"
            // and "5" present, currentPenId becomes 6. Every series name must parse as an integer,
            // since int.Parse throws on any other name.
            if (this.chart1.Series.Count > 0)
            {
                number = this.chart1.Series.Max(t => int.Parse(t.Name));
            }
            currentPenId = number + 1;

            // Same conversion as in MouseMove: chart pixels to displayed image pixels, then to the
            // unrotated frame.
            var chartPoint = ChartPointToImagePoint(e.X, e.Y);

            float x = chartPoint.x;
            float y = chartPoint.y;
            GetAbsolutePoint2(ref x, ref y);
            var sPoint = new SPoint(x, y);
            ScreenDrawPoint(sPoint);
            // Set only after the first point is stored, so MouseMove and MouseUp act only on a
            // stroke that began here.
            isChartPress = true;
        }

        /// <summary>
        /// 画点的封装函数
        /// 1.创建draw信息 2.画图 3.记录数据
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private ImageDraw ScreenDrawPoint(SPoint p)
        {
            // Wraps one point in a single-point Draw command with the current pen and id, draws
            // it, reports it to AnnotationManager, appends it to the temporary trail and records
            // it in SeriesBack as a curve. Callers ignore the returned command.
            var ret = new ImageDraw();
            ret.cmd = (int)ImageDrawCodeEnum.Draw;
            ret.Color = ColorHelper.GetColorHex(mLastPaintPen.Color);
            ret.flag = 0;
            ret.id = currentPenId;
            ret.points = new SPoint[] { p };
            ret.width = (int)mLastPaintPen.Width;
            // DrawSeriesCurve appends to an existing series with the same id, so each call adds to
            // one growing spline instead of starting a new series.
            DrawSeriesCurve(currentPenId, mLastPaintPen, ret.points);
            // Each point is reported separately, with the current rotation code, as soon as it is
            // drawn.
            AnnotationManager.Instance.AddImageDraw(ret, RotateFlipTypeToInt(rotateType));
            tempTrailList.Add(p);
            //记录数据
            RecordPoint(ret.id, mLastPaintPen, ret.points, SeriesObj.DrawTypeEnum.Curve);
            return ret;
        }

        private void FrmImage_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unsubscribes from both events, then disposes the chart area and the chart. chart1 is
        /// null afterwards, and InitChartArea is the only method that creates it again.
        /// </summary>
        private void FrmImage_FormClosed(object sender, FormClosedEventArgs e)
        {
            //移除监听
            EventBusManager.Instance.Unsubscribe<DrawPenStatusChangedEventModel>(this);
            EventBusManager.Instance.Unsubscribe<ImagePenColorChangedEventModel>(this);

            DisposeChartArea();

            this.chart1.Dispose();
            this.chart1 = null;
            GC.Collect();
        }

        /// <summary>
        /// Any resize fits the chart to the image again and centres it, which discards any earlier
        /// zoom or pan.
        /// </summary>
        private void FrmImage_SizeChanged(object sender, EventArgs e)
        {
            InitChartSize();
            InitChartPosition();
        }

        /// <summary>
        /// Keeps the name label pinned to the chart's top-right corner whenever the chart changes
        /// size.
        /// </summary>
        private void chart1_SizeChanged(object sender, EventArgs e)
        {
            if (this.mNameLabel != null)
            {
                this.mNameLabel.Location = new Point(this.chart1.Width - this.mNameLabel.Width, 0);
            }
        }

        #endregion [ Constructor ]

        #region [ Properties ]

        /// <summary>
        /// 当前文件绝对路径
        /// </summary>
        public string Fullname { get; private set; }

        /// <summary>
        /// 是否为教案文档
        /// </summary>
        public bool IsDocument => !string.IsNullOrWhiteSpace(DocuementName);

        /// <summary>
        /// 当前文件名称
        /// </summary>
        public string DocuementName { get; private set; }

        #endregion [ Properties ]

        #region [ Methods ]

        #region [ Common Methods ]

        /// <summary>
        /// 初始化Chart区域
        /// </summary>
        private void InitChartArea()
        {
            try
            {
                if (chart1 == null)
                {
                    chart1 = new Chart();
                }

                // Swaps in a single chart area named "Default" with hidden axes and grid lines.
                // The axis maxima start at the chart's pixel size, and InitChartAreaPoint later
                // replaces them with the image's size.
                chart1.ChartAreas.Clear();
                ChartArea area = new ChartArea("Default");
                area.AxisX.LineWidth = 0;
                area.AxisX.Minimum = 0;
                area.AxisX.Maximum = chart1.Width;
                area.AxisX.Enabled = AxisEnabled.False;
                area.AxisY.LineWidth = 0;
                area.AxisY.Minimum = 0;
                area.AxisY.Maximum = chart1.Height;
                area.AxisY.Enabled = AxisEnabled.False;
                // Y grows downward, as image pixel rows do, so a point at y = 0 sits on the
                // image's top edge.
                area.AxisY.IsReversed = true;
                area.AxisX.MajorGrid.LineWidth = 0;
                area.AxisY.MajorGrid.LineWidth = 0;
                // With manual positioning at 0,0 and 100 percent wide and high, the plot area and
                // the background image cover the whole chart with no margins.
                area.Position.Auto = false;
                area.Position.X = 0;
                area.Position.Y = 0;
                area.Position.Width = 100;
                area.Position.Height = 100;
                area.BackColor = Color.Transparent;
                chart1.ChartAreas.Add(area);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 初始化图片大小
        /// </summary>
        private void InitChartSize()
        {
            // Fits the image inside the form and keeps its aspect ratio by using the smaller of
            // the two scale ratios. Form 1000x800 and image 2000x1000 give wRatio 0.5 and hRatio
            // 0.8, so the width fills: 1000x500. An image 500x1000 gives wRatio 2 and hRatio 0.8,
            // so the height fills: 400x800.
            var wRatio = this.Width / (double)initImageWidth;
            var hRatio = this.Height / (double)initImageHeight;
            int width;
            int height;
            if (wRatio > hRatio)
            {
                height = this.Height;
                width = Convert.ToInt32(initImageWidth * hRatio);
            }
            else
            {
                width = this.Width;
                height = Convert.ToInt32(initImageHeight * wRatio);
            }
            chart1.Width = width;
            chart1.Height = height;
            // Stored as the base sizes that ZoomImage scales from.
            initChartWidth = width;
            initChartHeight = height;
        }

        /// <summary>
        /// 初始化显示的位置
        /// </summary>
        private void InitChartPosition()
        {
            // Centres the chart. The offsets become negative when the chart is larger than the
            // form, so it overhangs evenly on both sides.
            var left = (this.Width - chart1.Width) / 2;
            var top = (this.Height - chart1.Height) / 2;
            chart1.Location = new Point(left, top);
        }

        /// <summary>
        /// 原始尺寸作为图表坐标系
        /// 默认坐标轴与实际图片相同
        /// </summary>
        private void InitChartAreaPoint()
        {
            try
            {
                // Setting the axis maxima to the image's pixel size makes a data point at image
                // pixel (x, y) land on that pixel of the stretched background. SetBackImage calls
                // this last, after initImageWidth and initImageHeight have their new values.
                var area = chart1.ChartAreas.FirstOrDefault();
                if (area != null)
                {
                    area.AxisX.Maximum = initImageWidth;
                    area.AxisY.Maximum = initImageHeight;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 显示局部图片
        /// </summary>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        /// <param name="endX"></param>
        /// <param name="endY"></param>
        private void ShowPartImage(float startX, float startY, float endX, float endY)
        {
            // Zooms so the rectangle between the two given corners fills the form. Image
            // 2000x1000, form 1000x800 and a rectangle 500x250 give wRatio 2 and hRatio 3.2, so
            // the part shows at 1000x500. The chart is then sized so the whole image uses that
            // scale: 1000*2000/500 = 4000 wide and 500*1000/250 = 2000 high.
            Console.WriteLine("----ShowPartImage");
            Console.WriteLine(string.Format("{0},{1},{2},{3}", startX, startY, endX, endY));
            //判断获取局部图片的宽高
            float partWidth = Math.Abs(Math.Abs(endX) - Math.Abs(startX));
            float partHeight = Math.Abs(Math.Abs(endY) - Math.Abs(startY));
            //计算旋转后的xy坐标
            //这边目前value不会大于max
            GetRotateXY(ref partWidth, ref partHeight);
            // Clamped to the image size so the part is never larger than the whole image. Before
            // this, width and height are swapped for 90 and 270 rotations to match the rotated
            // axes.
            partWidth = partWidth > initImageWidth ? initImageWidth : partWidth;
            partHeight = partHeight > initImageHeight ? initImageHeight : partHeight;

            //放大尺寸
            //宽度需要进行伸缩   宽高匹配
            double wRatio = this.Width / (double)partWidth;
            double hRatio = this.Height / (double)partHeight;
            int pWidth;
            int pHeight;
            // Same rule as InitChartSize: the smaller ratio wins, so the part fits inside the form
            // on both axes.
            if (wRatio > hRatio)
            {
                pWidth = Convert.ToInt32(partWidth * hRatio);
                pHeight = this.Height;
            }
            else
            {
                pWidth = this.Width;
                pHeight = Convert.ToInt32(partHeight * wRatio);
            }
            // pWidth/partWidth is screen pixels per image pixel; multiplying by the whole image's
            // size gives the chart size at that zoom.
            int realWidth = (int)Math.Round(pWidth * initImageWidth / partWidth, 0);//按原始尺寸进行伸缩
            int realHeight = (int)Math.Round(pHeight * initImageHeight / partHeight, 0);
            chart1.Width = realWidth;
            chart1.Height = realHeight;
            // For 90 and 270 the start coordinates are passed in swapped order, because the
            // location helpers measure offsets along the rotated axes. Any other rotateType leaves
            // the chart where it was.
            if (this.rotateType == RotateFlipType.RotateNoneFlipNone)
            {
                SetRotateNoneLocation(pWidth, pHeight, partWidth, partHeight, startX, startY);
            }
            else if (this.rotateType == RotateFlipType.Rotate90FlipNone)
            {
                SetRotate90Location(pWidth, pHeight, partWidth, partHeight, startY, startX);
            }
            else if (rotateType == RotateFlipType.Rotate180FlipNone)
            {
                SetRotate180Location(pWidth, pHeight, partWidth, partHeight, startX, startY);
            }
            else if (rotateType == RotateFlipType.Rotate270FlipNone)
            {
                SetRotate270Location(pWidth, pHeight, partWidth, partHeight, startY, startX);
            }
        }

        /// <summary>
        /// 设置背景图片
        /// </summary>
        /// <param name="path"></param>
        /// <param name="flag">0 旋转 1初始化 2放大</param>
        private void SetBackImage(string path, int flag = 0)
        {
            // Flag 0 (used by RotateFlip) only swaps the picture and keeps the strokes, the
            // unrotated source and its size. Flags 1 and 2 start over with a new source image and
            // no strokes. Flag 2 fits to the form width and pins the chart to the top-left; flags
            // 0 and 1 fit and centre. A missing file returns at once with nothing changed.
            try
            {
                if (!System.IO.File.Exists(path))
                {
                    return;
                }

                // The chart area is rebuilt each time, so its background and axes start fresh for
                // the new image.
                DisposeChartArea();
                InitChartArea();

                // The file is opened only to read its pixel size, then released; the chart area
                // loads the background from the path itself.
                Image image = Image.FromFile(path);
                initImageWidth = image.Width;
                initImageHeight = image.Height;
                image.Dispose();
                image = null;
                //重新显示新上传的图片无轨迹
                if (flag == 1 || flag == 2)
                {
                    backImagePath = path;
                    imageWidth = initImageWidth;
                    imageHeight = initImageHeight;
                    // -99 clears every series and every SeriesBack record.
                    RemoSeriesLine(-99);
                }
                imagePath = path;
                var area = chart1.ChartAreas.FirstOrDefault();
                if (area != null)
                {
                    area.BackImage = path;
                    area.BackImageWrapMode = ChartImageWrapMode.Scaled;
                    // Paths containing ".tongji" get a light gray area color behind the image.
                    if (path.Contains(".tongji"))
                        area.BackColor = Color.LightGray;
                }
                if (flag != 2)
                {
                    InitChartSize();
                    InitChartPosition();
                }
                else //放大
                {
                    ZoomWidth();
                    //移动位置
                    chart1.Location = new Point(0, 0);
                }

                // Must come after initImageWidth and initImageHeight are updated, because it
                // copies them into the axis maxima.
                InitChartAreaPoint();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 放大/缩小图片后居中显示
        /// </summary>
        /// <param name="scale"></param>
        private void ZoomImage(float scale)
        {
            // Scales from the fitted size, not from the current size, then centres: fitted
            // 1000x500 at scale 1.5 gives 1500x750 at (-250, 25) on a 1000x800 form.
            this.chart1.Width = Convert.ToInt32(Math.Round(initChartWidth * scale, 0));
            this.chart1.Height = Convert.ToInt32(Math.Round(initChartHeight * scale, 0));
            InitChartPosition();
        }

        /// <summary>
        /// 根据x,y轴偏移量相对窗体的百分比移动图片
        /// </summary>
        /// <param name="xDistance">横坐标偏移量  占窗体宽的百分比 </param>
        /// <param name="yDistance">纵坐标偏移量  占窗体高的百分比 </param>
        private void MoveImage(float xDistance, float yDistance)
        {
            // Distances are fractions of the form size. On an axis where the chart fits (centre
            // offset > 0) it stays centred. Where it overhangs, the offset is the centre plus the
            // distance, snapped to an edge when it would move too far. Form 1000 and chart 1500
            // give def_moveX = -250: 0.1 moves it to -150, 0.4 snaps to 0 (left edges aligned),
            // and -0.4 snaps to -500, where the right edges align.
            xDistance = xDistance * this.Width;
            yDistance = yDistance * this.Height;
            var def_moveX = Convert.ToInt32(Math.Round((Width - chart1.Width) / 2.0, 0));
            var def_moveY = Convert.ToInt32(Math.Round((Height - chart1.Height) / 2.0, 0));

            var moveX = Convert.ToInt32(Math.Round(def_moveX + xDistance, 0));
            var moveY = Convert.ToInt32(Math.Round(def_moveY + yDistance, 0));
            //以中轴为起始位置
            if (def_moveX > 0)
            {
                moveX = def_moveX;
            }
            // With a centre offset of exactly 0 neither this rule nor the edge snap below applies,
            // so the distance is used as is.
            if (def_moveY > 0)
            {
                moveY = def_moveY;
            }

            if (def_moveX < 0 && Math.Abs(xDistance) > Math.Abs(def_moveX))
            {
                moveX = xDistance > 0 ? 0 : 2 * def_moveX;
            }

            if (def_moveY < 0 && Math.Abs(yDistance) > Math.Abs(def_moveY))
            {
                moveY = yDistance > 0 ? 0 : 2 * def_moveY;
            }
            this.chart1.Location = new Point(moveX, moveY);
        }

        /// <summary>
        /// 获取指定轨迹样式
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private Series GetSeriesStyle(int i, Pen pen, SeriesChartType lineType)
        {
            // Looks up a series by its id. An existing one is returned unchanged with Tag 1, so a
            // later pen or chart type does not restyle it. A new one gets Tag 0 and the pen's
            // width and color, but is not yet added to the chart; each Draw method adds it only
            // when Tag is 0.
            Console.WriteLine("===当前画笔ID:" + i);
            var name = i.ToString();
            var series = chart1.Series.FindByName(name);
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
            //线的样式
            series.ChartType = lineType;
            series.BorderWidth = Convert.ToInt32(pen.Width);
            series.IsVisibleInLegend = false;
            series.Color = pen.Color; ;
            return series;
        }

        /// <summary>
        ///图表画图:曲线
        /// </summary>
        /// <param name="pointsList"></param>
        private void DrawSeriesCurve(int number, Pen pen, SPoint[] points)
        {
            // Needs at least one point, and appends rather than replacing, so repeated calls with
            // the same id extend one spline. Each stored point is mapped from the unrotated frame
            // to the current rotation before it is plotted.
            if (points == null || points.Count() < 1) return;
            var series = GetSeriesStyle(number, pen, SeriesChartType.Spline);
            float x, y;
            foreach (var item in points)
            {
                x = item.x;
                y = item.y;
                GetAbsolutePoint(ref x, ref y);
                series.Points.AddXY(x, y);
            }
            if ((int)series.Tag == 0)
            {
                this.chart1.Series.Add(series);
            }
            Console.WriteLine("------0当前点:" + series.Points.Count);
        }

        /// <summary>
        ///图表画图:直线
        /// </summary>
        /// <param name="pointsList"></param>
        private void DrawSeriesLine(int number, Pen pen, SPoint[] points)
        {
            // Needs at least two points. It clears the series first, so every call redraws the
            // whole polyline from the given points.
            if (points == null || points.Count() < 2) return;
            var series = GetSeriesStyle(number, pen, SeriesChartType.Line);
            series.Points.Clear();
            float sx = 0, sy = 0;
            foreach (var item in points)
            {
                sx = item.x;
                sy = item.y;
                GetAbsolutePoint(ref sx, ref sy);
                series.Points.AddXY(sx, sy);
            }
            if ((int)series.Tag == 0)
            {
                this.chart1.Series.Add(series);
            }
        }

        /// <summary>
        ///图表画图:虚线
        /// </summary>
        /// <param name="pointsList"></param>
        private void DrawDashLine(int number, Pen pen, SPoint[] points)
        {
            // Like DrawSeriesLine but with a dashed border, and the dash style is set even on a
            // series that already exists.
            if (points == null || points.Count() < 2) return;
            var series = GetSeriesStyle(number, pen, SeriesChartType.Line);
            series.BorderDashStyle = ChartDashStyle.Dash;
            series.Points.Clear();
            float sx = 0, sy = 0;
            foreach (var item in points)
            {
                sx = item.x;
                sy = item.y;
                GetAbsolutePoint(ref sx, ref sy);
                series.Points.AddXY(sx, sy);
            }
            if ((int)series.Tag == 0)
            {
                this.chart1.Series.Add(series);
            }
        }

        /// <summary>
        /// 绘制圆形
        /// </summary>
        /// <param name="number"></param>
        /// <param name="points"></param>
        private void DrawSeriesCircle(int number, Pen pen, SPoint[] points)
        {
            // Needs two points and treats them as opposite corners of a bounding rectangle. The
            // points MathHelper.CircularPoint returns for that rectangle replace the series. The
            // SeriesBack record is kept here rather than through RecordPoint, and its pen and type
            // are fixed when it is first created.
            if (points == null || points.Count() < 2) return;
            var series = GetSeriesStyle(number, pen, SeriesChartType.Spline);
            series.Points.Clear();

            var backSeries = SeriesBack.Find(p => p.Number == number);
            if (backSeries == null)
            {
                backSeries = new SeriesObj
                {
                    Number = number,
                    pen = pen,
                    LineType = 0,
                    DrawType = SeriesObj.DrawTypeEnum.Circle
                };
                SeriesBack.Add(backSeries);
            }
            backSeries.Series = points.ToList();

            float sx = points[0].x, sy = points[0].y;
            float ex = points[1].x, ey = points[1].y;
            GetAbsolutePoint(ref sx, ref sy);
            GetAbsolutePoint(ref ex, ref ey);

            // After rotation mapping the second corner can land left of or above the first, so
            // width and height can be negative.
            int width = Convert.ToInt32(ex - sx);
            int height = Convert.ToInt32(ey - sy);
            var dots_circular = MathHelper.CircularPoint(new Rectangle((int)sx, (int)sy, width, height));
            foreach (double[] dot in dots_circular)
            {
                var dx = dot[0];
                var dy = dot[1];
                series.Points.AddXY(dx, dy);
            }

            if ((int)series.Tag == 0)
            {
                this.chart1.Series.Add(series);
            }
        }

        /// <summary>
        /// 橡皮擦 -99 是当前页已有轨迹全部删除 否则 删除画笔
        /// </summary>
        /// <param name="i"></param>
        private void RemoSeriesLine(int i)
        {
            // -99 clears every series and record. Otherwise the series named by the id and its
            // record are removed, and an unknown id changes nothing. After -99 the lookups below
            // still run and find nothing.
            if (-99 == i)
            {
                if (chart1.Series != null)
                {
                    chart1.Series.Clear();
                    SeriesBack.Clear();
                }
            }
            var series = chart1.Series.FindByName(i.ToString());
            if (series != null)
            {
                chart1.Series.Remove(series);
            }

            var find_index = SeriesBack.FindIndex(p => p.Number == i);
            if (find_index >= 0)
            {
                SeriesBack.RemoveAt(find_index);
            }
        }

        /// <summary>
        /// 画点时计算绝对点
        /// </summary>
        /// <param name="point"></param>
        private void GetAbsolutePoint(ref float x, ref float y)
        {
            // Maps a point from the unrotated frame to the rotated image, where RotateFlipType
            // turns clockwise. Image 400x300 rotated 90: (10, 20) becomes (300-20, 10) = (280,
            // 10), inside the rotated 300x400 image. 180 mirrors both axes, and 270 gives (20,
            // 400-10) = (20, 390).
            if (rotateType == RotateFlipType.Rotate90FlipNone)
            {
                float tempx = x;
                x = imageHeight - y;
                y = tempx;
            }
            else if (rotateType == RotateFlipType.Rotate180FlipNone)
            {
                x = imageWidth - x;
                y = imageHeight - y;
            }
            else if (rotateType == RotateFlipType.Rotate270FlipNone)
            {
                float tempx = x;
                x = y;
                y = imageWidth - tempx;
            }
        }

        /// <summary>
        /// 画点时计算绝对点
        /// </summary>
        /// <param name="point"></param>
        private void GetAbsolutePoint2(ref float x, ref float y)
        {
            // Inverse of GetAbsolutePoint: maps a point on the displayed rotated image back to the
            // unrotated frame. Image 400x300 rotated 90: (280, 10) becomes (10, 300-280) = (10,
            // 20). 180 is its own inverse.
            float t1x, t1y;
            if (rotateType == RotateFlipType.Rotate90FlipNone)
            {
                t1x = x;
                t1y = y;
                x = t1y;
                y = imageHeight - t1x;
            }
            else if (rotateType == RotateFlipType.Rotate180FlipNone)
            {
                x = imageWidth - x;
                y = imageHeight - y;
            }
            else if (rotateType == RotateFlipType.Rotate270FlipNone)
            {
                t1x = x;
                t1y = y;
                x = imageWidth - t1y;
                y = t1x;
            }
        }

        /// <summary>
        /// Same mapping as the float GetAbsolutePoint, for double coordinates.
        /// </summary>
        private void GetAbsolutePoint(ref double x, ref double y)
        {
            if (rotateType == RotateFlipType.Rotate90FlipNone)
            {
                double tempx = x;
                x = imageHeight - y;
                y = tempx;
            }
            else if (rotateType == RotateFlipType.Rotate180FlipNone)
            {
                x = imageWidth - x;
                y = imageHeight - y;
            }
            else if (rotateType == RotateFlipType.Rotate270FlipNone)
            {
                double tempx = x;
                x = y;
                y = imageWidth - tempx;
            }
        }

        /// <summary>
        /// 颜色需要转换
        /// </summary>
        /// <param name="width"></param>
        /// <param name="color"></param>
        /// <returns></returns>
        private Pen GetPen(int width, string color)
        {
            // Starts as red, width 4. A width of 0 or 1 keeps 4, and an empty color keeps red.
            // ColorTranslator.FromHtml parses the color, and a parse failure is caught, leaving
            // red: GetPen(1, "") gives red at width 4.
            Pen returnVal = new Pen(Color.Red, 4);
            try
            {
                if (width > 1)
                {
                    returnVal.Width = width;
                }
                if (!string.IsNullOrEmpty(color))
                {
                    returnVal.Color = ColorTranslator.FromHtml(color);
                }
            }
            catch (Exception ex)
            {
            }
            return returnVal;
        }

        /// <summary>
        /// 记录画点
        /// </summary>
        /// <param name="points"></param>
        private void RecordPoint(int number, Pen pen, SPoint[] points, SeriesObj.DrawTypeEnum drawType)
        {
            // Curve records collect points across calls, while line and dash records have their
            // points replaced when at least two arrive. The pen and draw type are taken only when
            // the record is created, so later calls with the same number keep the first ones.
            var backSeries = SeriesBack.Find(p => p.Number == number);
            if (backSeries == null)
            {
                backSeries = new SeriesObj
                {
                    Number = number,
                    pen = pen,
                    LineType = 0,
                    DrawType = drawType
                };
                SeriesBack.Add(backSeries);
            }
            if (drawType == SeriesObj.DrawTypeEnum.Curve)
            {
                backSeries.Series.AddRange(points);
            }
            else
            {
                if (points != null && points.Count() >= 2)
                {
                    backSeries.Series = points.ToList();
                }
            }
        }

        /// <summary>
        /// 图片旋转
        /// </summary>
        /// <param name="type"></param>
        private void RotateFlip(RotateFlipType type)
        {
            // The same rotation as now does nothing. The rotated copy is made from backImagePath
            // only when its file does not exist, and is reused later. For no rotation the source
            // file itself is used.
            lock (_rotateLock)
            {
                if (type == rotateType)
                {
                    return;
                }
                // Set before SetBackImage and the redraw, so GetAbsolutePoint maps the stored
                // strokes for the new rotation.
                rotateType = type;
                //获取当前文件名，并将文件名替换,如果文件存在直接使用 
                string filePath = Path.GetDirectoryName(this.imagePath) + "//" + type.ToString() + "_" + Path.GetFileName(this.imagePath);
                if (RotateFlipType.RotateNoneFlipNone == type)
                {
                    filePath = this.backImagePath;
                }
                if (!File.Exists(filePath))
                {
                    Bitmap temp = new Bitmap(this.backImagePath);
                    temp.RotateFlip(type);
                    temp.Save(filePath);
                    temp.Dispose();
                }
                // Cleared first because the Draw methods reuse series by name, and DrawSeriesCurve
                // would otherwise append the remapped points to the old ones.
                chart1.Series.Clear();
                // Flag 0 keeps SeriesBack and the unrotated size, so the loop below can redraw
                // every stroke on the new background.
                SetBackImage(filePath);
                foreach (var item in SeriesBack)
                {
                    switch (item.DrawType)
                    {
                        case SeriesObj.DrawTypeEnum.Curve:
                            DrawSeriesCurve(item.Number, item.pen, item.Series.ToArray());
                            break;

                        case SeriesObj.DrawTypeEnum.Line:
                            DrawSeriesLine(item.Number, item.pen, item.Series.ToArray());
                            break;

                        case SeriesObj.DrawTypeEnum.Circle:
                            DrawSeriesCircle(item.Number, item.pen, item.Series.ToArray());
                            break;

                        case SeriesObj.DrawTypeEnum.Dash:
                            DrawDashLine(item.Number, item.pen, item.Series.ToArray());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 根据旋转类型获取turex任意角坐标
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        private void GetRotateXY(ref float x, ref float y)
        {
            // A 90 or 270 rotation swaps the axes, so the two values trade places; 0 and 180 leave
            // them as they are.
            if (rotateType == RotateFlipType.Rotate90FlipNone || rotateType == RotateFlipType.Rotate270FlipNone)
            {
                float tempx = x;
                x = y;
                y = tempx;
            }
        }

        /// <summary>
        /// 设置位置
        /// </summary>
        /// <param name="pWidth">局部显示宽</param>
        /// <param name="pHeight">局部显示高</param>
        /// <param name="partWidth">返回局部宽</param>
        /// <param name="partHeight">返回局部高</param>
        /// <param name="startX"></param>
        /// <param name="startY"></param>
        private void SetRotateNoneLocation(int pWidth, int pHeight, float partWidth, float partHeight, float startX, float startY)
        {
            // pWidth/partWidth is screen pixels per image pixel, so minus startX times that brings
            // the part's left edge to 0, and adding half the spare form width centres it. An axis
            // where the chart overhangs is clamped so no gap shows, with the offset between form
            // size minus chart size and 0; an axis where it fits is centred. Example from
            // ShowPartImage: y = 0 + (800-500)/2 = 150, chart height 2000 > 800, so it clamps to
            // 0.
            int x = 0, y = 0;
            x = -(int)Math.Round(pWidth * Math.Abs(startX) / partWidth, 0);
            x += (Width - pWidth) / 2;
            y = -(int)Math.Round(pHeight * Math.Abs(startY) / partHeight, 0);
            y += (Height - pHeight) / 2;
            if (chart1.Width > this.Width)
            {
                x = chart1.Width - Math.Abs(x) < this.Width ? this.Width - chart1.Width : x;
                x = x > 0 ? 0 : x;
            }
            else
            {
                x = (Width - chart1.Width) / 2;
            }

            if (chart1.Height > this.Height)
            {
                y = chart1.Height - Math.Abs(y) < this.Height ? this.Height - chart1.Height : y;
                y = y > 0 ? 0 : y;
            }
            else
            {
                y = (Height - chart1.Height) / 2;
            }
            chart1.Location = new Point(x, y);
        }

        /// <summary>
        /// 90度时获取局部图片
        /// </summary>
        /// <param name="partWidth"></param>
        /// <param name="partHeight"></param>
        private void SetRotate90Location(int pWidth, int pHeight, float partWidth, float partHeight, float startX, float startY)
        {
            // Same placement as SetRotateNoneLocation, but the horizontal offset is measured from
            // the image's far edge (initImageWidth - startX). The startX received here is the
            // caller's startY.
            int x = 0, y = 0;
            x = -(int)Math.Round(pWidth * Math.Abs(initImageWidth - startX) / partWidth, 0);
            x += (Width - pWidth) / 2;
            y = -(int)Math.Round(pHeight * Math.Abs(startY) / partHeight, 0);
            y += (Height - pHeight) / 2;
            if (chart1.Width > this.Width)
            {
                x = chart1.Width - Math.Abs(x) < this.Width ? this.Width - chart1.Width : x;
                x = x > 0 ? 0 : x;
            }
            else
            {
                x = (Width - chart1.Width) / 2;
            }

            if (chart1.Height > this.Height)
            {
                y = chart1.Height - Math.Abs(y) < this.Height ? this.Height - chart1.Height : y;
                y = y > 0 ? 0 : y;
            }
            else
            {
                y = (Height - chart1.Height) / 2;
            }
            chart1.Location = new Point(x, y);
        }

        /// <summary>
        /// 180度时获取局部图片
        /// </summary>
        /// <param name="partWidth"></param>
        /// <param name="partHeight"></param>
        private void SetRotate180Location(int pWidth, int pHeight, float partWidth, float partHeight, float startX, float startY)
        {
            // Both offsets are measured from the far edges, since a 180 rotation mirrors both
            // axes.
            int x = 0, y = 0;
            x = -(int)Math.Round(pWidth * Math.Abs(initImageWidth - startX) / partWidth, 0);
            x += (Width - pWidth) / 2;
            y = -(int)Math.Round(pHeight * Math.Abs(initImageHeight - startY) / partHeight, 0);
            y += (Height - pHeight) / 2;
            if (chart1.Width > this.Width)
            {
                x = chart1.Width - Math.Abs(x) < this.Width ? this.Width - chart1.Width : x;
                x = x > 0 ? 0 : x;
            }
            else
            {
                x = (Width - chart1.Width) / 2;
            }

            if (chart1.Height > this.Height)
            {
                y = chart1.Height - Math.Abs(y) < this.Height ? this.Height - chart1.Height : y;
                y = y > 0 ? 0 : y;
            }
            else
            {
                y = (Height - chart1.Height) / 2;
            }
            chart1.Location = new Point(x, y);
        }

        /// <summary>
        /// 270度时获取局部图片
        /// </summary>
        /// <param name="partWidth"></param>
        /// <param name="partHeight"></param>
        private void SetRotate270Location(int pWidth, int pHeight, float partWidth, float partHeight, float startX, float startY)
        {
            // Only the vertical offset is measured from the far edge (initImageHeight - startY);
            // as with 90, the caller passes its coordinates swapped.
            int x = 0, y = 0;
            x = -(int)Math.Round(pWidth * Math.Abs(startX) / partWidth, 0);
            x += (Width - pWidth) / 2;
            y = -(int)Math.Round(pHeight * Math.Abs(initImageHeight - startY) / partHeight, 0);
            y += (Height - pHeight) / 2;
            if (chart1.Width > this.Width)
            {
                x = chart1.Width - Math.Abs(x) < this.Width ? this.Width - chart1.Width : x;
                x = x > 0 ? 0 : x;
            }
            else
            {
                x = (Width - chart1.Width) / 2;
            }

            if (chart1.Height > this.Height)
            {
                y = chart1.Height - Math.Abs(y) < this.Height ? this.Height - chart1.Height : y;
                y = y > 0 ? 0 : y;
            }
            else
            {
                y = (Height - chart1.Height) / 2;
            }
            chart1.Location = new Point(x, y);
        }

        /// <summary>
        /// 将chart图的点，转化为图片上的点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        private SPoint ChartPointToImagePoint(int x, int y)
        {
            // Divides by chart pixels per image pixel. A chart of 4000x2000 showing a 2000x1000
            // image has ratio 2, so mouse point (300, 100) becomes (150, 50). The result is in the
            // displayed, possibly rotated, image's frame, because initImageWidth and
            // initImageHeight are that image's size.
            double wRatio = chart1.Width / (double)initImageWidth;
            double hRatio = chart1.Height / (double)initImageHeight;
            return new SPoint((float)(x / wRatio), (float)(y / hRatio));
        }

        /// <summary>
        /// 播放gif图片，适应窗体大小显示
        /// </summary>
        /// <param name="path"></param>
        private void PlayAnimate(string path)
        {
            // Shows an animated image in a WebBrowser named "WebImage" that fills the form and
            // sits in front of the chart. The control is created once and reused. The image width
            // fits the form using the smaller ratio, minus 3 percent: form 1000x800 and image
            // 500x500 give 800, then 776.
            double width = 0;
            Image image = Image.FromFile(path);
            double wRatio = this.Width / (double)image.Width;
            double hRatio = this.Height / (double)image.Height;
            if (wRatio > hRatio)
            {
                width = image.Width * hRatio;
            }
            else
            {
                width = image.Width * wRatio;
            }
            width = width - width * 0.03;

            string html_str = string.Format("<div style='text-align:center'><img src='{0}' width='{1}'></div>", path, width);
            WebBrowser web;
            if (!this.Controls.ContainsKey("WebImage"))
            {
                web = new WebBrowser();
                web.Name = "WebImage";
                web.Dock = DockStyle.Fill;
                this.Controls.Add(web);
            }
            else
            {
                web = this.Controls["WebImage"] as WebBrowser;
            }
            web.DocumentText = html_str;
            web.BringToFront();
        }

        /// <summary>
        /// Moves up by length pixels, but stops where the chart's bottom edge meets the form's
        /// bottom. Form 800 and chart 2000: from -1250 the check gives 750 &lt; 800, so positionY
        /// becomes -1200. X comes from the chart's current location.
        /// </summary>
        private void MoveUp(int length)
        {
            positionY = positionY - length;
            if (Math.Abs(chart1.Height + positionY) < this.Height)
            {
                positionY = this.Height - chart1.Height;
            }
            positionX = chart1.Location.X;
            chart1.Location = new Point(positionX, positionY);
        }

        /// <summary>
        /// Moves down and stops at 0, where the chart's top edge meets the form's top.
        /// </summary>
        private void MoveDown(int length)
        {
            positionY = positionY + length;
            if (positionY > 0)
            {
                positionY = 0;
            }
            positionX = chart1.Location.X;
            chart1.Location = new Point(positionX, positionY);
        }

        /// <summary>
        /// Moves left, but stops where the chart's right edge meets the form's right edge (form
        /// width minus chart width).
        /// </summary>
        private void MoveLeft(int length)
        {
            positionX = positionX - length;
            if (Math.Abs(chart1.Width + positionX) < this.Width)
            {
                positionX = this.Width - chart1.Width;
            }
            positionY = chart1.Location.Y;
            chart1.Location = new Point(positionX, positionY);
        }

        /// <summary>
        /// Moves right and stops at 0, where the chart's left edge meets the form's left.
        /// </summary>
        private void MoveRight(int length)
        {
            positionX = positionX + length;
            if (positionX > 0)
            {
                positionX = 0;
            }
            positionY = chart1.Location.Y;
            chart1.Location = new Point(positionX, positionY);
        }

        /// <summary>
        /// 按窗体宽度放大图片
        /// </summary>
        private void ZoomWidth()
        {
            // Fits only to the form width and scales the height to keep the aspect ratio, so a
            // tall image is taller than the form and is panned with MoveUp and MoveDown.
            var wRatio = this.Width / (double)initImageWidth;
            int width = this.Width;
            int height = Convert.ToInt32(initImageHeight * wRatio);
            chart1.Width = width;
            chart1.Height = height;
        }

        #endregion [ Common Methods ]

        #region [ Auxiliaries ]

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            // Both paths are made absolute; an empty base means the current directory. The root
            // gets a trailing separator, so base "files" does not match "files2/a.png". The match
            // ignores case, and any exception from path resolution returns false.
            try
            {
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 释放ChartArea
        /// </summary>
        private void DisposeChartArea()
        {
            // Only the first area is disposed and it stays in the collection; InitChartArea clears
            // the collection right after, in SetBackImage.
            try
            {
                if (chart1 == null || chart1.ChartAreas == null)
                {
                    return;
                }
                var areas = chart1.ChartAreas.FirstOrDefault();
                if (areas != null)
                {
                    areas.Dispose();
                    areas = null;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        #endregion [ Auxiliaries ]

        #endregion [ Methods ]

        #region IEventHandler实现接口

        /// <summary>
        /// flag selects the command and data must be the matching model type: 0 ImageOpen, 1
        /// ImageZoom, 2 ImageDraw, 3 ImageQuestion. Any other flag does nothing.
        /// </summary>
        public void Execute(int flag, object data)  //创建画布
        {
            // While a gif is showing, only an open command (flag 0) is accepted; zoom, draw and
            // pan commands are ignored until a still image is opened.
            if (flag != 0 && PictureFlag) //只有第0项播放完成了后，才能进行其他点的操作
            {
                return;
            }

            if (flag == 0)//文件打开
            {
                var image = data as ImageOpen;
                // image.name is the local file path. A missing file, or the file already shown, is
                // ignored.
                if (!File.Exists(image.name))
                {
                    return;
                }
                if (this.Fullname == image.name)
                {
                    return;
                }
                DocuementName = Path.GetFileName(image.fileName);
                this.Fullname = image.name;

                // Reset before SetBackImage, so a new image always starts unrotated and its
                // strokes map with no rotation.
                rotateType = RotateFlipType.RotateNoneFlipNone;
                if (Path.GetExtension(image.name).Equals(".gif", StringComparison.CurrentCultureIgnoreCase))
                {
                    PlayAnimate(image.name);
                    this.PictureFlag = true;
                }
                else
                {
                    // The browser from an earlier gif is removed so it no longer covers the chart.
                    if (this.Controls.ContainsKey("WebImage"))
                    {
                        this.Controls["WebImage"].Dispose();
                        this.Controls.RemoveByKey("WebImage");
                    }
                    SetBackImage(image.name, 1);
                    this.PictureFlag = false;
                }

                // The old label is removed before a new one is made, so each open leaves one label
                // on the chart.
                if (mNameLabel != null)
                {
                    this.chart1.Controls.Remove(mNameLabel);
                }

                mNameLabel = new System.Windows.Forms.Label();
                mNameLabel.BackColor = System.Drawing.Color.FromArgb(100, 0, 0, 0);
                mNameLabel.ForeColor = System.Drawing.Color.White;
                mNameLabel.AutoSize = true;
                mNameLabel.Font = new System.Drawing.Font("微软雅黑", 24F);
                //设置label名称
                mNameLabel.Text = image.studentName;
                this.chart1.Controls.Add(this.mNameLabel);
                // Placed in the top-right corner; chart1_SizeChanged keeps it there when the chart
                // is resized.
                this.mNameLabel.Location = new System.Drawing.Point(this.chart1.Width - mNameLabel.Width, 0);

                // AnnotationManager gets the page's path, file name and types, and later
                // AddImageDraw calls are recorded against it.
                AnnotationManager.Instance.SetImagePage(image.name, image.fileName, image.types);
                return;
            }
            if (flag == 1)//图片缩放
            {
                var image = data as ImageZoom;
                if (image.cmd == (int)ImageZoomCodeEnum.Zoom)//缩放图片
                {
                    ZoomImage(image.multiple);
                    // At a multiple of exactly 1 the image stays centred; only other values apply
                    // the x and y offsets.
                    if (image.multiple != 1.0f)//放大时，可以拖动图片
                    {
                        MoveImage(image.x, image.y);
                    }
                    return;
                }
                if (image.cmd == (int)ImageZoomCodeEnum.Move)//移动
                {
                    MoveImage(image.x, image.y);
                    return;
                }
                if (image.cmd == (int)ImageZoomCodeEnum.Rotate) //旋转
                {
                    // Codes 0, 1, 2 and 3 select none, 270, 180 and 90, the inverse of
                    // RotateFlipTypeToInt; other codes do nothing.
                    if (image.rotate == 0)
                    {
                        RotateFlip(RotateFlipType.RotateNoneFlipNone);
                        return;
                    }
                    if (image.rotate == 1)
                    {
                        RotateFlip(RotateFlipType.Rotate270FlipNone);
                        return;
                    }
                    if (image.rotate == 2)
                    {
                        RotateFlip(RotateFlipType.Rotate180FlipNone);
                        return;
                    }
                    if (image.rotate == 3)
                    {
                        RotateFlip(RotateFlipType.Rotate90FlipNone);
                        return;
                    }
                }
                if (image.cmd == (int)ImageZoomCodeEnum.Reset)//还原
                {
                    // If the rotation is already none, RotateFlip returns without reloading, so
                    // only the zoom is undone.
                    ZoomImage(1);
                    RotateFlip(RotateFlipType.RotateNoneFlipNone);
                    return;
                }
                if (image.cmd == (int)ImageZoomCodeEnum.Clear)
                {
                    // Strokes are removed first, so the RotateFlip below has none to redraw.
                    RemoSeriesLine(-99);
                    ZoomImage(1);
                    RotateFlip(RotateFlipType.RotateNoneFlipNone);
                    return;
                }

                if (image.cmd == (int)ImageZoomCodeEnum.Amplify)//局部图片
                {
                    // Passes the corners of the rectangle to show, in image coordinates.
                    ShowPartImage(image.ulX, image.ulY, image.lrX, image.lrY);
                    return;
                }

                if (image.cmd == (int)ImageZoomCodeEnum.Playback)//局部还原
                {
                    // Same steps as Reset.
                    ZoomImage(1);
                    RotateFlip(RotateFlipType.RotateNoneFlipNone);
                    return;
                }
            }
            if (flag == 2) //画图
            {
                var image = data as ImageDraw;
                if (image.cmd == (int)ImageDrawCodeEnum.Draw)
                {
                    // A Draw command appends its points to the curve with the same id, so a stroke
                    // can arrive in several pieces.
                    Pen pen = GetPen(image.width, image.Color);
                    DrawSeriesCurve(image.id, pen, image.points);
                    //记录数据
                    RecordPoint(image.id, pen, image.points, SeriesObj.DrawTypeEnum.Curve);
                    return;
                }
                if (image.cmd == (int)ImageDrawCodeEnum.EraseLine) //对某一轨迹的删除
                {
                    RemoSeriesLine(image.id);
                    return;
                }
                // EraseAll and ClearScreen both remove every stroke.
                if (image.cmd == (int)ImageDrawCodeEnum.EraseAll || image.cmd == (int)ImageDrawCodeEnum.ClearScreen)   //清除所有
                {
                    RemoSeriesLine(-99);
                    return;
                }
                if (image.cmd == (int)ImageDrawCodeEnum.Line)
                {
                    Pen pen = GetPen(image.width, image.Color);
                    DrawSeriesLine(image.id, pen, image.points);
                    //记录数据
                    RecordPoint(image.id, pen, image.points, SeriesObj.DrawTypeEnum.Line);
                    return;
                }
                if (image.cmd == (int)ImageDrawCodeEnum.Circle)
                {
                    Pen pen = GetPen(image.width, image.Color);
                    // No RecordPoint here, because DrawSeriesCircle keeps its own SeriesBack
                    // record.
                    DrawSeriesCircle(image.id, pen, image.points);
                    return;
                }
                if (image.cmd == (int)ImageDrawCodeEnum.Dash)
                {
                    Pen pen = GetPen(image.width, image.Color);
                    DrawDashLine(image.id, pen, image.points);
                    //记录数据
                    RecordPoint(image.id, pen, image.points, SeriesObj.DrawTypeEnum.Dash);
                    return;
                }
            }
            if (flag == 3) //切换页面
            {
                var image = data as ImageQuestion;
                // A step of 0 means the default of 50 pixels per pan.
                if (image.move == 0)
                {
                    image.move = 50;
                }
                // Loads an uploaded image at full width, pinned to the top-left, with its strokes
                // cleared and the pan offsets reset. Fullname changes but DocuementName does not.
                if (image.cmd == 0)
                {
                    positionX = positionY = 0;
                    string filepath = Path.Combine(K12FilePathConstants.UploadFilePath, image.name);
                    // A name whose resolved path is outside the upload folder, such as one with
                    // ".." segments or a rooted path, is ignored.
                    if (!IsInsideFolder(K12FilePathConstants.UploadFilePath, filepath))
                    {
                        return;
                    }
                    Fullname = filepath;
                    rotateType = RotateFlipType.RotateNoneFlipNone;
                    SetBackImage(filepath, 2);
                    return;
                }
                if (image.cmd == 1)//上移
                {
                    MoveUp(image.move);
                    return;
                }
                if (image.cmd == 2)//下移
                {
                    MoveDown(image.move);
                    return;
                }
                if (image.cmd == 3)//左移
                {
                    MoveLeft(image.move);
                    return;
                }
                if (image.cmd == 4)//右移
                {
                    MoveRight(image.move);
                    return;
                }
            }
        }
        #endregion IEventHandler实现接口

        /// <summary>
        /// Turns local mouse drawing on or off.
        /// </summary>
        public DrawPenStatusChangedEventModel EventHandle(DrawPenStatusChangedEventModel evt)
        {
            canPaint = evt.IsDrawing;
            return evt;
        }

        /// <summary>
        /// Only image-page events change the pen, and the new pen is always 4 wide.
        /// </summary>
        public ImagePenColorChangedEventModel EventHandle(ImagePenColorChangedEventModel evt)
        {
            if (evt.Flag != PageType.IMAGE)
                return evt;

            mLastPaintPen = new Pen(evt.PenColor, 4);

            return evt;
        }

        #region 图片的清除和重做

        /// <summary>
        /// 撤销一次
        /// </summary>
        public List<DocumentImageDrawModel> RedoDraw()
        {
            // Removes the series whose id equals the current series count: with "1", "2" and "3"
            // present, "3" is removed. An EraseLine command for that id is reported to
            // AnnotationManager and returned for the caller to send. With no series an empty list
            // is returned, and an exception returns whatever was built so far.
            List<DocumentImageDrawModel> points = new List<DocumentImageDrawModel>();
            try
            {
                if (this.chart1.Series.Count <= 0)
                {
                    return points;
                }
                int removeId = this.chart1.Series.Count;
                RemoSeriesLine(removeId);//清除最后一根轨迹

                var drawModel = new DocumentImageDrawModel(new ImageDraw()
                {
                    id = removeId,
                    cmd = (int)ImageDrawCodeEnum.EraseLine
                }, RotateFlipTypeToInt(rotateType));
                AnnotationManager.Instance.AddImageDraw(drawModel, RotateFlipTypeToInt(rotateType));
                points.Add(drawModel);
            }
            catch (Exception ex)
            {
            }
            return points;
        }

        /// <summary>
        /// 全部清空
        /// </summary>
        public List<DocumentImageDrawModel> ClearDraw()
        {
            // Removes every stroke and reports an EraseAll command. Its id is read after the
            // clear, so it is 0. With no series nothing is reported and the list is empty.
            List<DocumentImageDrawModel> points = new List<DocumentImageDrawModel>();
            try
            {
                if (this.chart1.Series.Count <= 0)
                {
                    return points;
                }
                RemoSeriesLine(-99);
                var drawModel = new DocumentImageDrawModel(new ImageDraw()
                {
                    id = this.chart1.Series.Count,
                    cmd = (int)ImageDrawCodeEnum.EraseAll
                }, RotateFlipTypeToInt(rotateType));

                AnnotationManager.Instance.AddImageDraw(drawModel, RotateFlipTypeToInt(rotateType));
                points.Add(drawModel);
            }
            catch (Exception ex)
            {
            }
            return points;
        }

        public void SetCanPaint(bool canPaint)
        {
            this.canPaint = canPaint;
        }

        /// <summary>
        /// Code for the rotation in drawing commands: 270 is 1, 180 is 2, 90 is 3, and any other
        /// value is 0. Execute's rotate codes use the same numbers.
        /// </summary>
        public int RotateFlipTypeToInt(RotateFlipType rotateFlipType)
        {
            int rotateType = 0;
            switch (rotateFlipType)
            {
                case RotateFlipType.Rotate270FlipNone:
                    rotateType = 1;
                    break;

                case RotateFlipType.Rotate180FlipNone:
                    rotateType = 2;
                    break;

                case RotateFlipType.Rotate90FlipNone:
                    rotateType = 3;
                    break;
            }
            return rotateType;
        }

        /// <summary>
        /// The page index comes from Fullname's file name without extension: "12.png" gives 12.
        /// int.TryParse overwrites the initial 1, so a non-numeric name gives 0. The points are
        /// wrapped with the document name, serialized as JSON, packed with PackageHelper and sent;
        /// any exception is dropped.
        /// </summary>
        private void SendImageDrawToTeacher(List<DocumentImageDrawModel> points)
        {
            try
            {
                var pageIndex = 1;
                int.TryParse(Path.GetFileNameWithoutExtension(Fullname), out pageIndex);

                var messageModel = new RequestDrawPointEventModel(this.DocuementName, pageIndex);
                messageModel.points = points;
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(
                    JsonConvert.SerializeObject(new PadBasicModel<RequestDrawPointEventModel>(
                        (int)DocumentFlagEnum.DrawPoints,
                        messageModel))
                    , "26"));
            }
            catch (Exception ex)
            {
            }
        }

        #endregion 图片的清除和重做

        #region 设置以及清除画页面涂鸦画布

        /// <summary>
        /// Clears strokes and records locally only; unlike ClearDraw, nothing is reported to
        /// AnnotationManager.
        /// </summary>
        public void ClearCavcas()
        {
            if (chart1.Series != null)
            {
                chart1.Series.Clear();
                SeriesBack.Clear();
            }
        }

        /// <summary>
        /// The pen is always 4 wide with the given color, which goes through hex so GetPen can
        /// parse it back.
        /// </summary>
        public void SetPen(Color color)
        {
            var colorHex = ColorHelper.GetColorHex(color);
            mLastPaintPen = GetPen(4, colorHex);
        }

        #endregion 设置以及清除画页面涂鸦画布

        /// <summary>
        /// Static, so rotations in every FrmImage instance share this lock and never run at the
        /// same time.
        /// </summary>
        private static object _rotateLock = new object();
    }
}
