/*
 * Drives the student login and sign-in windows, the cross-classroom login summary, the
 * class-attend window and the student-group window, all in response to messages from the event
 * bus. Each EventHandle overload reacts to one message type by creating, showing, hiding,
 * refreshing or closing one of the forms held in the fields below. Some overloads also forward
 * messages to connected clients. Forms are created lazily and recreated when found null or
 * disposed. Every form operation is run through _mainContext.Invoke so the controls are only
 * touched on their owning thread. Login status updates come from the shared caches in
 * CacheDataFactory and CacheCloudClassroom.
 */
using K12SmartLesson.Common;
using K12SmartLesson.Common.Enums;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using StudentList = K12SmartLessonForPad.Data.Dto.Models.StudentList;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Handles eleven event payload types; which payloads reach this instance depends on the
    /// subscriptions made in the constructor and elsewhere.
    /// </summary>
    public class LoginPageManager : BasePageManager,
        IEventHandler<LoginInfo>,
        IEventHandler<StudentLoginVisibleInfo>,
        IEventHandler<DisconnectionReasonModel>,
        IEventHandler<StudentGroupInfo>,
        IEventHandler<StudentListChangedModel>,
        IEventHandler<SingleListEnabledChanged>,
        IEventHandler<SingleListContentChanged>,
        IEventHandler<StudentList.OtherClassroomStudentLogin>,
        IEventHandler<DeviceOnOfflineStatusChanged>,
        IEventHandler<CloudRoomStatusChanged>,
        IEventHandler<CloudRoomStudentList>
    {
        /// <summary>
        /// Login list for the local classroom (and for the cloud classroom's own key); reset to
        /// null on disconnect so the next show builds a fresh form.
        /// </summary>
        private FrmStudentListLogin _frmStudentListLogin;
        /// <summary>
        /// A second FrmStudentListLogin instance switched into sign-in mode by SetLoginType when it
        /// is created.
        /// </summary>
        private FrmStudentListLogin _frmStudentListSign;
        /// <summary>
        /// Summary window counting logged-in students across the local and remote classrooms;
        /// refreshed by the status and cloud-room handlers.
        /// </summary>
        private FrmSummaryStudentListLogin _frmSummaryStudentListLogin;
        private FrmClassAttend _frmClassAttend;
        private FrmStudentGroup _frmStudentGroup;
        /// <summary>
        /// Raised with 打开 when a teacher login succeeds and with 关闭 on failure or disconnect, so
        /// listeners can toggle class-attend controls.
        /// </summary>
        public event Action<ControlType> AttendClassHandler;
        /// <summary>
        /// One login form per other classroom, keyed by room key; entries are added by
        /// ShowSubMainFromLogin and cleared on disconnect.
        /// </summary>
        private Dictionary<string, FrmStudentListLogin> _frmSubStudentListLogin = new Dictionary<string, FrmStudentListLogin>();
        /// <summary>
        /// Only these four event types are subscribed here.
        /// </summary>
        public LoginPageManager()
        {
            EventBusManager.Instance.Subscribe<StudentList.OtherClassroomStudentLogin>(this);
            EventBusManager.Instance.Subscribe<DeviceOnOfflineStatusChanged>(this);
            EventBusManager.Instance.Subscribe<CloudRoomStatusChanged>(this);
            EventBusManager.Instance.Subscribe<CloudRoomStudentList>(this);
        }

        /// <summary>
        /// 6.身份验证-学生登录信息
        /// 处理学生登陆信息
        /// 显示登录框
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public StudentLoginVisibleInfo EventHandle(StudentLoginVisibleInfo evt)
        {
            try
            {
                // Hiding closes every login list and the summary at once, regardless of FormType
                // or LoginType.
                if (!evt.IsVisible)
                {
                    HiddenFrmLogin();
                    HiddenLoginSummary();
                    return evt;
                }
                // Checks run in a fixed order: summary first, then sign-in, then per-class login.
                // For example, FormType 1 with LoginType 1 shows only the summary.
                if (evt.FormType == 1)//总登录账号
                {
                    ShowLoginSummary();
                    return null;
                }
                if (evt.LoginType == 1)//签到
                {
                    ShowSignFrmLogin();
                    return null;
                }
                // An empty key or the cloud classroom's own key both map to the local student
                // list.
                if (string.IsNullOrWhiteSpace(evt.ClassKey) || evt.ClassKey == CacheCloudClassroom.CloudClassroomClassKey)
                {
                    ShowMainFrmLogin();
                    return null;
                }
                // Any other key tries that classroom's cached list. For example, key "A" missing
                // from OtherClassStudentList makes ShowSubMainFromLogin return false, and the
                // local list is shown instead.
                if (!ShowSubMainFromLogin(evt.ClassKey))
                {
                    ShowMainFrmLogin();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentLoginInfo", ex);
            }
            return null;
        }

        /// <summary>
        /// 7.登录信息返回
        /// 处理登录信息返回消息，为后续消息的处理
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public LoginInfo EventHandle(LoginInfo evt)
        {
            try
            {
                // Only teacher-type ("T") login results are acted on; every other type falls
                // through and returns null.
                if (evt.Type == "T")
                {
                    if (evt.Result == ResultType.Fail)
                    {
                        AttendClassHandler?.Invoke(ControlType.关闭);
                        return evt;
                    }
                    // The class-attend window is built once and reused until it is disposed.
                    if (_frmClassAttend == null || _frmClassAttend.IsDisposed)
                    {
                        _mainContext.Invoke(new Action(() =>
                        {
                            _frmClassAttend = new FrmClassAttend();
                            _frmClassAttend.Show();
                        }));
                    }
                    AttendClassHandler?.Invoke(ControlType.打开);
                    // This runs after the synchronous Invoke above, so _frmClassAttend has already
                    // been assigned when a new window was just created.
                    _frmClassAttend.ReconnectEvent();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":LoginInfo", ex);
            }
            return null;
        }

        /// <summary>
        /// 8.断开连接
        /// 处理断开服务器的情况
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public DisconnectionReasonModel EventHandle(DisconnectionReasonModel evt)
        {
            try
            {
                // Types 0 and 1 close the class-attend window and drop the cached login forms, so
                // the next login builds fresh ones.
                if (evt.Type == 0 || evt.Type == 1) //主动断开或者直接关闭程序
                {
                    AttendClassHandler?.Invoke(ControlType.关闭);
                    if (_frmClassAttend != null && !_frmClassAttend.IsDisposed)
                    {
                        _mainContext.Invoke(new Action(() =>
                        {
                            _frmClassAttend.Close();
                        }));
                    }
                    // Only the reference is dropped here; the form itself is not hidden or
                    // disposed at this point.
                    _frmStudentListLogin = null;
                    _frmSubStudentListLogin.Clear();
                }
                else if (evt.Type == 1)
                {
                    AttendClassHandler?.Invoke(ControlType.关闭);
                    _frmStudentListLogin = null;
                    _frmSubStudentListLogin.Clear();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DisconnectionReasonModel", ex);
            }
            return null;
        }

        /// <summary>
        /// 9.学生登录状态更新
        /// 处理学生权限状态改变
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public DeviceOnOfflineStatusChanged EventHandle(DeviceOnOfflineStatusChanged evt)
        {
            // Teacher-type status changes are returned unprocessed.
            if (evt.Type == "T")
            {
                return evt;
            }
            // Updates the cached student's IsLogin flag before the forms refresh, so views that
            // read the cache see the new state.
            var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Kid);
            if (student != null)
            {
                student.IsLogin = evt.IsConnection;
            }
            // While attending a class as a non-main classroom, the status change is also relayed
            // over the web socket.
            if (CacheCloudClassroom.IsAttendClass && !CacheCloudClassroom.IsMainClassroom)
            {
                WebSocketManager.Instance.AddStudentLoginMessage(evt.Kid, evt.IsConnection);
            }
            //登录签到页面刷新数据
            if (_frmStudentListLogin != null)
            {
                // The form references are checked outside Invoke; disposal is checked inside, on
                // the form's own thread.
                _mainContext.Invoke(new Action(() =>
                {
                    if (!_frmStudentListLogin.IsDisposed)
                    {
                        _frmStudentListLogin.SetStatus(evt.Kid, evt.IsConnection);
                    }
                }));
            }
            //登录选择页面
            if (_frmStudentListSign != null)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    if (!_frmStudentListSign.IsDisposed)
                    {
                        _frmStudentListSign.SetStatus(evt.Kid, evt.IsConnection);
                    }
                }));
            }
            //本地教室登录统计
            if (_frmSummaryStudentListLogin != null)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    if (!_frmSummaryStudentListLogin.IsDisposed)
                    {
                        // The summary recounts local students rather than applying this single
                        // change.
                        _frmSummaryStudentListLogin.RefreshLocalStudentCount();
                    }
                }));
            }
            return evt;
        }

        /// <summary>
        /// 10.班组功能消息
        /// 班组功能相关处理
        /// </summary>
        /// <param name="studentGroupInfo"></param>
        /// <returns></returns>
        public StudentGroupInfo EventHandle(StudentGroupInfo studentGroupInfo)
        {
            try
            {
                // Command 5 opens or re-activates the group window, creating it if needed.
                if (studentGroupInfo.Cmd == 5)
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
                else if (studentGroupInfo.Cmd == 6)
                {
                    _mainContext.Invoke(new Action(() =>
                    {
                        // Command 6 disposes the group window and clears the field, so the next
                        // command 5 creates a new one.
                        if (_frmStudentGroup != null)
                        {
                            _frmStudentGroup.Dispose();
                            _frmStudentGroup = null;
                        }
                    }));
                }
                else if (studentGroupInfo.Cmd == 3 || studentGroupInfo.Cmd == 4)
                {
                    // Commands 3 and 4 are only forwarded; other commands are ignored.
                    TransmitMessage(studentGroupInfo);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentGroupInfo", ex);
            }

            return null;
        }

        /// <summary>
        /// Routes a group message by sender type, packing it with message code "11" in both cases.
        /// </summary>
        private void TransmitMessage(StudentGroupInfo studentGroupInfo)
        {
            // From a student, only the Information payload goes to the teacher.
            if (studentGroupInfo.Type == "S")
            {
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(studentGroupInfo.Information, "11"));
            }

            // From a teacher, the whole object is serialized to JSON and broadcast to all clients.
            if (studentGroupInfo.Type == "T")
            {
                K12SessionFactory.SendMessageAllClient(
                    PackageHelper.MessageToBytes(JsonConvert.SerializeObject(studentGroupInfo), "11"));
                // Command 4 additionally sends a lock-screen broadcast after the group message.
                if (studentGroupInfo.Cmd == 4)
                {
                    QuickSendHelper.SendLockScreen();
                }
            }
        }

        /// <summary>
        /// Accepted without any action on the forms.
        /// </summary>
        public StudentListChangedModel EventHandle(StudentListChangedModel evt)
        {
            return evt;
        }

        public StudentList.OtherClassroomStudentLogin EventHandle(StudentList.OtherClassroomStudentLogin evt)
        {
            //同班教室登录状态
            if (_frmSubStudentListLogin.ContainsKey(evt.roomKey))
            {
                // Only updates a per-classroom form that has already been created; statuses for
                // rooms with no form are not stored here.
                var frmLogin = _frmSubStudentListLogin[evt.roomKey];
                _mainContext.Invoke(new Action(() =>
                {
                    if (!frmLogin.IsDisposed)
                    {
                        frmLogin.SetStatus(evt.kid, evt.isLogin);
                    }
                }));
            }
            //本地教室登录统计
            if (_frmSummaryStudentListLogin != null)
            {
                _mainContext.Invoke(new Action(() =>
                {
                    if (!_frmSummaryStudentListLogin.IsDisposed)
                    {
                        // The summary refreshes the remote count for the reporting room only.
                        _frmSummaryStudentListLogin.RefreshRemoteStudentCount(evt.roomKey);
                    }
                }));
            }
            return evt;
        }

        /// <summary>
        /// Does nothing unless the summary window is open.
        /// </summary>
        public CloudRoomStatusChanged EventHandle(CloudRoomStatusChanged evt)
        {
            if (_frmSummaryStudentListLogin == null || _frmSummaryStudentListLogin.IsDisposed)
            {
                return evt;
            }
            // A disconnected cloud room is removed from the summary; a reconnect is not handled
            // here.
            if (!evt.isConnect)
            {
                _frmSummaryStudentListLogin.RemoveClass(evt.roomKey);
            }
            return evt;
        }

        /// <summary>
        /// Uses the list already cached under evt.key, not data carried by the event, and skips
        /// keys with no cached list.
        /// </summary>
        public CloudRoomStudentList EventHandle(CloudRoomStudentList evt)
        {
            if (!CacheDataFactory.OtherClassStudentList.ContainsKey(evt.key))
            {
                return evt;
            }
            var studentList = CacheDataFactory.OtherClassStudentList[evt.key];
            if (_frmSummaryStudentListLogin != null && !_frmSummaryStudentListLogin.IsDisposed)
            {
                _frmSummaryStudentListLogin.AddClass(evt.key, studentList);
            }
            return evt;
        }

        /// <summary>
        /// Both list-change events cause the same refresh of the local login form only; the sign-in
        /// and per-class forms are not refreshed.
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

        /// <summary>
        /// 登录界面
        /// </summary>
        private bool ShowMainFrmLogin()
        {
            // Creation happens inside Invoke, and the synchronous call finishes before the field
            // is passed to ShowFrmLogin below.
            _mainContext.Invoke(new Action(() =>
            {
                if (_frmStudentListLogin == null || _frmStudentListLogin.IsDisposed)
                {
                    _frmStudentListLogin = new FrmStudentListLogin();
                }
            }));
            // Shows the local class roster and class name from CacheDataFactory.
            ShowFrmLogin(_frmStudentListLogin, CacheDataFactory.StudentList, CacheDataFactory.ClassName);
            return true;
        }

        /// <summary>
        /// 签到
        /// </summary>
        private bool ShowSignFrmLogin()
        {
            // Same lazy-creation pattern as the local form, but into its own field, so login and
            // sign-in windows can coexist.
            _mainContext.Invoke(new Action(() =>
            {
                if (_frmStudentListSign == null || _frmStudentListSign.IsDisposed)
                {
                    _frmStudentListSign = new FrmStudentListLogin();
                    // Sign-in mode is applied only when the form is created, so a reused form
                    // keeps its mode.
                    _frmStudentListSign.SetLoginType();
                }
            }));
            ShowFrmLogin(_frmStudentListSign, CacheDataFactory.StudentList, CacheDataFactory.ClassName);
            return true;
        }

        /// <summary>
        /// Returns false when no roster is cached for the key or an exception is logged; the caller
        /// then falls back to the local login form.
        /// </summary>
        private bool ShowSubMainFromLogin(string classKey)
        {
            try
            {
                FrmStudentListLogin _frmLogin = null;
                if (!CacheDataFactory.OtherClassStudentList.ContainsKey(classKey))
                {
                    return false;
                }

                var students = CacheDataFactory.OtherClassStudentList[classKey];
                // A new form is created on the UI thread and registered under the key; a known key
                // reuses its stored form.
                if (!_frmSubStudentListLogin.ContainsKey(classKey))
                {
                    _mainContext.Invoke(new Action(() =>
                    {
                        _frmLogin = new FrmStudentListLogin();
                        _frmSubStudentListLogin.Add(classKey, _frmLogin);
                    }));
                }
                else
                {
                    _frmLogin = _frmSubStudentListLogin[classKey];
                }
                // A disposed stored form is replaced in the dictionary so later status updates
                // target the visible instance.
                if (_frmLogin.IsDisposed)
                {
                    _frmLogin = new FrmStudentListLogin();
                    _frmSubStudentListLogin.Remove(classKey);
                    _frmSubStudentListLogin.Add(classKey, _frmLogin);
                }
                // The class name defaults to empty when the key has no entry in RoomInfoList.
                string className = string.Empty;
                var info = CacheDataFactory.RoomInfoList.FirstOrDefault(p => p.key == classKey);
                if (info != null)
                {
                    className = info.className;
                }
                ShowFrmLogin(_frmLogin, students, className);
                return true;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
            return false;
        }

        /// <summary>
        /// 显示登录页面
        /// </summary>
        /// <param name="frmStudentListLogin"></param>
        /// <param name="studentInfos"></param>
        /// <param name="className"></param>
        private void ShowFrmLogin(FrmStudentListLogin frmStudentListLogin, List<StudentInfo> studentInfos, string className)
        {
            // Show, Activate and LoadStudents are run in that order, so the form is visible and in
            // front before its roster is reloaded.
            _mainContext.Invoke(new Action(() =>
            {
                // A null or disposed form is silently skipped.
                if (frmStudentListLogin == null || frmStudentListLogin.IsDisposed)
                {
                    return;
                }

                frmStudentListLogin.Show();
                frmStudentListLogin.Activate();
                frmStudentListLogin.LoadStudents(studentInfos, className);
            }));
        }

        /// <summary>
        /// 隐藏登录页面
        /// </summary>
        private void HiddenFrmLogin()
        {
            // Hides the forms but keeps them, so a later show reuses the same instances.
            _mainContext.Invoke(new Action(() =>
            {
                if (_frmStudentListLogin != null)
                {
                    _frmStudentListLogin.Hide();
                }

                if (_frmStudentListSign != null)
                {
                    _frmStudentListSign.Hide();
                }

                // Every per-classroom form is hidden, including forms for rooms that are no longer
                // connected.
                foreach (var item in _frmSubStudentListLogin)
                {
                    item.Value.Hide();
                }
            }));
        }

        /// <summary>
        /// Creates the summary window on first use or after disposal, then shows it.
        /// </summary>
        private void ShowLoginSummary()
        {
            _mainContext.Invoke(new Action(() =>
            {
                if (_frmSummaryStudentListLogin == null || _frmSummaryStudentListLogin.IsDisposed)
                {
                    _frmSummaryStudentListLogin = new FrmSummaryStudentListLogin();
                }
                _frmSummaryStudentListLogin.Show();
            }));
        }

        /// <summary>
        /// Does nothing if the summary was never created.
        /// </summary>
        private void HiddenLoginSummary()
        {
            if (_frmSummaryStudentListLogin == null)
            {
                return;
            }

            _mainContext.Invoke(new Action(() =>
            {
                _frmSummaryStudentListLogin.Hide();
            }));
        }
    }
}
