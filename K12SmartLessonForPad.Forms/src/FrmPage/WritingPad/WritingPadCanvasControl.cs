/*
 * Draws pen strokes on a control by scaling pad coordinates to pixels. Strokes are kept as a list
 * of point lists so OnPaint can redraw everything, and lastPoint links each new point to the
 * previous one for incremental drawing. Callers feed points through either AddPoint overload; a
 * pressure of 0 or a call to AddPointEnd closes the current stroke, and Clear drops them all.
 * Drawing is marshalled to the UI thread with Invoke, so points may come from other threads.
 */
using K12AlroTixWritingPad.Models;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12SmartLessonForPad.Forms.Manager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.WritingPad
{
    public class WritingPadCanvasControl : UserControl
    {
        private int _width = 21200;
        private int _height = 30100;

        /// <summary>
        /// Every stroke so far; once the control has loaded, the last entry is the list p currently
        /// being filled.
        /// </summary>
        private List<List<Point>> points = new List<List<Point>>();

        private List<Point> p = new List<Point>();
        private Pen curPen = new Pen(Brushes.Black, 2);
        /// <summary>
        /// (0, 0) means there is no previous point, so the next point starts a stroke instead of
        /// drawing a line.
        /// </summary>
        private Point lastPoint;

        private float scaleX;
        private float scaleY;
        private Graphics g;

        private System.ComponentModel.IContainer components = null;

        public WritingPadCanvasControl(string uid, int width, int height) : base()
        {
            InitializeComponent();
            this.Uid = uid;
            _width = width;
            _height = height;

            this.Load += WritingPadCanvasControl_Load;
            this.SizeChanged += WritingPadCanvasControl_SizeChanged;
        }

        private void WritingPadCanvasControl_Load(object sender, EventArgs e)
        {
            // The scale maps pad units to pixels: a 760 by 1080 control over a 21200 by 30100
            // space gives about 0.03585 and 0.03588, so pad point (10600, 15050) lands at (380,
            // 540).
            scaleX = (float)this.Width / _width;
            scaleY = (float)this.Height / _height;
            // The first stroke list is registered only here, so points added before Load are not
            // repainted.
            points.Add(p);
        }

        private void WritingPadCanvasControl_SizeChanged(object sender, EventArgs e)
        {
            scaleX = (float)this.Width / _width;
            scaleY = (float)this.Height / _height;
        }

        public string Uid { get; private set; }

        public void AddPoint(DevDrawDataModel model)
        {
            Point currentPoint;
            try
            {
                currentPoint = new Point();
                currentPoint.X = (int)(model.x * scaleX);
                currentPoint.Y = (int)(model.y * scaleY);
                // Pressure 0 marks pen-up: the stroke ends and a new empty one starts, and the
                // point itself is not kept.
                if (model.pressure == 0)
                {
                    lastPoint.X = 0;
                    lastPoint.Y = 0;

                    p = new List<Point>();
                    points.Add(p);
                    return;
                }
                // The first point of a stroke is only recorded, because a line needs two points.
                if (lastPoint.X == 0 && lastPoint.Y == 0)
                {
                    lastPoint.X = currentPoint.X;
                    lastPoint.Y = currentPoint.Y;
                    p.Add(currentPoint);
                    return;
                }
                // Drawing runs on the UI thread, and the Graphics is recreated for each segment.
                this.Invoke(new Action(() =>
                {
                    g?.Dispose();
                    g = CreateGraphics();
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.DrawLine(curPen, lastPoint, currentPoint);

                    lastPoint = currentPoint;
                    p.Add(currentPoint);
                }));
            }
            catch (Exception ex)
            {
                // A point that fails is logged and dropped.
                LoggerManager.LogInstance.Error(ex);
                Console.WriteLine("第一笔会有可能创建没有初始化好，所以处理了");
            }
        }

        /// <summary>
        /// Affects later segments and also every stroke on the next repaint, since OnPaint uses
        /// this same pen.
        /// </summary>
        public void SetPen(Color color, float width)
        {
            curPen = new Pen(color, width);
        }

        /// <summary>
        /// Variant used for replay: it has no pressure, so strokes end only through AddPointEnd,
        /// and the Graphics is created once and reused.
        /// </summary>
        public async Task AddPoint(double x, double y)
        {
            Point currentPoint;
            try
            {
                currentPoint = new Point();
                currentPoint.X = (int)(x * scaleX);
                currentPoint.Y = (int)(y * scaleY);
                if (lastPoint.X == 0 && lastPoint.Y == 0)
                {
                    lastPoint.X = currentPoint.X;
                    lastPoint.Y = currentPoint.Y;
                    p.Add(currentPoint);
                    return;
                }
                this.Invoke(new Action(() =>
                {
                    if (g == null)
                    {
                        g = CreateGraphics();
                        g.SmoothingMode = SmoothingMode.HighQuality;
                    }
                    g.DrawLine(curPen, lastPoint, currentPoint);

                    lastPoint = currentPoint;
                    p.Add(currentPoint);
                }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                Console.WriteLine("第一笔会有可能创建没有初始化好，所以处理了");
            }
        }

        /// <summary>
        /// The same stroke ending as a zero-pressure sample, for callers that have no pressure
        /// value.
        /// </summary>
        public async Task AddPointEnd()
        {
            lastPoint.X = 0;
            lastPoint.Y = 0;

            p = new List<Point>();
            points.Add(p);
        }

        /// <summary>
        /// Repaints every stored stroke segment by segment with the current pen; the first point of
        /// each stroke only anchors its first segment.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            g?.Dispose();
            g = CreateGraphics();
            g.SmoothingMode = SmoothingMode.HighQuality;

            for (int k = 0; k < points.Count; k++)
            {
                List<Point> p = points[k];
                for (int i = 1; i < p.Count; i++)
                {
                    Point start = p[i - 1];
                    Point end = p[i];
                    g.DrawLine(curPen, start, end);
                }
            }
            base.OnPaint(e);
        }

        /// <summary>
        /// Resets all strokes and the last point, then fills the surface with the background color
        /// on the UI thread; any exception here is ignored.
        /// </summary>
        public void Clear()
        {
            try
            {
                lastPoint = new Point();
                points.Clear();
                p = new List<Point>();
                points.Add(p);
                this.Invoke(new Action(() =>
                {
                    g.Clear(BackColor);
                }));
            }
            catch (Exception ex)
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            //
            // WritingPadCanvasControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Name = "WritingPadCanvasControl";
            this.ResumeLayout(false);
        }

        #endregion 组件设计器生成的代码
    }
}
