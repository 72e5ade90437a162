/*
 * Keeps the student answer-status panel and the accuracy windows in step with bus events about
 * raised hands, question distribution, answer end, disconnection and small-class list changes.
 * Question-start events set mIsQuestioning, clear mHandKidList and stamp startDistributeTime, and
 * end events clear the flag again. The panel reads this shared state whenever it is shown: the
 * hand list marks students who raised a hand, and the seconds since distribution resume its
 * countdown. Most window work is marshalled through _mainContext.Invoke, and every handler except
 * the disconnection one logs exceptions and returns normally.
 */
using K12AdapterLibrary.DataCache;
using K12AdapterLibrary.UtilityHanler;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using System;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Registered for eleven event types. Every EventHandle overload returns the event it was
    /// given, except the accuracy handler, which returns null.
    /// </summary>
    public class AnswerQuestionManager : BasePageManager, IEventHandler<StudentHandJsonInfo>, IEventHandler<AnswerQuestionControlInfo>,//举手
        IEventHandler<MutilAswerAccuracyInfo>,//多题正确率
        IEventHandler<EndHandQuestionInfo>,
        IEventHandler<SendMessageModel>,
        IEventHandler<TipMessageModel>,
        IEventHandler<AdpaterQuestionSendModel>,
        IEventHandler<DisconnectionReasonModel>,
        IEventHandler<AdpaterEndQuestionModel>,//终端结束答题
        IEventHandler<SingleListEnabledChanged>,//小班学生名单开关
        IEventHandler<SingleListContentChanged>//小班学生名单内容变化
    {
        /// <summary>
        /// 答题之前的状态
        /// </summary>
        FrmStudentListAnswer mFrmStudentListAnswer;
        /// <summary>
        /// Created in the constructor, so the hide branch of the tip handler can call Close without
        /// a null check. The show branch replaces the form once it reports IsDisposed.
        /// </summary>
        FrmTipMsgForm mFrmTipMsgForm;
        /// <summary>
        /// The chart window is used when one question has at most 20 accuracy entries, and the
        /// table window in the next field takes more. Each window is kept until a Flag 0 event
        /// closes it and sets it to null.
        /// </summary>
        FrmMutilAnswerAccuracy _frmMutilAnswerAccuracy;
        FrmMutilMoreAnswerAccuracy _frmMutilMoreAnswerAccuracy;

        /// <summary>
        /// 是否题目分发
        /// </summary>
        bool mIsQuestioning = false;

        /// <summary>
        /// 举手的学生列表
        /// </summary>
        List<string> mHandKidList = new List<string>();

        /// <summary>
        /// 当答题倒计时之前未正常结束的话，再次打开学生答题状态面板时由此参数决定计时器继续倒计时时间
        /// </summary>
        DateTime startDistributeTime = DateTime.Now;

        public AnswerQuestionManager()
        {
            mFrmTipMsgForm = new FrmTipMsgForm();
        }

        public AnswerQuestionControlInfo EventHandle(AnswerQuestionControlInfo evt)
        {
            try
            {
                // Control types other than OPEN and CLOSE fall through and are ignored.
                switch (evt.Type)
                {
                    case AnswerQuestionControlInfo.ControlType.OPEN:
                        {
                            ShowFrmStudentAnswerList();
                        }
                        break;
                    case AnswerQuestionControlInfo.ControlType.CLOSE:
                        {
                            CloseFrmStudentAnswerList();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AnswerQuestionControlInfo", ex);
            }


            return evt;
        }

        /// <summary>
        /// 举手事件
        /// </summary>
        public StudentHandJsonInfo EventHandle(StudentHandJsonInfo evt)
        {
            try
            {
                //加入举手名单，记录学生的Kid，为了开始答题后打开学生答题状态面板时举手的学生着色显示
                if (!mHandKidList.Contains(evt.kid))
                {
                    mHandKidList.Add(evt.kid);
                }
                //把状态改变成举手的状态   如果老师未点击批量答题时，只管状态更新
                mFrmStudentListAnswer.SetHandKid(evt.kid);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentHandJsonInfo", ex);
            }
            return evt;
        }

        /// <summary>
        /// 单题多人多个选项答案统计
        /// </summary>
        public MutilAswerAccuracyInfo EventHandle(MutilAswerAccuracyInfo mutilAnswerAccuracyInfo)
        {
            try
            {
                _mainContext.Invoke(new Action(() =>
                {
                    // Flag 1 with a non-null accuracy array opens a window, Flag 0 closes both
                    // windows, and any other Flag does nothing. For example, an array of 20
                    // entries goes to the chart window and 21 entries go to the table window.
                    if (mutilAnswerAccuracyInfo.Flag.Equals(1) && null != mutilAnswerAccuracyInfo.questionAccuracy)
                    {
                        if (mutilAnswerAccuracyInfo.questionAccuracy.Length <= 20)
                        {
                            // A window that is still open is left as it is, so a second Flag 1
                            // event does not redraw it with the new data.
                            if (_frmMutilAnswerAccuracy == null || _frmMutilAnswerAccuracy.IsDisposed)
                            {
                                _frmMutilAnswerAccuracy = new FrmMutilAnswerAccuracy();
                                _frmMutilAnswerAccuracy.Show();
                                _frmMutilAnswerAccuracy.MutilAnswerAccuracyChart(mutilAnswerAccuracyInfo);
                            }
                        }
                        else
                        {
                            if (mutilAnswerAccuracyInfo.questionAccuracy.Length > 20)
                            {
                                if (_frmMutilMoreAnswerAccuracy == null || _frmMutilMoreAnswerAccuracy.IsDisposed)
                                {
                                    _frmMutilMoreAnswerAccuracy = new FrmMutilMoreAnswerAccuracy();
                                    _frmMutilMoreAnswerAccuracy.Show();
                                    _frmMutilMoreAnswerAccuracy.MutilAnswerAccuracyTable(mutilAnswerAccuracyInfo);
                                }
                            }
                        }
                    }
                    else if (mutilAnswerAccuracyInfo.Flag.Equals(0))
                    {
                        // Both windows are closed whichever one is open, then set to null so the
                        // next Flag 1 event builds a fresh one.
                        if (_frmMutilAnswerAccuracy != null)
                        {
                            _frmMutilAnswerAccuracy.Close();
                            _frmMutilAnswerAccuracy.Dispose();
                            _frmMutilAnswerAccuracy = null;
                        }
                        if (_frmMutilMoreAnswerAccuracy != null)
                        {
                            _frmMutilMoreAnswerAccuracy.Close();
                            _frmMutilMoreAnswerAccuracy.Dispose();
                            _frmMutilMoreAnswerAccuracy = null;
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("多题正确率窗口出错", ex);
            }
            return null;
        }

        /// <summary>
        /// 学生名单布景颜色改变事件
        /// </summary>
        public EndHandQuestionInfo EventHandle(EndHandQuestionInfo evt)
        {
            try
            {
                // The flag is cleared before the countdown gets EndSecond. A later OPEN therefore
                // refreshes the countdown style instead of computing elapsed seconds.
                mIsQuestioning = false;
                _mainContext.Invoke(new Action(() =>
                {
                    mFrmStudentListAnswer.SetCountDown(evt.EndSecond);
                }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":EndHandQuestionInfo", ex);
            }
            return evt;
        }

        /// <summary>
        /// 打开学生答题状态面板
        /// </summary>
        private void ShowFrmStudentAnswerList()
        {
            // Without a UI context nothing is shown. The panel state in mHandKidList is still kept
            // for a later call.
            if (_mainContext != null)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    bool isReload = false;
                    // A missing or disposed panel is rebuilt, and isReload records that it needs a
                    // full LoadStudents instead of Init.
                    if (mFrmStudentListAnswer == null || mFrmStudentListAnswer.IsDisposed)
                    {
                        mFrmStudentListAnswer = new FrmStudentListAnswer();
                        isReload = true;
                    }
                    mFrmStudentListAnswer.Show();
                    mFrmStudentListAnswer.Activate();
                    if (isReload)
                    {
                        mFrmStudentListAnswer.LoadStudents(mHandKidList);
                    }
                    else
                    {
                        mFrmStudentListAnswer.Init(mHandKidList);
                    }
                    if (mIsQuestioning)
                    {
                        //重新答题时会用到秒数
                        mFrmStudentListAnswer.SetCount((int)(DateTime.Now - startDistributeTime).TotalSeconds);
                    }
                    else
                    {
                        //答题未开始时需要设置header
                        mFrmStudentListAnswer.RefreshCountDownStyle();
                    }

                    // The course and work header is set only in lesson usage and only when a
                    // current question exists. Otherwise the header is left as it was.
                    if (CacheDataFactory.Type == PCUsageType.LessonUsage && null != QuestionCache.CurrentQuestion)
                    {
                        string header = QuestionCache.CurrentQuestion.CourseName + " " + QuestionCache.CurrentQuestion.WorkName;
                        mFrmStudentListAnswer.SetHeader(header);
                    }
                }));
            }
        }
        /// <summary>
        /// 关闭学生答题状态面板
        /// </summary>
        private void CloseFrmStudentAnswerList()
        {
            if (_mainContext != null)
            {
                // The panel is only hidden, not disposed. The next ShowFrmStudentAnswerList reuses
                // it and calls Init instead of LoadStudents.
                _mainContext.Invoke(new Action(() =>
                {
                    if (mFrmStudentListAnswer != null)
                    {
                        //进课堂的时候答题状态是打开的，但是不显示
                        mFrmStudentListAnswer.Hide();
                    }
                }));
            }
        }

        public SendMessageModel EventHandle(SendMessageModel evt)
        {
            try
            {
                // Hands raised before this distribution are dropped, so the panel starts the new
                // question with no marked students. The new start time becomes the base for the
                // resumed countdown.
                mIsQuestioning = true;
                mHandKidList.Clear();
                startDistributeTime = DateTime.Now;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SendMessageModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 接受电子教案提示消息
        /// </summary>
        public TipMessageModel EventHandle(TipMessageModel evt)
        {
            try
            {
                // Tip messages are ignored entirely while no current question is cached. This also
                // keeps the header lines below from reading a null question.
                if (QuestionCache.CurrentQuestion == null)
                {
                    return evt;
                }
                if (evt.flag == 0)//隐藏提示内容
                {
                    // Flag 0 closes the tip form, and flag 1 shows the answer panel and sets its
                    // header. Any other flag value is ignored.
                    _mainContext.Invoke(new Action(() =>
                    {
                        mFrmTipMsgForm.Close();
                    }));
                }
                else if (evt.flag == 1)//显示提示内容
                {
                    _mainContext.Invoke(new Action(() =>
                    {
                        ShowFrmStudentAnswerList();//打开学生答题状态面板
                        // After a Close the form can report IsDisposed, so it is recreated here
                        // before later use.
                        if (mFrmTipMsgForm == null || mFrmTipMsgForm.IsDisposed)
                        {
                            mFrmTipMsgForm = new FrmTipMsgForm();
                        }
                        string header = QuestionCache.CurrentQuestion.CourseName + " " + QuestionCache.CurrentQuestion.WorkName;
                        if (mFrmStudentListAnswer != null)
                        {
                            //答题之前主屏在电子教案中页面右侧显示不显示学生答题状态面板
                            mFrmStudentListAnswer.SetHeader(header);
                        }
                    }));
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":TipMessageModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 终端发起题目
        /// </summary>
        public AdpaterQuestionSendModel EventHandle(AdpaterQuestionSendModel evt)
        {
            try
            {
                mIsQuestioning = true;
                startDistributeTime = DateTime.Now;
                mHandKidList.Clear();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AdpaterQuestionSendModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// 断开连接事件
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public DisconnectionReasonModel EventHandle(DisconnectionReasonModel evt)
        {
            // Only the reference is dropped; the form itself is not hidden or closed here. The
            // next OPEN builds a new panel and loads students from mHandKidList.
            mFrmStudentListAnswer = null;
            return evt;
        }

        /// <summary>
        /// 结束答题面板处理事件
        /// </summary>
        public AdpaterEndQuestionModel EventHandle(AdpaterEndQuestionModel evt)
        {
            try
            {
                // The flag is cleared before the panel is hidden, so reopening it later shows the
                // idle countdown style. The tip form is closed only if it is still live.
                mIsQuestioning = false;
                CloseFrmStudentAnswerList();
                _mainContext.Invoke(new Action(() =>
                {
                    if (mFrmTipMsgForm != null && !mFrmTipMsgForm.IsDisposed) mFrmTipMsgForm.Close();
                }));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AdpaterEndQuestionModel", ex);
            }
            return evt;
        }
        /// <summary>
        /// 小班学生名单开关转换事件
        /// </summary>
        public SingleListEnabledChanged EventHandle(SingleListEnabledChanged evt)
        {
            try
            {
                // Both small-class handlers skip the panel when it was never created or was
                // dropped on disconnection.
                if (mFrmStudentListAnswer != null)
                {
                    mFrmStudentListAnswer.RefreshControl();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SingleListEnabledChanged", ex);
            }
            return evt;
        }

        public SingleListContentChanged EventHandle(SingleListContentChanged evt)
        {
            try
            {
                if (mFrmStudentListAnswer != null)
                {
                    // A content change reloads the student list with the current hand list, so
                    // students who raised a hand stay marked.
                    mFrmStudentListAnswer.LoadStudents(mHandKidList);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SingleListContentChanged", ex);
            }
            return evt;
        }
    }

}
