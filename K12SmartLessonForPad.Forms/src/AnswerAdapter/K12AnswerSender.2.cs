/*
 * Turns a student's submitted answers into a StudentHandJsonInfo record, grades each answer
 * against the question set held in QuestionAdapterConstant, and passes the record on.
 * SendAnswerToTeacher normalises the student number and each option, and calls CheckAnswer once
 * per answer. It then enqueues the record and writes its serialized JSON to the answer cache under
 * the kid. When the queue raises onMessageSend, Queue_onMessageSend looks the student up in
 * CacheDataFactory.StudentList, swaps in the cached Kid and publishes the record on the event bus.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Forms.AnswerAdapter
{
    public class K12AnswerSender
    {
        /// <summary>
        /// Shared by every call to SendAnswerToTeacher; records come back through onMessageSend,
        /// which the constructor subscribes to.
        /// </summary>
        private MessageQueueManager<StudentHandJsonInfo> queue = new MessageQueueManager<StudentHandJsonInfo>("61");
        public K12AnswerSender()
        {
            queue.onMessageSend += Queue_onMessageSend;
        }

        /// <summary>
        /// Matches on the exact SNumber, so it relies on SendAnswerToTeacher having already mapped
        /// a trimmed number back to the cached, zero-padded form; a record whose number matches no
        /// cached student is not published.
        /// </summary>
        private void Queue_onMessageSend(StudentHandJsonInfo obj)
        {
            var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.SNumber == obj.oNumber);

            if (student != null)
            {
                // The cached student's Kid replaces the kid copied from the answer before
                // publishing.
                obj.kid = student.Kid;
                EventBusManager.Instance.Publish(obj);
            }
        }

        /// <summary>
        /// The answers list is iterated directly, so it must not be null; each call builds exactly
        /// one record.
        /// </summary>
        public void SendAnswerToTeacher(ReceiveAnswer answer)
        {
            StudentHandJsonInfo handInfo = new StudentHandJsonInfo();
            handInfo.kid = answer.kid;
            handInfo.answer = new List<HandAnswerJsonInfo>();

            handInfo.sNumber = answer.sNumber;

            if (!string.IsNullOrWhiteSpace(answer.oNumber))
            {
                // Leading zeros are stripped from the cached number only, e.g. cached "007"
                // matches incoming "7" and the record then carries "007"; with no match the
                // incoming value is kept as is.
                var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.SNumber.TrimStart('0') == answer.oNumber);
                if (student != null)
                {
                    handInfo.oNumber = student.SNumber;
                }
                else
                { 
                    handInfo.oNumber = answer.oNumber;
                }
            }
            else
            {
                // With no oNumber supplied, the record falls back to sNumber.
                handInfo.oNumber = handInfo.sNumber;
            }
           

            foreach (var item in answer.answers)
            {
                //题目uuId
                HandAnswerJsonInfo handAnswerJsonInfo = new HandAnswerJsonInfo();
                handAnswerJsonInfo.uuid = item.uuid;
                // Types 0 and 3 pass the answer through unchanged; a type not listed here leaves
                // option unassigned.
                switch (item.type)
                {
                    case 0:
                    case 3:
                        //答案
                        handAnswerJsonInfo.option = item.answer;
                        break;
                    case 1:
                        // Drops the separators, so "A,C" becomes "AC".
                        handAnswerJsonInfo.option = item.answer.Replace(",", "");
                        break;
                    case 2:
                        // Y and N become "1" and "0"; anything else, including null, becomes an
                        // empty string.
                        if (item.answer == "Y")
                        {
                            handAnswerJsonInfo.option = "1";
                        }
                        else if (item.answer == "N")
                        {
                            handAnswerJsonInfo.option = "0";
                        }
                        else
                        {
                            handAnswerJsonInfo.option = string.Empty;
                        }
                        break;
                }
                //正确性
                handAnswerJsonInfo.right = CheckAnswer(item);

                handInfo.answer.Add(handAnswerJsonInfo);
            }

            //发送
            string json = JsonConvert.SerializeObject(handInfo);

            // The JSON was serialized before enqueueing, so the cached file holds the record
            // exactly as built here.
            queue.AddItem(handInfo);
            StudentAnswerCache.WriteAnswerFile(handInfo.kid.ToString(), json);
        }

        /// <summary>
        /// 0未答或答错，1答对
        /// </summary>
        /// <param name="answer"></param>
        /// <returns></returns>
        public int CheckAnswer(Answer answer)
        {
            try
            {
                // Returns -1, distinct from the 0 and 1 results, when no question set is loaded.
                if (QuestionAdapterConstant.Question == default(SendQuestion))
                {
                    return -1;
                }
                var question = QuestionAdapterConstant.Question;
                // Null when the uuid is not in the set; a later read of que.answer then throws,
                // and the catch returns 0.
                var que = question.questions.FirstOrDefault(p => p.uuid == answer.uuid);
                // With subjective scoring there is no key: "5" scores 1, while "abc" or an empty
                // answer scores 0.
                if (question.IsSubjectiveScore)
                {
                    //主观题，无答案
                    int sleep = 0;
                    if (int.TryParse(answer.answer, out sleep))
                    {
                        return 1;
                    }
                    return 0;
                }

                //判断答案是否正确
                if (string.IsNullOrWhiteSpace(answer.answer))
                {
                    //没有回答的问题默认为错误
                    return 0;
                }

                //单选判断
                if (answer.type == (int)AnswerType.SINGLECHOICE)
                {
                    // Exact, case-sensitive string match.
                    return answer.answer == que.answer ? 1 : 0;
                }
                //多选
                if (answer.type == (int)AnswerType.MULTIPLECHOICE)
                {
                    // The key is read as single characters while the answer must be
                    // comma-separated: key "CA" and answer "C,A" both sort to A,C and score 1, but
                    // answer "AC" stays one item and fails the count check.
                    var standardAnswer = que.answer.ToArray().OrderBy(p => p).ToArray();
                    var myAnswer = answer.answer.Split(',').OrderBy(p => p).ToArray();
                    if (standardAnswer.Count() != myAnswer.Count())
                    {
                        return 0;
                    }
                    for (int i = 0; i < standardAnswer.Count(); i++)
                    {
                        if (standardAnswer[i].ToString() != myAnswer[i])
                        {
                            return 0;
                        }
                    }
                    return 1;
                }
                //判断
                if (answer.type == (int)AnswerType.JUDGE)
                {
                    // 2 stands for an answer that is neither Y nor N, so it only matches a key of
                    // "2".
                    var myAnswer = 2;
                    if (answer.answer == "Y")
                    {
                        myAnswer = 1;
                    }
                    else if (answer.answer == "N")
                    {
                        myAnswer = 0;
                    }
                    return que.answer == myAnswer.ToString() ? 1 : 0;
                }

                //填空
                int number = 0;
                // For the remaining types, an answer that parses as an int scores 0, the literal
                // "Y" scores 1, and anything else scores 0.
                if (int.TryParse(answer.answer, out number))
                {
                    //填空题，主观题
                    return 0;
                }
                //客观题，判断答案是否正确
                if (answer.answer == "Y")
                {
                    return 1;
                }

                return 0;
            }
            catch (Exception ex)
            {
                // Logs whether the question set is null along with the answer uuid, then falls
                // through to return 0.
                LoggerManager.LogInstance.Error(string.Format("答案是否为空:{0},UUID:{1}", QuestionAdapterConstant.Question == null, answer.uuid), ex);
            }
            return 0;
        }
    }
}
