/*
 * Drives the sign-in student list, the class-attend window and the student-group window from
 * login, disconnection, grouping and student-list events on the bus. A connected login of type "T"
 * shows the sign-in list, and a "T" LoginInfo opens the class-attend window. Subscribers to
 * AttendClassHandler are told when that window opens or closes, and certain disconnect reasons
 * close it again. Grouping commands either open or dispose the group window, or are relayed over
 * the socket session under command code "11". Form work runs through _mainContext.Invoke, and
 * handlers log exceptions instead of rethrowing them.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.SuperSocket;
using System;
using System.Collections.Generic;
using K12SmartLesson.Common.Enums;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using K12SmartLessonForPad.Forms.Utility;
using K12AdapterLibrary.AnswerAdapter;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// The handlers for StudentLoginInfo, LoginInfo, DisconnectionReasonModel and StudentGroupInfo
    /// return null. The other handlers return the event unchanged.
    /// </summary>
    public class LoginPageManager : BasePageManager, IEventHandler<LoginInfo>, IEventHandler<StudentLoginInfo>,
        IEventHandler<DisconnectionReasonModel>, IEventHandler<StudentGroupInfo>,
        IEventHandler<StudentListChangedModel>,//学生名单改变
        IEventHandler<SingleListEnabledChanged>,//小班学生名单开关
        IEventHandler<SingleListContentChanged>
    {
        /// <summary>
        /// 签到窗口
        /// </summary>
        FrmStudentListLogin _frmStudentListLogin;
        FrmClassAttend _frmClassAttend;
        FrmStudentGroup _frmStudentGroup;
        IDictionary<string, bool> pausedPlayerDict = new Dictionary<string, bool>();

        /// <summary>
        /// Raised with FrmAttendClassOpen after the class-attend window exists, and with
        /// FrmAttendClassClose on UploadDownload results and on the handled disconnect reasons.
        /// </summary>
        public event Action<ControlType> AttendClassHandler;

        public StudentLoginInfo EventHandle(StudentLoginInfo evt)
        {
            try
            {
                if (evt.Type == "T")
                {
                    // For type "T", a connection reuses or creates the sign-in list, shows it and
                    // loads students. TeacherLogin runs only after that UI work has finished. A
                    // disconnection hides the list and keeps the form for reuse.
                    if (evt.IsConnection)
                    {
                        //全部连接  不包含断线
                        _mainContext.Invoke(new Action(() =>
                        {
                            if (_frmStudentListLogin == null || _frmStudentListLogin.IsDisposed)
                            {
                                _frmStudentListLogin = new FrmStudentListLogin();
                            }
                            _frmStudentListLogin.Show();
                            _frmStudentListLogin.Activate();
                            _frmStudentListLogin.LoadStudents();
                        }));
                        K12AnwerAdapterSessionFactory.TeacherLogin();
                    }
                    else
                    {
                        //全部断线
                        _mainContext.Invoke(new Action(() =>
                        {
                            if (_frmStudentListLogin != null)
                            {
                                _frmStudentListLogin.Hide();
                            }
                        }));
                    }
                }
                else if (evt.Type == "S")
                {
                    //如果名单窗口已经存在并且是学生的下线
                    if (_frmStudentListLogin != null && !evt.IsConnection)
                    {
                        //设置为下线
                        _mainContext.Invoke(new Action(() =>
                        {
                            // Only offline events of type "S" are handled, and only once the list
                            // form exists. Online events of type "S" are ignored here.
                            _frmStudentListLogin.SetStatus(evt.Kid, false);
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentLoginInfo", ex);
            }
            return null;
        }

        public LoginInfo EventHandle(LoginInfo evt)
        {
            try
            {
                if (evt.Type == "T")
                {
                    // An UploadDownload result only signals subscribers to close. The class-attend
                    // form itself is left untouched, and the open path below is skipped.
                    if (evt.Result == ResultType.UploadDownload)
                    {
                        AttendClassHandler?.Invoke(ControlType.FrmAttendClassClose);
                        return evt;
                    }
                    // Invoke waits, so the form is assigned on the UI thread before
                    // ReconnectEvent is called below.
                    _mainContext.Invoke(new Action(() =>
                    {
                        if (_frmClassAttend == null || _frmClassAttend.IsDisposed)
                        {
                            _frmClassAttend = new FrmClassAttend();
                            _frmClassAttend.Show();
                        }
                    }));
                    // The open notification fires between the two Invoke calls, after the form has
                    // been created or reused. ReconnectEvent then runs on either a new or an
                    // existing form.
                    AttendClassHandler?.Invoke(ControlType.FrmAttendClassOpen);
                    _mainContext.Invoke(new Action(() =>
                    {
                        _frmClassAttend.ReconnectEvent();
                    }));
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":LoginInfo", ex);
            }
            return null;
        }

        public DisconnectionReasonModel EventHandle(DisconnectionReasonModel evt)
        {
            try
            {
                // Other disconnect reasons are ignored. The handled reasons also drop the sign-in
                // list reference without hiding it, so the next connected "T" login builds a new
                // list.
                if (evt.Type == DisconnectionReason.ClosePadWebSocket || evt.Type == DisconnectionReason.DisconnectAll)
                {
                    AttendClassHandler?.Invoke(ControlType.FrmAttendClassClose);
                    if (_frmClassAttend != null && !_frmClassAttend.IsDisposed)
                    {
                        _mainContext.Invoke(new Action(() =>
                        {
                            _frmClassAttend.Close();
                        }));
                    }
                    _frmStudentListLogin = null;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DisconnectionReasonModel", ex);
            }
            return null;
        }

        #region 学生分组
        public StudentGroupInfo EventHandle(StudentGroupInfo studentGroupInfo)
        {
            try
            {
                // Cmd 5 shows the group window, Cmd 6 disposes it, and Cmd 3 or 4 is relayed. Any
                // other Cmd is ignored here.
                if (studentGroupInfo.Cmd == 5)//打开
                {
                    _mainContext.Invoke(new Action(() =>
                    {
                        if (_frmStudentGroup == null || _frmStudentGroup.IsDisposed)
                        {
                            _frmStudentGroup = new FrmStudentGroup();
                        }
                        _frmStudentGroup.Show();
                        _frmStudentGroup.Activate();

                    }));
                }
                else if (studentGroupInfo.Cmd == 6)//关闭
                {
                    _mainContext.Invoke(new Action(() =>
                    {
                        if (_frmStudentGroup != null)
                        {
                            // The window is disposed rather than hidden, so the next Cmd 5 builds
                            // a new form.
                            _frmStudentGroup.Dispose();
                            _frmStudentGroup = null;
                        }
                    }));
                }
                else if (studentGroupInfo.Cmd == 3 || studentGroupInfo.Cmd == 4)//开启

                {
                    TransmitMessage(studentGroupInfo);
                }

            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentGroupInfo", ex);
            }

            return null;
        }

        private void TransmitMessage(StudentGroupInfo studentGroupInfo)
        {
            // Type "S" forwards only the Information payload to the teacher. Type "T" sends the
            // whole serialized event to all clients and, for Cmd 4, also sends a lock-screen
            // message. Any other type sends nothing.
            if (studentGroupInfo.Type == "S")
            {
                K12SessionFactory.SendMessageToTeacher(
                    PackageHelper.MessageToBytes(studentGroupInfo.Information, "11"));
            }

            if (studentGroupInfo.Type == "T")
            {
                K12SessionFactory.SendMessageAllClient(
                    PackageHelper.MessageToBytes(JsonConvert.SerializeObject(studentGroupInfo), "11"));
                if (studentGroupInfo.Cmd == 4)
                {
                    QuickSendHelper.SendLockScreen();
                }
            }
        }
        #endregion

        /// <summary>
        /// The event is returned unchanged with no further action.
        /// </summary>
        public StudentListChangedModel EventHandle(StudentListChangedModel evt)
        {
            return evt;
        }

        /// <summary>
        /// 小班学生名单开关转换事件
        /// </summary>
        public SingleListEnabledChanged EventHandle(SingleListEnabledChanged evt)
        {
            try
            {
                if (_frmStudentListLogin != null)
                {
                    _frmStudentListLogin.RefreshControl();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":SingleListEnabledChanged", ex);
            }
            return evt;
        }

        /// <summary>
        /// A content change only refreshes the sign-in list's controls. Unlike the answer panel, it
        /// does not reload the students.
        /// </summary>
        public SingleListContentChanged EventHandle(SingleListContentChanged evt)
        {
            try
            {
                if (_frmStudentListLogin != null)
                {
                    _frmStudentListLogin.RefreshControl();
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
