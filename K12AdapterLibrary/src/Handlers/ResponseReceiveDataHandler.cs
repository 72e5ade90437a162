/*
 * Turns decoded device messages into session updates, replies and event-bus publications. Entry
 * switches on the command byte, casts the model to its concrete type and calls one receiver,
 * logging any exception through the bus. Sign-in (CNSG) creates or refreshes a session and replies
 * with CSRS, and SDBI stores the base station's details in DeviceInfo. The four answer receivers
 * check the session and QuestionCache.CurrentQuestion, then build a ReceiveAnswer and publish it
 * only while sess.IsAnswer is false. Multi-page results are collected per page in sess.MapAnswer
 * under sess._answerLock until every page has arrived.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using K12AnswerAdapter;
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.DataCache;
using K12SmartLessonForPad.EventBus;
using K12AdapterLibrary.Models;
using K12AdapterLibrary.Models.EventModel;

namespace K12AdapterLibrary.Handlers
{
    public class ResponseReceiveDataHandler
    {
        public void Entry(BaseModel model)
        {
            if (model.Cmd != 38) //去除心跳指令日志
                LogDebug(model.MacAddress, string.Format("---收到答题器发送的信息:Cmd:{0}", model.Cmd));
            try
            {
                // If a model's runtime type does not match its command, the as-cast yields null;
                // the receiver then throws on first use and the catch below logs it, except
                // AdapterWakeup, which returns early.
                switch (model.Cmd)
                {
                    case (byte)CMDCode.CNSG:
                        Receive_CNSG(model as CNSGModel);
                        break;
                    case (byte)CMDCode.SDBI:
                        Receive_SDBI(model as SDBIModel);
                        break;
                    case (byte)CMDCode.HEBA:
                        HeartBeat(model);
                        break;
                    case (byte)CMDCode.WCMD:
                        AdapterWakeup(model as WCMDModel);
                        break;
                    case (byte)CMDCode.DVOL:
                        Receive_DVOL(model as DVOLModel);
                        break;
                    case (byte)CMDCode.SDWK:
                        Receive_SDWK(model as SDWKModel);
                        break;
                    case (byte)CMDCode.SDGD:
                        Receive_SDGD(model as SDGDModel);
                        break;
                    case (byte)CMDCode.SDCM:
                        Receive_SDCM(model as SDCMModel);
                        break;
                    case (byte)CMDCode.SDEX:
                        Receive_SDEX(model as SDEXModel);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                EventBusManager.Instance.Publish(new LogEventData(ex), null);
            }
        }

        /// <summary>
        /// 打开答题器（签到）
        /// </summary>
        /// <param name="model"></param>
        private void Receive_CNSG(CNSGModel model)
        {
            try
            {
                // AddSession runs first, yet sess may still be null; the CSRS reply then carries
                // result 1 instead of 0.
                K12AnwerAdapterSessionFactory.AddSession(model.MacAddress);
                bool IsRepeat = false;
                string strDeviceSn = model.DeviceSN.ToLower();
                string strStudentNum = model.StudentNum;
                int result = 0;
                K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);

                System.Console.WriteLine("===答题器签到...");
                if (sess != null)
                {
                    if (sess.SignTime.HasValue)
                    {
                        // A sign-in within 1000 ms of the previous one is ignored with no reply.
                        // If the last was at t and this one at t+800 ms, t+1000 ms is still ahead,
                        // so the method returns.
                        if (sess.SignTime.Value.AddMilliseconds(1000).CompareTo(DateTime.Now) > 0)
                            return;
                    }
                    System.Console.WriteLine("===答题器中的学号:" + strStudentNum);
                    System.Console.WriteLine("===当前学生学号:" + sess.sNumber);
                    System.Console.WriteLine("===当前学生姓名:" + sess.name);
                    // Any of these conditions forces rebinding: IsBind is reset and NameAry is
                    // refilled for the DLHZ sequence run by ResponseReceiveACKOHandler. The
                    // conditions include a number listed in CacheDataFactory.NeedCheckSNumber and
                    // a session not yet bound.
                    if (string.IsNullOrEmpty(strStudentNum) || (sess.sNumber != strStudentNum) || CacheDataFactory.NeedCheckSNumber.Contains(strStudentNum) || (!sess.IsBind))//答题器无学号或与当前学生学号不匹配
                    {
                        sess.IsBind = false;
                        // Keeps only the last four characters, so a five-character name loses its
                        // first one before conversion.
                        if (sess.name?.Length > 4)
                        {
                            sess.name = sess.name.Substring(sess.name.Length - 4, 4);
                        }
                        string strTemp = Common.GetConvertFontName(sess.name, false);
                        // NameAry receives one entry per character of the converted string, in
                        // order.
                        sess.NameAry.Clear();
                        for (int i = 0; i < strTemp.Length; i++)
                        {
                            sess.NameAry.Add(strTemp.Substring(i, 1));
                        }
                    }
                    else
                    {
                        sess.IsBind = true;
                    }
                    // IsRepeat is true on the first sign-in or when more than 2 s have passed
                    // since the last one. At t+1.5 s it passes the 1 s debounce, but t+2 s is not
                    // yet past, so IsRepeat stays false.
                    if (sess.SignTime.HasValue)
                    {
                        if (sess.SignTime.Value.AddSeconds(2).CompareTo(DateTime.Now) < 0)
                            IsRepeat = true;
                    }
                    else
                    {
                        IsRepeat = true;
                    }
                    // Stored after both checks, so the next sign-in is timed from this one.
                    sess.SignTime = DateTime.Now;
                }
                else
                {
                    result = 1;
                }

                BulidCmdStatus status;
                // The reply carries the base station's MAC, name and channel from DeviceInfo,
                // which Receive_SDBI fills.
                byte[] command = BulidCommond.Bulid_CMD_CSRS(out status, model.MacAddress, DeviceInfo.MacAddress, DeviceInfo.BaseName, DeviceInfo.Channel, result);
                K12DeviceManager.Instance.Send(status, command, IsRepeat);

            }
            catch (Exception ex)
            {
                EventBusManager.Instance.Publish(new LogEventData(ex), null);
            }
        }
        /// <summary>
        /// Publishes DeviceChangedEventData only when the state goes from not connected to
        /// connected; repeated SDBI messages just refresh the stored fields.
        /// </summary>
        private void Receive_SDBI(SDBIModel model)
        {
            bool isConnect = DeviceInfo.IsConnect;
            DeviceInfo.IsConnect = true;//开机
            DeviceInfo.BaseSN = model.BaseSN; //基站序列号
            DeviceInfo.MacAddress = model.MacAddress;
            DeviceInfo.BaseName = model.BaseName;
            DeviceInfo.Channel = model.Channel;

            if (!isConnect)
            {
                EventBusManager.Instance.Publish(new DeviceChangedEventData(DeviceInfo.IsConnect), null);
            }
        }
        private void Receive_DVOL(DVOLModel model)
        {
            // Requests a resend for this MAC, then makes sure a session exists for it.
            K12DeviceManager.Instance.RepeateSend(model.MacAddress);
            K12AnwerAdapterSessionFactory.AddSession(model.MacAddress);
        }
        private void HeartBeat(BaseModel model)
        {
            K12AnwerAdapterSessionFactory.UpdateHeartBeatTime(model.MacAddress);
        }
        private void AdapterWakeup(WCMDModel model)
        {
            // A WCMD message that did not cast to WCMDModel is dropped without logging.
            if (model == null)
                return;
            EventBusManager.Instance.Publish(new WakeupEventData(model.MacAddress), null);
        }
        private void Receive_SDWK(SDWKModel model)
        {
            //安卓答题器学生提交
            LogDebug(model.MacAddress, "作业模式-答题器发送作业");
            K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);
            if (sess == null)
                return;
            if (QuestionCache.CurrentQuestion == null)
                return;
            string workName = model.WorkName;
            int allPage = model.AllPage;
            int currentPage = model.Page;
            var quesList = QuestionCache.CurrentQuestion;
            // Pages belonging to a different work name than the current question set are dropped.
            if (quesList == null || quesList.WorkName != workName)
                return;
            var ques = quesList.QuestionList;
            lock (sess._answerLock)
            {
                // A page already stored is not parsed again, so a resent page cannot overwrite or
                // duplicate answers.
                if (!sess.MapAnswer.Keys.Contains(currentPage))
                {
                    // Page p reads questions from index p*36; page 2 covers questions 72 to 72 +
                    // Result.Count - 1. Each question's nType tells AnalyzeAnswer how to decode
                    // its entry.
                    var ansAry = AnalyzeCommond.AnalyzeAnswer(model.Result.ToArray(),
                                ques.Skip(currentPage * 36).Take(model.Result.Count).Select(p => p.nType).ToArray()); //决定数组最大长度36
                    sess.MapAnswer.Add(currentPage, ansAry);
                }
            }
            // This check comes after storing, so pages that arrive after submission are kept but
            // never published again.
            if (sess.IsAnswer)
            {
                EventBusManager.Instance.Publish(new LogEventData(LogEventData.LogType.Debug, "学生" + sess.name + "已提交"), null);
                return;
            }
            // Complete when the count of distinct stored pages equals AllPage, whatever their
            // arrival order. Pages are then walked in ascending order and matched to questions by
            // the running index i. That index lines up with the p*36 offsets when every page
            // before the last holds 36 answers.
            if (sess.MapAnswer.Count() == allPage)
            {
                List<Answer> ReceiveAnswerList = new List<Answer>();
                int i = 0;
                foreach (var pageIndex in sess.MapAnswer.Keys.OrderBy(p => p))
                {
                    foreach (var page in sess.MapAnswer[pageIndex])
                    {
                        Answer ans = new Answer();
                        ans.answer = page;
                        ans.type = ques[i].type;
                        ans.uuid = ques[i].uuid;
                        if (ques[i].type == 2 && ques[i].nType != 2)//个性化题型的判断题修正
                        {
                            // The device reports A or B for these questions; they become Y and N,
                            // and anything else becomes empty.
                            if (page.Equals("A"))
                                ans.answer = "Y";
                            else if (page.Equals("B"))
                                ans.answer = "N";
                            else
                                ans.answer = string.Empty;
                        }
                        // bnum 3 and snum 2 give "3.2"; bnum 0 gives just "2".
                        ans.number = ques[i].bnum > 0 ? ques[i].bnum + "." + ques[i].snum : ques[i].snum.ToString();
                        ReceiveAnswerList.Add(ans);
                        i++;
                    }
                }
                var ReceiveAnswer = new ReceiveAnswer
                {
                    cmd = 2,//学生作业提交
                    sNumber = sess.sNumber.ToString(),//卡号问题
                    name = model.WorkName,
                };
                ReceiveAnswer.answers = ReceiveAnswerList.ToArray();
                ReceiveAnswer.kid = sess.kid;
                // Set before publishing, so a later page for the same session cannot publish
                // again.
                sess.IsAnswer = true;
                EventBusManager.Instance.Publish(new ReceiveAnswerEventData(ReceiveAnswer), null);
            }
        }
        private void Receive_SDGD(SDGDModel model)
        {
            //教师发起互批
            LogDebug(model.MacAddress, "互批模式-答题器发互批结果");
            K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);
            if (sess == null)
                return;
            if (QuestionCache.CurrentQuestion == null)
                return;
            string workName = model.WorkName;
            int allPage = model.AllPage;
            int currentPage = model.Page;
            var quesList = QuestionCache.CurrentQuestion;
            if (quesList == null || quesList.WorkName != workName)
                return;
            var ques = quesList.QuestionList;
            // The other student's number is taken from page 0 only. In Single mode or with no
            // number on the device it is the session's own number; otherwise the device's number
            // padded to two digits, so "7" becomes "07".
            if (currentPage == 0)
            {
                if (string.IsNullOrEmpty(model.StudentNum) || CacheDataFactory.CurrentUsageMode == CacheDataFactory.UsageMode.Single)// 单端模式或学号为空
                {
                    sess.oNumber = sess.sNumber;
                }
                else
                {
                    sess.oNumber = model.StudentNum.PadLeft(2, '0');
                }
            }
            lock (sess._answerLock)
            {
                if (!sess.MapAnswer.Keys.Contains(currentPage))
                {
                    int i = 0;
                    // Page 0 starts at question 0 and later pages step by 36 from 30: page 1
                    // starts at 30 and page 2 at 66.
                    if (currentPage > 0)
                        i = 30 + (currentPage - 1) * 36;
                    var ansAry = AnalyzeCommond.AnalyzeAnswer(model.Result.ToArray(),
                                ques.Skip(i).Take(model.Result.Count).Select(p => p.nType).ToArray()); //决定数组最大长度36
                    sess.MapAnswer.Add(currentPage, ansAry);
                }
            }
            if (sess.IsAnswer)
            {
                EventBusManager.Instance.Publish(new LogEventData(LogEventData.LogType.Debug, "学生" + sess.name + "已提交"), null);
                return;
            }
            // Same completion rule as Receive_SDWK; the running index i lines up with the offsets
            // above when page 0 holds 30 answers and each later page before the last holds 36.
            if (sess.MapAnswer.Count() == allPage)
            {
                List<Answer> ReceiveAnswerList = new List<Answer>();
                int i = 0;
                foreach (var pageIndex in sess.MapAnswer.Keys.OrderBy(p => p))
                {
                    foreach (var page in sess.MapAnswer[pageIndex])
                    {
                        Answer ans = new Answer();
                        ans.answer = page;
                        ans.type = ques[i].type;
                        ans.uuid = ques[i].uuid;
                        if (ques[i].type == 2 && ques[i].nType != 2)//个性化题型的判断题修正
                        {
                            if (page.Equals("A"))
                                ans.answer = "Y";
                            else if (page.Equals("B"))
                                ans.answer = "N";
                            else
                                ans.answer = string.Empty;
                        }
                        else if (ques[i].type == 3 && ques[i].nType != 3)
                        {
                            // Type 3 questions whose nType differs get the same A/B to Y/N mapping
                            // as type 2.
                            if (page.Equals("A"))
                                ans.answer = "Y";
                            else if (page.Equals("B"))
                                ans.answer = "N";
                            else
                                ans.answer = string.Empty;
                        }
                        ans.number = ques[i].bnum > 0 ? ques[i].bnum + "." + ques[i].snum : ques[i].snum.ToString();
                        ReceiveAnswerList.Add(ans);
                        i++;
                    }
                }
                var ReceiveAnswer = new ReceiveAnswer
                {
                    cmd = 3,//学生互批的结果提交
                    sNumber = sess.sNumber.ToString(),//卡号问题
                    name = model.WorkName,
                };
                // oNumber, set from page 0, names the other student; sNumber remains this
                // session's own.
                ReceiveAnswer.oNumber = sess.oNumber;
                ReceiveAnswer.answers = ReceiveAnswerList.ToArray();
                ReceiveAnswer.kid = sess.kid;
                sess.IsAnswer = true;
                EventBusManager.Instance.Publish(new ReceiveAnswerEventData(ReceiveAnswer), null);
            }
        }

        /// <summary>
        /// Builds a single answer for the first question only, decoded from the constant byte 1
        /// with that question's nType. oNumber is copied from the message unpadded. cmd values 0,
        /// 1, 2 and 3 mark results from SDEX, SDCM, SDWK and SDGD.
        /// </summary>
        private void Receive_SDCM(SDCMModel model)
        {
            LogDebug(model.MacAddress, "讲评模式-答题器发讲题结果");
            K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);
            if (sess == null)
                return;
            if (QuestionCache.CurrentQuestion == null)
                return;
            var ques = QuestionCache.CurrentQuestion.QuestionList;
            ReceiveAnswer ReceiveAnswer = new ReceiveAnswer();
            ReceiveAnswer.cmd = 1;
            ReceiveAnswer.sNumber = sess.sNumber.ToString();
            ReceiveAnswer.oNumber = model.StudentNum;

            var que = ques.First();
            Answer ans = new Answer();
            ans.answer = AnalyzeCommond.AnalyzeAnswer((byte)1, que.nType);
            ans.number = que.bnum > 0 ? que.bnum + "." + que.snum : que.snum.ToString();
            ans.uuid = que.uuid;
            ReceiveAnswer.kid = sess.kid;
            ReceiveAnswer.answers = new Answer[] { ans };
            // The answer is built before this check but published only for the first message per
            // session; later ones are dropped.
            if (!sess.IsAnswer)
            {
                sess.IsAnswer = true;
                EventBusManager.Instance.Publish(new ReceiveAnswerEventData(ReceiveAnswer), null);
            }
        }
        private void Receive_SDEX(SDEXModel model)
        {
            LogDebug(model.MacAddress, "答题模式-答题器发送答题结果");
            K12AnwerAdapterSession sess = K12AnwerAdapterSessionFactory.GetSession(model.MacAddress);
            if (sess == null)
                return;
            if (QuestionCache.CurrentQuestion == null)
                return;
            var ques = QuestionCache.CurrentQuestion.QuestionList;
            ReceiveAnswer ReceiveAnswer = new ReceiveAnswer();
            ReceiveAnswer.cmd = 0;
            ReceiveAnswer.sNumber = sess.sNumber.ToString();

            var que = ques.First();
            Answer ans = new Answer();
            // Unlike Receive_SDCM, this decodes the device's own result and uses the question's
            // type rather than its nType, and it also sets ans.type.
            ans.answer = AnalyzeCommond.AnalyzeAnswer(model.Result, que.type);
            ans.type = que.type;
            ans.number = que.bnum > 0 ? que.bnum + "." + que.snum : que.snum.ToString();
            ans.uuid = que.uuid;
            ReceiveAnswer.kid = sess.kid;
            ReceiveAnswer.answers = new Answer[] { ans };
            if (!sess.IsAnswer)
            {
                sess.IsAnswer = true;
                EventBusManager.Instance.Publish(new ReceiveAnswerEventData(ReceiveAnswer), null);
            }
        }

        private void LogDebug(byte[] address, string content)
        {
            string macStr = "空地址";
            if (address != null)
            {
                // The MAC bytes are shown as UTF-8 text; a null address logs the placeholder
                // instead.
                macStr = Encoding.UTF8.GetString(address);
            }
            EventBusManager.Instance.Publish(new LogEventData(LogEventData.LogType.Debug, "地址:" + macStr + ",content:" + content), null);
        }
    }
}
