using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models.EventModel;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models.WritingPad;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 工具页面管理: the classroom tools the pads drive (random pick, USB disk, rush to answer,
    /// touch control, laser pointer, timer, clicker wake-up). MainForm creates it and subscribes
    /// it to these events; screens open on the UI thread.
    /// </summary>
    public class ToolsPagesManager : BasePageManager, IEventHandler<RandomAnwserInfo>, IEventHandler<FlashDiskInfo>, IEventHandler<FlashDiskShare>,
        IEventHandler<RushToAnswerInfo>, IEventHandler<TouchControlInfo>, IEventHandler<ExhibitionLiveInfo>, IEventHandler<TimerControlInfo>,
        IEventHandler<WakeupEventData>, IEventHandler<WritingPadRushAnswerModel>
    {
        private FrmRandomAnswer _frmRandomAnswer;
        private int _randomStudentCount;
        private FrmTimerControl _frmTimerControl;
        private FrmExhibitionLiving _frmExhibitionLiving;
        private FrmRushtoStudent _frmRushtoStudent;
        private readonly List<string> _rushKids = new List<string>();
        private int _rushNumber;

        /// <summary>
        /// The random pick: "S" opens the grid (or reuses it) and draws Number students, "E" stops on
        /// the current pick, lowers their weight and sends their Kids to the teacher, "C" closes it.
        /// </summary>
        public RandomAnwserInfo EventHandle(RandomAnwserInfo evt)
        {
            _mainContext.Invoke(new Action(() =>
            {
                bool open = _frmRandomAnswer != null && !_frmRandomAnswer.IsDisposed;
                if (evt.Flag == "S")
                {
                    if (!open)
                    {
                        var students = CacheDataFactory.StudentList.ToList();
                        _randomStudentCount = students.Count;
                        _frmRandomAnswer = new FrmRandomAnswer(students, "");
                    }
                    _frmRandomAnswer.RandomNumber = Math.Min(Math.Max(1, evt.Number), _randomStudentCount);
                    _frmRandomAnswer.Show();
                    _frmRandomAnswer.Activate();
                    _frmRandomAnswer.timer1.Start();
                }
                else if (evt.Flag == "E" && open && _frmRandomAnswer.timer1.Enabled)
                {
                    _frmRandomAnswer.timer1.Stop();
                    _frmRandomAnswer.UpdataWeight();
                    // A tile's Name is its number, its AccessibleName the student's Kid.
                    var kids = _frmRandomAnswer.lstRandomNumber.Select(n => _frmRandomAnswer.Controls.Find(n.ToString(), true)[0].AccessibleName);
                    var result = new RandomAnwserInfo { Flag = "E", Number = _frmRandomAnswer.RandomNumber, Kids = string.Join(",", kids) };
                    K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(result), "51"));
                }
                else if (evt.Flag == "C" && open)
                {
                    _frmRandomAnswer.Close();
                }
            }));
            return evt;
        }

        /// <summary>
        /// Lists a folder of the USB disk (the disks for an empty Path) to the teacher ("53").
        /// </summary>
        public FlashDiskInfo EventHandle(FlashDiskInfo evt)
        {
            evt.Files = new List<FlashDiskFileInfo>();
            if (string.IsNullOrWhiteSpace(evt.Path))
            {
                evt.Files.AddRange(FlashDiskHelper.GetDisks().Select(d => new FlashDiskFileInfo { Name = d, FullName = d, IsDirectory = true }));
                evt.Result = ResultType.Success;
            }
            else if (FlashDiskHelper.IsOnDisk(evt.Path) && Directory.Exists(evt.Path))
            {
                var folder = new DirectoryInfo(evt.Path);
                evt.Files.AddRange(folder.GetDirectories().Select(d => new FlashDiskFileInfo { Name = d.Name, FullName = d.FullName, IsDirectory = true }));
                evt.Files.AddRange(folder.GetFiles().Select(f => new FlashDiskFileInfo { Name = f.Name, FullName = f.FullName, Length = f.Length }));
                evt.Result = ResultType.Success;
            }
            else
            {
                evt.Result = ResultType.Fail;
            }
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(evt), "53"));
            return evt;
        }

        /// <summary>
        /// Copies a file of the USB disk into the upload folder and hands its link to every pad ("59").
        /// </summary>
        public FlashDiskShare EventHandle(FlashDiskShare evt)
        {
            evt.Result = ResultType.Fail;
            if (FlashDiskHelper.IsOnDisk(evt.FilePath) && File.Exists(evt.FilePath))
            {
                evt.FileName = UrlEncoder.Encode(Path.GetFileName(evt.FilePath));
                if (!string.IsNullOrEmpty(FileOperaterHelper.CopyFileToAssignPath(evt.FilePath, Path.Combine(K12FilePathConstants.UploadFilePath, evt.FileName))))
                {
                    evt.Url = K12FilePathConstants.GetFileUrlAddress(evt.FileName, FileNames.Upload);
                    evt.Result = ResultType.Success;
                }
            }
            var message = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(evt), "59");
            K12SessionFactory.SendMessageToTeacher(message);
            if (evt.Result == ResultType.Success)
            {
                K12SessionFactory.SendMessageAllClient(message);
            }
            return evt;
        }

        /// <summary>
        /// The rush screen: "S" opens it with its countdown, "A" counts a student in until Number
        /// have rushed, "E" shows who won, "C" closes it.
        /// </summary>
        public RushToAnswerInfo EventHandle(RushToAnswerInfo evt)
        {
            _mainContext.Invoke(new Action(() =>
            {
                bool open = _frmRushtoStudent != null && !_frmRushtoStudent.IsDisposed;
                if (evt.Flag == "S")
                {
                    if (open)
                    {
                        _frmRushtoStudent.Close();
                    }
                    _rushKids.Clear();
                    _rushNumber = Math.Max(1, evt.Number);
                    _frmRushtoStudent = new FrmRushtoStudent(evt.ClassKey);
                    _frmRushtoStudent.OnRushStart += RushStart;
                    _frmRushtoStudent.Show();
                    _frmRushtoStudent.timerCountDown.Start();
                }
                else if (evt.Flag == "A" && open && _frmRushtoStudent.IsStart && !string.IsNullOrWhiteSpace(evt.Kid) && !_rushKids.Contains(evt.Kid))
                {
                    _rushKids.Add(evt.Kid);
                    _frmRushtoStudent.SetlblProgress(_rushKids.Count.ToString(), _rushNumber.ToString());
                    if (_rushKids.Count >= _rushNumber)
                    {
                        RushEnd();
                    }
                }
                else if (evt.Flag == "E" && open && _frmRushtoStudent.IsStart)
                {
                    RushEnd();
                }
                else if (evt.Flag == "C" && open)
                {
                    if (_frmRushtoStudent.IsStart)
                    {
                        EventBusManager.Instance.Publish(new WritingPadRushStatusModel { isStart = false });
                    }
                    _frmRushtoStudent.Close();
                }
            }));
            return evt;
        }

        /// <summary>
        /// A writing pad's rush key: the student whose pad it is rushes.
        /// </summary>
        public WritingPadRushAnswerModel EventHandle(WritingPadRushAnswerModel evt)
        {
            var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == evt.uid);
            if (student != null)
            {
                EventHandle(new RushToAnswerInfo { Flag = "A", Kid = student.Kid });
            }
            return evt;
        }

        // The countdown ended: the pads and writing pads may rush.
        private void RushStart()
        {
            _frmRushtoStudent.SetlblProgress("0", _rushNumber.ToString());
            EventBusManager.Instance.Publish(new WritingPadRushStatusModel { isStart = true });
            K12SessionFactory.SendMessageAllClient(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new RushToAnswerInfo { Flag = "S", Number = _rushNumber }), "57"));
        }

        private void RushEnd()
        {
            _frmRushtoStudent.timerSecond.Stop();
            _frmRushtoStudent.Kids = string.Join(",", _rushKids);
            _frmRushtoStudent.ShowStudent();
            EventBusManager.Instance.Publish(new WritingPadRushStatusModel { isStart = false });
            var message = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new RushToAnswerInfo { Flag = "E", Number = _rushNumber, Kids = _frmRushtoStudent.Kids }), "57");
            K12SessionFactory.SendMessageToTeacher(message);
            K12SessionFactory.SendMessageAllClient(message);
        }

        /// <summary>
        /// The PC's pointer moves by X, Y and clicks as the pad says.
        /// </summary>
        public TouchControlInfo EventHandle(TouchControlInfo evt)
        {
            _mainContext.Invoke(new Action(() =>
            {
                var position = Cursor.Position;
                Cursor.Position = new Point(position.X + evt.X, position.Y + evt.Y);
                if (evt.Type != TouchControlType.Move)
                {
                    MouseHelper.Click(Cursor.Position, evt.Type == TouchControlType.RightClick, evt.Type == TouchControlType.DoubleClick ? 2 : 1);
                }
            }));
            return evt;
        }

        /// <summary>
        /// "52" Laser: the pad shown to the class sends its screen to UDP-Exhibition-Port, and
        /// FrmExhibitionLiving plays it on the PC; Flag 2 (the show stopped or ended) closes it.
        /// </summary>
        public ExhibitionLiveInfo EventHandle(ExhibitionLiveInfo evt)
        {
            if (evt == null || evt.Cmd != (int)ExhibitionTypes.Laser)
            {
                return evt;
            }
            _mainContext.Invoke(new Action(() =>
            {
                bool open = _frmExhibitionLiving != null && !_frmExhibitionLiving.IsDisposed;
                if (evt.Flag == 2)
                {
                    if (open)
                    {
                        _frmExhibitionLiving.Close();
                    }
                    return;
                }
                if (!open)
                {
                    _frmExhibitionLiving = new FrmExhibitionLiving();
                    _frmExhibitionLiving.Show();
                }
            }));
            return evt;
        }

        public TimerControlInfo EventHandle(TimerControlInfo evt)
        {
            TimerControlType flag;
            if (evt == null || !Enum.TryParse(evt.Flag, out flag))
            {
                return evt;
            }
            _mainContext.Invoke(new Action(() =>
            {
                bool open = _frmTimerControl != null && !_frmTimerControl.IsDisposed;
                if (flag == TimerControlType.C || flag == TimerControlType.ShutDown)
                {
                    if (open)
                    {
                        _frmTimerControl.Close();
                    }
                    return;
                }
                if (!open)
                {
                    _frmTimerControl = new FrmTimerControl();
                    _frmTimerControl.Show();
                }
                if (flag == TimerControlType.S)
                {
                    _frmTimerControl.Start();
                }
                else if (flag == TimerControlType.P)
                {
                    _frmTimerControl.Pause();
                }
                else if (flag == TimerControlType.R)
                {
                    _frmTimerControl.Reset();
                }
            }));
            return evt;
        }

        /// <summary>
        /// A clicker woke up: the command it missed asleep (the current question) is sent again.
        /// </summary>
        public WakeupEventData EventHandle(WakeupEventData evt)
        {
            K12DeviceManager.Instance.RepeateSend(evt.MacAddress);
            return evt;
        }
    }
}
