/*
 * Turns a SendQuestion request into one device command and records what was sent. Send picks a
 * builder by cmd. The question commands reset the shared QuestionCache, pack the questions, build
 * the bytes through BulidCommond and pass them to K12DeviceManager.Instance.Send, where an empty
 * reply means success. On success the command is stored in the device manager's static
 * BackCommond, and the question commands also publish a success event; on failure an error event
 * carries the reply. CheckQuestionGroup packs question runs into three-byte groups, and GetQNumber
 * keeps a wrapping counter on each instance.
 */
using K12AdapterLibrary.DataCache;
using K12SmartLessonForPad.EventBus;
using K12AdapterLibrary.Models;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12AdapterLibrary.AnswerAdapter
{
    public class K12AdapterQuestionSender
    {
        /// <summary>
        /// Reads K12DeviceManager's static _backCommond on every access, so every sender instance
        /// writes to the same record.
        /// </summary>
        BackCommond _backCommond
        {
            get
            {
                return K12DeviceManager._backCommond;
            }
        }

        /// <summary>
        /// _cNumber and _pNumber are per-instance counters that only GetQNumber advances; they
        /// start at zero and then stay within 1..255.
        /// </summary>
        private int _cNumber { get; set; }
        private int _pNumber { get; set; }

        int pCount = 0;

        /// <summary>
        /// Returns an empty string on success or an error text; unknown cmd values also return an
        /// empty string.
        /// </summary>
        public string Send(SendQuestion model)
        {
            ClearQueueBackData();
            // Any exception from the builders, the byte conversions or the device send is caught
            // here and its message is returned as the reply; no error event is published on that
            // path.
            try
            {
                switch (model.cmd)
                {
                    case SendCmd.CMD_EXDL_CHOICE:
                        // Both EXDL cases share one builder; the DLMode value is used only as the
                        // cached Mode.
                        return Send_EXDL(model, (int)DLMode.XUANZE);
                    case SendCmd.CMD_EXDL_JUDGE:
                        return Send_EXDL(model, (int)DLMode.PANDUAN);
                    case SendCmd.CMD_WKDL:
                        return Send_WKDL(model);
                    case SendCmd.CMD_GDDL:
                        return Send_GDDL(model);
                    case SendCmd.CMD_CLWK:
                        return Send_CLWK(model);
                    case SendCmd.CMD_RCGD:
                        return Send_RCGD(model);
                    case SendCmd.CMD_HOME:
                        // CMD_HOME goes to the parameterless overload, which builds its command
                        // from the address alone.
                        return Send_RCGD();
                }
            }
            catch (Exception e)
            {
                return e.Message;
              
            }
            return string.Empty;
        }


        #region 发送指令
        /// <summary>
        /// Sends a single question: only questions[0] is cached and sent. Unlike WKDL and GDDL, it
        /// leaves StudentAnswerCache as it is.
        /// </summary>
        private string Send_EXDL(SendQuestion model, int mode)
        {
            // This runs before the empty check, so even a request rejected with 没有题目 wipes the
            // previously cached question set.
            ClearQuestionData();
            pCount = 0;
            string response = string.Empty;
            if(model.questions == null || model.questions.Count() == 0)
            {
                return "没有题目";
            }
            var question = model.questions[0];
            // nType is copied straight from type here, with none of the normalising that
            // CheckQuestionGroup applies to the grouped sends.
            question.nType = question.type;
            int course = getCourse(model.course);

            QuestionCache.CurrentQuestion.WorkName = model.name;
            QuestionCache.CurrentQuestion.Mode = mode;
            QuestionCache.CurrentQuestion.Course = course;
            QuestionCache.CurrentQuestion.CourseName = getCourseName(model.course);
            QuestionCache.CurrentQuestion.QuestionList.Add(question);

            // Two digits each for month, day and 24-hour hour, six characters in all.
            var dateStr = DateTime.Now.ToString("MMddHH");
            BulidCmdStatus msg;
            // Each call advances _cNumber: the first send on a new instance gets 1, the 255th gets
            // 255, and the 256th wraps back to 1.
            var pNumber = GetQNumber(0);
            // Convert.ToByte throws OverflowException for a type below 0 or above 255, and Send
            // returns that exception's message.
            byte cType = Convert.ToByte(question.type);
            var command = BulidCommond.Bulid_CMD_EXDL(out msg, ConstantManager.Baddress, cType, pNumber, dateStr);
            response = K12DeviceManager.Instance.Send(msg, command, true);
            if (string.IsNullOrEmpty(response))
            {
                // Clear runs first so that fields from an earlier command do not linger. The
                // record then marks this command as a Question send, with snum as its Number.
                _backCommond.Clear();
                _backCommond.Commond = command;
                _backCommond.IsRepeate = true;
                _backCommond.Number = question.snum;
                _backCommond.WorkName = model.name;
                _backCommond.Type = BackCommond.BackCommondType.Question;
                SendSuccess(model.cmd);
            }
            else
            {
                SendError(model.cmd, response);
            }
            return response;
        }

        /// <summary>
        /// Sends a whole question set in mode 0: it packs the questions into runs, empties the
        /// student answer cache and caches the full set.
        /// </summary>
        private string Send_WKDL(SendQuestion model)
        {
            ClearQuestionData();
            string response = string.Empty;
            int? queCount = model.questions?.Count();
            if(queCount == null || queCount == 0)
            {
                return "没有题目";
            }

            //处理题组逻辑
            List<byte> availList = CheckQuestionGroup(model.questions);
            // Each run takes three bytes, so the 30-byte cap allows at most ten runs. By this
            // point ClearQuestionData has already emptied the question cache, but stored answers
            // are deleted only once the format passes.
            if (availList.Count > 30 || availList.Count == 0)
            {
                SendError(model.cmd, "下发题目格式不正确");
                return "下发题目格式不正确";
            }
            StudentAnswerCache.DeleteAnswerFile();
            //写缓存信息
            int course = getCourse(model.course);
            QuestionCache.CurrentQuestion.WorkName = model.name;
            QuestionCache.CurrentQuestion.Mode = 0;
            QuestionCache.CurrentQuestion.Course = course;
            QuestionCache.CurrentQuestion.CourseName = getCourseName(model.course);
            // AddRange stores the same Question objects that CheckQuestionGroup just edited, so
            // the cached types are the normalised ones.
            QuestionCache.CurrentQuestion.QuestionList.AddRange(model.questions);

            // queCount is the number of questions in the request and availList holds the packed
            // runs; for example, five questions in two runs send 5 together with six bytes.
            var command = BulidCommond.Bulid_CMD_WKDL_NEW_NEW(out BulidCmdStatus msg, ConstantManager.Baddress, course, model.name, queCount.Value, availList.ToArray());
            response = K12DeviceManager.Instance.Send(msg, command, true);
            if (string.IsNullOrEmpty(response))
            {
                _backCommond.Clear();
                _backCommond.Commond = command;
                _backCommond.IsRepeate = true;
                _backCommond.WorkName = model.name;
                _backCommond.Type = BackCommond.BackCommondType.Question;
                SendSuccess(model.cmd);
            }
            else
            {
                SendError(model.cmd, response);
            }
            return response;
        }

        /// <summary>
        /// Follows the same flow as Send_WKDL, but caches Mode 1 and uses the GDDL builder.
        /// </summary>
        private string Send_GDDL(SendQuestion model)
        {
            ClearQuestionData();
            string response = string.Empty;
            int? queCount = model.questions?.Count();
            if (queCount == null || queCount == 0)
            {
                return "没有题目";
            }
            List<byte> availList = CheckQuestionGroup(model.questions);
            if (availList.Count > 30 || availList.Count == 0)
            {
                SendError(model.cmd, "下发题目格式不正确");
                return "下发题目格式不正确";
            }
            //清空缓存的学生答案
            StudentAnswerCache.DeleteAnswerFile();
            //写缓存信息
            int course = getCourse(model.course);
            QuestionCache.CurrentQuestion.WorkName = model.name;
            QuestionCache.CurrentQuestion.Mode = 1;
            QuestionCache.CurrentQuestion.Course = course;
            QuestionCache.CurrentQuestion.CourseName = getCourseName(model.course);
            QuestionCache.CurrentQuestion.QuestionList.AddRange(model.questions);
            var command = BulidCommond.Bulid_CMD_GDDL_NEW_NEW(out BulidCmdStatus msg, ConstantManager.Baddress, course, model.name, queCount.Value, availList.ToArray());
            response = K12DeviceManager.Instance.Send(msg, command, true);
            if (string.IsNullOrEmpty(response))
            {
                _backCommond.Clear();
                _backCommond.Commond = command;
                _backCommond.IsRepeate = true;
                _backCommond.WorkName = model.name;
                _backCommond.Type = BackCommond.BackCommondType.Question;
                SendSuccess(model.cmd);
            }
            else
            {
                SendError(model.cmd, response);
            }
            return response;
        }

        /// <summary>
        /// Sends the collect command for the current work. A positive mark returns an empty string
        /// without sending or publishing anything, and the question cache is left untouched.
        /// </summary>
        private string Send_CLWK(SendQuestion model)
        {
            if(model.mark > 0)
            {
                return "";
            }
            int course = getCourse(model.course);
            // The last three characters of name serve only as a fallback for when QuestionCache
            // holds no current question; after ClearQuestionData has run, the cached WorkName is
            // used instead.
            string workName = GetAnswerAdapterSequence(model.name);
            if(QuestionCache.CurrentQuestion != null)
            {
                workName = QuestionCache.CurrentQuestion.WorkName;
            }

            pCount = 0;
            var command = BulidCommond.Bulid_CMD_CLWK_NEW(out BulidCmdStatus msg, ConstantManager.Baddress, course, workName);
            string response = K12DeviceManager.Instance.Send(msg, command, true);
            // Success publishes no event here; the record is marked GatherAnswer with the work
            // name that went into the command.
            if (string.IsNullOrEmpty(response))
            {
                _backCommond.Clear();
                _backCommond.Commond = command;
                _backCommond.IsRepeate = true;
                _backCommond.WorkName = workName;
                _backCommond.Type = BackCommond.BackCommondType.GatherAnswer;
            }
            else
            {
                SendError(model.cmd, response);
            }
            return response;
        }

        /// <summary>
        /// Works the same way as Send_CLWK, using the RCGD builder.
        /// </summary>
        private string Send_RCGD(SendQuestion model)
        {
            if (model.mark > 0)
            {
                return "";
            }
            pCount = 0;
            int course = getCourse(model.course);
            string workName = GetAnswerAdapterSequence(model.name);
            if (QuestionCache.CurrentQuestion != null)
            {
                workName = QuestionCache.CurrentQuestion.WorkName;
            }
            var command = BulidCommond.Bulid_CMD_RCGD_NEW(out BulidCmdStatus msg, ConstantManager.Baddress, course, workName);
            string response = K12DeviceManager.Instance.Send(msg, command, true);
            if (string.IsNullOrEmpty(response))
            {
                _backCommond.Clear();
                _backCommond.Commond = command;
                _backCommond.IsRepeate = true;
                _backCommond.WorkName = workName;
                _backCommond.Type = BackCommond.BackCommondType.GatherAnswer;
            }
            else
            {
                SendError(model.cmd, response);
            }
            return response;
        }

        /// <summary>
        /// Handles CMD_HOME: there is no mark check, no cache change and no event on either
        /// outcome, and the record keeps the empty WorkName and None type left by Clear.
        /// </summary>
        private string Send_RCGD()
        {

            var command = BulidCommond.Bulid_CMD_HOME(out BulidCmdStatus msg, ConstantManager.Baddress);
            string response = K12DeviceManager.Instance.Send(msg, command, true);
            if (string.IsNullOrEmpty(response))
            {
                _backCommond.Clear();
                _backCommond.Commond = command;
                _backCommond.IsRepeate = true;
            }
            return response; 
        }
        #endregion
        #region 私有方法

        private void ClearQueueBackData()
        {
        }

        /// <summary>
        /// Gives QuestionCache a fresh QuestionInfo whose list starts empty, so the senders' Add
        /// and AddRange never append to an older set, and clears the adapter sessions' answer
        /// status.
        /// </summary>
        private void ClearQuestionData()
        {
            QuestionCache.CurrentQuestion = new QuestionInfo();
            K12AnwerAdapterSessionFactory.ClearSessionAnswerStatus();
        }

        /// <summary>
        /// flag 0 advances _cNumber and any other value advances _pNumber. Each counter increments
        /// and then wraps 256 back to 1, so the returned values are always between 1 and 255.
        /// </summary>
        private int GetQNumber(int flag)
        {
            if (flag == 0)
            {
                _cNumber++;
                if (_cNumber > 0xff)
                {
                    _cNumber = 1;
                }
                return _cNumber;
            }
            else
            {
                _pNumber++;
                if (_pNumber > 0xff)
                {
                    _pNumber = 1;
                }
                return _pNumber;
            }
        }

        /// <summary>
        /// Packs questions into runs of consecutive snum that share a type within one bnum group,
        /// three bytes per run: type in the top two bits and bnum in the low six, then the first
        /// and last snum. It also edits the Question objects: in a group containing a type 1, type
        /// 0 becomes 1; types above 3 become 3; nType copies the result. Example: bnum 2 with snum
        /// 1–3 of type 0 and snum 4 of type 2 gives 02 01 03 then 82 04 04. A bnum above 63 or an
        /// snum above 255 makes Convert.ToByte throw.
        /// </summary>
        private List<byte> CheckQuestionGroup(Question[] questions)
        {
            List<byte> list = new List<byte>();
            int qgNumber = 0;
            int startNum = 0;
            int startSnum = 0;
            int endSnum = 0;
            questions = questions.OrderBy(p => p.bnum).OrderBy(p => p.snum).ToArray();
            // GroupBy keeps the groups in the order of their first question, and the questions
            // within each group in sorted order.
            var grouplist = questions.GroupBy(p => p.bnum).ToList();
            foreach (var group in grouplist)
            {
                var questionlist = group.ToList();
                if (questionlist.Exists(p => p.type == 1))//当题组中多选题和单选题需要混合题组，统一转为多选题
                {
                    questionlist.ForEach(p =>
                    {
                        if (p.type == 0)
                        {
                            p.type = 1;
                        }
                    });
                }
                for (int i = 0; i < questionlist.Count(); i++)
                {
                    var question = questionlist[i];
                    if (question.type > 3)
                    {
                        question.type = 3;
                    }
                    question.nType = question.type;
                    qgNumber = question.bnum;
                    // The first question opens a run; later questions extend it only when the type
                    // matches and snum is exactly one past the current end.
                    if (i == 0)
                    {
                        startSnum = question.snum;
                        endSnum = question.snum;
                        startNum = question.type;
                    }
                    else if (question.type == startNum && question.snum == endSnum + 1)
                    {
                        endSnum = endSnum + 1;
                    }
                    // A question that did not extend the run closes it: the previous run is
                    // emitted with its starting type and this question opens a new run. A repeated
                    // snum of the same type passes both tests, so it folds into the run.
                    if (question.type != startNum || question.snum != endSnum)
                    {
                        byte[] bin = new byte[3];
                        string str1 = Convert.ToString(startNum, 2).PadLeft(2, '0');
                        string str2 = Convert.ToString(qgNumber, 2).PadLeft(6, '0');
                        bin[0] = Convert.ToByte(str1 + str2, 2);
                        bin[1] = Convert.ToByte(startSnum);
                        bin[2] = Convert.ToByte(endSnum);
                        list.AddRange(bin);
                        startSnum = question.snum;
                        endSnum = question.snum;
                        startNum = question.type;
                    }
                    // The last question always closes the open run. question.type equals the run's
                    // type here, because a mismatch would just have reset startNum to it.
                    if (i == questionlist.Count() - 1)
                    {
                        byte[] bin = new byte[3];
                        string str1 = Convert.ToString(question.type, 2).PadLeft(2, '0');
                        string str2 = Convert.ToString(qgNumber, 2).PadLeft(6, '0');
                        bin[0] = Convert.ToByte(str1 + str2, 2);
                        bin[1] = Convert.ToByte(startSnum);
                        bin[2] = Convert.ToByte(endSnum);
                        list.AddRange(bin);
                    }
                }
            }

            return list;
        }

        private List<byte> GroupQuestion(Question[] questions)
        {
            List<byte> list = new List<byte>();
            var groupby = questions.GroupBy(p => p.bnum);
            foreach (IGrouping<int, Question> group in groupby)
            {
                Question firstQuestion = group.First();
                int bNumber = firstQuestion.bnum;
                int type = firstQuestion.type;

                if (group.Count(p => p.type == 1) > 0)
                    type = 1;
                else if (group.Count(p => p.type == 0) > 0)
                    type = 0;
                else if (group.Count(p => p.type == 3) > 0)
                    type = 3;

                for (int i = 0; i < group.Count(); i++)
                {
                    group.ElementAt(i).nType = type;
                }
                int sNumber = firstQuestion.snum;
                int enNumber = sNumber + group.Count() - 1;
                byte[] bin = new byte[3];
                string str1 = Convert.ToString(type, 2).PadLeft(2, '0');
                string str2 = Convert.ToString(bNumber, 2).PadLeft(6, '0');
                bin[0] = Convert.ToByte(str1 + str2, 2);
                bin[1] = Convert.ToByte(sNumber);
                bin[2] = Convert.ToByte(enNumber);
                list.AddRange(bin);
            }
            return list;
        }

        /// <summary>
        /// Returns the last three characters, for example '012' from 'Unit05-012'; null, blank and
        /// names of three characters or fewer come back unchanged.
        /// </summary>
        private string GetAnswerAdapterSequence(string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Length <= 3)
            {
                return name;
            }
            return name.Substring(name.Length - 3, 3);
        }

        /// <summary>
        /// Maps a QuestionCourse value to the CourseType passed to the builders: five subjects map
        /// by name, any value at or past Technology becomes Other, and all other values pass
        /// through as their own number.
        /// </summary>
        protected virtual int getCourse(int course)
        {
            int result = course;
            if (course == (int)QuestionCourse.Math)
            {
                result = (int)CourseType.Math;
            }
            else if (course == (int)QuestionCourse.Chinese)
            {
                result = (int)CourseType.Chinese;
            }
            else if (course == (int)QuestionCourse.Geography)
            {
                result = (int)CourseType.Geography;
            }
            else if (course == (int)QuestionCourse.Politics)
            {
                result = (int)CourseType.Politics;
            }
            else if (course == (int)QuestionCourse.History)
            {
                result = (int)CourseType.History;
            }
            else if(course >= (int)QuestionCourse.Technology)
            {
                result = (int)CourseType.Other;
            }
            return result;
        }

        /// <summary>
        /// The name of a QuestionCourse value (the course as the teacher sent it).
        /// </summary>
        protected virtual string getCourseName(int course)
        {
            switch (course)
            {
                case (int)QuestionCourse.Math:
                    return "数学";
                case (int)QuestionCourse.Chinese:
                    return "语文";
                case (int)QuestionCourse.English:
                    return "英语";
                case (int)QuestionCourse.Physics:
                    return "物理";
                case (int)QuestionCourse.Chemistry:
                    return "化学";
                case (int)QuestionCourse.Biology:
                    return "生物";
                case (int)QuestionCourse.Geography:
                    return "地理";
                case (int)QuestionCourse.Politics:
                    return "政治";
                case (int)QuestionCourse.History:
                    return "历史";
                case (int)QuestionCourse.Technology:
                    return "技术";
                default:
                    return "其他";
            }
        }

        /// <summary>
        /// Publishes a success result that carries the command; only the EXDL, WKDL and GDDL paths
        /// call it.
        /// </summary>
        private void SendSuccess(int cmd)
        {
            EventBusManager.Instance.Publish(new DistrubteQuestionResultEventData(cmd));
        }

        /// <summary>
        /// Publishes a failure result with the message.
        /// </summary>
        public void SendError(int cmd, string msg)
        {
            EventBusManager.Instance.Publish(new DistrubteQuestionResultEventData(cmd, msg));
        }

        #endregion
    }
}
