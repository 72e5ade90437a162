/*
 * Converts a student's submitted answers into the format sent to the teacher side, grades each
 * answer, and checks answers against the current question set. SendAnswerToTeacher builds a
 * StudentHandJsonInfo, maps each answer's option by question type, and fills its correctness from
 * CheckAnswer. It then hands the object to a message queue, an answer file, the cloud-classroom
 * answer cache and, in one classroom state, the websocket manager. Items delivered by the queue's
 * onMessageSend are matched to a cached student, stamped with that student's kid and published on
 * the event bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12AdapterLibrary.AnswerAdapter;

namespace K12SmartLessonForPad.Forms.AnswerAdapter
{
    public class K12AnswerSender
    {
        //客户端获取答案发送消息队列
        MessageQueueManager<StudentHandJsonInfo> queue = new MessageQueueManager<StudentHandJsonInfo>("61");

        public K12AnswerSender()
        {
            // Each instance subscribes its own handler to its own queue, so items added by
            // SendAnswerToTeacher on one sender reach only that sender's handler.
            queue.onMessageSend += Queue_onMessageSend;
        }

        private void Queue_onMessageSend(StudentHandJsonInfo obj)
        {
            // Exact match on SNumber; SendAnswerToTeacher stores the cached, zero-padded SNumber
            // in oNumber whenever it finds the student, so those items match here.
            var student = Data.Dto.DataCache.CacheDataFactory.StudentList.FirstOrDefault(p => p.SNumber == obj.oNumber);
            // Items whose oNumber matches no cached student are not published at all.
            if (student != null)
            {
                // The kid published is the cached student's, not the one copied from the incoming
                // answer.
                obj.kid = student.Kid;
                EventBus.EventBusManager.Instance.Publish(obj);
            }
        }

        //发送答案数据到服务器
        public void SendAnswerToTeacher(K12AdapterLibrary.Models.ReceiveAnswer answer)
        {
            var handJson = new StudentHandJsonInfo();
            handJson.kid = answer.kid;
            handJson.answer = new List<HandAnswerJsonInfo>();
            handJson.sNumber = answer.sNumber;
            if (!string.IsNullOrWhiteSpace(answer.oNumber))
            {
                // Leading zeros are stripped only from the cached number, so oNumber "12" matches
                // SNumber "0012" and the padded "0012" is stored.
                var student = Data.Dto.DataCache.CacheDataFactory.StudentList.FirstOrDefault(p => p.SNumber.TrimStart('0') == answer.oNumber);

                if(student != null)
                {
                    handJson.oNumber = student.SNumber;
                }
                else
                {
                    // With no cached match the raw oNumber is kept, which the exact lookup in
                    // Queue_onMessageSend may then fail to match.
                    handJson.oNumber = answer.oNumber;
                }
            }
            else
            {
                // With no oNumber the student's own sNumber stands in, so oNumber is never left
                // blank by this method.
                handJson.oNumber = handJson.sNumber;

            }

            foreach (var a in answer.answers)
            {
                var ti = new HandAnswerJsonInfo();
                ti.uuid = a.uuid;
                // Types other than 0 to 3 leave option at its default.
                switch (a.type)
                {
                    case 0:
                    case 3:
                        ti.option = a.answer;
                        break;
                    case 1:
                        // Multiple choice drops the separators, e.g. "A,C" becomes "AC".
                        ti.option = a.answer.Replace(",","");
                        break;
                    case 2:
                        // True/false maps "Y" to "1", "N" to "0" and anything else to an empty
                        // string.
                        if (a.answer == "Y")
                        {
                            ti.option = "1";
                        }
                        else if (a.answer == "N")
                        {
                            ti.option = "0";
                        }
                        else
                        {
                            ti.option = string.Empty;
                        }
                        break;
                }
                // Gets 1, 0, or -1 when no question set is loaded.
                ti.right = CheckAnswer(a);
                handJson.answer.Add(ti);
            }
            // Serialised once, before the queue and caches receive handJson; the answer file
            // receives this snapshot.
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(handJson);
            //写入文件用于统计
            queue.AddItem(handJson);
            K12AdapterLibrary.Models.StudentAnswerCache.WriteAnswerFile(handJson.kid.ToString(), json);
            //添加云课堂答题记录用于统计
            K12SmartLessonForPad.Forms.Models.CloudClassroom.CloudRoomAnswerCache.Answers.Add(handJson);

            // The websocket message is sent only while attending a class that is not the main
            // classroom.
            if (Data.Dto.DataCache.CacheCloudClassroom.IsAttendClass && !Data.Dto.DataCache.CacheCloudClassroom.IsMainClassroom)
            {
                Manager.WebSocketManager.Instance.AddStudentSubmitAnswerMessage(answer.kid, handJson);
            }
        }

        //判断结果
        public int CheckAnswer(K12AdapterLibrary.Models.Answer answer)
        {
            // Any exception below is logged and ends in the 0 returned after the catch.
            try
            {
                if (QuestionAdapterConstant.Question == null)
                {
                    // -1 separates "no question set loaded" from a wrong answer.
                    return -1;
                }
                var sq = QuestionAdapterConstant.Question;
                // question is null when no uuid matches; only the objective branches read it, and
                // the resulting exception falls through to the catch.
                var question = QuestionAdapterConstant.Question.questions.FirstOrDefault(p => p.uuid == answer.uuid);

                #region 主观题
                // The subjective flag belongs to the whole question set, so every answer in it is
                // graded this way.
                if (sq.IsSubjectiveScore)
                {
                    //解析为int成功打分，解析为空不打分
                    int x = 0;
                    // Any integer counts as scored, e.g. "0" or "5" gives 1, while "" or "abc"
                    // gives 0.
                    if (int.TryParse(answer.answer, out x))
                    {
                        return 1;
                    }
                    return 0;
                }
                #endregion  
                #region 客观题
                //无答案
                if (string.IsNullOrWhiteSpace(answer.answer))
                {
                    return 0;
                }

                //单选题
                if (answer.type == 0)
                {
                    // Plain string equality, so case and spacing must match exactly.
                    return answer.answer == question.answer ? 1 : 0;
                }

                //多选题
                if (answer.type == 1)
                {
                    // The key's characters are sorted, e.g. "CA" becomes ['A','C'], and student
                    // "C,A" becomes ["A","C"], which matches.
                    var questionAnswer = question.answer.ToArray().OrderBy(p => p).ToArray();
                    var answerArray = answer.answer.Split(',').OrderBy(p => p).ToArray();

                    // A student answer without commas, such as "AC", splits into one item and
                    // fails here against a two-letter key.
                    if (questionAnswer.Count() != answerArray.Count())
                    {
                        return 0;
                    }

                    for (int i = 0; i < questionAnswer.Count(); i++)
                    {
                        if (questionAnswer[i].ToString() != answerArray[i])
                        {
                            return 0;
                        }
                    }

                    return 1;
                }

                //判断题
                if (answer.type == 2)
                {
                    // Starts at 2 so anything other than "Y" or "N" fails to match a key of "1" or
                    // "0".
                    int studentParse = 2;
                    if (answer.answer == "Y")
                    {
                        studentParse = 1;
                    }
                    else if (answer.answer == "N")
                    {
                        studentParse = 0;
                    }

                    return question.answer == studentParse.ToString() ? 1 : 0;
                }

                // Any other type: a numeric answer scores 0, "Y" scores 1, and anything else
                // scores 0.
                int number = 0;
                if (int.TryParse(answer.answer, out number))
                {
                    return 0;
                }
                if (answer.answer == "Y")
                {
                    return 1;
                }
                return 0;
                #endregion
            }
            catch (Exception e)
            {
                // The log records whether the question set was missing and which uuid failed.
                Manager.LoggerManager.LogInstance.Error(string.Format("答案是否为空:{0},UUID:{1}", QuestionAdapterConstant.Question == null, answer.uuid), e);
            }
            return 0;
        }
    }
}
