/*
 * Tracks which writing pads are online, pairs each with a student, and routes pad strokes and key
 * presses to that student's answer model. A pad is recorded when its device info first arrives and
 * dropped when it is reported offline. SetQuestion builds one StudentQuestionModel for each
 * student whose serial matches an online pad's mac. Pads that report later also get a model, as
 * long as a question set is active. Strokes and keys are matched to models by mac, and each
 * model's confirmation is forwarded once through OnConfirm. Locking on the instance guards both
 * the model list and the online pad list.
 */
using K12TelmeNiaWritingPad.Models;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12TelmeNiaWritingPad
{
    /// <summary>
    /// 题目管理器
    /// </summary>
    public class QuestionManager
    {
        /// <summary>
        /// 所有题目列表
        /// </summary>
        List<QuestionModel> _questions;
        /// <summary>
        /// 需要点击的题目列表
        /// </summary>
        List<QuestionModel> _questionToWritePad;
        /// <summary>
        /// 习题信息
        /// </summary>
        DistributeQuestionModel _questionModel;
        /// <summary>
        /// 学生列表
        /// </summary>
        List<StudentInfo> _students = new List<StudentInfo>();
        /// <summary>
        /// 学生答题列表
        /// </summary>
        List<StudentQuestionModel> _studentQuestions = new List<StudentQuestionModel>();
        /// <summary>
        /// 在线板子列表
        /// </summary>
        public List<TelmeNiaDeviceInfo> _onlineDevice = new List<TelmeNiaDeviceInfo>();
        /// <summary>
        /// 学生点完题之后触发
        /// </summary>
        public event Action<StudentQuestionModel> OnConfirm;
        private static QuestionManager _instance;
        private QuestionManager()
        {
            // Subscribing here means the first use of Instance also creates the pad manager
            // singleton, which registers its callbacks. These handlers are never detached.
            WritePadManager.Instance.OnDraw += Instance_OnDevDraw;
            WritePadManager.Instance.OnKeyPress += Instance_OnDevKeyPress;
            WritePadManager.Instance.OnDeviceOnlineStatusChanged += Instance_OnDevOnlineStatusChanged;
            WritePadManager.Instance.OnDeviceInfo += Instance_OnDeviceInfo;
        }
        /// <summary>
        /// 单例
        /// </summary>
        public static QuestionManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new QuestionManager();
                }
                return _instance;
            }
        }
        /// <summary>
        /// 设置学生
        /// </summary>
        /// <param name="students"></param>
        public void SetStudents(List<StudentInfo> students)
        {
            // The entries are copied, so later changes to the caller's list are not seen. Existing
            // models are not rebuilt, so call this before SetQuestion.
            _students.Clear();
            _students.AddRange(students);
        }
        /// <summary>
        /// 设置题目
        /// </summary>
        /// <param name="questionModel"></param>
        /// <param name="questions"></param>
        public void SetQuestion(DistributeQuestionModel questionModel, List<QuestionModel> questions)
        {
            lock (this)
            {
                _studentQuestions.Clear();
            }
            // An empty set returns after the models are cleared but leaves the previous question
            // fields in place, so no pad gets a model until a non-empty set is sent.
            if (questions.Count <= 0) return;
            _questions = questions;
            _questionModel = questionModel;
            _questionToWritePad = new List<QuestionModel>();
            //选择题加进去
            _questionToWritePad.AddRange(questions.Where(p => p.type == "0" || p.type == "1" || p.type == "2"));
            //第一个填空或者解答加进去
            var q = questions.FirstOrDefault(p => p.type == "3" || p.type == "4");
            if (q != null)
            {
                _questionToWritePad.Add(q);
            }
            //创建学生
            lock (this)
            {
                foreach (var student in _students)
                {
                    // SingleOrDefault would throw if two online pads shared a mac.
                    // Instance_OnDeviceInfo adds each mac only once, which keeps such duplicates
                    // out. A student without an online pad gets no model here and waits for
                    // Instance_OnDeviceInfo.
                    var dv = _onlineDevice.SingleOrDefault(t => t.mac == student.Wacom_SN);
                    if (dv != null)
                    {
                        var m = new StudentQuestionModel(student.Kid, student.Wacom_SN, dv, _questionModel, _questionToWritePad, questions);
                        m.OnConfirm += Model_OnConfirm;
                        _studentQuestions.Add(m);
                    }
                }
            }
        }
        /// <summary>
        /// 设备画线
        /// </summary>
        /// <param name="obj"></param>
        private async void Instance_OnDevDraw(TelmeNiaDrawInfo obj)
        {
            StudentQuestionModel student;
            lock (this)
            {
                // The lookup runs under the lock and the await runs outside it, because await
                // cannot appear inside a lock and the model's work would otherwise hold up other
                // pad events.
                student = _studentQuestions.FirstOrDefault(p => p.Uid == obj.mac);
            }
            if (student == null) return;
            await student.Draw(obj);
        }
        /// <summary>
        /// 设备按键
        /// </summary>
        /// <param name="obj"></param>
        private async void Instance_OnDevKeyPress(TelmeNiaKeyDataInfo obj)
        {
            StudentQuestionModel student;
            lock (this)
            {
                student = _studentQuestions.FirstOrDefault(p => p.Uid == obj.mac);
            }
            if (student == null) return;
            await student.KeyPress(obj);
        }
        /// <summary>
        /// 其他参数，如输入板大小、屏幕尺寸、分辨率
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnDeviceInfo(TelmeNiaDeviceInfo obj)
        {
            lock (this)
            {
                // Only the first info for each mac is stored. Repeats are ignored until an offline
                // report removes the pad.
                if (_onlineDevice.FirstOrDefault(p => p.mac == obj.mac) == null)
                {
                    _onlineDevice.Add(obj);
                    // A pad that comes online after SetQuestion gets its model here. ClearQuestion
                    // nulls these fields, so no new models are made between question sets.
                    if (_questionModel != null && _questions != null)
                    {
                        //进入ap连接状态后创建学生类
                        var student = _students.FirstOrDefault(t => t.Wacom_SN == obj.mac);
                        // The Kid check prevents a second model when a pad goes offline and
                        // reports again, since the offline handler removes only the pad and not
                        // its model.
                        if (student != null && !_studentQuestions.Exists(p => p.Kid == student.Kid))
                        {
                            var m = new StudentQuestionModel(student.Kid, student.Wacom_SN, obj, _questionModel, _questionToWritePad, _questions);
                            m.OnConfirm += Model_OnConfirm;
                            _studentQuestions.Add(m);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 确定
        /// </summary>
        /// <param name="obj"></param>
        private void Model_OnConfirm(StudentQuestionModel obj)
        {
            // Unsubscribing first means each model's confirmation reaches listeners at most once,
            // even if the model raises it again.
            obj.OnConfirm -= Model_OnConfirm;
            OnConfirm?.Invoke(obj);
        }
        /// <summary>
        /// 在线状态改变
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnDevOnlineStatusChanged(TelmeNiaDeviceOnlineStatusModel obj)
        {
            lock (this)
            {
                //移除在线列表
                if (!obj.isOnline)
                {
                    var m = _onlineDevice.FirstOrDefault(p => p.mac == obj.mac);
                    if (m != null)
                    {
                        _onlineDevice.Remove(m);
                    }
                }
            }
        }
        /// <summary>
        /// 清除习题
        /// </summary>
        public void ClearQuestion()
        {
            // The models, the pad list and the pad question list are all kept. The only effect is
            // that Instance_OnDeviceInfo stops creating new models.
            _questions = null;
            _questionModel = null;
        }
    }
}
