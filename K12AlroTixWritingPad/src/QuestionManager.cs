/*
 * Links students' writing pads to the current question set and routes pad events to per-student
 * answer models. The singleton subscribes to WritePadManager's draw, key, answer-key and
 * online-status events when first accessed, so devices that connect before then are not tracked.
 * SetStudents supplies the roster. SetQuestion then builds a StudentQuestionModel for each student
 * whose Wacom_SN matches an online device uid, and a device that connects later gets one while a
 * question is still set. Incoming events are matched to a model by uid, and a model's confirmation
 * is forwarded through OnConfirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using K12AlroTixWritingPad.Interops;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12AlroTixWritingPad.Models;
using K12SmartLessonForPad.EventBus;

namespace K12AlroTixWritingPad
{
    public class QuestionManager
    {
        private List<StudentInfo> _students = new List<StudentInfo>();
        private List<QuestionModel> _questions;
        /// <summary>
        /// Questions handed to each pad: all of type "0", "1" or "2", plus at most one of type "3"
        /// or "4". SetQuestion builds this list.
        /// </summary>
        private List<QuestionModel> _questionToWritePad;
        private DistributeQuestionModel _questionModel;
        private List<StudentQuestionModel> _studentQuestions = new List<StudentQuestionModel>();
        /// <summary>
        /// Connected devices, keyed by uid. The online-status handler adds only unseen uids.
        /// SetQuestion creates models only for students found here.
        /// </summary>
        public List<DevInfoModel> _onlineDevice = new List<DevInfoModel>();



        private QuestionManager()
        {
            WritePadManager.Instance.OnDevDraw += Instance_OnDevDraw;
            WritePadManager.Instance.OnDevKeyPress += Instance_OnDevKeyPress;
            WritePadManager.Instance.OnAnswerKey += Instance_OnAnswerKey;
            WritePadManager.Instance.OnDevOnlineStatusChanged += Instance_OnDevOnlineStatusChanged;
        }


        private static QuestionManager _instance;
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

        public void SetStudents(List<StudentInfo> students)
        {
            _students.Clear();
            _students.AddRange(students);
        }

        public void SetQuestion(DistributeQuestionModel questionModel, List<QuestionModel> questions)
        {
            lock (this)
            {
                // Previous models are dropped before the empty check, so even an empty question
                // list leaves no student bound to the old models.
                _studentQuestions.Clear();
            }
            if (questions.Count <= 0)
            {
                return;
            }
            _questions = questions;
            _questionModel = questionModel;
            _questionToWritePad = new List<QuestionModel>();
            // Type 0–2 questions keep their input order and one type 3 or 4 question is appended
            // last. For types [0, 3, 1, 4] the pad list is [0, 1, 3].
            _questionToWritePad.AddRange(questions.Where(p => p.type == "0" || p.type == "1" || p.type == "2"));
            var item = questions.FirstOrDefault(p => p.type == "3" || p.type == "4");
            if (item != null)
            {
                _questionToWritePad.Add(item);
            }
            lock (this)
            {
                foreach (var student in _students)
                {
                    // SingleOrDefault expects at most one online entry per uid. A student without
                    // a connected pad gets no model here; the online-status handler adds one if
                    // that pad connects later.
                    var dev = _onlineDevice.SingleOrDefault(t => t.uid == student.Wacom_SN);
                    if (dev != null)
                    {
                        var studentQuestion = new StudentQuestionModel(student.Kid, student.Wacom_SN, dev, _questionModel, _questionToWritePad, questions);
                        studentQuestion.OnConfirm += Model_OnConfirm;
                        _studentQuestions.Add(studentQuestion);
                    }
                }
            }
        }

        private async void Instance_OnDevDraw(DevDrawDataModel obj)
        {
            StudentQuestionModel model;
            // The lookup runs under the lock and the await runs outside it, because an await
            // cannot occur inside a lock block. Events from pads without a model are ignored.
            lock (this)
            {
                model = _studentQuestions.FirstOrDefault(p => p.Uid == obj.uid);
            }
            if (model == null)
            {
                return;
            }
            await model.Draw(obj);
        }

        private async void Instance_OnDevKeyPress(DevKeyDataModel obj)
        {
            StudentQuestionModel model;
            lock (this)
            {
                model = _studentQuestions.FirstOrDefault(p => p.Uid == obj.uid);
            }
            if (model == null)
            {
                return;
            }
            await model.KeyPress(obj);
        }

        private async void Instance_OnAnswerKey(DevAnswerKeyDataModel obj)
        {
            StudentQuestionModel model;
            lock (this)
            {
                model = _studentQuestions.FirstOrDefault(p => p.Uid == obj.uid);
            }
            if (model == null)
            {
                return;
            }
            await model.KeyPress(obj);
        }

        public event Action<StudentQuestionModel> OnConfirm;
        private void Model_OnConfirm(StudentQuestionModel obj)
        {
            // Removing the handler here means each model's confirmation reaches OnConfirm
            // listeners only once.
            obj.OnConfirm -= Model_OnConfirm;
            if (OnConfirm != null)
            {
                OnConfirm(obj);
            }
        }

        private void Instance_OnDevOnlineStatusChanged(DevInfoModel obj)
        {
            lock (this)
            {
                var item = _onlineDevice.FirstOrDefault(p => p.uid == obj.uid);
                // A connect is recorded only for an unseen uid, and a disconnect removes only a
                // known one, so repeated notifications neither duplicate nor fail.
                if (obj.isConnected && item == null)
                {
                    _onlineDevice.Add(obj);
                    if (_questionModel != null && _questions != null)
                    {
                        var student = _students.FirstOrDefault(t => t.Wacom_SN == obj.uid);
                        // A late pad gets a model only while a question set is active and only if
                        // its student has none yet, so a reconnect keeps the existing model.
                        if (student != null && !_studentQuestions.Exists(p => p.Kid == student.Kid))
                        {
                            EventBusManager.Instance.Publish(new DevInfoLoggerDataModel() { Info = obj.uid + "后上线" });

                            var questionModel = new StudentQuestionModel(student.Kid, student.Wacom_SN, obj, _questionModel, _questionToWritePad, _questions);
                            questionModel.OnConfirm += Model_OnConfirm;
                            _studentQuestions.Add(questionModel);
                        }
                    }
                }
                else if (!obj.isConnected && item != null)
                {
                    // The student's model stays in _studentQuestions after a disconnect, so the
                    // same model handles the pad's events again on reconnect.
                    _onlineDevice.Remove(item);
                }
            }
        }

        public void ClearQuestion()
        {
            // Stops models from being created for pads that connect later. Existing models are
            // kept and still receive pad events until the next SetQuestion.
            _questions = null;
            _questionModel = null;
        }
    }
}
