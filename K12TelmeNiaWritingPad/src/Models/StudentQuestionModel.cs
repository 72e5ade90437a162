/*
 * Tracks one student's pass through a question list on a writing pad: it holds the current
 * question, the answers given so far and the pen samples received. The constructor stores its
 * inputs and immediately sends the first question to the pad addressed by the device's mac.
 * KeyPress decodes a button bitmask on a worker task, records any option bits as the answer for
 * the question at Index, then moves up, moves down or raises OnConfirm. Each move sends the new
 * question to the pad together with any answer already stored for it. Draw appends pen samples to
 * Tracks, and navigation changes Index and CurrentQuestion under a lock on the instance.
 */
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace K12TelmeNiaWritingPad.Models
{
 /// <summary>
 /// Single pen sample kept in Tracks; it carries no mac because the pad is implied by the
 /// StudentQuestionModel that holds it.
 /// </summary>
 public   class TelmeNiaDrawDataModel
    {
        public TelmeNiaDrawDataModel(int x,int y,int pressure)
        {
            this.x = x;
            this.y = y;
            this.pressure = pressure;
        }

        public int x { get; set; }
        public int y { get; set; }
        public int pressure { get; set; }
    }
    public class StudentQuestionModel
    {
        /// <summary>
        /// answer is the letter string decoded from the buttons, or "1"/"0" for true/false
        /// questions, and buttonValue is the raw mask, which SendQuestionToPad sends back when the
        /// question is shown again.
        /// </summary>
        public class PadAnswerModel
        {
            public PadAnswerModel(string answer,int buttonValue)
            {
                this.answer = answer;
                this.buttonValue = buttonValue;
            }

            public string answer { get; set; }
            public int buttonValue { get; set; }
        }

        /// <summary>
        /// Raised from KeyComfirmPress, on the Task.Run worker thread, with this model as the
        /// argument.
        /// </summary>
        public event Action<StudentQuestionModel> OnConfirm;

        private DistributeQuestionModel _distributeQuestionModel;
        public DistributeQuestionModel DistributeQuestionModel
        {
            get
            {
                return _distributeQuestionModel;
            }
        }

        /// <summary>
        /// 当前习题集合
        /// </summary>
        public List<QuestionModel> Questions { get; private set; }

        /// <summary>
        /// 当前原始习题
        /// </summary>
        public List<QuestionModel> SourceQuestions { get; private set; } 

        /// <summary>
        /// Pad设备
        /// </summary>
        public TelmeNiaDeviceInfo DevInfo { get; private set; }

        /// <summary>
        /// 学生作答记录
        /// </summary>
        public Dictionary<string, PadAnswerModel> Answers { get; private set; }

        /// <summary>
        /// Pen samples in arrival order; Draw skips a sample whose x and y equal those of the last
        /// one.
        /// </summary>
        public List<TelmeNiaDrawDataModel> Tracks { get; private set; } = new List<TelmeNiaDrawDataModel>();

        /// <summary>
        /// 学生Id
        /// </summary>
        public string Kid { get; private set; }
        /// <summary>
        /// Pad的MAC
        /// </summary>
        public string Mac { get; private set; }
        /// <summary>
        /// 系统登录用户Id
        /// </summary>
        public string Uid { get; private set; }

        /// <summary>
        /// Position in Questions, kept within 0..Count-1 by the wrap-around in KeyUpPress and
        /// KeyDownPress; OptionPress stores answers against Questions[Index].
        /// </summary>
        public int Index { get; set; } //当前显示习题


        public QuestionModel CurrentQuestion { get; private set; }
        /// <summary>
        /// Requires a non-empty questions list and a non-null devInfo: Init reads Questions[0] and
        /// the constructor reads devInfo.mac. Init sends the first question to the pad before the
        /// constructor returns.
        /// </summary>
        public StudentQuestionModel(string kid,string uid, TelmeNiaDeviceInfo devInfo,DistributeQuestionModel distributeQuestionModel, List<QuestionModel> questions, List<QuestionModel>sourceQuestions)
        {
            this.Kid = kid;
            this.DevInfo = devInfo;
            this.Mac = devInfo.mac;
            this.Uid = uid;
            this.Questions = questions;
            this.SourceQuestions = sourceQuestions;
            this.Answers = new Dictionary<string, PadAnswerModel>();
            this._distributeQuestionModel = distributeQuestionModel;
            Init();
        }

        private void Init()
        {
            CurrentQuestion = Questions[Index];
            SendQuestionToPad();
        }

        /// <summary>
        /// Only the first matching navigation bit is handled, checked in the order up (0x800), down
        /// (0x400), confirm (0x200); a mask with none of them does nothing, even if option bits are
        /// set. Example: 0x804 stores "A" for the current question and then moves back, because
        /// OptionPress runs before the move.
        /// </summary>
        public async Task KeyPress(TelmeNiaKeyDataInfo model)
        {
            await Task.Run(()=>
            {
                if ((model.buttonValue & 0x800) > 0)
                {
                    OptionPress(model);
                    KeyUpPress();
                }
                else if ((model.buttonValue & 0x400) > 0)
                {
                    OptionPress(model);
                    KeyDownPress();
                }
                else if ((model.buttonValue & 0x200) > 0)
                {
                    OptionPress(model);
                    KeyComfirmPress();
                }
            });
        }

        /// <summary>
        /// A sample with the same x and y as the previous one is dropped even if its pressure
        /// differs; the first sample is always added.
        /// </summary>
        public async Task Draw(TelmeNiaDrawInfo model)
        {
            var track = Tracks.LastOrDefault();
            if (track != null)
            {
                if(track.x==model.x && track.y == model.y)
                {
                    return;
                }
            }         
            Tracks.Add(new TelmeNiaDrawDataModel(model.x,model.y,model.pressure));
        }

        private void KeyComfirmPress()
        {
            OnConfirm?.Invoke(this);
        }

        private void KeyUpPress()
        {
            Console.WriteLine("Up");
            // With an empty list there is nothing to show, and KeyDownPress's modulo would divide
            // by zero.
            if (Questions.Count <= 0)
                return;
            lock (this)
            {
                // Wraps backwards: with 3 questions, Index 0 becomes 2.
                if (Index==0)
                {
                    Index = Questions.Count - 1;
                }
                else
                {
                    Index--;
                }
                CurrentQuestion = Questions[Index];
                SendQuestionToPad();
            }
        }

        private void KeyDownPress()
        {
            Console.WriteLine("Down");
            if (Questions.Count <= 0)
                return;
            lock (this)
            {
                // Wraps forwards: with 3 questions, Index 2 becomes (2+1)%3 = 0.
                var index = (Index + 1) % (Questions.Count);
                Index = index;
                CurrentQuestion = Questions[Index];
                SendQuestionToPad();
                
            }
        }

        /// <summary>
        /// Saves only when the mask holds at least one option bit. When classType is 6 the answer
        /// is saved for any question type; otherwise only type "1" and "2" questions are saved and
        /// other types are ignored.
        /// </summary>
        private void OptionPress(TelmeNiaKeyDataInfo model)
        {
            string answer = getOptionKeyString(model.buttonValue);
            if (string.IsNullOrWhiteSpace(answer))
            {
                //未查询到对应选项，无需作答保存
                return;
            }
            var padAnswerModel = new PadAnswerModel(answer, model.buttonValue);
            if (this._distributeQuestionModel.classType == 6)
            {
                var q = Questions[Index];
                SetAnswer(q.uuid, padAnswerModel);
            }
            else
            {
                if (CurrentQuestion.type == "1")//选择题
                {
                    var q = Questions[Index];
                    SetAnswer(q.uuid, padAnswerModel);
                }
                else if (CurrentQuestion.type == "2")//判断题
                {
                    var q = Questions[Index];
                    string str = "";
                    // F maps to "1" and G to "0"; if both bits are set, F wins. Example: mask 0x02
                    // decodes to "F" and is stored as "1".
                    if (answer.Contains("F"))
                    {
                        str = "1";
                    }
                    else if (answer.Contains("G"))
                    {
                        str = "0";
                    }
                    padAnswerModel.answer = str;
                    SetAnswer(q.uuid, padAnswerModel);
                }
            }
        }

        /// <summary>
        /// Appends one letter per set bit, lowest bit first, so 0x0C gives "AB"; ret starts null
        /// and stays null when no listed bit is set, which OptionPress treats as no answer.
        /// True/false questions (type "2") read a separate pair of bits, 0x02 for F and 0x01 for G,
        /// and a null CurrentQuestion uses the choice mapping.
        /// </summary>
        private string getOptionKeyString(int nKey)
        {
            string ret = null;
            if (CurrentQuestion == null || CurrentQuestion.type != "2")
            {
                if ((nKey & 0x04) > 0)
                {                   
                    ret += "A";                   
                }
                if ((nKey & 0x08) > 0)
                {
                    ret += "B";
                }
                if ((nKey & 0x10) > 0)
                {
                    ret += "C";
                }
                if ((nKey & 0x20) > 0)
                {
                    ret += "D";
                }
                if ((nKey & 0x40) > 0)
                {
                    ret += "E";
                }
                if ((nKey & 0x80) > 0)
                {
                    ret += "F";
                }
                if ((nKey & 0x100) > 0)
                {
                    ret += "G";
                }
            }
            else
            {
                if ((nKey & 0x02) > 0)
                {
                    ret += "F";
                }
                if ((nKey & 0x01) > 0)
                {
                    ret += "G";
                }
            }

            return ret;
        }

        /// <summary>
        /// Works out the display number, the pad mode and the stored answer, then calls
        /// WritePadManager.Instance.SendQuestion with the pad's Mac.
        /// </summary>
        private void SendQuestionToPad()
        {
            if (CurrentQuestion == null)
                return;
            int type = 1;
            int indexDis = Index;
            // The question's own sNumber is sent as the number; if it does not parse, int.TryParse
            // sets indexDis to 0, so the Index value assigned above is not kept.
            int.TryParse(CurrentQuestion.sNumber, out indexDis);//使用原题号
            int padValue = 0;
            var answerModel = GetAnswer(CurrentQuestion.uuid);
            if (answerModel != null)
                padValue = answerModel.buttonValue;

            // When classType is 6 the mode is 2 for type "0" questions and 3 for every other type.
            if (_distributeQuestionModel.classType == 6)
            {
                type = 3;
                if (CurrentQuestion.type == "0")
                {
                    type = 2;
                }
                //发送
                WritePadManager.Instance.SendQuestion(indexDis, type, Mac, padValue);
            }
            else
            {
                // Otherwise types "3" and "4" give 4, "2" gives 1, multi-choice "1" gives 3,
                // single-choice "1" gives 2, and any other type keeps the default 1.
                if (CurrentQuestion.type == "3" || CurrentQuestion.type == "4")
                {
                    type = 4;
                }
                else if (CurrentQuestion.type == "2")
                {
                    type = 1;
                }
                else if (CurrentQuestion.type == "1" && CurrentQuestion.IsMultiChoice)
                {
                    type = 3;
                }
                else if (CurrentQuestion.type == "1")
                {
                    type = 2;
                }
                //发送
                WritePadManager.Instance.SendQuestion(indexDis, type, Mac, padValue);
            }
        }

        /// <summary>
        /// Inserts or overwrites, so a later press replaces the earlier answer for the same
        /// question uuid.
        /// </summary>
        private void SetAnswer(string key, PadAnswerModel answer)
        {
            if (Answers.ContainsKey(key))
            {
                Answers[key] = answer;
            }
            else
            {
                Answers.Add(key, answer);
            }
        }

        /// <summary>
        /// Returns null when the uuid has no answer, which SendQuestionToPad turns into padValue 0.
        /// </summary>
        public PadAnswerModel GetAnswer(string key)
        {
            if (Answers.ContainsKey(key))
            {
                return Answers[key];
            }
            return null;
        }
    }
}
