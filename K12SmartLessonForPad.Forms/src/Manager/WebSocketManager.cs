/*
 * Keeps one shared connection to the cloud classroom service over WebSocket4Net, queuing outgoing
 * commands and dispatching incoming ones. Each message is a WebSocketModel whose cmd number
 * selects the kind of payload and whose data is a JSON string. The Add methods build these and
 * hand them to the private AddMessage, which drives a send chain through the model's DataHandling
 * and DataHandled events. Incoming frames pass through a second queue driven by the same two
 * events, and ReceiveDataHandler turns each one, by cmd, into event bus publications, command
 * handler calls or file downloads. Connect, the Opened and Closed handlers and ReConnect keep the
 * link alive, retrying for 30 seconds after a drop while CacheCloudClassroom.IsConnectCloud stays
 * true, and the server address comes from the region configuration that the constructor starts
 * fetching.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.PlatformModels;
using K12SmartLessonForPad.Forms.Models.Websocket;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Services;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Services.Interfaces;
using Newtonsoft.Json;
using WebSocket4Net;
using ErrorEventArgs = SuperSocket.ClientEngine.ErrorEventArgs;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// websocket管理器
    /// </summary>
    public class WebSocketManager
        : BasePageManager, K12SmartLessonForPad.EventBus.IEventHandler<CourseFileUploadInfo>
    {
        #region 属性

        /// <summary>
        /// 实例
        /// </summary>
        private static WebSocketManager _instance;

        /// <summary>
        /// websocket连接地址
        /// </summary>
        private static string WebSocketAddress = "ws://127.0.0.1:5003";

        /// <summary>
        /// 云端配置列表
        /// </summary>
        private static List<ConfiguationListItemModel> _configurationlist =
            new List<ConfiguationListItemModel>();

        #endregion

        #region 变量

        /// <summary>
        /// webscoket
        /// </summary>
        private WebSocket webSocket;

        /// <summary>
        /// 发送数据队列
        /// </summary>
        private Queue<WebSocketModel> _sentDataQueue = new Queue<WebSocketModel>();

        /// <summary>
        /// 接收数据队列
        /// </summary>
        private Queue<WebSocketModel> _receiveDataQueue = new Queue<WebSocketModel>();

        /// <summary>
        /// Start of the current reconnect window; DateTime.MinValue means no window is open.
        /// Connect and WebSocket_Closed set it only while it is MinValue, so repeated failed
        /// attempts keep the first timestamp. WebSocket_Opened and the timeout branch of
        /// WebSocket_Closed reset it.
        /// </summary>
        private DateTime mStartConnectDateTime = DateTime.MinValue;

        /// <summary>
        /// 正在发送
        /// </summary>
        private bool isSending = false;

        /// <summary>
        /// True while a received message is being processed. WebSocket_MessageReceived starts
        /// processing only when it is false, and ReceiveDataHandlerCompleted clears it once the
        /// receive queue is empty.
        /// </summary>
        private bool isReceiving = false;

        /// <summary>
        /// Stores the raw configuration response after a successful fetch in RequestConfiguration.
        /// </summary>
        private readonly ICloudConfigurationService _cloudConfigurationService;

        #endregion

        #region 公开方法

        /// <summary>
        /// Set only from cmd 3 messages about the main classroom, taking that message's isConnect
        /// value; it stays false until the first such message arrives.
        /// </summary>
        private bool isMainAttendClass = false;

        public bool IsMainAttendClass
        {
            get { return isMainAttendClass; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public WebSocketManager()
        {
            _cloudConfigurationService = new CloudConfigurationService();
            // RequestConfiguration is async void, so the constructor returns before the
            // configuration arrives. Until then the static _configurationlist keeps its earlier
            // value, which is empty on first use, and ReadCloudAddress and GetCloudConfiguration
            // take their fallback paths.
            this.RequestConfiguration();
        }

        /// <summary>
        /// 实例
        /// </summary>
        public static WebSocketManager Instance
        {
            get
            {
                // The single instance is created on first access, so the configuration fetch in
                // the constructor starts the first time Instance is read.
                if (_instance == null)
                {
                    _instance = new WebSocketManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 是否websocket可用已连接
        /// </summary>
        public bool IsWebsocketConnect
        {
            get
            {
                if (webSocket == null)
                {
                    return false;
                }
                // Only the Open state counts as usable; every other state returns false, and
                // SendDataByWebsocket relies on this to refuse a send.
                return webSocket.State == WebSocketState.Open;
            }
        }

        #endregion

        #region 添加待发送信息

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="message"></param>
        public void AddMessage(string key, string message)
        {
            // Serialization failures are caught and logged here, so a message that cannot be built
            // is never queued.
            try
            {
                // The key/message pair is serialized and carried as the data string of a cmd 4
                // envelope, so the payload is JSON inside JSON. ReceiveDataHandler decodes an
                // incoming cmd 4 the same way and looks up a command handler by Key.
                var dataModel = new WebSocketDataModel(key, message);
                string msgData = JsonConvert.SerializeObject(dataModel);
                WebSocketModel webSocket = new WebSocketModel(4, msgData);
                AddMessage(webSocket);
                LoggerManager.LogInstance.Debug("***:发送数据命令给平台");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:AddMessage", e);
            }
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="key"></param>
        /// <param name="message"></param>
        /// <param name="assignClassKey"></param>
        public void AddMessage(string key, string message, string assignClassKey)
        {
            try
            {
                var dataModel = new WebSocketDataModel(key, message);
                string msgData = JsonConvert.SerializeObject(dataModel);
                // Same as the two-argument overload except that the envelope's classKey is set. It
                // travels alongside cmd and data when the envelope is serialized for sending.
                WebSocketModel webSocket = new WebSocketModel(4, msgData, assignClassKey);
                AddMessage(webSocket);
                LoggerManager.LogInstance.Debug("***:发送数据命令给平台");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:AddMessage", e);
            }
        }

        /// <summary>
        /// 添加个人信息
        /// </summary>
        public void AddInfoMessage(bool isMain)
        {
            try
            {
                // The identity fields are read from the caches at call time. WebSocket_Opened
                // sends this message after each successful connection, with isMain taken from
                // CacheCloudClassroom.IsMainClassroom.
                WebSocketInfo info = new WebSocketInfo()
                {
                    regionId = CacheDataFactory.RegionId,
                    classId = CacheDataFactory.ClassId.ToString(),
                    schoolId = CacheDataFactory.SchoolCode,
                    subject = CacheDataFactory.Subject,
                    teacherId = CacheDataFactory.TeacherKid,
                    schoolName = CacheDataFactory.SchoolName,
                    className = CacheDataFactory.ClassName,
                    deviceMode = (int) CacheDataFactory.Type,
                    isMain = isMain,
                    roomName = CacheCloudClassroom.RoomName,
                    roomId = CacheCloudClassroom.RoomId,
                    teacherName = CacheDataFactory.TeacherName
                };
                string msgData = JsonConvert.SerializeObject(info);
                WebSocketModel webSocket = new WebSocketModel(2, msgData);
                AddMessage(webSocket);
                LoggerManager.LogInstance.Debug("***:发送个人信息命令给平台");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:AddMessage", e);
            }
        }

        /// <summary>
        /// 添加班级学生列表
        /// </summary>
        public void AddStudentListMessage()
        {
            // Unlike the Add methods that have try blocks, this method lets exceptions reach the
            // caller.
            var studentList = new WebSocketStudentListModel(CacheDataFactory.RegionId, CacheDataFactory.SchoolCode,
                CacheDataFactory.ClassId.ToString());
            studentList.list = CacheDataFactory.StudentList;
            // Kids of the connected students, taken from the first item of each session tuple with
            // duplicates removed.
            IEnumerable<string> onlineStudentList =
                K12SessionFactory.ConnectStudent.Select(p => p.Item1).Distinct();
            // IsLogin is written onto the cached student objects themselves, and studentList.list
            // is that same cached list, so these flags are both serialized and kept in the cache.
            // Example: cached kids A, B and C with sessions for A and C give IsLogin values true,
            // false, true.
            foreach (var studentInfo in CacheDataFactory.StudentList)
            {
                studentInfo.IsLogin = onlineStudentList.Contains(studentInfo.Kid);
            }
            string msgData = JsonConvert.SerializeObject(studentList);
            WebSocketModel webSocket = new WebSocketModel(5, msgData);
            AddMessage(webSocket);
            LoggerManager.LogInstance.Debug("***:发送学生名单给平台");
        }

        /// <summary>
        /// 添加班级上课状态
        /// </summary>
        /// <param name="roomId">当前教室加入的班级的tempRoomId</param>
        /// <param name="isAttend">是否上课</param>
        public void AddAttentClassMessage(int roomId, bool isAttend)
        {
            // Sent as cmd 6. There is no try block, so a serialization error propagates to the
            // caller.
            WebSocketAttend data = new WebSocketAttend()
            {
                isAttendClass = isAttend,
                roomId = roomId //当前教室加入的班级的tempRoomId
            };
            string msgData = JsonConvert.SerializeObject(data);
            WebSocketModel webSocket = new WebSocketModel(6, msgData);
            AddMessage(webSocket);
            LoggerManager.LogInstance.Debug("***:发送上课命令给平台");
        }

        /// <summary>
        /// 学生登陆
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="isLogin"></param>
        public void AddStudentLoginMessage(string kid, bool isLogin)
        {
            // The key is a plain concatenation of region, school code and class id with no
            // separator. For example, region "r", school "s1" and class 23 give "rs123".
            var model = new WebSocketStudentLogin()
            {
                isLogin = isLogin,
                kid = kid,
                key = CacheDataFactory.RegionId + CacheDataFactory.SchoolCode + CacheDataFactory.ClassId
            };
            string msgData = JsonConvert.SerializeObject(model);
            WebSocketModel webSocket = new WebSocketModel(7, msgData);
            AddMessage(webSocket);
            LoggerManager.LogInstance.Debug("***:发送学生登陆/下线命令给平台");
        }

        /// <summary>
        /// 整班提交答案
        /// </summary>
        public void AddStudentAdapterAnswerMessage()
        {
            // The payload is a freshly constructed WebSocketSubmitAdapterAnswer with no fields set
            // here, so only its default values are sent under cmd 8.
            WebSocketSubmitAdapterAnswer data = new WebSocketSubmitAdapterAnswer();
            string msgData = JsonConvert.SerializeObject(data);
            WebSocketModel webSocket = new WebSocketModel(8, msgData);
            AddMessage(webSocket);
            LoggerManager.LogInstance.Debug("***:发送整个班级提交答案给平台");
        }

        /// <summary>
        /// 学生提交答案
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="studentHandJson"></param>
        public void AddStudentSubmitAnswerMessage(string kid, StudentHandJsonInfo studentHandJson)
        {
            // Keyed by CacheCloudClassroom.CloudClassroomClassKey rather than the
            // region/school/class string used by AddStudentLoginMessage. ReceiveDataHandler
            // decodes the same CloudRoomStudentSubmitAnswer type for an incoming cmd 9.
            var webSocketData = new CloudRoomStudentSubmitAnswer
            {
                key = CacheCloudClassroom.CloudClassroomClassKey,
                kid = kid,
                studentHandJson = studentHandJson
            };
            string msgData = JsonConvert.SerializeObject(webSocketData);
            WebSocketModel webSocket = new WebSocketModel(9, msgData);
            AddMessage(webSocket);
            LoggerManager.LogInstance.Debug("***:发送学生提交答案信息给平台");
        }

        /// <summary>
        /// 添加文件上传
        /// </summary>
        public void AddFileUploadMessage(WebSocketUploadFileModel uploadFile)
        {
            try
            {
                // Sent as cmd 99, the same number that ReceiveDataHandler treats as a file to
                // fetch from OSS into the upload directory.
                string msgData = JsonConvert.SerializeObject(uploadFile);
                WebSocketModel webSocket = new WebSocketModel(99, msgData);
                this.AddMessage(webSocket);
                LoggerManager.LogInstance.Debug("***:发送上传文件命令给平台");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:AddMessage", e);
            }
        }

        /// <summary>
        /// 添加题目给云课堂
        /// </summary>
        public void AddQuestionMessage(WebSocketQuestion questionModel)
        {
            try
            {
                // Sent as cmd 10. ReceiveDataHandler has no branch for 10, so the same number
                // arriving from the server is ignored.
                string msgData = JsonConvert.SerializeObject(questionModel);
                WebSocketModel webSocket = new WebSocketModel(10, msgData);
                AddMessage(webSocket);
                LoggerManager.LogInstance.Debug("***:发送上传文件命令给平台");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:AddQuestionMessage", e);
            }
        }

        /// <summary>
        /// 文件分享
        /// </summary>
        /// <param name="key"></param>
        /// <param name="message"></param>
        public void AddShareFileMessage(string key, string message)
        {
            try
            {
                var dataModel = new WebSocketDataModel(key, message);
                string msgData = JsonConvert.SerializeObject(dataModel);
                // Same key/message envelope as AddMessage, but under cmd 20. An incoming cmd 20
                // goes to a new CloudCommandHandler instead of the locator lookup used for cmd 4.
                WebSocketModel webSocket = new WebSocketModel(20, msgData);
                AddMessage(webSocket);
                LoggerManager.LogInstance.Debug("***:发送文件分享命令给平台");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:AddShareFileMessage", e);
            }
        }

        /// <summary>
        /// 添加确认消息接受
        /// </summary>
        public void AddConfirmQuestionReceiveMessage()
        {
            try
            {
                WebSocketEmptyModel dataModel = new WebSocketEmptyModel();
                string msgData = JsonConvert.SerializeObject(dataModel);
                WebSocketModel webSocket = new WebSocketModel(11, msgData);
                AddMessage(webSocket);
                LoggerManager.LogInstance.Debug("***:发送确认答题接受命令给平台");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:AddConfirmQuestionReceiveMessage", e);
            }
        }

        /// <summary>
        ///  添加答题器文件上传
        /// </summary>
        public void AddAdapterFileSendMessage(WebSocketUploadFileModel uploadFile)
        {
            try
            {
                // Sent as cmd 12. An incoming cmd 12 is handled by downloading the named file and
                // passing its text to the command handler registered for key "61".
                string msgData = JsonConvert.SerializeObject(uploadFile);
                WebSocketModel webSocket = new WebSocketModel(12, msgData);
                AddMessage(webSocket);
                LoggerManager.LogInstance.Debug("***:文件上传的答题器题目给平台");
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:AddMessage", e);
            }
        }

        #endregion

        #region 公开事件
        public event Action<string> OnMessageReceived;//接受到消息的事件
        #endregion

        #region 公开方法 /连接/断开

        /// <summary>
        /// 连接
        /// </summary>
        public void Connect(string roomId)
        {
            // When the socket is already open, no new socket is made. Rerunning the Opened handler
            // queues the info message again, republishes the attend-class event if needed and
            // flushes any queued messages.
            if (null != webSocket && webSocket.State == WebSocketState.Open)
            {
                WebSocket_Opened(null, null);
                return;
            }
            LoggerManager.LogInstance.Info($"连接云课堂地址:{WebSocketAddress}");
            // Starts the reconnect window only if none is open, so calls that come through
            // ReConnect keep the time of the first drop.
            if (mStartConnectDateTime == DateTime.MinValue)
            {
                mStartConnectDateTime = DateTime.Now;
            }
            // A new WebSocket is created on every call, with the room id appended as the id query
            // parameter; for example, room "42" gives the address followed by "?id=42". The
            // outcome arrives through the four handlers attached below.
            webSocket = new WebSocket(WebSocketAddress + "?id=" + roomId);
            webSocket.Opened += WebSocket_Opened;
            webSocket.MessageReceived += WebSocket_MessageReceived;
            webSocket.Error += WebSocket_Error;
            webSocket.Closed += WebSocket_Closed;
            webSocket.Open();
        }

        /// <summary>
        /// 断开
        /// </summary>
        public void Disconnect(bool isActive, bool isDisconnectByPad, string reason = "")
        {
            try
            {
                // Nothing happens unless the socket is open. Calling Disconnect on a closed or
                // missing socket neither changes the cache flags nor publishes anything.
                if (webSocket != null && webSocket.State == WebSocketState.Open)
                {
                    // An active disconnect clears IsConnectCloud before Close, which makes
                    // WebSocket_Closed skip reconnecting and clear IsMainClassroom instead. A
                    // non-active disconnect leaves IsConnectCloud as it is, so while that flag is
                    // still true the Closed handler treats the close as a drop and reconnects.
                    if (isActive)
                    {
                        CacheCloudClassroom.IsConnectCloud = false;
                        CacheCloudClassroom.IsAttendClass = false;
                        CloudRoomDisconnect data = new CloudRoomDisconnect();
                        if (!string.IsNullOrWhiteSpace(reason))
                        {
                            data.msg = reason;
                        }
                        // CloudRoomDisconnect is published only when the disconnect did not come
                        // from the pad side. A blank reason leaves msg at the value the model
                        // starts with.
                        if (!isDisconnectByPad)
                        {
                            EventBusManager.Instance.Publish(data);
                        }
                    }

                    webSocket.Close();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        #endregion

        #region 私有方法
       
        /// <summary>
        /// 数据推送完成
        /// 1.当所有数据发送至ws完成后！其中：_sentDataQueue 已经dequeue ，当等待通过ws发送剩余数据
        /// 2.前进
        /// </summary>
        private void RaiseSentData()
        {
            // Called from WebSocket_Opened to resume sending after a connection is made. The head
            // is peeked, not dequeued: SentDataCompletedEventHandler removes it once it has been
            // sent and then moves on. If a send is already running this does nothing, and an empty
            // queue only clears isSending.
            lock (_sentDataQueue)
            {
                if (_sentDataQueue.Count <= 0)
                {
                    //不需要推送数据
                    isSending = false;
                    return;
                }
                if (!isSending)
                {
                    isSending = true;
                    _sentDataQueue.Peek().RaiseDataHandlingEvent();
                }
            }
        }

        /// <summary>
        /// 添加消息
        /// </summary>
        /// <param name="model"></param>
        private void AddMessage(WebSocketModel model)
        {
            // Both handlers are attached before the model is queued. Raising DataHandling then
            // runs SentDataEventHandler, and a successful send runs SentDataCompletedEventHandler,
            // which detaches them again.
            model.DataHandling += this.SentDataEventHandler;
            model.DataHandled += this.SentDataCompletedEventHandler;
            // The queue and isSending are shared with the socket's threads; the whole send chain
            // runs under this lock.
            lock (_sentDataQueue)
            {
                _sentDataQueue.Enqueue(model);
                // Only the first message added while idle is sent from here; later ones wait in
                // the queue for the completed handler. A message added while disconnected fails to
                // send, clears isSending and stays queued until RaiseSentData runs on the next
                // open.
                if (!isSending)
                {
                    isSending = true;
                    model.RaiseDataHandlingEvent();
                }
            }
        }

        /// <summary>
        /// 上传云盘
        /// </summary>
        public string CloudFileUpload(string fullName)
        {
           // Returns whatever AliyunOssManager.UploadFile returns for the given local file path.
           return  AliyunOssManager.Instance.UploadFile(fullName);
        }


        #region WebSocket事件处理
        /// <summary>
        /// 消息发送完成
        /// 1. 验证推送的是否为head
        /// 2. 退场
        /// 3.前进
        /// </summary>
        /// <param name="data"></param>
        private void SentDataCompletedEventHandler(WebSocketModel data)
        {
            // Advances the send queue after a successful send. The sent item is removed only if it
            // is still the head. The next item is then dequeued before it is raised, so from the
            // second item on, each model leaves the queue before its own send, and its completion
            // finds a different head. Each step starts the next send from inside the previous one,
            // so a backlog is sent as nested calls on one thread.
            try
            {
                if (_sentDataQueue.Count > 0)
                {
                    Console.WriteLine("==发送消息给云平台");
                    data.DataHandling -= this.SentDataEventHandler;
                    data.DataHandled -= this.SentDataCompletedEventHandler;
                    //获取当前头部数据
                    WebSocketModel model = _sentDataQueue.Peek();
                    // Example: RaiseSentData sends A from queue [A, B, C]. A matches the head and
                    // is dequeued, then B is dequeued and sent. B's completion sees head C, which
                    // does not match, so C is dequeued and sent. C's completion finds an empty
                    // queue and clears isSending.
                    if (data == model)
                    {
                        //退场
                        _sentDataQueue.Dequeue();
                    }
                    //退场后数据不为空，需要退场
                    if (_sentDataQueue.Count > 0)
                    {
                        //退场
                        model = _sentDataQueue.Dequeue();
                        //推进
                        model.RaiseDataHandlingEvent();
                    }
                }

                // Clearing isSending once the queue is empty lets the next AddMessage start a new
                // chain.
                if (_sentDataQueue.Count <= 0)
                {
                    isSending = false;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:SentDataCompletedEventHandler", ex);
            }
        }
        /// <summary>
        /// 发送数据事件
        /// 1.通过ws推送数据
        /// 2.推送消息
        /// 3.是否本身
        /// </summary>
        /// <param name="data"></param>
        private void SentDataEventHandler(WebSocketModel data)
        {
            // On failure, whether from an exception or a socket that is not open, the model is not
            // marked handled and isSending is cleared. Nothing is dequeued here, and the next
            // AddMessage or RaiseSentData starts sending again.
            bool isSuccess = false;
            try
            {
                isSuccess = SendDataByWebsocket(data);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:SentDataEventHandler", ex);
            }
            finally
            {
                if (isSuccess)
                {
                    //1.推送消息
                    data.RaiseDataHandledEvent();
                }
                else
                {
                    isSending = false;
                }
            }
        }

        /// <summary>
        /// 通过socket推送数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private bool SendDataByWebsocket(WebSocketModel data)
        {
            try
            {
                // Returning false while the socket is not open makes the caller leave the item
                // queued, instead of Send being attempted.
                if (!IsWebsocketConnect)
                {
                    return false;
                }
                // The whole envelope is serialized, so the frame holds cmd, the already serialized
                // data string and classKey.
                string sendData = JsonConvert.SerializeObject(data);
                webSocket.Send(sendData);
                LoggerManager.LogInstance.Debug($"发送数据给websocket。cmd:{data.cmd}。还剩余:{_sentDataQueue.Count}条数据待发送");
                return true;
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:SendDataByWebsocket", e);
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 断线重连
        /// </summary>
        private void ReConnect()
        {
            try
            {
                // Waits one second on a pool thread, then reconnects to
                // CacheCloudClassroom.CurrentRoomId. The surrounding try covers only starting the
                // task, not what Connect does inside it.
                Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(1000);
                    LoggerManager.LogInstance.Debug("开始断线重连...");
                    Console.WriteLine("开始断线重连...");
                    Connect(CacheCloudClassroom.CurrentRoomId);
                });
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 消息推送
        /// 1.消息推送至队列
        /// 2.显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebSocket_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            try
            {
                // Incoming frames use the same envelope as outgoing ones, and a cmd of zero or
                // less is dropped. The fresh model copies only cmd and data, so a classKey in the
                // frame is not passed on, and the copy carries the receive handlers instead of the
                // send handlers.
                var dataModel = JsonConvert.DeserializeObject<WebSocketModel>(e.Message);
                if (dataModel.cmd <= 0)
                {
                    return;
                }
                var temp = new WebSocketModel(dataModel.cmd, dataModel.data);
                //1.消息触发时加入队列
                temp.DataHandling += this.ReceiveDataHandler;
                temp.DataHandled += this.ReceiveDataHandlerCompleted;
                _receiveDataQueue.Enqueue(temp);
                // Only the first message that arrives while idle is processed here; the others
                // wait until ReceiveDataHandlerCompleted reaches them.
                if (!isReceiving)
                {
                    isReceiving = true;
                    temp.RaiseDataHandlingEvent();
                }
            }
            catch (Exception e1)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:WebSocket_MessageReceived", e1);
            }
        }

        /// <summary>
        /// 消息接受完成
        /// </summary>
        /// <param name="dataModel"></param>
        private void ReceiveDataHandlerCompleted(WebSocketModel dataModel)
        {
            // Advances the receive queue. Unlike the send side, the head is always dequeued here.
            // If it was the message just processed, the next one is dequeued and processed;
            // otherwise the dequeued head itself is processed. Example: with queue [M1, M2] and M1
            // finished, M1 is removed and M2 is dequeued and processed. When M2 finishes, the
            // queue is empty, so the outer block is skipped and isReceiving is cleared.
            try
            {
                if (_receiveDataQueue.Count > 0)
                {
                    dataModel.DataHandling -= this.ReceiveDataHandler;
                    dataModel.DataHandled -= this.ReceiveDataHandlerCompleted;
                    //获取当前头部数据
                    WebSocketModel model = _receiveDataQueue.Dequeue();
                    if (dataModel == model)
                    {
                        if (_receiveDataQueue.Count > 0)
                        {
                            //退场
                            model = _receiveDataQueue.Dequeue();
                            //推进
                            model.RaiseDataHandlingEvent();
                        }
                        else
                        {
                            isReceiving = false;
                            return;
                        }
                    }
                    else
                    {
                        model.RaiseDataHandlingEvent();
                    }
                }

                if (_receiveDataQueue.Count <= 0)
                {
                    isReceiving = false;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:ReceiveDataHandlerCompleted", ex);
            }
        }

        /// <summary>
        /// 消息处理
        /// 1.处理消息
        /// </summary>
        /// <param name="dataModel"></param>
        private void ReceiveDataHandler(WebSocketModel dataModel)
        {
            try
            {
                // Dispatches on cmd, and values with no branch are ignored. The finally block
                // raises DataHandled even after an early return or an exception, and that is what
                // moves the receive queue on; without it, one failing message would stop all later
                // processing.
                LoggerManager.LogInstance.Debug($"***:收到命令。Cmd:{dataModel.cmd}");


                if (dataModel.cmd == 99)
                {
                    //接受到下载文件通知
                    WebSocketUploadFileModel downloadModel =
                        JsonConvert.DeserializeObject<WebSocketUploadFileModel>(dataModel.data);
                    // The file name comes from the server. GetDownloadFilePath returns null for an
                    // empty name or for one that resolves outside the upload directory, and the
                    // message is then skipped after logging.
                    string filepath = GetDownloadFilePath(downloadModel.FileName);
                    if (filepath == null)
                    {
                        LoggerManager.LogInstance.Error($"文件名不在上传目录内:{downloadModel.FileName}");
                        return;
                    }
                    // The same name is used as the OSS object key and, under the upload directory,
                    // as the local file name.
                    AliyunOssManager.Instance.DownloadFile(downloadModel.FileName  ,filepath);
                }
                else if (dataModel.cmd == 1)
                {
                    //请求响应
                }
                else if (dataModel.cmd == 3)
                {
                    CloudRoomStatusChanged data =
                        JsonConvert.DeserializeObject<CloudRoomStatusChanged>(dataModel.data);
                    // If a connected main classroom has a subject or device mode that differs from
                    // this pad's, this side disconnects actively with a reason. That clears the
                    // cloud flags and publishes CloudRoomDisconnect, and the rest of the branch is
                    // skipped.
                    if (data.isMain && data.isConnect)
                    {
                        //主教室
                        if (CacheDataFactory.Subject != data.subjectName ||
                            (int) CacheDataFactory.Type != data.deviceMode)
                        {
                            this.Disconnect(true, false, "科目/模式与主教室不一致");
                            return;
                        }
                    }
                    // Every main-classroom message updates IsMainAttendClass, whether it reports a
                    // connection or a disconnection.
                    if (data.isMain)
                    {
                        isMainAttendClass = data.isConnect;
                    }
                    //设置为主教室
                    if (data.isMain && data.isConnect && CacheCloudClassroom.IsAttendClass)
                    {
                        //刷新班级下的学生
                        this.AddStudentListMessage();
                    }
                    //连接成功 但云课堂重启 客户端没有重新断开重连
                    if (!data.isConnect)
                    {
                        //以下处理解决关闭教室后，上课状态没有置为下课
                        var tt = CacheDataFactory.RoomInfoList.FirstOrDefault(p => p.key == data.roomKey);
                        // A disconnect notice is forwarded only for a room that this pad has in
                        // RoomInfoList, matched by roomKey. Connect notices are always forwarded.
                        if (tt != null)
                        {
                            EventBusManager.Instance.Publish(data);
                        }
                    }
                    else
                    {
                        EventBusManager.Instance.Publish(data);
                    }
                    //以上处理解决关闭教室后，上课状态没有置为下课
                    LoggerManager.LogInstance.Debug(
                        $"***:{data.className},上课状态:{data.isConnect},是否为主教室:{data.isMain}");
                }
                else if (dataModel.cmd == 4)
                {
                    //接受到的其他数据
                    var data = JsonConvert.DeserializeObject<WebSocketDataModel>(dataModel.data);
                    // The key selects a registered command handler, and the message text is passed
                    // to it unchanged; an unknown key is ignored.
                    BaseCommandHandler commandHandler = K12CommandHanlderLocator.Instance.GetCommandHandler(data.Key);
                    if (commandHandler == null)
                    {
                        return;
                    }
                    commandHandler.Handle(data.Message);
                    LoggerManager.LogInstance.Debug($"***:收到数据命令。命令Key:{data.Key}");
                }
                else if (dataModel.cmd == 5)
                {
                    //接受到其他班级的学生列表
                    WebSocketStudentListModel model =
                        JsonConvert.DeserializeObject<WebSocketStudentListModel>(dataModel.data);
                    // Rebuilds the list as a CloudRoomStudentList from the region, school and
                    // class ids in the payload.
                    CloudRoomStudentList data = new CloudRoomStudentList(model.region_id, model.school_id,
                        model.class_id);
                    data.list = model.list;
                    // Removing an existing entry first makes the Add below replace it instead of
                    // throwing on a duplicate key, so the cache keeps only the latest list for
                    // each class key.
                    if (CacheDataFactory.OtherClassStudentList.ContainsKey(data.key))
                    {
                        CacheDataFactory.OtherClassStudentList.Remove(data.key);
                    }
                    // The list goes out three ways: into the cache, to the teacher session wrapped
                    // as a PadBasicModel with code 6, and onto the event bus.
                    PadBasicModel<CloudRoomStudentList> model1 = new PadBasicModel<CloudRoomStudentList>(6, data);
                    CacheDataFactory.OtherClassStudentList.Add(data.key, model.list);
                    SendToTeacher(model1);
                    EventBusManager.Instance.Publish(data);
                    LoggerManager.LogInstance.Debug($"***:收到学生列表。班级ID:{model.class_id}");
                }
                else if (dataModel.cmd == 7)
                {
                    //接受到其他班级学生登陆登出状态
                    CloudRoomStudentLogin data =
                        JsonConvert.DeserializeObject<CloudRoomStudentLogin>(dataModel.data);
                    // Commands 7, 8 and 9 are only decoded and published; their subscribers on the
                    // event bus do the actual work.
                    EventBusManager.Instance.Publish(data);
                }
                else if (dataModel.cmd == 8)
                {
                    //整个班级提交了答案
                    CloudRoomSubmitAnswers data =
                        JsonConvert.DeserializeObject<CloudRoomSubmitAnswers>(dataModel.data);
                    EventBusManager.Instance.Publish(data);
                    LoggerManager.LogInstance.Debug($"***:接收到教室提交的答案。RoomKey:{data.key}");
                }
                else if (dataModel.cmd == 9)
                {
                    //学生提交了答案
                    CloudRoomStudentSubmitAnswer data =
                        JsonConvert.DeserializeObject<CloudRoomStudentSubmitAnswer>(dataModel.data);
                    EventBusManager.Instance.Publish(data);
                    LoggerManager.LogInstance.Debug($"***:学生提交的答案。Kid:{data.kid}");
                }
                else if (dataModel.cmd == 12)
                {
                    //收到云端播放答题
                    WebSocketUploadFileModel downloadModel =
                        JsonConvert.DeserializeObject<WebSocketUploadFileModel>(dataModel.data);
                    // Uses the same path check as cmd 99. The downloaded file's text is read as
                    // UTF-8 and handed to the handler registered for key "61"; nothing more
                    // happens if the file is missing after the download.
                    string filepath = GetDownloadFilePath(downloadModel.FileName);
                    if (filepath == null)
                    {
                        LoggerManager.LogInstance.Error($"文件名不在上传目录内:{downloadModel.FileName}");
                        return;
                    }

                    //下载到本地
                    AliyunOssManager.Instance.DownloadFile(downloadModel.FileName, filepath);
                    if (File.Exists(filepath))
                    {
                        string fileData = File.ReadAllText(filepath, Encoding.UTF8);
                        BaseCommandHandler commandHandler = K12CommandHanlderLocator.Instance.GetCommandHandler("61");
                        if (commandHandler == null)
                        {
                            return;
                        }
                        commandHandler.Handle(fileData);
                    }
                }else if (dataModel.cmd==20)
                {
                    //接受到的其他数据
                    var data = JsonConvert.DeserializeObject<WebSocketDataModel>(dataModel.data);
                    // A new CloudCommandHandler is created for each cmd 20 message rather than
                    // looked up by key, and only the Message part of the payload reaches it.
                    var commandHandler = new CloudCommandHandler();
                    commandHandler.Handle(data.Message);
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:ReceiveDataHandler", e);
            }
            finally
            {
                //退场
                dataModel.RaiseDataHandledEvent();
            }
        }

        /// <summary>
        /// websocket已连接
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebSocket_Opened(object sender, EventArgs e)
        {
            // Runs on each successful open, and also from Connect when the socket is already open.
            LoggerManager.LogInstance.Debug("***:WebSocket已连接");
            Console.WriteLine("***:WebSocket已连接");
            // The info message is queued before the backlog is flushed by RaiseSentData at the end
            // of this method.
            AddInfoMessage(CacheCloudClassroom.IsMainClassroom);
            // Resets the reconnect window so that the next drop measures its 30 seconds from
            // scratch.
            mStartConnectDateTime = DateTime.MinValue;
            // If the class was attending when the link dropped, republishing CloudRoomAttendClass
            // lets subscribers rejoin the same room.
            if (CacheCloudClassroom.IsAttendClass)
            {
                LoggerManager.LogInstance.Debug("班级已上课，重新进入课堂");
                Console.WriteLine("班级已上课，重新进入课堂");
                EventBusManager.Instance.Publish(new CloudRoomAttendClass()
                {
                    isAttendClass = true,
                    roomId = CacheCloudClassroom.CurrentRoomId
                });
            }
            // Resumes sending the messages that were queued while the socket was not open.
            RaiseSentData();
        }

        /// <summary>
        /// websocket已出错
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebSocket_Error(object sender, ErrorEventArgs e)
        {
            // Errors are only logged here; reconnecting is driven by WebSocket_Closed.
            LoggerManager.LogInstance.Debug($"***:WebSocket发生异常:{e.Exception.Message}");
            Console.WriteLine("***:WebSocket发生异常");
            LoggerManager.LogInstance.Error(e.Exception);
        }

        /// <summary>
        /// websocket已关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WebSocket_Closed(object sender, EventArgs e)
        {
            LoggerManager.LogInstance.Debug($"***:WebSocket已关闭");
            Console.WriteLine("***:WebSocket已关闭");
            // The first close after a working connection opens the window; later closes during the
            // same outage keep the original time.
            if (mStartConnectDateTime == DateTime.MinValue)
            {
                mStartConnectDateTime = DateTime.Now;
            }
            // Reconnects only while the app still wants the cloud link. Example: a first close at
            // t=0 opens the window, and each close up to t=30 s schedules ReConnect, which waits
            // one second and calls Connect. A close at t=31 s publishes CloudRoomDisconnect and
            // resets the window instead.
            if (CacheCloudClassroom.IsConnectCloud)
            {
                if ((DateTime.Now - mStartConnectDateTime).TotalSeconds <= 30)
                {
                    ReConnect();
                }
                else
                {
                    EventBusManager.Instance.Publish(new CloudRoomDisconnect());
                    mStartConnectDateTime = DateTime.MinValue;
                }
            }
            else
            {
                // A close that happens after IsConnectCloud was cleared, such as one from an
                // active Disconnect, drops the main-classroom flag.
                CacheCloudClassroom.IsMainClassroom = false;
            }
        }

        /// <summary>
        /// Returns the event unchanged.
        /// </summary>
        public CourseFileUploadInfo EventHandle(CourseFileUploadInfo evt)
        {
            try
            {
                var isConnect = CacheCloudClassroom.IsConnectCloud;
                return evt;
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error("WebSocketManager:CourseFileUploadInfo", e);
            }
            return evt;
        }

        /// <summary>
        /// 上传方式
        /// </summary>
        /// <param name="url"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private PlatformInfoModel<CloudRoomFileUploadResponseModel> HttpUploadFile(string url, string path)
        {
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                CookieContainer container = new CookieContainer();
                request.CookieContainer = container;

                request.AllowAutoRedirect = true;
                request.Method = "POST";
                // The boundary is the current tick count written in hexadecimal, so it differs
                // from call to call.
                string boundary = DateTime.Now.Ticks.ToString("X");
                request.ContentType = "multipart/form-data;charset=utf-8;boundary=" + boundary;
                byte[] itemBoundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "\r\n");
                byte[] endBoundaryBytes = Encoding.UTF8.GetBytes("\r\n--" + boundary + "--\r\n");
                var fileName = Path.GetFileName(path);
                // The body is written as a single part: a leading boundary, the part headers for
                // field "file" with the file's name, the raw bytes, and the closing boundary with
                // its trailing "--".
                StringBuilder sbHeader = new StringBuilder(
                    $"Content-Disposition:form-data;name=\"file\";filename=\"{fileName}\"\r\nContent-Type:application/octet-stream\r\n\r\n");
                byte[] postHeaderBytes = Encoding.UTF8.GetBytes(sbHeader.ToString());

                // The whole file is read into memory before the request stream is opened.
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                byte[] bArr = new byte[fs.Length];
                fs.Read(bArr, 0, bArr.Length);
                fs.Close();
                Stream postStream = request.GetRequestStream();
                postStream.Write(itemBoundaryBytes, 0, itemBoundaryBytes.Length);
                postStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                postStream.Write(bArr, 0, bArr.Length);
                postStream.Write(endBoundaryBytes, 0, endBoundaryBytes.Length);
                postStream.Close();
                //发送请求并获取相应回应数据
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                //直到request.GetResponse()程序才开始向目标网页发送Post请求
                Stream instream = response.GetResponseStream();
                StreamReader sr = new StreamReader(instream, Encoding.UTF8);
                //返回结果网页（html）代码
                string content = sr.ReadToEnd();
                // The response body is parsed as the platform's JSON result model carrying a
                // CloudRoomFileUploadResponseModel.
                PlatformInfoModel<CloudRoomFileUploadResponseModel> result =
                    JsonConvert.DeserializeObject<PlatformInfoModel<CloudRoomFileUploadResponseModel>>(content);
                return result;
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error($"上传文件到服务器发生异常", e);
                // Any failure is turned into a result with code 500 and the exception message
                // instead of being thrown.
                return new PlatformInfoModel<CloudRoomFileUploadResponseModel>
                {
                    msg = e.Message,
                    code = 500
                };
            }
        }


        /// <summary>
        /// Streams the HTTP response into a file created or overwritten at path, in 1024-byte
        /// chunks until Read returns 0. Errors are logged, not thrown.
        /// </summary>
        private void DownLoadFile(string url, string path)
        {
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                HttpWebResponse response = request.GetResponse() as HttpWebResponse;

                Stream sm = response.GetResponseStream();
                Stream outStream = new FileStream(path, FileMode.Create);
                byte[] buff = new byte[1024];
                int c = sm.Read(buff, 0, buff.Length);

                while (c > 0)
                {
                    outStream.Write(buff, 0, c);
                    c = sm.Read(buff, 0, buff.Length);
                }

                outStream.Close();
                sm.Close();
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(e);
            }
        }

        #endregion

        /// <summary>
        /// Resolves a file name sent by the server under K12FilePathConstants.UploadFilePath. It
        /// returns the combined path only when that path's full form stays inside the directory,
        /// and null otherwise.
        /// </summary>
        private static string GetDownloadFilePath(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }
            string basePath = K12FilePathConstants.UploadFilePath ?? string.Empty;
            string filepath = Path.Combine(basePath, fileName);
            // The base is normalized to exactly one trailing separator so that a sibling folder
            // sharing a name prefix does not pass the check; an empty base means the current
            // directory.
            string baseFull = Path.GetFullPath(basePath.Length == 0 ? "." : basePath)
                                  .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                              + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(filepath);
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) ? filepath : null;
        }

        private void SendToTeacher<T>(T model)
        {
            // Serializes the model, packs it with PackageHelper.MessageToBytes under the "80" tag
            // and sends it to the teacher through K12SessionFactory.
            K12SessionFactory.SendMessageToTeacher(
                PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "80"));
        }

        /// <summary>
        /// 拉取服务器地址
        /// </summary>
        private async void RequestConfiguration()
        {
            
                try
                {
                    // Fetches the region configuration list. A status of 200 replaces the shared
                    // static list and stores the raw response through the configuration service.
                    // Errors in the fetch or the parse are logged here and not thrown, because
                    // this method is async void and is started from the constructor.
                    var result = await HttpClientHelper.Get(Address.ConfiguartionAddress);
                    BasePlatformModel<ConfiguationListModel> data =
                        JsonConvert.DeserializeObject<BasePlatformModel<ConfiguationListModel>>(result);
                    if (data != null && data.status == 200)
                    {
                        _configurationlist = data.data.list;
                        _cloudConfigurationService.SetContent(result);
                    }
                    else
                    {
                        this._cloudConfigurationService.GetContent();
                        var datal = JsonConvert.DeserializeObject<BasePlatformModel<ConfiguationListModel>>(result);
                        if (datal != null && datal.data != null)
                        {
                            _configurationlist = data.data.list;
                        }

                        LoggerManager.LogInstance.Error("拉取云端配置失败,错误码:" + data.status);
                    }

                    
                }
                catch (Exception e)
                {
                    LoggerManager.LogInstance.Error("拉取云端配置错误", e);
                }
        }

        public async void ReadCloudAddress()
        {
            try
            {
                // With activation info present, the configuration item whose id matches the
                // activated RegionID supplies socketUrl and port; with no match, the address is
                // read from the CloudAddress app setting. Without activation info the address is
                // left as it was, starting from the local default. Connect reads WebSocketAddress
                // at call time, so this must run before Connect to take effect.
                var cloudActiveModel = CloudActivateManager.Instance.GetActivateInfo();
                if (cloudActiveModel != null)
                {
                    var configuration =
                        _configurationlist.FirstOrDefault(p => p.id == cloudActiveModel.RegionID);

                    if (configuration != null)
                    {
                        SetCloudAddress(configuration.official_date.socketUrl, configuration.official_date.socketUrlPort);
                    }
                    else
                    {
                        WebSocketAddress = ConfigurationManager.AppSettings.Get("CloudAddress");
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// Returns the configuration item for the activated region, or null when there is no
        /// activation info or no item with that id, including while the list has not loaded yet.
        /// </summary>
        public ConfiguationListItemModel GetCloudConfiguration()
        {
            var cloudActiveModel = CloudActivateManager.Instance.GetActivateInfo();
            if (cloudActiveModel == null)
            {
                return null;
            }

            var configuration =
                _configurationlist.FirstOrDefault(p => p.id == cloudActiveModel.RegionID);
            if (configuration == null)
            {
                return null;
            }
            return configuration;
        }


        public static void SetCloudAddress(string ip, string port)
        {
            try
            {
                var cloudAddress = $"ws://{ip}:{port}";
                // Set first: the running program's AppSettings are read-only, so Set throws.
                WebSocketAddress = cloudAddress;
                ConfigurationManager.AppSettings.Set("CloudFileAddress", cloudAddress);
            }
            catch (Exception)
            {
            }
        }
         
        /// <summary>
        /// Envelope for one message in either direction: cmd chooses the kind, data holds its JSON
        /// payload as a string, and classKey is optional. The manager's queues use the two events
        /// to drive processing: raising DataHandling starts work on the item, and raising
        /// DataHandled reports that it is finished.
        /// </summary>
        public class WebSocketModel
        {
            public event Action<WebSocketModel> DataHandled;

            public event Action<WebSocketModel> DataHandling;

            /// <summary>
            /// Parameterless constructor, used when Json.NET deserializes incoming frames into this
            /// type.
            /// </summary>
            public WebSocketModel()
            {
            }

            public WebSocketModel(int cmd, string data)
            {
                this.cmd = cmd;
                this.data = data;
            }

            public WebSocketModel(int cmd, string data, string classKey)
            {
                this.cmd = cmd;
                this.data = data;
                this.classKey = classKey;
            }

            public int cmd { get; set; }

            public string data { get; set; }

            public string classKey { get; set; }

            /// <summary>
            /// With no subscribers the invoke does nothing, so raising this on a model whose
            /// handlers were detached has no effect.
            /// </summary>
            public void RaiseDataHandledEvent()
            {
                DataHandled?.Invoke(this);
            }

            /// <summary>
            /// Calls the subscribed send or receive handler synchronously on the caller's thread.
            /// </summary>
            public void RaiseDataHandlingEvent()
            {
                DataHandling?.Invoke(this);
            }
        }
    }
}
