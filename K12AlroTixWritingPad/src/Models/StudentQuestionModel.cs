/*
 * Holds one student's assignment session on one pad. Construction stores the questions and device
 * data, sends the answer type of every question to the pad, and then starts answering. Key and
 * answer-key presses run on the thread pool: answer keys record a key per question index in
 * Answers, and Confirm raises OnConfirm with this model. Pen samples are appended to Tracks,
 * skipping a point that repeats the last one.
 */
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12AlroTixWritingPad.Interops;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace K12AlroTixWritingPad.Models
{
    public class StudentQuestionModel
    {
        private K12SmartLessonForPad.Data.Dto.Models.WritePadModels.DistributeQuestionModel _distributeQuestionModel = null;
        /// <summary>
        /// 答題存檔
        /// </summary>
        public event Action<StudentQuestionModel> OnConfirm = null;
        /// <summary>
        /// 軌跡資料
        /// </summary>
        public List<DrawDataModel> Tracks { get; private set; } = new List<DrawDataModel>();
        /// <summary>
        /// 學生題目與裝置資訊
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="uid"></param>
        /// <param name="devInfo"></param>
        /// <param name="distributeQuestionModel"></param>
        /// <param name="questions"></param>
        /// <param name="sourceQuestions"></param>
        public StudentQuestionModel(string kid,string uid, DevInfoModel devInfo, 
            K12SmartLessonForPad.Data.Dto.Models.WritePadModels.DistributeQuestionModel distributeQuestionModel,
            List<K12SmartLessonForPad.Data.Dto.Models.WritePadModels.QuestionModel> questions,
            List<K12SmartLessonForPad.Data.Dto.Models.WritePadModels.QuestionModel> sourceQuestions)
        {
            Kid = kid;
            DevInfo = devInfo;
            StrMac = devInfo.mac;
            Uid = uid;
            // The MAC string is turned back into bytes with Encoding.Default, and these bytes
            // identify the pad in every native call made for this student.
            Mac = Encoding.Default.GetBytes(devInfo.mac);
            Questions = questions;
            SourceQuestions = sourceQuestions;
            Answers = new Dictionary<string, string>();
            _distributeQuestionModel = distributeQuestionModel;
            // Init sends commands through WritePadManager.Instance, so creating this model talks
            // to the pad straight away.
            Init();
        }

        /// <summary>
        /// 指派作業
        /// </summary>
        public DistributeQuestionModel DistributeQuestionModel { get { return _distributeQuestionModel; } }

        /// <summary>
        /// 題目
        /// </summary>
        public List<K12SmartLessonForPad.Data.Dto.Models.WritePadModels.QuestionModel> Questions { get; private set; }
        /// <summary>
        /// 原始題目
        /// </summary>
        public List<K12SmartLessonForPad.Data.Dto.Models.WritePadModels.QuestionModel> SourceQuestions { get; private set; }
        /// <summary>
        /// 裝置資訊
        /// </summary>
        public DevInfoModel DevInfo { get; private set; }
        /// <summary>
        /// 答案
        /// </summary>
        public Dictionary<string, string> Answers { get; private set; }
        public string Kid { get; private set; }
        /// <summary>
        /// Mac (已轉字串)
        /// </summary>
        public string StrMac { get; private set; }
        public string Uid { get; private set; }
        public byte[] Mac { get; private set; }

        private void Init()
        {
            SendQuestionToPad();
        }

        /// <summary>
        /// The full key value is compared, so only a press that is exactly Up, Down, Confirm or
        /// Clear reaches those handlers. A combined value such as A with Up falls through to
        /// OptionPress.
        /// </summary>
        public async Task KeyPress(DevKeyDataModel model)
        {
            await Task.Run(() =>
            {
                if (model.keyType == KeyConstants.Up)
                {
                    KeyUpPress();
                    return;
                }
                if (model.keyType == KeyConstants.Down)
                {
                    KeyDownPress();
                    return;
                }
                if (model.keyType == KeyConstants.Confirm)
                {
                    KeyComfirmPress();
                    return;
                }
                if (model.keyType == KeyConstants.Clear)
                {
                    KeyClearPress();
                    return;
                }
                //選項
                OptionPress(model);
            });
        }

        public async Task KeyPress(DevAnswerKeyDataModel model)
        {
            await Task.Run(() =>
            {
                //選項
                OptionPress(model);
            });
        }

        /// <summary>
        /// This method has no await, so it completes synchronously. A point equal in x and y to the
        /// last track is dropped even if its pressure differs, so after (10,20) a second (10,20)
        /// adds nothing.
        /// </summary>
        public async Task Draw(DevDrawDataModel model)
        {
            var track = Tracks.LastOrDefault();
            if (track != null && track.x == model.x && track.y == model.y)
                return;
            Tracks.Add(new DrawDataModel(model.x, model.y, model.pressure));
        }

        private void KeyComfirmPress()
        {
            OnConfirm?.Invoke(this);
        }

        private void KeyClearPress()
        {
        }
        private void KeyUpPress()
        {
        }
        private void KeyDownPress()
        {
        }
        private void OptionPress(DevKeyDataModel model)
        {
        }
        private void OptionPress(DevAnswerKeyDataModel model)
        {
            SetAnswer(model.index.ToString(), model.key);
        }

        #region***** SendCMD *****
        private void SendQuestionToPad()
        {
            // With no questions, nothing is sent, not even the start state.
            if (Questions.Count <= 0)
                return;
            var ansType = new List<enumAnsType>(Questions.Count);
            var ansIndex = new List<int>(Questions.Count);
            for (int i = 0; i < Questions.Count; i++)
            {
                var item = Questions[i];
                // AT_MULTI_OPT is the fallback, so a type outside the tested ones, such as "5", is
                // sent as multiple choice.
                enumAnsType type = enumAnsType.AT_MULTI_OPT;
                //0:單選 1:複選
                if(_distributeQuestionModel.classType == 6)
                {
                    // When classType is 6, "0" means single choice and any other type means
                    // multiple choice, and the other type rules are not used.
                    if(item.type == "0")
                        type = enumAnsType.AT_SINGLE_OPT;
                    else
                        type = enumAnsType.AT_MULTI_OPT;
                }
                else if (item.type == "3" || item.type == "4") //3:簡單問答題 4:填充題
                    type = enumAnsType.AT_SUBJECTIVE;
                else if (item.type == "2") //2:是非題
                    type = enumAnsType.AT_JUDGMENT;
                else if (item.type == "1" && item.IsMultiChoice) //單複選
                    type = enumAnsType.AT_MULTI_OPT;
                else if (item.type == "1")
                    type = enumAnsType.AT_SINGLE_OPT;
                  
                ansType.Add(type);
                // sNumber must be an integer string. int.Parse throws otherwise, and nothing is
                // sent for this student.
                ansIndex.Add(int.Parse(item.sNumber));
            }
            // Types and indexes go out as two parallel arrays of equal length, followed by the
            // start state for the whole paper.
            WritePadManager.Instance.SetMultiAnsnwerTypeByte(ansType.ToArray(), ansIndex.ToArray(), Mac);
            WritePadManager.Instance.SetMultiCommonAnswerStateByte(enumAnsStatus.AS_START, Mac);
        }
        #endregion

        /// <summary>
        /// A later press for the same question replaces the earlier answer, so index 3 with "A" and
        /// then "AB" leaves Answers["3"] as "AB".
        /// </summary>
        private void SetAnswer(string key, string answer)
        {
            if (Answers.ContainsKey(key))
                Answers[key] = answer;
            else
                Answers.Add(key, answer);
        }

        /// <summary>
        /// Returns an empty string for a question that has no answer yet.
        /// </summary>
        public string GetAnswer(string key)
        {
            if(Answers.ContainsKey(key))
                return Answers[key];
            return string.Empty;
        }
    }
}
