using K12AdapterLibrary.Models.EventModel;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using System;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 工具页面管理: the classroom tools the pads drive (random pick, USB disk, rush to answer,
    /// touch control, laser pointer, timer, clicker wake-up). MainForm creates it and subscribes
    /// it to these events; the random pick and the timer open their screens on the UI thread, the
    /// other events are taken and handed back unchanged until their screens are joined here.
    /// </summary>
    public class ToolsPagesManager : BasePageManager, IEventHandler<RandomAnwserInfo>, IEventHandler<FlashDiskInfo>, IEventHandler<FlashDiskShare>,
        IEventHandler<RushToAnswerInfo>, IEventHandler<TouchControlInfo>, IEventHandler<ExhibitionLiveInfo>, IEventHandler<TimerControlInfo>,
        IEventHandler<WakeupEventData>
    {
        private FrmRandomAnswer _frmRandomAnswer;
        private FrmTimerControl _frmTimerControl;
        private FrmExhibitionLiving _frmExhibitionLiving;

        public RandomAnwserInfo EventHandle(RandomAnwserInfo evt)
        {
            _mainContext.Invoke(new Action(() =>
            {
                if (_frmRandomAnswer == null || _frmRandomAnswer.IsDisposed)
                {
                    var students = CacheDataFactory.StudentList.ToList();
                    _frmRandomAnswer = new FrmRandomAnswer(students, "") { RandomNumber = Math.Min(1, students.Count) };
                }
                _frmRandomAnswer.Show();
                _frmRandomAnswer.Activate();
            }));
            return evt;
        }

        public FlashDiskInfo EventHandle(FlashDiskInfo evt)
        {
            return evt;
        }

        public FlashDiskShare EventHandle(FlashDiskShare evt)
        {
            return evt;
        }

        public RushToAnswerInfo EventHandle(RushToAnswerInfo evt)
        {
            return evt;
        }

        public TouchControlInfo EventHandle(TouchControlInfo evt)
        {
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

        public WakeupEventData EventHandle(WakeupEventData evt)
        {
            return evt;
        }
    }
}
