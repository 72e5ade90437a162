/*
 * Routes answer-session events from the event bus to several student-list windows. These are one
 * main-class window, one window per remote class key, a summary window across all classes, and two
 * accuracy windows chosen by entry count. Hand and submit kids are recorded per main class and per
 * remote class, emptied when a slide or adapter question is sent, and replayed into any window
 * when it is opened or reopened. mIsQuestioning and startDistributeTime are set on send and
 * cleared on end; they decide whether a shown window gets an elapsed count or the countdown style.
 * On the main classroom, a re-listed class has its recorded submissions resent to the teacher.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.DataCache.AnswerAdapter;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.SuperSocket;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using System;
using System.Collections.Generic;
using System.Linq;
using K12SmartLesson.Common.Helpers;
using K12AdapterLibrary.DataCache;
using CacheDataFactory = K12SmartLessonForPad.Data.Dto.DataCache.CacheDataFactory;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 大屏学生列表答题
    /// </summary>
    public class AnswerQuestionManager : BasePageManager,
        IEventHandler<StudentHandJsonInfo>,
        IEventHandler<AnswerQuestionControlInfo>,
        IEventHandler<MutilAswerAccuracyInfo>,
        IEventHandler<EndHandQuestionInfo>,
        IEventHandler<SendMessageModel>,
        IEventHandler<TipMessageModel>,
        IEventHandler<AdpaterQuestionSendModel>,
        IEventHandler<DisconnectionReasonModel>,
        IEventHandler<AdpaterEndQuestionModel>,
        IEventHandler<SingleListEnabledChanged>,
        IEventHandler<SingleListContentChanged>,
        IEventHandler<CloudRoomStudentSubmitAnswer>,
        IEventHandler<CloudRoomStudentList>, IEventHandler<CloudRoomStatusChanged>
    {
        /// <summary>
        /// Main-class answer window. _activeFrmStudentListAnswer is only assigned in
        /// ShowSubFrmStudentAnswerList. The sub windows are keyed by remote class key.
        /// </summary>
        private FrmStudentListAnswer mFrmStudentListAnswer = null;
        private FrmStudentListAnswer _activeFrmStudentListAnswer = null;
        /// <summary>
        /// Single summary window covering the main class and every remote class.
        /// ShowSummanyFrmStudentAnswerList creates it when it is missing. Hand and submit events
        /// reach it only while it exists and is not disposed; otherwise the stored lists are
        /// replayed into it on the next show.
        /// </summary>
        private FrmSummaryStudentListAnswer _frmSummaryStudentListAnswer = null;

        /// <summary>
        /// Entries may hold disposed windows. ShowSubFrmStudentAnswerList replaces such an entry,
        /// and the disconnection handler empties the whole dictionary after closing the windows.
        /// </summary>
        private Dictionary<string, FrmStudentListAnswer> _frmSubStudentListAnswer = new Dictionary<string, FrmStudentListAnswer>();
        private FrmTipMsgForm mFrmTipMsgForm = null;

        /// <summary>
        /// Chart window for an accuracy event with up to 20 entries. Only a Flag 0 accuracy event
        /// closes it and clears the reference.
        /// </summary>
        private FrmMutilAnswerAccuracy _frmMutilAnswerAccuracy = null;

        /// <summary>
        /// Table window for an accuracy event with more than 20 entries. It is cleared together
        /// with the chart window on Flag 0.
        /// </summary>
        private FrmMutilMoreAnswerAccuracy _frmMutilMoreAnswerAccuracy = null;

        /// <summary>
        /// 是否正在推送答题中
        /// </summary>
        private bool mIsQuestioning = false;

        /// <summary>
        /// 主班级举手学生编号
        /// </summary>
        private List<string> mHandKidList = new List<string>();

        /// <summary>
        /// 协助上课班级举手学生编号
        /// K：班级编号，V：学生编号列表
        /// </summary>
        private Dictionary<string, List<string>> mCloudHandKidList = new Dictionary<string, List<string>>();

        /// <summary>
        /// 记录下发答题幻灯片 时间
        /// </summary>
        private DateTime startDistributeTime = DateTime.Now;


        /// <summary>
        /// Only the three cloud-classroom events are subscribed in this constructor; the other
        /// handled event types are not subscribed here.
        /// </summary>
        public AnswerQuestionManager()
        {
            // Created up front so mFrmTipMsgForm is never null afterwards. The flag 0 branch of
            // the TipMessageModel handler calls Close on it without a null check.
            mFrmTipMsgForm = new FrmTipMsgForm();

            // Registers with EventBusManager.Instance, so this instance is called for each of
            // these three event types from construction onward.
            EventBusManager.Instance.Subscribe<CloudRoomStudentSubmitAnswer>(this);
            EventBusManager.Instance.Subscribe<CloudRoomStudentList>(this);
            EventBusManager.Instance.Subscribe<CloudRoomStatusChanged>(this);
        }

        #region Handler

        /// <summary>
        /// Close hides every answer window whatever FormType says. For other control types,
        /// FormType 0 is the main window, 1 the summary and 2 a remote class. Any other FormType is
        /// ignored.
        /// </summary>
        public AnswerQuestionControlInfo EventHandle(AnswerQuestionControlInfo evt)
        {
            try
            {
                if (evt.Type == AnswerQuestionControlInfo.ControlType.Close)
                {
                    //关闭所有
                    HideActiveStudentAnswerList();
                    return evt;
                }

                // FormType 0 forwards the control type to the switch. Only Open does anything
                // there, because Close has already returned and other types match no case.
                if (evt.FormType == 0)
                {
                    ShowHideDefaultStudentAnswerList(evt.Type);

                }
                else if (evt.FormType == 1)
                {
                    // Close has already returned above, so every other control type opens the
                    // summary.
                    ShowSummanyFrmStudentAnswerList();
                }
                else if (evt.FormType == 2)
                {
                    // The cloud classroom's own key maps to the main window rather than a sub
                    // window.
                    if (evt.ClassKey == CacheCloudClassroom.CloudClassroomClassKey)
                    {
                        // Forwards evt.Type to the same switch used by FormType 0, so this branch
                        // acts only on Open.
                        ShowHideDefaultStudentAnswerList(evt.Type);
                    }
                    else
                    {
                        // Sub windows open for any control type other than Close.
                        ShowSubFrmStudentAnswerList(evt.ClassKey);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failing window call never reaches the
                // event bus caller.
                LoggerManager.LogInstance.Error(GetType().Name + ":AnswerQuestionControlInfo", ex);
            }
            return evt;
        }

        /// <summary>
        /// The main class hand list holds each kid once. Open windows are told again even when the
        /// kid is already recorded.
        /// </summary>
        public StudentHandJsonInfo EventHandle(StudentHandJsonInfo evt)
        {
            try
            {
                /*主班级举手*/
                if (!mHandKidList.Contains(evt.kid))
                {
                    // Recorded even when no window is open. A window created later receives the
                    // kid through LoadStudents or Init from this list.
                    mHandKidList.Add(evt.kid);
                }

                // Open windows are only told when they exist and are not disposed. A closed window
                // picks the kid up from mHandKidList when it is next shown.
                if (mFrmStudentListAnswer != null && !mFrmStudentListAnswer.IsDisposed)
                {
                    mFrmStudentListAnswer.SetHandKid(evt.kid);
                }

                if (_frmSummaryStudentListAnswer != null && !_frmSummaryStudentListAnswer.IsDisposed)
                {
                    // The main class uses the single-argument SetStudentKid, while remote classes
                    // use the keyed overload with a whole list.
                    _frmSummaryStudentListAnswer.SetStudentKid(evt.kid);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentHandJsonInfo", ex);
            }

            return evt;
        }

        /// <summary>
        /// Flag 1 opens the chart for up to 20 accuracy entries and the table above that; Flag 0
        /// closes both. Returns null, not the event.
        /// </summary>
        public MutilAswerAccuracyInfo EventHandle(MutilAswerAccuracyInfo mutilAnswerAccuracyInfo)
        {
            try
            {
                // The whole decision runs inside _mainContext.Invoke, so creating and closing the
                // accuracy windows goes through the context held by the base class.
                _mainContext.Invoke(() =>
                {
                    // Any Flag other than 0 or 1 does nothing, and so does Flag 1 with a null
                    // questionAccuracy array.
                    if (mutilAnswerAccuracyInfo.Flag.Equals(1) && mutilAnswerAccuracyInfo.questionAccuracy != null)
                    {
                        // For example, 20 entries show the chart and 21 show the table.
                        if (mutilAnswerAccuracyInfo.questionAccuracy.Length <= 20)
                        {
                            // An open window is left as is; the data reaches only a newly created
                            // window.
                            if (_frmMutilAnswerAccuracy == null || _frmMutilAnswerAccuracy.IsDisposed)
                            {
                                _frmMutilAnswerAccuracy = new FrmMutilAnswerAccuracy();
                                _frmMutilAnswerAccuracy.Show();
                                _frmMutilAnswerAccuracy.MutilAnswerAccuracyChart(mutilAnswerAccuracyInfo);
                            }
                        }
                        else
                        {
                            // Always true here, since the else branch is reached only when Length
                            // exceeds 20.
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
                        // Close, then Dispose, then null. The next Flag 1 event therefore builds a
                        // new window, and only a new window receives the accuracy data.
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

                });

            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("多题正确率窗口出错", ex);
            }
            return null;
        }

        /// <summary>
        /// After this, showing a list window calls RefreshCountDownStyle instead of resuming the
        /// elapsed count.
        /// </summary>
        public EndHandQuestionInfo EventHandle(EndHandQuestionInfo evt)
        {
            try
            {
                // Cleared before the main window is updated. From now on any list window that is
                // shown takes the RefreshCountDownStyle branch instead of SetCount.
                mIsQuestioning = false;

                _mainContext.Invoke(() =>
                {
                    // Only the main window receives EndSecond. Remote sub windows and the summary
                    // are not told by this handler.
                    if (mFrmStudentListAnswer != null)
                        mFrmStudentListAnswer.SetCountDown(evt.EndSecond);

                });


            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":EndHandQuestionInfo", ex);
            }

            return evt;
        }

        #region 云端课堂

        /// <summary>
        /// 学生提交答案
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public CloudRoomStudentSubmitAnswer EventHandle(CloudRoomStudentSubmitAnswer evt)
        {
            try
            {
                /*协助班级举手*/
                if (!mCloudHandKidList.ContainsKey(evt.key))
                {
                    // The first submission from a class creates its list already holding that kid.
                    // Later submissions go through the duplicate check below.
                    mCloudHandKidList.Add(evt.key, new List<string>() { evt.kid });
                }
                else
                {
                    // Each kid is kept once per class. A repeated submission still reaches the
                    // open windows below.
                    if (!mCloudHandKidList[evt.key].Contains(evt.kid))
                        mCloudHandKidList[evt.key].Add(evt.kid);
                }

                // kidList is the stored list itself, so the summary receives the live per-class
                // list.
                var kidList = mCloudHandKidList[evt.key];
                
                // Only an existing sub window is updated, and none is created here. A missing
                // window gets this kid from mCloudHandKidList when ShowSubFrmStudentAnswerList
                // runs.
                if (_frmSubStudentListAnswer.ContainsKey(evt.key))
                {
                    FrmStudentListAnswer frmSubAnswer = _frmSubStudentListAnswer[evt.key];
                    if (frmSubAnswer != null && !frmSubAnswer.IsDisposed)
                    {
                        frmSubAnswer.SetHandKid(evt.kid);
                    }
                }

                if (_frmSummaryStudentListAnswer != null && !_frmSummaryStudentListAnswer.IsDisposed)
                {
                    _frmSummaryStudentListAnswer.SetStudentKid(evt.key, kidList);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":CloudRoomStudentSubmitAnswer", ex);
            }

            return evt;
        }

        /// <summary>
        /// 状态汇总列表下
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public CloudRoomStudentList EventHandle(CloudRoomStudentList evt)
        {
            try
            {
                // Without an open summary window the event is ignored. Nothing from it is stored
                // for later.
                if (_frmSummaryStudentListAnswer == null || _frmSummaryStudentListAnswer.IsDisposed)
                    return evt;

                // A key with no cached roster in CacheDataFactory.OtherClassStudentList is
                // ignored, so no empty class is added to the summary.
                if (!CacheDataFactory.OtherClassStudentList.ContainsKey(evt.key))
                    return evt;

                var studentList = CacheDataFactory.OtherClassStudentList[evt.key];


                // The roster is added to the summary before any hand state is replayed, so the
                // SetStudentKid call below has the class to mark.
                _frmSummaryStudentListAnswer.AddClass(evt.key, studentList);

                // The replay happens only during a round, and only for a class that already has a
                // stored list. After SendMessageModel clears the lists in place, a known class
                // passes this check with an empty list and sends nothing.
                if (mIsQuestioning && mCloudHandKidList.ContainsKey(evt.key))
                {
                    //刷新过程中 教师端连接上 补发已举手信息
                    var handKidList = mCloudHandKidList[evt.key];

                    // Passes the stored list itself, not a copy, just as the submit handler does.
                    _frmSummaryStudentListAnswer.SetStudentKid(evt.key, handKidList);

                    //教师端补发提交信息
                    if (CacheCloudClassroom.IsMainClassroom)
                    {
                        // On the main classroom each recorded kid is resent as its own command 11
                        // message. For example, 3 kids give 3 sends.
                        handKidList.ForEach(p =>
                        {
                            // Each message carries a new CloudRoomStudentSubmitAnswer holding the
                            // class key and one recorded kid, wrapped with
                            // CloudManager.StudentSubmitAnswer.
                            var model = new PadBasicModel<CloudRoomStudentSubmitAnswer>(CloudManager.StudentSubmitAnswer, new CloudRoomStudentSubmitAnswer()
                            {
                                key = evt.key,
                                kid = p
                            });

                            // SendToTeacher serializes the wrapper and packs it under "80" before
                            // it is sent.
                            SendToTeacher(model);
                        });
                    }
                   

                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":CloudRoomStatusChanged", ex);
            }


            return evt;
        }

        /// <summary>
        /// 移除断开连接的教室窗口
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public CloudRoomStatusChanged EventHandle(CloudRoomStatusChanged evt)
        {
            try
            {
                if (_frmSummaryStudentListAnswer == null || _frmSummaryStudentListAnswer.IsDisposed)
                    return evt;

                // Only a disconnection changes the summary. A connection event adds nothing here,
                // because classes are added by the CloudRoomStudentList handler through AddClass.
                if (!evt.isConnect)
                {
                    _frmSummaryStudentListAnswer.RemoveClass(evt.roomKey);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":CloudRoomStatusChanged", ex);
            }


            return evt;
        }

        #endregion

        /// <summary>
        /// 幻灯片下发
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public SendMessageModel EventHandle(SendMessageModel evt)
        {
            try
            {
                // Starts a round. The flag, cleared lists and new start time together make any
                // window shown afterwards count from zero with no kids marked.
                mIsQuestioning = true;
                mHandKidList.Clear();
                // Lists are emptied in place rather than removed. Class keys therefore stay, and
                // the summary still receives an empty list for each class when it is shown.
                foreach (var item in mCloudHandKidList)
                {
                    item.Value.Clear();
                }
                
                // Elapsed seconds shown when a window is reopened are measured from here.
                startDistributeTime = DateTime.Now;

                if (_frmSummaryStudentListAnswer != null && !_frmSummaryStudentListAnswer.IsDisposed)
                {
                    // The open summary's marks are reset to match the emptied lists. A closed
                    // summary is filled from those lists when it is next shown.
                    _frmSummaryStudentListAnswer.ClearStatus();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SendMessageModel", ex);
            }

            return evt;
        }

        /// <summary>
        /// Flag 0 closes the tip form. Flag 1 puts the course and work name in the main window
        /// header. Nothing happens while no question is current.
        /// </summary>
        public TipMessageModel EventHandle(TipMessageModel evt)
        {
            try
            {
                //当PC下发资源时，平板接收到TipMessageModel 这个事件时，直接return；
                if (QuestionCache.CurrentQuestion == null)
                {
                    return evt;
                }

                // Flag 0 calls Close with no null check and relies on the form created in the
                // constructor. Any flag other than 0 or 1 does nothing.
                if (evt.flag == 0)
                {
                    _mainContext.Invoke(() =>
                    {
                        mFrmTipMsgForm.Close();
                    });
                }
                else if (evt.flag == 1)
                {
                    _mainContext.Invoke(() =>
                    {
                        // A closed or disposed tip form is replaced with a new instance. This
                        // branch never shows the form; it only updates the main window header.
                        if (mFrmTipMsgForm == null || mFrmTipMsgForm.IsDisposed)
                        {
                            mFrmTipMsgForm = new FrmTipMsgForm();
                        }

                        // Course name and work name are joined by one space. For example,
                        // CourseName "Math" and WorkName "Quiz 3" give "Math Quiz 3".
                        string title = QuestionCache.CurrentQuestion.CourseName + " " + QuestionCache.CurrentQuestion.WorkName;
                        if (mFrmStudentListAnswer != null)
                        {
                            mFrmStudentListAnswer.SetHeader(title);
                        }
                    });
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":TipMessageModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Same reset as slide distribution, for the adapter question path.
        /// </summary>
        public AdpaterQuestionSendModel EventHandle(AdpaterQuestionSendModel evt)
        {
            try
            {
                // Same state reset as SendMessageModel. Here the start time is taken before the
                // lists are emptied, which has no effect on the result since nothing reads it in
                // between.
                mIsQuestioning = true;
                startDistributeTime = DateTime.Now;

                mHandKidList.Clear();
                foreach (var item in mCloudHandKidList)
                {
                    item.Value.Clear();
                }

                if (_frmSummaryStudentListAnswer != null)
                {
                    _frmSummaryStudentListAnswer.ClearStatus();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AdpaterQuestionSendModel", ex);
            }
            return evt;
        }

        /// <summary>
        /// Open main and remote class windows are closed and disposed, then their references are
        /// dropped. The next show request builds new windows from the current student lists.
        /// </summary>
        public DisconnectionReasonModel EventHandle(DisconnectionReasonModel evt)
        {
            // With no context the forms are left untouched. The references below are still
            // dropped.
            if (_mainContext != null)
                _mainContext.Invoke(() =>
                {
                    if (mFrmStudentListAnswer != null && !mFrmStudentListAnswer.IsDisposed)
                    {
                        mFrmStudentListAnswer.Close();
                        mFrmStudentListAnswer.Dispose();
                    }
                    foreach (var item in _frmSubStudentListAnswer)
                    {
                        if (item.Value != null && !item.Value.IsDisposed)
                        {
                            item.Value.Close();
                            item.Value.Dispose();
                        }
                    }
                });
            // Set outside Invoke, after the windows are closed. The next Open builds a new main
            // window from CacheDataFactory.StudentList and loads it through LoadStudents.
            mFrmStudentListAnswer = null;
            // Removing every entry makes each remote class get a new window on its next show, with
            // its roster read again from OtherClassStudentList.
            _frmSubStudentListAnswer.Clear();
            return evt;
        }

        /// <summary>
        /// 小组抢答点击一键下发之后。答题结束。收缩学生列表，提示框关闭
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public AdpaterEndQuestionModel EventHandle(AdpaterEndQuestionModel evt)
        {
            try
            {
                // Ends an adapter round. Windows shown afterwards take the countdown style branch
                // instead of an elapsed count.
                mIsQuestioning = false;

                // Only the main window is hidden, and it is not disposed. Remote sub windows and
                // the summary are left as they are.
                HideFrmStudentAnswerList();
                _mainContext.Invoke(() =>
                {
                    // Unlike the Flag 0 tip path, this close is guarded against a null or disposed
                    // form.
                    if (mFrmTipMsgForm != null && !mFrmTipMsgForm.IsDisposed)
                    {
                        mFrmTipMsgForm.Close();
                    }
                });


            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AdpaterEndQuestionModel", ex);
            }
            return evt;
        }

        public SingleListEnabledChanged EventHandle(SingleListEnabledChanged evt)
        {
            try
            {
                if (mFrmStudentListAnswer != null)
                {
                    // Only the main window is refreshed. Remote sub windows are not touched by
                    // this event.
                    mFrmStudentListAnswer.RefreshControl();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SingleListEnabledChanged", ex);
            }
            return evt;
        }

        /// <summary>
        /// Reloads the main window from the current main class hand list.
        /// </summary>
        public SingleListContentChanged EventHandle(SingleListContentChanged evt)
        {
            try
            {
                if (mFrmStudentListAnswer != null)
                {
                    // Passes the live main hand list, so the window reloads with every kid
                    // recorded in this round.
                    mFrmStudentListAnswer.LoadStudents(mHandKidList);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SingleListContentChanged", ex);
            }

            return evt;
        }
        #endregion

        #region frmPage
        /// <summary>
        /// 显示学生列表窗口
        /// </summary>
        private void ShowFrmStudentAnswerList()
        {
            // All window work runs inside one Invoke. Creating, showing, loading and counting
            // therefore happen in a single call on the base class context.
            _mainContext.Invoke(() =>
            {
                bool isAddData = false;
                // The main window is rebuilt from CacheDataFactory.StudentList whenever the old
                // one is missing or disposed. isAddData records that a new window was made.
                if (mFrmStudentListAnswer == null || mFrmStudentListAnswer.IsDisposed)
                {
                    mFrmStudentListAnswer = new FrmStudentListAnswer(CacheDataFactory.StudentList);
                    isAddData = true;
                }

                mFrmStudentListAnswer.Show();
                mFrmStudentListAnswer.Activate();

                // A new window is filled with LoadStudents, while an existing one is reset with
                // Init. Both receive the current main hand list.
                if (isAddData)
                {
                    mFrmStudentListAnswer.LoadStudents(mHandKidList);
                }
                else
                {
                    mFrmStudentListAnswer.Init(mHandKidList);
                }

                // During a round the window shows the seconds since the last send. Otherwise it
                // switches to the countdown style that EndHandQuestionInfo set up.
                if (mIsQuestioning)
                {
                    // The cast truncates: a round started 75.8 s ago shows 75.
                    mFrmStudentListAnswer.SetCount((int)(DateTime.Now - startDistributeTime).TotalSeconds);
                }
                else
                {
                    mFrmStudentListAnswer.RefreshCountDownStyle();
                }


                /*如果是小组抢答模式，设置标题。*/
                if (CacheDataFactory.Type == PCUsageType.Mate && QuestionCache.CurrentQuestion != null)
                {
                    string title = QuestionCache.CurrentQuestion.CourseName + " " + QuestionCache.CurrentQuestion.WorkName;
                    mFrmStudentListAnswer.SetHeader(title);
                }
            });
        }

        /// <summary>
        /// 隐藏学生在线状态窗口
        /// </summary>
        private void HideFrmStudentAnswerList()
        {
            // Without a context, hiding is skipped without an error.
            if (_mainContext != null)
                _mainContext.Invoke(() =>
                {
                    // The window is hidden, not disposed. A later Open reuses it and takes the
                    // Init branch instead of LoadStudents.
                    if (mFrmStudentListAnswer != null)
                        mFrmStudentListAnswer.Hide();
                });

        }

        /// <summary>
        /// 显示汇总状态窗口
        /// </summary>
        private void ShowSummanyFrmStudentAnswerList()
        {
            _mainContext.Invoke(() =>
            {
                // Created only when missing or disposed. The summary constructor takes no roster,
                // and classes are added later through AddClass.
                if (_frmSummaryStudentListAnswer == null || _frmSummaryStudentListAnswer.IsDisposed)
                {
                    _frmSummaryStudentListAnswer = new FrmSummaryStudentListAnswer();
                }

                // Shown on every call. Unlike the list windows it is not activated, and its count
                // is not reset outside a round.
                _frmSummaryStudentListAnswer.Show();

                // There is no countdown style branch here. When no round is running, the summary's
                // count is simply left as it was.
                if (mIsQuestioning)
                {
                    _frmSummaryStudentListAnswer.SetCount((int)(DateTime.Now - startDistributeTime).TotalSeconds);
                }

                /*如果是小组抢答模式，设置标题。*/
                if (CacheDataFactory.Type == PCUsageType.Mate && QuestionCache.CurrentQuestion != null)
                {
                    string title = QuestionCache.CurrentQuestion.CourseName + " " + QuestionCache.CurrentQuestion.WorkName;
                    _frmSummaryStudentListAnswer.SetHeader(title);
                }
                else
                {
                    // Outside Mate mode the header comes from CacheQuestion.PadQuestionTitle.
                    _frmSummaryStudentListAnswer.SetHeader(CacheQuestion.PadQuestionTitle);
                }

                /*初始化主课举手信息 target*/
                _frmSummaryStudentListAnswer.SetStudentKid(mHandKidList);

                /*初始化其他班级举手信息*/
                foreach (var item in mCloudHandKidList)
                {
                    _frmSummaryStudentListAnswer.SetStudentKid(item.Key, item.Value);
                }
            });
        }

        /// <summary>
        /// 隐藏汇总状态窗口
        /// </summary>
        private void HideSummanyFrmStudentAnswerList()
        {
            _mainContext.Invoke(() =>
            {
                // A missing or disposed summary is skipped. Hiding never creates a window.
                if (_frmSummaryStudentListAnswer == null || _frmSummaryStudentListAnswer.IsDisposed)
                    return;
            
                _frmSummaryStudentListAnswer.Hide();
            });
        }

        /// <summary>
        /// 主窗口显示与隐藏
        /// </summary>
        /// <param name="type"></param>
        private void ShowHideDefaultStudentAnswerList(AnswerQuestionControlInfo.ControlType type)
        {
            // Control types other than Open and Close match no case and do nothing.
            switch (type)
            {
                case AnswerQuestionControlInfo.ControlType.Open:
                    {
                        ShowFrmStudentAnswerList();
                        break;
                    }
                case AnswerQuestionControlInfo.ControlType.Close:
                    {
                        HideFrmStudentAnswerList();
                        break;
                    }
            }
        }

        /// <summary>
        /// 子窗口显示与隐藏
        /// </summary>
        /// <param name="key"></param>
        private void ShowSubFrmStudentAnswerList(string key)
        {
            _mainContext.Invoke(() =>
            {
                bool isAddData = false;
                FrmStudentListAnswer subAnswerFrm = null;
                // isAddData becomes true for an unknown key here, and again below when the stored
                // window is null or disposed.
                if (!_frmSubStudentListAnswer.ContainsKey(key))
                {
                    isAddData = true;
                }
                else
                {
                    subAnswerFrm = _frmSubStudentListAnswer[key];
                }

                if (subAnswerFrm == null || subAnswerFrm.IsDisposed)
                {
                    List<StudentInfo> studentList = new List<StudentInfo>();
                    // A class with no cached roster still gets a window, built from an empty
                    // student list.
                    if (CacheDataFactory.OtherClassStudentList.ContainsKey(key))
                    {
                        studentList = CacheDataFactory.OtherClassStudentList[key];
                    }

                    // The window gets the roster as it is now. A roster that changes later reaches
                    // it only after this window is replaced.
                    subAnswerFrm = new FrmStudentListAnswer(studentList);
                    isAddData = true;

                    // Dictionary.Add throws on an existing key, so a disposed window's entry is
                    // removed first.
                    if (_frmSubStudentListAnswer.ContainsKey(key))
                    {
                        _frmSubStudentListAnswer.Remove(key);
                    }

                    _frmSubStudentListAnswer.Add(key, subAnswerFrm);
                }

                // An unknown class uses a fresh empty list that is not stored.
                List<string> handList = new List<string>();
                // A known class passes its stored list itself, so later submissions added to that
                // list are the same object the window was given.
                if (mCloudHandKidList.ContainsKey(key))
                {
                    handList = mCloudHandKidList[key];
                }

                subAnswerFrm.Show();
                subAnswerFrm.Activate();

                // A new window gets LoadStudents, while a reused one gets Init, mirroring the main
                // window.
                if (isAddData)
                {
                    subAnswerFrm.LoadStudents(handList);
                }
                else
                {
                    subAnswerFrm.Init(handList);
                }

                if (mIsQuestioning)
                {
                    // For example, a send 42.6 seconds ago shows 42, the same truncation as the
                    // main window.
                    subAnswerFrm.SetCount((int)(DateTime.Now - startDistributeTime).TotalSeconds);
                }
                else
                {
                    subAnswerFrm.RefreshCountDownStyle();
                }

                // Records the sub window most recently shown, including when an existing one is
                // reused.
                _activeFrmStudentListAnswer = subAnswerFrm;

                // Mate mode header, as in the main window. Other modes leave the header unchanged.
                if (CacheDataFactory.Type == PCUsageType.Mate && QuestionCache.CurrentQuestion != null)
                {
                    string title = QuestionCache.CurrentQuestion.CourseName + " " + QuestionCache.CurrentQuestion.WorkName;
                    subAnswerFrm.SetHeader(title);
                }
            });
        }

        /// <summary>
        /// Hides the remote, main and summary windows. Accuracy and tip windows are untouched.
        /// </summary>
        private void HideActiveStudentAnswerList()
        {
            // Sub windows are hidden in dictionary order and kept, so their next show takes the
            // Init branch.
            _mainContext.Invoke(() =>
            {
                foreach (var item in _frmSubStudentListAnswer)
                {
                    item.Value.Hide();
                }
            });

            // The main window is hidden only if it has been created. Hiding does not dispose it.
            if (mFrmStudentListAnswer != null)
            {
                _mainContext.Invoke(() =>
                {
                    mFrmStudentListAnswer.Hide();
                });
            }

            // The summary is hidden last, through its own check for a missing or disposed window.
            HideSummanyFrmStudentAnswerList();
        }

        /// <summary>
        /// Always packed under command "80", whatever the model type.
        /// </summary>
        private void SendToTeacher<T>(T model)
        {
            // The model is serialized with Newtonsoft.Json and packed with "80" by
            // PackageHelper.MessageToBytes. K12SessionFactory.SendMessageToTeacher then sends the
            // bytes.
            K12SessionFactory.SendMessageToTeacher(
                PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "80"));
        }
        #endregion
    }
}
