using System;
using System.Threading.Tasks;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using K12SmartLessonForPad.Services;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Handles tablet logins. A login that fails validation closes the socket, and a valid one is
    /// decided by an event subscriber whose answer arrives in CallBack.
    /// </summary>
    public class LoginCommandHandler : BaseCommandHandler
    {

        private K12SocketSession session;

        public LoginCommandHandler(K12SocketSession session, string name) : base(name)
        {
            this.session = session;
        }
        protected override void Handle(string json)
        {
            var entity = JsonConvert.DeserializeObject<LoginInfo>(json);

            if (IsLoginValid(entity, session))
            {
                EventBusManager.Instance.Publish(entity, CallBack);
                Console.WriteLine("收到登录信息.....");
            }
            else
            {
                // A null or rejected login closes the connection without sending any reply
                // package.
                session.Close(CloseReason.ServerClosing);
            }
        }

        private void CallBack(LoginInfo loginInfo, bool result, Exception ex)
        {
            // Nothing is sent when the subscriber reports a failure or gives back no login info.
            // Results other than Success, InValidUser and InValidPwd also get no reply.
            if (result && loginInfo != null)
            {
                if (loginInfo.Result == ResultType.Success)
                {
                    session.IsLoggedIn = true;
                    session.Kid = loginInfo.Kid;
                    session.Type = loginInfo.Type;
                    session.Name = loginInfo.Name;
                    session.HeartBeatTime = DateTime.Now;

                    // Session fields are filled in before the session is registered, so lookups by
                    // kid find a logged-in session of the right type.
                    K12SessionFactory.AddNewClient(loginInfo.Kid, session);
                    if (loginInfo.Type == "T")
                    {
                        // 老师上线时，默认将课中互动状态设置为OFF状态
                        EventBusManager.Instance.Publish(new StudentGroupInfo()
                        {
                            Cmd = 2,
                            Kid = loginInfo.Kid
                        });

                        // 登录连接成功后立即发送PC个性化常规设置
                        ConfigModel configModel = new ConfigModel()
                        {
                            DocumentToolPanelDisplayStatus = CacheStatus.PCDocumentToolPanelDisplayStatus
                        };
                        var model = new PadBasicModel<ConfigModel>(1, configModel);
                        var obj1 = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "00");
                        session.Send(obj1, 0, obj1.Length);

                        // 登录成功后立即发送PC课中模式设置（无需在PC点击启动按钮）
                        QuickSendHelper.SendAdapterBaseStatus(3, null);
                        EventBusManager.Instance.Publish(new ScreenCaptureControlModel { Flag = 3 }); // 指定文档展台模式

                        CacheDataFactory.SchoolCode = loginInfo.SchoolCode;
                        CacheDataFactory.TeacherLoginTimestamp = loginInfo.Timestamp;
                        CacheDataFactory.Subject = loginInfo.Subject;

                        // 登录成功后立即发送PC激活状态
                        CacheStatus.IsNeedActivate = loginInfo.isActivation;

                        // 登录成功后立即发送SPOC/DIS模式
                        CacheStatus.CurrentUsageMode = loginInfo.Kid == "000000" ? CacheStatus.UsageMode.SPOC : CacheStatus.UsageMode.DIS;
                        K12AdapterLibrary.DataCache.CacheDataFactory.CurrentUsageMode = CacheStatus.CurrentUsageMode == CacheStatus.UsageMode.SPOC ?
                            K12AdapterLibrary.DataCache.CacheDataFactory.UsageMode.SPOC : K12AdapterLibrary.DataCache.CacheDataFactory.UsageMode.Other; // 设置全局状态

                        if (CacheStatus.CurrentUsageMode == CacheStatus.UsageMode.SPOC) CacheDataFactory.Type = PCUsageType.SPOC;
                        // 清空SPOC班级学生名称，避免交换登录/连接帐号，方便设定待上课的班级后进入SPOC课中模式才能显示正确的班级学生名称
                        if (CacheStatus.CurrentUsageMode == CacheStatus.UsageMode.SPOC) CacheDataFactory.StudentList.Clear();
                    }
                    // Students receive their group number in the success package (code 01).
                    if (loginInfo.Type == "S")
                    {
                        var groupNo = StudentGroupManager.GetStudentGroupNo(CacheDataFactory.TeacherKid.ToString(), session.Kid.ToString());
                        var okPackage = PackageHelper.MessageToBytes(string.Format("{{\"Result\":\"Sucess\",\"GroupNo\":\"{0}\"}}", groupNo), "01");
                        session.Send(okPackage, 0, okPackage.Length);

                        // Outside DIS mode the teacher is not told that the student came online,
                        // the lock state is not resent, and missed packages are not replayed.
                        if (CacheDataFactory.Type != PCUsageType.DIS) return;
                        K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new
                        {
                            Kid = loginInfo.Kid,
                            Lock = CacheStatus.IsScreenLock,
                            Online = true
                        }), "01"));
                        // A locked classroom re-locks the student who just joined, using the
                        // cached screen status.
                        if (CacheStatus.IsScreenLock)
                        {
                            var screenStatus = JsonConvert.SerializeObject(new { Type = CacheStatus.ScreenStatus });
                            var obj = PackageHelper.MessageToBytes(screenStatus, "05");
                            session.Send(obj, 0, obj.Length);
                        }

                        // The replay runs off the socket thread because it sleeps between sends.
                        Task.Factory.StartNew(() =>
                        {
                            this.StudentConnectedHandler(loginInfo.Kid, session);
                        });
                    }
                }
                else if (loginInfo.Result == ResultType.InValidUser || loginInfo.Result == ResultType.InValidPwd)
                {
                    // Invalid user or password gets an empty package with code 90.
                    var failedPackage = PackageHelper.MessageToBytes("", "90");
                    session.Send(failedPackage, 0, failedPackage.Length);
                }
            }
        }

        private bool IsLoginValid(LoginInfo loginInfo, K12SocketSession session)
            => loginInfo != null && K12SessionFactory.NewSessionValidCheck(loginInfo, session);

        public void StudentConnectedHandler(string kid, K12SocketSession client)
        {
            // Only student sessions get missed history packages.
            if (client.Type != "S") return;

            //发送学生连接以后已经发送过的历史互动指令包
            try
            {
                var packageList = HistoryPackageManager.GetUnsentPackage(kid);
                // Waits 1 s before the first package and 100 ms between packages. For example, 5
                // missed packages take about 1.5 s.
                System.Threading.Thread.Sleep(1000);
                packageList.ForEach(package =>
                {
                    client.Send(package, 0, package.Length);
                    System.Threading.Thread.Sleep(100);
                });
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }
    }
}
