/*
 * Shows one or two students' live pen strokes full screen while they present from their writing
 * pads. Load picks the pad coordinate size from the cached pad type, resolves each kid to a name
 * and device uid from the cached student list, and builds a WritingPadCanvasControl per student
 * with a name label beside it. It then switches 移动 devices into group-show mode and only after
 * that attaches the pad manager's draw and key events. Incoming events go to the canvas whose Uid
 * matches the event's uid or mac, so _list is the shared lookup between layout and handlers.
 * Closing detaches the handlers, returns the devices to normal mode and empties _list.
 */
using K12AlroTixWritingPad;
using K12AlroTixWritingPad.Interops;
using WritePadManager = K12AlroTixWritingPad.WritePadManager;
using K12AlroTixWritingPad.Models;
using K12TelmeNiaWritingPad.Models;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.FrmPage.WritingPad
{
    public class FrmWritePadContainer : BaseCommandForm
    {
        /// <summary>
        /// Pad coordinate space in device units; Load overwrites it per pad type, and every canvas
        /// scales incoming points by its pixel size divided by these values.
        /// </summary>
        private int _width = 21200;
        private int _height = 30100;
        //0:单屏，1:分屏
        private int _mode = 0;

        /// <summary>
        /// Canvases currently receiving points; the draw and key handlers search it by Uid, so
        /// clearing it on close stops any late event from reaching a canvas.
        /// </summary>
        private List<WritingPadCanvasControl> _list = new List<WritingPadCanvasControl>();
        /// <summary>
        /// Student kids to present; only the first two are used, and more than one selects split
        /// mode.
        /// </summary>
        private List<string> _kids = new List<string>();

        //左右屏
        private WritingPadCanvasControl leftControl;

        private WritingPadCanvasControl rightControl;

        /// <summary>
        /// Device uids switched into group-show mode, kept so closing can restore each one.
        /// </summary>
        List<string> _uids = new List<string>();

        private System.ComponentModel.IContainer components = null;

        public FrmWritePadContainer(List<string> kids) : base()
        {
            InitializeComponent();
            this._kids = kids;

            // Handlers are hooked here, but the layout waits for Load, when the form can be sized
            // to the primary screen.
            this.Load += FrmWritePadContainer_Load;

            this.FormClosing += FrmWritePadContainer_FormClosing;
        }

        private void FrmWritePadContainer_Load(object sender, EventArgs e)
        {
            // Detaching first means the attach at the end of Load never leaves a second
            // subscription if Load runs again.
            if (CacheDataFactory.WritePadType == WritePadType.移动)
            {
                WritePadManager.Instance.OnDevDraw -= Instance_OnDevDraw;
                WritePadManager.Instance.OnDevKeyPress -= Instance_OnDevKeyPress;
                _width = 21200;
                _height = 30100;
            }
            else if (CacheDataFactory.WritePadType == WritePadType.联天)
            {
                K12TelmeNiaWritingPad.WritePadManager.Instance.OnDraw -= Instance_OnDraw;
                _width = 21200;
                _height = 29700;
            }
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Location = new System.Drawing.Point(0, 0);
            this.Width = Screen.PrimaryScreen.Bounds.Width;
            this.Height = Screen.PrimaryScreen.Bounds.Height;

            // With no kids the form stays blank and no pad event is attached.
            if (_kids.Count <= 0)
            {
                LoggerManager.LogInstance.Info("手写板没有演示人员");
                return;
            }
            // Two or more kids choose split mode; any kid past the second is ignored.
            _mode = _kids.Count > 1 ? 1 : 0;

            _list.Clear();
            if (_mode == 0)
            {
                //单屏
                var work = getStringUid(_kids[0]);
                leftControl = new WritingPadCanvasControl(work.Item2, _width, _height);
                leftControl.Height = this.Height;
                // Keeps the pad's aspect ratio at full screen height: on a 1080-pixel-high screen
                // with the 21200 by 30100 space, the width is 1080 / 30100 * 21200 = 760.66,
                // truncated to 760.
                leftControl.Width = (int)(((double)leftControl.Height / _height) * _width);
                this.Controls.Add(leftControl);
                // Centered horizontally; on a 1920-wide screen X is (1920 - 760) / 2 = 580.
                leftControl.Location = new Point((this.Width - leftControl.Width) / 2, 0);
                _list.Add(leftControl);

                Label nameLable = new Label();
                nameLable.Text = work.Item1;
                nameLable.ForeColor = Color.White;
                nameLable.Font = new Font("微软雅黑", 50);
                nameLable.AutoSize = false;
                nameLable.Width = 100;
                nameLable.Height = this.Height;
                nameLable.TextAlign = ContentAlignment.MiddleCenter;
                // Centers the 100-pixel label in the left margin: (580 - 100) / 2 = 240 in the
                // 1920 by 1080 example.
                nameLable.Location = new Point(((this.Width - leftControl.Width) / 2 - 100) / 2, 0);
                this.Controls.Add(nameLable);

                SetDeviceMode(work.Item2);
                _uids.Add(work.Item2);
            }
            else
            {
                //双屏
                var work = getStringUid(_kids[0]);
                leftControl = new WritingPadCanvasControl(work.Item2, _width, _height);
                leftControl.Height = this.Height;
                leftControl.Width = (int)(((double)leftControl.Height / _height) * _width);
                this.Controls.Add(leftControl);
                // The right edge sits one pixel left of the screen middle: 1920 / 2 - 760 - 1 =
                // 199 in the 1920 by 1080 example, leaving a two-pixel gap to the right canvas at
                // 961.
                leftControl.Location = new Point(this.Width / 2 - leftControl.Width - 1, 0);

                var work1 = getStringUid(_kids[1]);
                rightControl = new WritingPadCanvasControl(work1.Item2, _width, _height);
                rightControl.Height = this.Height;
                rightControl.Width = (int)(((double)rightControl.Height / _height) * _width);
                this.Controls.Add(rightControl);
                rightControl.Location = new Point(this.Width / 2 + 1, 0);

                _list.Add(leftControl);
                _list.Add(rightControl);

                Label nameLable = new Label();
                nameLable.Text = work.Item1;
                nameLable.ForeColor = Color.White;
                nameLable.Font = new Font("微软雅黑", 50);
                nameLable.AutoSize = false;
                nameLable.Width = 100;
                nameLable.Height = this.Height;
                nameLable.TextAlign = ContentAlignment.MiddleCenter;
                // Centers this label in the margin left of the left canvas: (199 - 100) / 2 = 49.
                nameLable.Location = new Point(((leftControl.Location.X - nameLable.Width) / 2), 0);
                this.Controls.Add(nameLable);

                Label nameLable2 = new Label();
                nameLable2.Text = work1.Item1;
                nameLable2.ForeColor = Color.White;
                nameLable2.Font = new Font("微软雅黑", 50);
                nameLable2.AutoSize = false;
                nameLable2.Width = 100;
                nameLable2.Height = this.Height;
                nameLable2.TextAlign = ContentAlignment.MiddleCenter;
                int rw = rightControl.Location.X + rightControl.Width;
                // Centers the second label in the margin right of the right canvas: rw is 961 +
                // 760 = 1721, so X is 1721 + (1920 - 1721 - 100) / 2 = 1770.
                nameLable2.Location = new Point(rw + (this.Width - rw - nameLable2.Width) / 2, 0);
                this.Controls.Add(nameLable2);

                // Device modes change only after both canvases exist; SetDeviceMode itself does
                // nothing for the 联天 type.
                SetDeviceMode(work.Item2);
                SetDeviceMode(work1.Item2);
                _uids.Add(work.Item2);
                _uids.Add(work1.Item2);
            }

            // Events attach last, after _list already holds the canvases they are routed to.
            if (CacheDataFactory.WritePadType == WritePadType.移动)
            {
                WritePadManager.Instance.OnDevDraw += Instance_OnDevDraw;
                WritePadManager.Instance.OnDevKeyPress += Instance_OnDevKeyPress;
            }
            else if (CacheDataFactory.WritePadType == WritePadType.联天)
            {
                K12TelmeNiaWritingPad.WritePadManager.Instance.OnDraw += Instance_OnDraw;
            }
        }

        /// <summary>
        /// Only the pad's Clear key is handled; it wipes the canvas whose Uid equals the pressing
        /// device's uid, and keys from devices not on screen are dropped.
        /// </summary>
        private void Instance_OnDevKeyPress(DevKeyDataModel obj)
        {
            if (obj.keyType != KeyConstants.Clear)
            {
                return;
            }
            WritingPadCanvasControl writing = _list.FirstOrDefault(p => p.Uid == obj.uid);
            if (writing == null)
            {
                return;
            }
            writing.Clear();
        }

        private void FrmWritePadContainer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Detaching before restoring the devices keeps further pad events from reaching this
            // form while it closes.
            if (CacheDataFactory.WritePadType == WritePadType.移动)
            {
                WritePadManager.Instance.OnDevDraw -= Instance_OnDevDraw;
                WritePadManager.Instance.OnDevKeyPress -= Instance_OnDevKeyPress;
            }
            else if (CacheDataFactory.WritePadType == WritePadType.联天)
            {
                K12TelmeNiaWritingPad.WritePadManager.Instance.OnDraw -= Instance_OnDraw;
            }
            _uids.ForEach(p =>
            {
                SetWithoutDeviceMode(p);
            });
            _list.Clear();
        }

        private void Instance_OnDevDraw(DevDrawDataModel obj)
        {
            // Events may still arrive after the form is gone; a disposed form ignores them.
            if (this.IsDisposed)
                return;
            WritingPadCanvasControl writing = _list.FirstOrDefault(p => p.Uid == obj.uid);
            if (writing == null)
            {
                return;
            }
            writing.AddPoint(obj);
        }

        private void Instance_OnDraw(TelmeNiaDrawInfo obj)
        {
            if (this.IsDisposed)
                return;
            WritingPadCanvasControl writing = _list.FirstOrDefault(p => p.Uid == obj.mac);
            if (writing == null)
            {
                return;
            }
            // Wraps the 联天 sample in the 移动 model, with mac as uid, so both pad types share the
            // canvas's pressure-based stroke logic, where pressure 0 ends a stroke.
            writing.AddPoint(new DevDrawDataModel(obj.x, obj.y, obj.pressure, enumClientInfoType.CLIENT_UPDATE_PROPERTY, obj.mac));
        }

        /// <summary>
        /// Returns (name, device id) for a kid from the cached student list, taking the id from the
        /// student record's Wacom_SN field; when no student matches, both parts stay empty strings
        /// and the miss is only logged.
        /// </summary>
        private Tuple<string, string> getStringUid(string kid)
        {
            string mac = "";
            string name = "";
            StudentInfo student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == kid);
            if (student != null)
            {
                mac = student.Wacom_SN;
                name = student.Name;
            }
            else
            {
                LoggerManager.LogInstance.Info($"{kid}没有找到对应学生");
            }
            return new Tuple<string, string>(name, mac);
        }

        /// <summary>
        /// Only 移动 pads take commands; the uid is matched against the online device list and the
        /// command goes to that device's mac, so a device that is not online keeps its current
        /// mode.
        /// </summary>
        private void SetDeviceMode(string uid)
        {
            if (CacheDataFactory.WritePadType != WritePadType.移动)
            {
                return;
            }
            var dev = K12AlroTixWritingPadSessionFactory.OnlineDevice.FirstOrDefault(t => t.uid == uid);
            if (dev != null)
            {
                WritePadManager.Instance.SetDeviceMode(enumTabletMode.TABLET_MODE_GROUP_SHOW, dev.mac);
                WritePadManager.Instance.SetDisplayInfo("开始演示", dev.mac);
            }
        }

        /// <summary>
        /// Undoes SetDeviceMode for one device: back to normal mode, answer state ANS_DIS and blank
        /// display text; blank uids and other pad types are skipped.
        /// </summary>
        private void SetWithoutDeviceMode(string uid)
        {
            if (string.IsNullOrWhiteSpace(uid) || CacheDataFactory.WritePadType != WritePadType.移动)
            {
                return;
            }
            var dev = K12AlroTixWritingPadSessionFactory.OnlineDevice.FirstOrDefault(t => t.uid == uid);
            if (dev != null)
            {
                WritePadManager.Instance.SetDeviceMode(enumTabletMode.TABLET_MODE_NORMAL, dev.mac);
                WritePadManager.Instance.SetMultiCommonAnswerState(enumAnsStatus.ANS_DIS, dev.mac);
                WritePadManager.Instance.SetDisplayInfo("", dev.mac);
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
            // FrmWritePadContainer
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FrmWritePadContainer";
            this.ResumeLayout(false);
        }

        #endregion 组件设计器生成的代码
    }
}
