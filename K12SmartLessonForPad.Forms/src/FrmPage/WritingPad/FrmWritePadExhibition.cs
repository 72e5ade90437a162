/*
 * Replays a saved pen track on one full-screen canvas. LoadTrack reads the track JSON and rebuilds
 * the canvas in the track's coordinate size, and SetControl then drives playback with start,
 * pause, speed and restart commands. Draw runs on a background task and walks strokes with the
 * counters i and j, which persist between runs, so a pause resumes where it stopped. isStart gates
 * the loop, isEnd records that the last stroke was drawn, and mTask lets a restart wait for the
 * running loop to exit before resetting.
 */
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models.WritingPad;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.WritingPad
{
    public class FrmWritePadExhibition : Form
    {
        /// <summary>
        /// Default coordinate size, overwritten by pad type in the constructor and by the track's
        /// own size in LoadTrack.
        /// </summary>
        private int _width = 21200;
        private int _height = 30100;

        /// <summary>
        /// Set by start and restart, cleared by pause, close and the end of the track; the draw
        /// loop checks it before each batch and returns when it is false.
        /// </summary>
        private bool isStart = false;

        /// <summary>
        /// True after the last stroke is drawn, so the next start replays from the beginning
        /// instead of doing nothing.
        /// </summary>
        private bool isEnd = false;

        private TrackJsonModel _track;
        //属性集合计数器
        private int i;
        //属性问题坐标计数
        private int j;

        /// <summary>
        /// Points drawn per step of the draw loop, which sets the playback speed; never below 1.
        /// </summary>
        private int rank = 1;

        /// <summary>
        /// Most recent draw task, awaited by a restart so that two loops do not share i and j.
        /// </summary>
        private Task mTask;

        private WritingPadCanvasControl canvas;

        private System.ComponentModel.IContainer components = null;

        public FrmWritePadExhibition() : base()
        {
            InitializeComponent();
            this.Load += FrmWritePadExhibition_Load;
            this.FormClosing += FrmWritePadExhibition_FormClosing;
            if (CacheDataFactory.WritePadType == WritePadType.移动)
            {
                _width = 21200;
                _height = 30100;
            }
            else if (CacheDataFactory.WritePadType == WritePadType.联天)
            {
                _width = 21200;
                _height = 29700;
            }
        }

        private void FrmWritePadExhibition_Load(object sender, EventArgs e)
        {
            this.Location = new System.Drawing.Point(0, 0);
            this.Width = Screen.PrimaryScreen.Bounds.Width;
            this.Height = Screen.PrimaryScreen.Bounds.Height;
            LoadCanvas(_width, _height);
        }

        private void FrmWritePadExhibition_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clearing isStart makes a running draw loop return at its next batch.
            isStart = false;
        }

        public void LoadTrack(string fileName)
        {
            string filePath = Path.Combine(K12FilePathConstants.UploadFilePath, fileName);
            // A missing file leaves the previous track and canvas in place.
            if (!File.Exists(filePath))
            {
                Console.WriteLine(filePath);
                return;
            }
            JsonSerializerSettings setting = new JsonSerializerSettings();
            // Invariant culture makes numbers in the JSON parse the same whatever the machine's
            // locale.
            setting.Culture = CultureInfo.InvariantCulture;

            string jsonText = File.ReadAllText(filePath, Encoding.UTF8);

            _track = JsonConvert.DeserializeObject<TrackJsonModel>(jsonText, setting);
            // The canvas is rebuilt so its scaling follows the recorded coordinate size rather
            // than the pad-type default.
            _width = (int)_track.width;
            _height = (int)_track.height;
            LoadCanvas(_width, _height);
        }

        public void SetControl(WritingPadTrackExhibitionControlModel model)
        {
            // Command 1 starts or resumes playback; a repeat while it is running is ignored.
            if (model.type == 1)
            {
                if (isStart)
                {
                    return;
                }
                isStart = true;
                LoggerManager.LogInstance.Debug("开始绘制手写板点");
                if (isEnd)
                {
                    // A finished track is replayed from scratch through the restart command.
                    SetControl(new WritingPadTrackExhibitionControlModel
                    {
                        type = 4
                    });
                    return;
                }
                Draw();
            }
            else if (model.type == 2)
            {
                isStart = false;
            }
            else if (model.type == 3)
            {
                // Command 3 sets the speed; 0 or negative values become 1.
                rank = Math.Max(1, model.speed);
            }
            else if (model.type == 4)
            {
                isStart = false;
                isEnd = false;
                LoggerManager.LogInstance.Debug("开始重新绘制手写板点");
                // Command 4 restarts off the calling thread: with isStart cleared the old loop
                // exits at its next batch, this task polls every 100 ms until it has, then resets
                // the counters, clears the canvas and starts a new loop.
                var task = Task.Run(async () =>
                {
                    if (mTask != null)
                    {
                        while (!mTask.IsCompleted)
                        {
                            await Task.Delay(100);
                        }
                    }
                    i = 0;
                    j = 0;
                    canvas.Clear();
                    await Task.Delay(100);
                    isStart = true;
                    Draw();
                });
            }
        }

        private void Draw()
        {
            mTask = Task.Run(async () =>
            {
                isEnd = false;
                while (i < _track.points.Count)
                {
                    TrackListPointsModel ps = _track.points[i];
                    // Each stroke gets its own color from its HTML color string, with a fixed pen
                    // width of 3.
                    Color color = ColorTranslator.FromHtml(ps.color);
                    float w = 3f;
                    canvas.SetPen(color, w);
                    while (j < ps.p.Count)
                    {
                        if (!isStart)
                        {
                            return;
                        }
                        List<TrackPointModel> list = new List<TrackPointModel>();
                        // With rank 3 on a 10-point stroke, j = 0, 3 and 6 each add three points
                        // because j + 3 is below 10; at j = 9 the else branch adds the last point
                        // and leaves j at 10, the j += rank step pushes it to 13, and the loop
                        // ends.
                        if (j + rank < ps.p.Count)
                        {
                            for (int k = 0; k < rank; k++)
                            {
                                TrackPointModel p = ps.p[j + k];
                                list.Add(p);
                            }
                        }
                        else
                        {
                            while (j < ps.p.Count)
                            {
                                list.Add(ps.p[j]);
                                j += 1;
                            }
                        }
                        list.ForEach(pp => canvas.AddPoint(pp.x, pp.y));

                        // The 1 ms pause between batches sets the pace, so a larger rank means
                        // faster playback.
                        await Task.Delay(1);
                        j += rank;
                    }
                    // Resetting j and calling AddPointEnd start the next stroke without a line
                    // joining it to this one.
                    j = 0;
                    canvas.AddPointEnd();
                    i++;
                }
                isStart = false;
                isEnd = true;
                // Published so other listeners learn that the replay reached its end.
                EventBusManager.Instance.Publish(new Forms.Models.WritingPad.WritingPadEndExhibitionModel());
            });
        }

        /// <summary>
        /// Replaces any earlier canvas with a new one at full form height, at the track's aspect
        /// ratio and centered; the width uses the _width and _height fields, which equal the
        /// arguments at both call sites.
        /// </summary>
        private void LoadCanvas(int width, int height)
        {
            if (canvas != null)
            {
                this.Controls.Remove(canvas);
            }
            canvas = new WritingPadCanvasControl(string.Empty, width, height);
            canvas.Height = this.Height;
            canvas.Width = (int)(((double)canvas.Height / _height) * _width);
            this.Controls.Add(canvas);
            canvas.Location = new Point((this.Width - canvas.Width) / 2, 0);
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
            // FrmWritePadExhibition
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmWritePadExhibition";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
        }

        #endregion 组件设计器生成的代码
    }
}
