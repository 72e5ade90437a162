using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Interfaces;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.EventModels.MultiScreenModel;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Utility.NetWork;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using K12SmartLesson.Common.Helpers;
using System.Threading;
using DataCache = K12SmartLessonForPad.Data.Dto.DataCache;
namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class LoginCommandHandler : BaseCommandHandler
    {
        private K12SocketSession session;
        public LoginCommandHandler(K12SocketSession session)
            : base(MsgTypes.LoginCommand)
        {
            this.session = session;
        }

        public override void Handle(string json)
        {
            
            var t = JsonConvert.DeserializeObject<LoginInfo>(json);
            
            if (IsLoginValid(t, session))
            {
                EventBus.EventBusManager.Instance.Publish(t, this.CallBack);
                Console.WriteLine("收到登录信息.....");
            }
            else
            {
                this.session.Close(global::SuperSocket.SocketBase.CloseReason.ServerClosing);
            }
        }

        private void CallBack(LoginInfo loginInfo, bool result, Exception ex)
        {
            if (result && loginInfo!=null)
            {
                if (loginInfo.Result == ResultType.Success)
                {
                    //设置Session身份属性
                    session.IsLoggedIn = true;
                    session.Kid = loginInfo.Kid;
                    session.Type = loginInfo.Type;
                    session.Name = loginInfo.Name;
                    session.HeartBeatTime = DateTime.Now;
                    if (loginInfo.Type == LoginType.bt_teacher)
                    {
                        K12SessionFactory.AddNewClient(loginInfo.Kid, session);

                        //获取分组信息
                        EventBusManager.Instance.Publish(new StudentGroupInfo() { Cmd = 2, Kid = loginInfo.Kid.ToString(), ClassId = loginInfo.ClassId.ToString() });

                        //发送教师登录成功响应
                        byte[] sendMessage;
                        ConfigModel configModel = new ConfigModel();
                        configModel.DocumentToolPanelDisplayStatus = DataCache.CacheStatus.PCDocumentToolPanelDisplayStatus;
                        sendMessage = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<ConfigModel>(1, configModel)), "00");
                        session.Send(sendMessage, 0, sendMessage.Length);

                        QuickSendHelper.SendAdapterBaseStatus(3, null);

                        //申请截图信息
                        EventBusManager.Instance.Publish(new ScreenCaptureControlModel() { Flag = 3});

                        DataCache.CacheDataFactory.SchoolCode = loginInfo.SchoolCode;
                        DataCache.CacheDataFactory.SchoolName = loginInfo.SchoolName;
                        DataCache.CacheDataFactory.RegionId = loginInfo.RegionId;
                        DataCache.CacheDataFactory.TeacherLoginTimestamp = loginInfo.Timestamp;
                        DataCache.CacheDataFactory.Subject = loginInfo.Subject;
                        DataCache.CacheStatus.IsNeedActivate = loginInfo.isActivation;
                        CustomerSettingManager.SetLastLoginRegionID(loginInfo.RegionId);

                        DataCache.CacheStatus.CurrentNetworkMode = loginInfo.Kid == "000000" ? DataCache.CacheStatus.NetworkMode.WAN : DataCache.CacheStatus.NetworkMode.LAN;
                        if(DataCache.CacheStatus.CurrentNetworkMode == DataCache.CacheStatus.NetworkMode.LAN)
                        {
                            K12AdapterLibrary.DataCache.CacheDataFactory.CurrentUsageMode = K12AdapterLibrary.DataCache.CacheDataFactory.UsageMode.Network;
                        }
                        else
                        {
                            K12AdapterLibrary.DataCache.CacheDataFactory.CurrentUsageMode = K12AdapterLibrary.DataCache.CacheDataFactory.UsageMode.Single;
                        }

                        //如果处于广域网连接状态，Type是PCUsageType.Single
                        if (DataCache.CacheStatus.CurrentNetworkMode == DataCache.CacheStatus.NetworkMode.WAN)
                        {
                            DataCache.CacheDataFactory.Type = PCUsageType.Single;
                        }

                        //如果以广域网模式连接，需要将之前的缓存的学生信息清除
                        if (DataCache.CacheStatus.CurrentNetworkMode == DataCache.CacheStatus.NetworkMode.WAN)
                        {
                            DataCache.CacheDataFactory.StudentList.Clear();
                        }

                        //如果教师端以WAN模式连接，则要求服务器Server向中心Center重新获取激活码
                        if (DataCache.CacheStatus.CurrentNetworkMode == DataCache.CacheStatus.NetworkMode.WAN)
                        {
                            EventBusManager.Instance.Publish(new PadActivateModel() 
                            {
                                Timestamp = DataCache.CacheDataFactory.TeacherLoginTimestamp
                            });
                        }

                        //将云课堂相关的数据设置为模式未启用的通讯模式。
                        EventBusManager.Instance.Publish(new CloudRoomActivateStatus());

                        MultiScreenManager.Instance.SendMultiScreenAvailable();

                        //获取关注
                        K12AdapterLibrary.AnswerAdapter.K12AnwerAdapterSessionFactory.TeacherLogin();
                    }
                    else if (loginInfo.Type == LoginType.bt_onlinestudent)
                    {
                        K12SessionFactory.AddNewClient(loginInfo.Kid, session);
                        string groupNo = String.Empty;
                        
                        //从缓存中读取分组信息
                        groupNo = StudentGroupManager.GetStudentGroupNo(DataCache.CacheDataFactory.TeacherKid.ToString(), session.Kid.ToString());

                        //发送学生登录成功响应
                        byte[] sendMessage = PackageHelper.MessageToBytes(string.Format(K12ResponseModel.KidLoginSuccessWithGroupNo, groupNo), MsgTypes.LoginCommand);
                        session.Send(sendMessage, 0, sendMessage.Length);

                        if (DataCache.CacheDataFactory.Type == PCUsageType.Mult)
                        {
                            //通知教师端, 学生加入班级
                            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new { kid = loginInfo.Kid, IsScreenLock = DataCache.CacheStatus.IsScreenLock, login = true }), MsgTypes.LoginCommand));

                            //当学生登录班级时，判断词库是不是锁定状态，，如果是锁定，就要发送消息给登陆的学生，
                            //让Student锁屏
                            if (DataCache.CacheStatus.IsScreenLock)
                            {
                                //发送锁屏
                                byte[] lockMessage = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new
                                {
                                    Type = DataCache.CacheStatus.ScreenStatus
                                }), MsgTypes.LockPadScreenCommand);
                                session.Send(lockMessage, 0, lockMessage.Length);
                            }
                            
                            //学生上线事件 
                            Task.Factory.StartNew(() =>
                            {
                                StudentConnectedHandler(loginInfo.Kid, session);
                            });
                        }
                        
                    }
                    else if(loginInfo.Type == LoginType.bt_appMobile)
                    {
                        K12SessionFactory.RemoveClient(session);
                        K12PCSessionManager.AddSession(session.Kid, session);
                        EventBusManager.Instance.Publish(new MultiScreenLoginEventModel(session.Kid, session.Name, true));
                    }
                    else if (loginInfo.Type == LoginType.bt_AidPlatform)
                    {
                        K12SessionFactory.RemoveClient(session);
                        K12ApplicationSessionManager.AddSession(session.Kid, session);
                        if (session.Kid == K12ApplicationSessionConstants.APPNAME_MUTLISCREEN)
                        {
                            EventBusManager.Instance.Publish(new K12SmartLessonForPad.Forms.Models.MultiScreen.MultiScreenAidAppLoginEventModel());
                        }
                    }
                }
                else if(loginInfo.Result == ResultType.AuthorizeExpired || loginInfo.Result == ResultType.UnknownError)
                {
                    //发送教师登录异常响应
                    byte[] sendMessage = PackageHelper.MessageToBytes(K12ResponseModel.LoginTimestampExpired, MsgTypes.Exception);
                    session.Send(sendMessage, 0, sendMessage.Length);
                }
            }
        }

        private bool IsLoginValid(LoginInfo loginInfo, K12SocketSession session)
        {
            bool result = true;

            if (loginInfo == null || !K12SessionFactory.NewSessionValidCheck(loginInfo, session))
                result = false;

            return result;
        }

        /// <summary>
        /// 当学生登录成功后，如果教师有历史记录(当前课堂和最近一天内有效记录)，补送学生。
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="client"></param>
        public void StudentConnectedHandler(string kid, K12SocketSession client)
        {
            if (client.Type != LoginType.bt_onlinestudent)
                return;
            try
            {
                List<byte[]> packages = HistoryPackageManager.GetUnsentPackage(kid);
                System.Threading.Thread.Sleep(1000);
                packages.ForEach(package =>
                {
                    //补送历史记录
                    client.Send(package, 0, package.Length);
                    System.Threading.Thread.Sleep(100);
                });

                //发送模式给学生
                MultiScreenManager.Instance.SendModeToStudent(kid);

                MultiScreenManager.Instance.SendSubjectToStudent(kid);
            }
            catch(Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
            
        }
    }
}
