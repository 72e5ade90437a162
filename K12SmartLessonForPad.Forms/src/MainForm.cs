/*
 * Hosts the teacher-side main window and the services behind it. The constructor starts the
 * SuperSocket server, starts the HTTP server on a background thread and builds the connection
 * controls. Load wires the network-interface selection, creates the managers, subscribes them to
 * the event bus, hooks answer-adapter device events, checks dependencies and runs activation
 * checks in the background. Choosing an interface stores it in networkInterfaceInfo, shows the QR
 * code screen and starts UDP broadcasts. Socket session open and close events drive the heartbeat
 * timer and the session registries. FormClosed stops the servers and helper processes.
 */
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Handlers;
using K12AdapterLibrary.Models.EventModel;
using K12AnswerAdapter;
using K12AlroTixWritingPad;
using K12TelmeNiaWritingPad;
using K12SmartLesson.Common.Enums;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.Data.Dto.Models.CoursewareModels;
using K12SmartLessonForPad.Data.Dto.Models.PackageModels;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.Data.Dto.Models.ToolModels;
using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.FrmPage;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.EventModels.DocumentControlModel;
using K12SmartLessonForPad.Forms.Models.EventModels.ImageOperateModel;
using K12SmartLessonForPad.Forms.Models.EventModels.MultiScreenModel;
using K12SmartLessonForPad.Forms.Models.PlatformModels;
using K12SmartLessonForPad.Forms.Properties;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using K12SmartLessonForPad.Forms.UserControls;
using K12SmartLessonForPad.WebServer;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using SuperSocket.SocketEngine;
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms
{
    public partial class MainForm : Form, IEventHandler<CloudActivateStatusChangedEventModel>
    {
        /// <summary>
        /// Created on the first QR navigation, which also subscribes StartupSuperSocketSuccessed.
        /// NavigateControl sets it back to null when the network-failure screen is shown, so the
        /// next QR navigation builds and subscribes a fresh control.
        /// </summary>
        private QRCodeControl _qrCodeControl;
        /// <summary>
        /// Created once, the first time the network-failure screen is needed, and reused after
        /// that.
        /// </summary>
        private NetworkFailControl _networkFailControl;
        /// <summary>
        /// Created on the first More click; resizing and dragging the form hide it.
        /// </summary>
        private MorePopupList _morePopupForm;
        /// <summary>
        /// Built in InitControl during construction; NavigateControl shows it in panel_Content once
        /// a connection succeeds.
        /// </summary>
        private ConnectSuccInfoControl _connectSuccInfoControl;
        /// <summary>
        /// Built in InitControl before Load, because Load subscribes to its OnItemSelected event
        /// and calls LoadData on it.
        /// </summary>
        private ConnectSettingControl _connectSettingControl;
        /// <summary>
        /// Created on the first cloud activation event that finds activation info; later events
        /// update it or hide it.
        /// </summary>
        private CloudRoomInfo _cloudRoomInfo;

        /// <summary>
        /// 计时器监控网络
        /// </summary>
        private System.Timers.Timer _timerMonitorNetWork;

        /// <summary>
        /// 心跳监控计时器
        /// </summary>
        private System.Threading.Timer _timerMonitorHeartBeat;

        /// <summary>
        /// 是否开启监控
        /// </summary>
        private bool IsStartMonitorHeartBeatTime;

        /// <summary>
        /// 监控心跳计时器锁
        /// </summary>
        private readonly object _syncHeartBeatTimeObject = new object();

        /// <summary>
        /// Web服务Port
        /// </summary>
        private string httpServerPort = ConfigurationManager.AppSettings["HttpServerPort"] == null ? "8081" : ConfigurationManager.AppSettings["HttpServerPort"].ToString();

        private System.Windows.Forms.ContextMenu notifyContextMenu = new System.Windows.Forms.ContextMenu();

        /// <summary>
        /// web服务
        /// </summary>
        private K12WebServer _webServer;

        /// <summary>
        /// 服务器
        /// </summary>
        private K12SocketServer _socketServer;

        /// <summary>
        /// 服务器重启次数
        /// </summary>
        private Int32 _serverFailRestartCount;

        /// <summary>
        /// 给客户端返回的数据
        /// </summary>
        private NetworkInterfaceInfo networkInterfaceInfo = null;

        #region 页面事件管理

        /// <summary>
        /// 页面切换管理
        /// </summary>
        private LoginPageManager _frmPageManagerHandler;

        /// <summary>
        /// 分组管理器
        /// </summary>
        private StudentGroupManager _studentGroupManager;

        /// <summary>
        /// 学生答题管理器
        /// </summary>
        private AnswerQuestionManager _questionInfoEventHandler;

        /// <summary>
        /// 图片操作管理器
        /// </summary>
        private ImageOperateManager _imageOperateManagerEventHandler;

        /// <summary>
        /// 数独图片操作管理
        /// </summary>
        private ImageSudokuManager _imageSudokuManagerEventHandler;

        /// <summary>
        /// 课件页面管理器
        /// </summary>
        private CoursewarePagesManager _coursewarePagesManagerHandler;

        /// <summary>
        /// 工具页面管理
        /// </summary>
        private ToolsPagesManager _toolsPagesManager;

        /// <summary>
        /// 窗体管理
        /// </summary>
        private WindowsManager _windowsManager;

        /// <summary>
        /// 历史数据管理
        /// </summary>
        private HistoryPackageManager _historyPackageManager;

        /// <summary>
        /// 直播管理
        /// </summary>
        private LivingManager _livingManager;

        /// <summary>
        /// 批注管理
        /// </summary>
        private WhiteBoardManager _BoardAnnotationManager;

        /// <summary>
        /// 答题器管理
        /// </summary>
        private AnswerAdapterManager _AnswerAdapterManager;

        /// <summary>
        /// 屏幕录制管理
        /// </summary>
        private ScreenRecordManager _ScreenRecordManager;

        /// <summary>
        /// powerpoint管理
        /// </summary>
        private PowerPointManager _PowerPointManager;

        /// <summary>
        /// 云平台连接管理类
        /// </summary>
        private CloudManager _CloudManager;

        /// <summary>
        /// 云平台激活管理
        /// </summary>
        private CloudActivateManager _CloudActivateManager;

        /// <summary>
        /// 手写板管理
        /// </summary>
        private AlroTixWritingPadManager _AlroTixWritingPadManager;

        /// <summary>
        /// 磐度手写板管理
        /// </summary>
        private TelmeNiaWritingPadManager _TelmeNiaWritingPadManager;

        /// <summary>
        /// 手写批阅管理类
        /// </summary>
        private StudentCorrectingManager _StudentCorrectingManager;

        /// <summary>
        /// 多屏互动管理
        /// </summary>
        private MultiScreenManager _MultiScreenManager;

        #endregion 页面事件管理

        #region 答题器项目

        /// <summary>
        /// 设备管理
        /// </summary>
        private K12AdapterLibrary.AnswerAdapter.K12DeviceManager _K12DeviceManager;

        /// <summary>
        /// 设备返回数据
        /// </summary>
        private K12AdapterLibrary.Handlers.DeviceBackDataHandler _DeviceBackDataHandler;

        /// <summary>
        /// 设备接收数据
        /// </summary>
        private K12AdapterLibrary.Handlers.DeviceReceiveDataHandler _DeviceReceiveDataHandler;

        /// <summary>
        /// 设备状态
        /// </summary>
        private K12AdapterLibrary.Handlers.DeviceStatusChangedHandler _DeviceStatusChangedHandler;

        /// <summary>
        /// 响应接收ACKE
        /// </summary>
        private K12AdapterLibrary.Handlers.ResponseReceiveACKEHandler _ResponseReceiveACKEHandler;

        /// <summary>
        /// 响应接收ACKO
        /// </summary>
        private K12AdapterLibrary.Handlers.ResponseReceiveACKOHandler _ResponseReceiveACKOHandler;

        /// <summary>
        /// 响应接收数据
        /// </summary>
        private K12AdapterLibrary.Handlers.ResponseReceiveDataHandler _ResponseReceiveDataHandler;

        /// <summary>
        /// Handles the adapter status, device, distribution, log and answer events subscribed in
        /// EventBusSubscible.
        /// </summary>
        private AdapterDeviceManager _AdapterDeviceManager;
        /// <summary>
        /// Holds ActivateManager.Instance and receives PlatformActivateRequestModel and
        /// PadActivateModel events.
        /// </summary>
        private ActivateManager _ActivateManager;

        #endregion 答题器项目

        /// <summary>
        /// 手绘数据发送
        /// </summary>
        private BroadcastSender _writingPadBroadcastSender;

        /// <summary>
        /// 窗体拖动
        /// </summary>
        private Point currentPosition;

        /// <summary>
        /// Set on a left-button press and cleared on a left-button release; MouseMove moves the
        /// form only while it is true. The same three handlers serve both the form and pictureBox1.
        /// </summary>
        private bool isMouseDown;

        /// <summary>
        /// InitializeComponent runs first because the later steps use designer controls and
        /// components.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            // Runs synchronously on the UI thread. If bootstrap initialization, start or lookup
            // fails, _socketServer stays null, and QRCodeControl_StartupSuperSocketSuccessed tries
            // again later.
            StartSocketServer();
            // The web server starts on a background thread, so the constructor does not wait for
            // it and _webServer can still be null for a while; FormClosed calls Stop through ?.,
            // which skips a null server.
            var thread = new Thread(StartWebServer) { IsBackground = true };
            thread.Start();
            // Must come before Load, which subscribes to _connectSettingControl.OnItemSelected.
            InitControl();
        }

        /// <summary>
        /// 初始化控件
        /// </summary>
        private void InitControl()
        {
            // Built here so that NavigateControl can add it to panel_Content without a null check.
            _connectSuccInfoControl = new ConnectSuccInfoControl();
            // A logout from this control disconnects the teacher through K12SessionFactory.
            _connectSuccInfoControl.OnLogout += _connectSuccInfoControl_OnLogout;
            // Load subscribes to this control's selection event and calls its LoadData.
            _connectSettingControl = new ConnectSettingControl();
        }

        /// <summary>
        /// 启动Web服务
        /// </summary>
        private void StartWebServer()
        {
            // httpServerPort falls back to "8081" only when the setting is missing; a value that
            // is present but not numeric makes Int32.Parse throw on this thread.
            _webServer = new K12WebServer(Int32.Parse(httpServerPort));
            // Each completed HTTP request hands its string to the courseware pages manager.
            _webServer.OnHttpRequestCompleted += _webServer_OnHttpRequestCompleted;
            _webServer.Start();
        }

        /// <summary>
        /// 加载窗体
        /// </summary>
        private async void MainForm_Load(object sender, EventArgs e)
        {
            // Runs each time the user picks a network interface. The chosen item becomes the
            // shared networkInterfaceInfo, the QR screen is requested, broadcasts start if the
            // server is up, and the host name is passed to the connection-success control.
            _connectSettingControl.OnItemSelected += delegate (NetworkInterfaceInfo d)
            {
                // BroadCastToClients reads this field. QRCodeControl_StartupSuperSocketSuccessed
                // can also replace it with a new object.
                networkInterfaceInfo = d;

                // Invoke runs NavigateControl on the UI thread and waits for it to finish before
                // the server check below.
                this.Invoke(new Action(() =>
                {
                    NavigateControl(ControlType.QRCodeControl);
                }));

                // With a null server, both ?. comparisons are false, so no broadcast starts.
                if (_socketServer?.State == ServerState.Running ||
                _socketServer?.State == ServerState.Starting)
                {
                    // Sends the port and host name to the UDP broadcast ports on the selected
                    // interface once a second.
                    BroadCastToClients();
                    // Replaces any earlier writing-pad broadcast sender with one bound to the
                    // selected IPv4 address.
                    WritePadBoardcast(networkInterfaceInfo.InterNetwork);
                }
                // The host name label lives on a UI control, so it is set through Invoke.
                this.Invoke((Action)delegate ()
                {
                    _connectSuccInfoControl.SetHostname(d.HostName);
                });
            };
            // The timer is enabled at once with an 8-second interval. It has to exist before
            // anything can raise OnItemSelected, because NavigateControl reads and sets
            // _timerMonitorNetWork.Enabled.
            SetTimeMonitorNetWork();
            // Loads the interface list into the settings control after its selection handler is
            // attached.
            _connectSettingControl.LoadData();

            // Every manager is assigned here, because EventBusSubscible below casts each field to
            // a handler interface. Some are shared .Instance singletons and others are new objects
            // owned by this form.
            _frmPageManagerHandler = new LoginPageManager();
            _CloudManager = new CloudManager();
            _questionInfoEventHandler = new AnswerQuestionManager();
            _imageOperateManagerEventHandler = new ImageOperateManager();
            _imageSudokuManagerEventHandler = new ImageSudokuManager();
            // The courseware manager is a singleton, so handlers subscribed here are the same
            // object other code reaches through Instance.
            _coursewarePagesManagerHandler = CoursewarePagesManager.Instance;
            _toolsPagesManager = new ToolsPagesManager();
            _windowsManager = new WindowsManager();
            _historyPackageManager = new HistoryPackageManager();
            // The live-stream manager is a singleton; it also gets FormCloseInfo events.
            _livingManager = LivingManager.Instance;
            _studentGroupManager = new StudentGroupManager();
            _BoardAnnotationManager = new WhiteBoardManager();
            _AnswerAdapterManager = new AnswerAdapterManager();
            _ScreenRecordManager = new ScreenRecordManager();
            _AdapterDeviceManager = new AdapterDeviceManager();
            // Read again later through Manager.ActivateManager.Instance in the background
            // activation task.
            _ActivateManager = ActivateManager.Instance;
            _PowerPointManager = new PowerPointManager();
            _CloudActivateManager = CloudActivateManager.Instance;
            _StudentCorrectingManager = StudentCorrectingManager.Instance;

            #region 手绘板管理类
            // A missing or non-numeric WritePadType leaves n at 0. Only AlroTix and TelmeNia create a
            // pad manager.
            int n = 0;
            Int32.TryParse(ConfigurationManager.AppSettings.Get("WritePadType"), out n);
            // The cast accepts any integer, so a value that matches neither AlroTix nor TelmeNia
            // creates no pad manager. The stored type is read again in FormClosed.
            CacheDataFactory.WritePadType = (WritePadType)n;
            if (CacheDataFactory.WritePadType == WritePadType.AlroTix)
            {
                // Only the AlroTix pad manager singleton is reached in this branch.
                _AlroTixWritingPadManager = AlroTixWritingPadManager.Instance;
            }
            else if (CacheDataFactory.WritePadType == WritePadType.TelmeNia)
            {
                // Only the TelmeNia pad manager singleton is reached in this branch; FormClosed
                // stops its routing.
                _TelmeNiaWritingPadManager = TelmeNiaWritingPadManager.Instance;
            }
            #endregion

            // ReadMultiScreenAidPath sets the application path on this same singleton.
            _MultiScreenManager = MultiScreenManager.Instance;

            // Runs after every manager field above is assigned.
            EventBusSubscible();
            // LoginPageManager asks for screen changes through this delegate, which routes them
            // into NavigateControl.
            _frmPageManagerHandler.AttendClassHandler += new Action<ControlType>(this.NavigateControl);
            // Sets the usage type and hooks device events before any adapter data can be handled.
            AnswerAdapterInitial();

            //初始化默认配置类型
            InitialConfig();

            // Reads the multi-screen helper path from the registry; a failure is logged and Load
            // goes on.
            ReadMultiScreenAidPath();
            //检查程序运行必要组件，如nginx，intel媒体库
            Checkdependenics();

            // Both update notices are published after EventBusSubscible, which subscribed
            // UpdateManager.Instance to PCUpdateInfo, so that handler receives them.
            EventBusManager.Instance.Publish(new PCUpdateInfo(PCUpdataTarget.PC, false));
            // Same notice with the KSOfice target.
            EventBusManager.Instance.Publish(new PCUpdateInfo(PCUpdataTarget.KSOfice, false));

            // StartNew with an async lambda returns a Task<Task>. Awaiting it waits only until the
            // lambda reaches its first incomplete await, so Load can move on while the activation
            // updates and the whitelist request are still running.
            await Task.Factory.StartNew(async () =>
            {
                //更新正式激活码信息，由于有网络请求，需要放到线程里后台跑
                await Manager.ActivateManager.Instance.UpdateActiveInfo();
                //更新云平台激活码信息
                await Manager.CloudActivateManager.Instance.UpdateActiveInfo();
                //请求白名单
                await Manager.ActivateManager.Instance.RequestWhitelist();
                //是否在白名单中
                var lastLoginRegionID = CustomerSettingManager.GetLastLoginRegionID();
                // All three values are read on the background thread, then used inside the Invoke
                // below.
                ActivateModel activateModel = Manager.ActivateManager.Instance.GetActivateInfo();
                bool needNotify = CustomerSettingManager.GetActivateNotify();
                bool isInWhiteList = Manager.ActivateManager.Instance.CheckWhiteList(lastLoginRegionID);

                //加载完成后通知激活信息
                this.Invoke((Action)(() =>
                {
                    // The notification form appears only when there is no activation info,
                    // notification is enabled, and the last login region is not whitelisted. For
                    // example, null info with needNotify false shows nothing. Non-null info leads
                    // to the expiry notice instead.
                    if (activateModel == null && needNotify && !isInWhiteList)
                    {
                        // ShowDialog runs inside Invoke, so the background task waits until the
                        // dialog closes.
                        FrmActivateNotification frmAc = new FrmActivateNotification();
                        // Modal on the UI thread.
                        frmAc.ShowDialog();
                    }
                    else if (activateModel != null)
                    {
                        //当激活信息不为空时，通知设备到期信息
                        Manager.ActivateManager.Instance.NofifyExpiredTime();
                    }
                }));
            });

            //清理过期文件
            await Task.Factory.StartNew(() =>
            {
                // ClearExpiredFile is handled by the courseware pages manager, which
                // EventBusSubscible subscribed to it.
                EventBusManager.Instance.Publish(new ClearExpiredFile());
                //读取激活码缓存
                Manager.ActivateManager.Instance.CheckMachineCode();
                //读取绑定答题器模板缓存
                Manager.AdapterBindTemplateManager.Instance.Read();
            });

            // Runs only after the cleanup task finishes, because that task is awaited directly.
            GetStudentPadVersion();
        }

        /// <summary>
        /// 获取学生端版本信息
        /// </summary>
        private void GetStudentPadVersion()
        {
            // The ControlType marks the request as coming from the student side; the answer
            // arrives in GetStudentPadVersionCallback.
            StudentPadVersionInfo m = new StudentPadVersionInfo() { ControlType = ControlTypes.Student };
            // The callback gets the model, a success flag and an exception.
            EventBusManager.Instance.Publish<StudentPadVersionInfo>(m, GetStudentPadVersionCallback);
        }

        /// <summary>
        /// Copies versions and package names into CacheSetupData. A false result or a null model
        /// leaves the cache unchanged, and the exception is not read. Each client type is copied
        /// only when its key is present.
        /// </summary>
        private void GetStudentPadVersionCallback(StudentPadVersionInfo studentPadVersionInfo, bool result, Exception ex)
        {
            if (result && studentPadVersionInfo != null)
            {
                // Keys.Contains checks the key collection, so a missing client type is skipped
                // instead of making the indexer throw.
                if (studentPadVersionInfo.DicVersion.Keys.Contains(ClientTypes.Android))
                {
                    // Android gets both a version and a package name.
                    CacheSetupData.AndroidSVer = studentPadVersionInfo.DicVersion[ClientTypes.Android].Version;
                    CacheSetupData.AndroidApkName = studentPadVersionInfo.DicVersion[ClientTypes.Android].ApkName;
                }
                if (studentPadVersionInfo.DicVersion.Keys.Contains(ClientTypes.IOS))
                {
                    // iOS also gets both a version and a package name.
                    CacheSetupData.IosSVer = studentPadVersionInfo.DicVersion[ClientTypes.IOS].Version;
                    CacheSetupData.IosApkName = studentPadVersionInfo.DicVersion[ClientTypes.IOS].ApkName;
                }
                if (studentPadVersionInfo.DicVersion.Keys.Contains(ClientTypes.PC))
                {
                    // For PC only the package name is cached; no version is read.
                    CacheSetupData.PCApkName = studentPadVersionInfo.DicVersion[ClientTypes.PC].ApkName;
                }
            }
        }

        /// <summary>
        /// 窗体关闭
        /// </summary>
        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Shutdown order: WebSocket disconnect, session shutdown, web and socket servers
            // stopped, nginx killed, pad routing stopped, then the multi-screen notice.
            WebSocketManager.Instance.Disconnect(true, false, "");
            K12SessionFactory.ServerClosed();
            // ?. skips servers that never started or were not created.
            _webServer?.Stop();
            _socketServer?.Stop();
            // Stops the nginx file server that Checkdependenics expects to be running.
            ProcessHelper.KillNgix();

            // StopRouting is called only for TelmeNia, matching the pad manager chosen from
            // WritePadType at load.
            if (CacheDataFactory.WritePadType == WritePadType.TelmeNia)
            {
                K12TelmeNiaWritingPad.WritePadManager.Instance.StopRouting();
            }


            // Publishes a default-constructed multi-screen living status model as the last
            // shutdown step.
            EventBusManager.Instance.Publish(new MultiScreenLivingStatusControlModel());

        }

        #region socketserver

        /// <summary>
        /// 启动socket服务
        /// </summary>
        private void StartSocketServer()
        {
            // CreateBootstrap builds the server set from the SuperSocket configuration section.
            var bootstrap = BootstrapFactory.CreateBootstrap();
            //初始化
            if (!bootstrap.Initialize())
            {
                // Each failure path writes to the console and returns, leaving _socketServer as it
                // was, which is null on the first call.
                Console.WriteLine("初始化失败");
                return;
            }

            // Any result other than Failed, including partial success, goes on to the server
            // lookup.
            var result = bootstrap.Start();
            if (result == StartResult.Failed)
            {
                Console.WriteLine("启动失败");
                return;
            }
            Console.WriteLine("启动结果: {0}!", result);

            // Looks up the server named mySocketServer. The direct cast throws if a server with
            // that name is not a K12SocketServer.
            _socketServer = (K12SocketServer)bootstrap.AppServers.FirstOrDefault(
                    p => p.Name == "mySocketServer");

            // When no server has that name, the field becomes null and no session handlers are
            // attached.
            if (_socketServer == null)
            {
                Console.WriteLine("服务器实例未发现");
                return;
            }

            // The handlers are attached only once a server instance is found.
            _socketServer.NewSessionConnected += _socketServer_NewSessionConnected;
            _socketServer.SessionClosed += _socketServer_SessionClosed;
        }

        /// <summary>
        /// WEB服务器推送文件Reponse
        /// </summary>
        /// <param name="value"></param>
        private void _webServer_OnHttpRequestCompleted(string value)
        {
            // The response string goes straight to the courseware manager's document image
            // handling.
            _coursewarePagesManagerHandler.DocumentImageControlAysnc(value);
            Console.WriteLine("http响应" + value);
        }

        /// <summary>
        /// socket连接关闭
        /// </summary>
        private void _socketServer_SessionClosed(K12SocketSession session, global::SuperSocket.SocketBase.CloseReason value)
        {
            // Kid and type are read before the session is handed to cleanup code.
            string kid = session.Kid;
            string type = session.Type;
            string remoteAddr = string.Empty;
            // When the endpoint is null, remoteAddr stays empty in the log line.
            if (session.RemoteEndPoint != null)
            {
                remoteAddr = session.RemoteEndPoint.Address.ToString();
            }
            Console.WriteLine($"断开连接。。。。Type-{session.Type},Reason-{value}");
            // The offline status is published before K12SessionFactory handles the disconnect.
            EventBusManager.Instance.Publish(new DeviceOnOfflineStatusChanged(session.Kid, false, session.Type));
            K12SessionFactory.ClientDisconnectHandler(session, value);
            LoggerManager.LogInstance.InfoFormat("断线Type:{0}，时间:{1},原因:{2},Kid:{3},IP:{4}", session.Type, DateTime.Now, value, session.Kid, remoteAddr);

            // Sessions of type "P" and "A" are also removed from their own registries; a "P"
            // session also publishes a multi-screen logout first. Other types go only through
            // K12SessionFactory.
            switch (session.Type)
            {
                case "P":
                    EventBusManager.Instance.Publish(new MultiScreenLoginEventModel(session.Kid, session.Name, false));
                    K12PCSessionManager.RemoveSession(session);
                    break;
                case "A":
                    K12ApplicationSessionManager.RemoveSession(session);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 检测新的socket连接
        /// </summary>
        private void _socketServer_NewSessionConnected(K12SocketSession session)
        {
            // Every connection calls InitMonitorHeartBeat, but the timer is created only once.
            Console.WriteLine("新连接.......");
            InitMonitorHeartBeat();
            K12SessionFactory.AddConnectSession(session);
            // When a student list is loaded, the new session is sent the class id at once. For
            // example, ClassId "c1" is packed as {"ClassId":"c1"} with the message code "04".
            if (CacheDataFactory.StudentList.Count > 0)
            {
                byte[] request = PackageHelper.MessageToBytes(@"{""ClassId"":""" + CacheDataFactory.ClassId + @"""}", "04");
                session.Send(request, 0, request.Length);
                Console.WriteLine($"连接成功发送04");
            }
            // Logs the session id and connect time.
            LoggerManager.LogInstance.InfoFormat("新连接{0}，时间{1}", session.SessionID, DateTime.Now);
        }

        /// <summary>
        /// 启动心跳监控
        /// </summary>
        private void InitMonitorHeartBeat()
        {
            // The lock makes the check and set one step across concurrent connection threads, so
            // at most one timer is created.
            lock (_syncHeartBeatTimeObject)
            {
                if (!IsStartMonitorHeartBeatTime)
                {
                    IsStartMonitorHeartBeatTime = true;
                    // Due time 0 runs the first check at once, then every 30000 ms. Nothing in
                    // this class clears the flag, so the timer runs for the life of the form.
                    _timerMonitorHeartBeat = new System.Threading.Timer(timerHeartBeat, null, 0, 30000);
                }
            }
        }

        /// <summary>
        /// 心跳监控
        /// </summary>
        private void timerHeartBeat(Object state)
        {
            // The three session registries are checked in this order on each tick, on a
            // thread-pool thread.
            K12SessionFactory.MonitorHeartBeatTime();
            K12AnwerAdapterSessionFactory.MonitorHeartBeatTime();
            K12PCSessionManager.MonitorHeartBeatTime();
        }

        #endregion

        #region EventBus事件中心

        /// <summary>
        ///  订阅业务逻辑消息
        /// </summary>
        private void EventBusSubscible()
        {
            // Subscribes each manager under the event interfaces it handles. The cast picks which
            // IEventHandler<T> implementation is registered when a class implements several. Some
            // events have several subscribers: ImageOperate goes to two managers,
            // StudentHandJsonInfo to two, and FormCloseInfo to five.
            EventBusManager.Instance.Subscribe((IEventHandler<LoginInfo>)_frmPageManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<StudentLoginVisibleInfo>)_frmPageManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<StudentHandJsonInfo>)_questionInfoEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<AnswerQuestionControlInfo>)_questionInfoEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<MutilAswerAccuracyInfo>)_questionInfoEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<EndHandQuestionInfo>)_questionInfoEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<SendMessageModel>)_questionInfoEventHandler);
            // The courseware manager and the image operate manager both receive ImageOperate.
            EventBusManager.Instance.Subscribe((IEventHandler<ImageOperate>)_coursewarePagesManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<ImageOperate>)_imageOperateManagerEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<ImageCloseEventModel>)_imageOperateManagerEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<WhiteBoardOperate>)_BoardAnnotationManager);
            EventBusManager.Instance.Subscribe((IEventHandler<ImageDrawStatusChangedEventModel>)_BoardAnnotationManager);
            EventBusManager.Instance.Subscribe((IEventHandler<ImageSudoku>)_imageSudokuManagerEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<RandomAnwserInfo>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<DisconnectionReasonModel>)_frmPageManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<StudentGroupInfo>)_frmPageManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<StudentGroupInfo>)_studentGroupManager);
            EventBusManager.Instance.Subscribe((IEventHandler<FlashDiskInfo>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<FlashDiskShare>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<RushToAnswerInfo>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<TouchControlInfo>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<ExhibitionLiveInfo>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<TimerControlInfo>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<Models.WritingPad.WritingPadRushAnswerModel>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<MediaControlInfo>)_coursewarePagesManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<FlashControlInfo>)_coursewarePagesManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<UsbFileInfo>)_coursewarePagesManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<AskFileExistInfo>)_coursewarePagesManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<CopyFileToDesktop>)_coursewarePagesManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<FormVisibleChangedEventModel>)_imageOperateManagerEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<FormManagerInfo>)_windowsManager);
            EventBusManager.Instance.Subscribe((IEventHandler<FormManagerInfo>)_imageOperateManagerEventHandler);
            // FormCloseInfo is also delivered to the courseware, image, sudoku and live-stream
            // managers below.
            EventBusManager.Instance.Subscribe((IEventHandler<FormCloseInfo>)_windowsManager);
            EventBusManager.Instance.Subscribe((IEventHandler<FormCloseInfo>)_coursewarePagesManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<FormCloseInfo>)_imageOperateManagerEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<FormCloseInfo>)_imageSudokuManagerEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<HistoryDataPackageModel>)_historyPackageManager);
            EventBusManager.Instance.Subscribe((IEventHandler<HistoryControlPackageModel>)_historyPackageManager);
            EventBusManager.Instance.Subscribe((IEventHandler<QuestionHistoryDataPackageModel>)_historyPackageManager);
            EventBusManager.Instance.Subscribe((IEventHandler<StudentHandJsonInfo>)_historyPackageManager);
            EventBusManager.Instance.Subscribe((IEventHandler<DisconnectionReasonModel>)_historyPackageManager);
            EventBusManager.Instance.Subscribe((IEventHandler<StudentReceiveQuestion>)_historyPackageManager);
            EventBusManager.Instance.Subscribe((IEventHandler<LivingControlModel>)_livingManager);
            EventBusManager.Instance.Subscribe((IEventHandler<FormCloseInfo>)_livingManager);
            EventBusManager.Instance.Subscribe((IEventHandler<PCUpdateInfo>)UpdateManager.Instance);
            EventBusManager.Instance.Subscribe((IEventHandler<ScreenCaptureControlModel>)_ScreenRecordManager);
            EventBusManager.Instance.Subscribe((IEventHandler<CourseFileUploadInfo>)WebSocketManager.Instance);
            EventBusManager.Instance.Subscribe((IEventHandler<BindAdapterModel>)_AnswerAdapterManager);
            EventBusManager.Instance.Subscribe((IEventHandler<AnswerAdpaterQuestionDisplayModel>)_AnswerAdapterManager);
            EventBusManager.Instance.Subscribe((IEventHandler<TipMessageModel>)_questionInfoEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<AdpaterQuestionSendModel>)_questionInfoEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<AdpaterEndQuestionModel>)_questionInfoEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<AnswerAdpaterCutScreenImageModel>)_AnswerAdapterManager);
            EventBusManager.Instance.Subscribe((IEventHandler<SingleListEnabledChanged>)_AnswerAdapterManager);
            EventBusManager.Instance.Subscribe((IEventHandler<SingleListEnabledChanged>)_frmPageManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<SingleListEnabledChanged>)_questionInfoEventHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<SingleListContentChanged>)_frmPageManagerHandler);
            EventBusManager.Instance.Subscribe((IEventHandler<SingleListContentChanged>)_questionInfoEventHandler);
            // These adapter events are subscribed through the fully qualified EventBus names.
            K12SmartLessonForPad.EventBus.EventBusManager.Instance.Subscribe((K12SmartLessonForPad.EventBus.IEventHandler<AdapterStatusChangedEventData>)_AdapterDeviceManager);
            K12SmartLessonForPad.EventBus.EventBusManager.Instance.Subscribe((K12SmartLessonForPad.EventBus.IEventHandler<DeviceChangedEventData>)_AdapterDeviceManager);
            K12SmartLessonForPad.EventBus.EventBusManager.Instance.Subscribe((K12SmartLessonForPad.EventBus.IEventHandler<DistrubteQuestionResultEventData>)_AdapterDeviceManager);
            K12SmartLessonForPad.EventBus.EventBusManager.Instance.Subscribe((K12SmartLessonForPad.EventBus.IEventHandler<LogEventData>)_AdapterDeviceManager);
            K12SmartLessonForPad.EventBus.EventBusManager.Instance.Subscribe((K12SmartLessonForPad.EventBus.IEventHandler<ReceiveAnswerEventData>)_AdapterDeviceManager);
            K12SmartLessonForPad.EventBus.EventBusManager.Instance.Subscribe((K12SmartLessonForPad.EventBus.IEventHandler<WakeupEventData>)_toolsPagesManager);
            EventBusManager.Instance.Subscribe((IEventHandler<PlatformActivateRequestModel>)_ActivateManager);
            EventBusManager.Instance.Subscribe((IEventHandler<PadActivateModel>)_ActivateManager);
            EventBusManager.Instance.Subscribe((IEventHandler<ClearExpiredFile>)_coursewarePagesManagerHandler);
            // Subscribes this form, which handles CloudActivateStatusChangedEventModel in
            // EventHandle.
            EventBusManager.Instance.Subscribe((IEventHandler<CloudActivateStatusChangedEventModel>)this);

        }

        #endregion

        #region 答题器业务

        /// <summary>
        /// 初始化答题器
        /// </summary>
        public void AnswerAdapterInitial()
        {
            // A stored Default usage type is replaced with ByDevice, so the cached type is never
            // Default after this step.
            CacheDataFactory.Type = CustomerSettingManager.GetUsageType();
            if (CacheDataFactory.Type == PCUsageType.Default) CacheDataFactory.Type = PCUsageType.ByDevice;

            _K12DeviceManager = K12DeviceManager.Instance;
            _ResponseReceiveACKEHandler = new ResponseReceiveACKEHandler();
            _ResponseReceiveACKOHandler = new ResponseReceiveACKOHandler();
            _ResponseReceiveDataHandler = new ResponseReceiveDataHandler();
            _DeviceBackDataHandler = new DeviceBackDataHandler();
            _DeviceStatusChangedHandler = new DeviceStatusChangedHandler();
            // The receive handler is built from the three response handlers, so they have to be
            // created first.
            _DeviceReceiveDataHandler = new DeviceReceiveDataHandler(_ResponseReceiveACKEHandler, _ResponseReceiveACKOHandler, _ResponseReceiveDataHandler);

            // OnDeviceChanged and OnReceivedData each have two subscribers. The library handler is
            // added first, so it runs before this form's handler.
            _K12DeviceManager.OnBackData += _DeviceBackDataHandler.Handle;
            _K12DeviceManager.OnDeviceChanged += _DeviceStatusChangedHandler.Handle;
            _K12DeviceManager.OnDeviceChanged += DeviceManager_OnDeviceChanged;
            _K12DeviceManager.OnReceivedData += _DeviceReceiveDataHandler.Handle;
            _K12DeviceManager.OnReceivedData += DeviceManager_OnReceivedData;
        }

        /// <summary>
        /// Reacts only to RES_DATA responses with a model. Command 14 has to be an SDBIModel; any
        /// other command, or a failed cast, is ignored.
        /// </summary>
        private void DeviceManager_OnReceivedData(ResponseStatus status, BaseModel model)
        {
            if (status != ResponseStatus.RES_DATA || model == null)
            {
                return;
            }

            if (model.Cmd == 14)
            {
                SDBIModel m = model as SDBIModel;
                if (m == null)
                {
                    return;
                }

                // Invoke is needed because device events can arrive off the UI thread.
                this.Invoke(new Action(() =>
                {
                    // Only Y changes, to 472, so the base info control has room; X keeps its
                    // current value.
                    lb_IP.Location = new Point(lb_IP.Location.X, 472);
                    baseInfoControl.Visible = true;
                    // The channel number is shown as its string form.
                    baseInfoControl.SetChannel(m.BaseName, m.Channel.ToString());
                }));
            }
        }

        /// <summary>
        /// Only base removal acts; every other status is ignored here.
        /// </summary>
        private void DeviceManager_OnDeviceChanged(BaseStatus status)
        {
            if (status == BaseStatus.BASE_STATUS_REMOVED)
            {
                this.Invoke(new Action(() =>
                {
                    // Moves lb_IP to Y 462 and hides the base info control. X keeps its current
                    // value.
                    lb_IP.Location = new Point(lb_IP.Location.X, 462);
                    baseInfoControl.Visible = false;
                }));
            }
        }

        #endregion

        #region 界面
        /// <summary>
        /// The 8000 ms System.Timers.Timer repeats because of AutoReset and starts at once because
        /// Enabled is true. With no SynchronizingObject set, Elapsed runs on a thread-pool thread,
        /// so the handler has to Invoke.
        /// </summary>
        private void SetTimeMonitorNetWork()
        {
            _timerMonitorNetWork = new System.Timers.Timer(8000);
            _timerMonitorNetWork.AutoReset = true;
            _timerMonitorNetWork.Enabled = true;
            _timerMonitorNetWork.Elapsed += timer_MonitorNetWork_Tick;
        }

        /// <summary>
        /// 网络检测
        /// </summary>
        private void timer_MonitorNetWork_Tick(object sender, EventArgs e)
        {
            //检测有网络 断开连接
            if (Dns.GetHostAddresses(Dns.GetHostName()).Where(p => p.AddressFamily == AddressFamily.InterNetwork).ToList().Count <= 0)
            {
                // Runs only when host name resolution returns no IPv4 address, for example when
                // only IPv6 addresses are present.
                this.Invoke((Action)delegate ()
                {
                    // NavigateControl returns early if the failure screen is already showing, so
                    // later ticks do not rebuild it.
                    NavigateControl(ControlType.NetworkFailControl);
                });
            }
        }

        /// <summary>
        /// 广播
        /// </summary>
        private void BroadCastToClients()
        {
            // Does nothing unless the last connection attempt marked the info as successful.
            if (networkInterfaceInfo.IsSuccess)
            {
                // Serializes to, for example, {"Port":2020,"Name":"Class 1","Type":0}, with the
                // properties in declaration order.
                var connectionInfo = new
                {
                    Port = networkInterfaceInfo.Port,
                    Name = networkInterfaceInfo.HostName,
                    Type = 0,
                };

                var json = JsonConvert.SerializeObject(connectionInfo);
                byte[] data = Encoding.UTF8.GetBytes(json);

                // Both UDP clients bind to the selected interface address with port 0, which lets
                // the OS pick a local port, and send to that interface's broadcast address. The
                // broadcasts therefore go out through that interface only.
                IPAddress broadcastAddress = BroadcastSender.GetBroadcastAddress(networkInterfaceInfo.InterNetwork);
                IPEndPoint endpoint = new IPEndPoint(broadcastAddress, GlobalConfigConstant.UDPBroadcastPort);
                UdpClient sender = new UdpClient(new IPEndPoint(IPAddress.Parse(networkInterfaceInfo.InterNetwork), 0));
                sender.EnableBroadcast = true;

                IPEndPoint multiscreenEndpoint = new IPEndPoint(broadcastAddress, GlobalConfigConstant.UDPMultiScreenBroadcastPort);
                UdpClient multiscreenClient = new UdpClient(new IPEndPoint(IPAddress.Parse(networkInterfaceInfo.InterNetwork), 0));
                multiscreenClient.EnableBroadcast = true;


                Task.Run(() =>
                {
                    // The same payload goes to both broadcast ports once per second. A failed
                    // send is retried next second; any other exception, such as an Invoke on a
                    // disposed form, ends the loop.
                    while (true)
                    {
                        try
                        {
                            // The Invoke is skipped once the form is disposed; the loop itself
                            // keeps running.
                            if (!this.IsDisposed)
                            {
                                this.Invoke((Action)delegate ()
                                {
                                    // The label shows the current time once a second, though the
                                    // designer sets it invisible.
                                    this.lbl_DateTime.Text = System.DateTime.Now.ToString("T");
                                });

                                // Both clients send the same bytes, one to each broadcast port.
                                sender.Send(data, data.Length, endpoint);
                                multiscreenClient.Send(data, data.Length, multiscreenEndpoint);
                            }
                        }
                        catch (SocketException)
                        {
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                            break;
                        }
                        // The loop sleeps after every pass, including passes where a
                        // SocketException was swallowed.
                        Thread.Sleep(1000);
                    }
                });
            }
        }

        /// <summary>
        /// 手写板广播
        /// </summary>
        public void WritePadBoardcast(string ip)
        {
            // Stops the previous sender first, so only one writing-pad broadcast runs at a time.
            if (_writingPadBroadcastSender != null)
            {
                _writingPadBroadcastSender.Stop();
            }
            _writingPadBroadcastSender = new BroadcastSender(6666);
            // Starts broadcasting for the given IPv4 address.
            _writingPadBroadcastSender.Start(ip, "6000");
        }

        /// <summary>
        /// 窗体切换
        /// </summary>
        private void NavigateControl(ControlType name)
        {
            // Every call first queues a reset of panel_Content back to the connection settings
            // control, whatever the target screen is.
            this.BeginInvoke((Action)delegate ()
            {
                panel_Content.Controls.Clear();
                panel_Content.Controls.Add(_connectSettingControl);
            });
            // Skips the rest when the failure screen is already in pnl_Container and failure is
            // requested again. The queued panel_Content reset still runs.
            if (pnl_Container.Controls.Count > 0
                && pnl_Container.Controls[0].Name == "NetworkFailControl"
                && ControlType.NetworkFailControl == name) { return; }

            switch (name)
            {
                case ControlType.QRCodeControl:
                    // The control is built lazily and subscribed once; it is rebuilt after a
                    // network failure clears it.
                    if (_qrCodeControl == null)
                    {
                        _qrCodeControl = new QRCodeControl();
                        _qrCodeControl.StartupSuperSocketSuccessed += QRCodeControl_StartupSuperSocketSuccessed;
                    }
                    // When the QR code cannot be generated, this falls back to ConnectSetting,
                    // which only resets panel_Content.
                    if (_qrCodeControl.GenerateQRCode())
                    {
                        this.BeginInvoke((Action)delegate ()
                        {
                            pnl_Container.Controls.Clear();
                            pnl_Container.Controls.Add(_qrCodeControl);
                            ShowMainWindow();
                        });
                    }
                    else
                    {
                        NavigateControl(ControlType.ConnectSetting);
                    }

                    // Network polling resumes on QR navigation, whether or not the code was
                    // generated.
                    if (!_timerMonitorNetWork.Enabled)
                    {
                        _timerMonitorNetWork.Enabled = true;
                    }
                    break;

                case ControlType.ConnectSuccInfoControl:
                    // Polling stops while connected, so a tick cannot switch away from the
                    // connected screen.
                    _timerMonitorNetWork.Enabled = false;
                    this.Invoke((Action)delegate ()
                    {
                        this.WindowState = FormWindowState.Minimized;
                        panel_Content.Controls.Clear();
                        _connectSuccInfoControl.RefreshInfo();
                        panel_Content.Controls.Add(_connectSuccInfoControl);
                    });
                    break;

                case ControlType.NetworkFailControl:

                    // Polling keeps running so that the failure screen is re-checked every 8
                    // seconds.
                    _timerMonitorNetWork.Enabled = true;
                    this.Invoke((Action)delegate ()
                    {
                        if (_networkFailControl == null)
                        {
                            _networkFailControl = new NetworkFailControl();
                        }
                        pnl_Container.Controls.Clear();
                        pnl_Container.Controls.Add(_networkFailControl);
                        // Clearing the QR control makes the next QR navigation build and subscribe
                        // a fresh one.
                        _qrCodeControl = null;
                    });
                    break;

                case ControlType.TeachInClassControl:
                    // Only minimizes the window; neither panel is changed.
                    this.WindowState = FormWindowState.Minimized;
                    break;
                case ControlType.ConnectSetting:
                    // Nothing beyond the panel_Content reset queued at the top of the method.
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Answers the QR control's request for connection details. It always replaces
        /// networkInterfaceInfo with a new object, retries a missing server, and fills the object
        /// from the selected interface and the class name. If no interface is selected, it returns
        /// null and the field keeps the new empty object.
        /// </summary>
        private NetworkInterfaceInfo QRCodeControl_StartupSuperSocketSuccessed(object arg)
        {
            networkInterfaceInfo = new NetworkInterfaceInfo();
            if (_socketServer == null)
            {
                // Tries the whole bootstrap again when construction left no server.
                StartSocketServer();
                // This false is overwritten below whenever the retried server exists and is no
                // longer NotStarted. A retry that fails returns it as it is.
                networkInterfaceInfo.IsSuccess = false;
                if (_socketServer == null)
                    return networkInterfaceInfo;
            }
            var connectionInfo = _connectSettingControl.SelectedItem;
            if (connectionInfo == null)
            {
                return null;
            }
            string className = CustomerSettingManager.GetClassName();
            networkInterfaceInfo.InterNetwork = connectionInfo.InterNetwork;
            networkInterfaceInfo.HostName = className; //设置IP对应的名称
            // The advertised port comes from the socket server's configuration.
            networkInterfaceInfo.Port = _socketServer.Config.Port;
            CacheSetupData.CurrentIp = connectionInfo.InterNetwork;
            // A NotStarted server is restarted while the counter is 0, 1, 2 or 3, so at most four
            // restarts are tried. After that, IsSuccess keeps its default of false.
            if (_socketServer.State == ServerState.NotStarted)
            {
                if (_serverFailRestartCount <= 3)
                {
                    networkInterfaceInfo.IsSuccess = _socketServer.Start();
                    _serverFailRestartCount++;
                    Console.WriteLine($"重启服务器次数{_serverFailRestartCount}");
                }
            }
            else
            {
                // A server that is starting, running or in any other state counts as success.
                networkInterfaceInfo.IsSuccess = true;
            }

            this.Invoke((Action)delegate ()
            {
                // Updates the IP label on the UI thread.
                lb_IP.Text = "本机IP:" + CacheSetupData.CurrentIp;
            });
            return networkInterfaceInfo;
        }

        #endregion 窗体切换

        #region 窗体关闭事件

        /// <summary>
        /// 关闭应用程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_FrmClose_Click(object sender, EventArgs e)
        {
            // ProcessKiller runs before Close. FormClosed then stops the servers and nginx.
            if (FrmMessageBox.ShowDialog("提示", "确定要关闭软件吗?", "若正在上课,退出会导致授课结束", FrmMessageBox.MessageboxType.OkOrCancel) == DialogResult.OK)
            {
                ProcessKiller.KillProcess();
                this.Close();
            }
        }

        /// <summary>
        /// 最小化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_FrmMin_Click(object sender, EventArgs e)
        {
            // Minimizing raises SizeChanged, which shows the tray icon.
            this.WindowState = FormWindowState.Minimized;
        }

        /// <summary>
        /// 设置按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_FrmMore_Click(object sender, EventArgs e)
        {
            // The popup is created and subscribed only once; later clicks toggle its visibility.
            if (_morePopupForm == null)
            {
                _morePopupForm = new MorePopupList();
                _morePopupForm.OnClick += _morePopupForm_OnClick;
            }

            if (_morePopupForm.Visible)
            {
                _morePopupForm.Visible = false;
                return;
            }

            var location = this.btn_FrmMore.Location;

            // Places the popup 5 px below the button in screen coordinates. For a form at (100,
            // 50) and the button at (890, 12) with height 25, the popup goes to (990, 92).
            Point p = new Point(this.Location.X + location.X, this.Location.Y + location.Y + this.btn_FrmMore.Height + 5);

            _morePopupForm.Location = p;

            _morePopupForm.Visible = true;
            _morePopupForm.Show();
        }

        /// <summary>
        /// Runs the action picked in the More menu. Any exception from an action is logged instead
        /// of escaping the handler.
        /// </summary>
        private void _morePopupForm_OnClick(MorePopupList.OperationEnum obj)
        {
            try
            {
                switch (obj)
                {
                    case MorePopupList.OperationEnum.Exit:
                        // Same confirmation and shutdown steps as the close button.
                        if (FrmMessageBox.ShowDialog("提示", "确认要关闭软件吗?", "若正在上课,退出会导致授课结束", FrmMessageBox.MessageboxType.OkOrCancel) == DialogResult.OK)
                        {
                            ProcessKiller.KillProcess();
                            this.Close();
                        }
                        break;

                    case MorePopupList.OperationEnum.Setting:
                        new FrmPage.FrmSetting().ShowDialog();
                        break;

                    case MorePopupList.OperationEnum.About:
                        new FrmPage.FrmAboutUs().ShowDialog();
                        break;

                    case MorePopupList.OperationEnum.Update:
                        UpdateManager.Instance.CheckUpgrade();
                        break;
                    case MorePopupList.OperationEnum.MailError:
                        var cout = EmailManager.Instance.ReadRecord();
                        // Refuses to send once ReadRecord returns 3 or more; for example, 2 lets
                        // this send go ahead.
                        if (cout >= 3)
                        {
                            FrmSmallMessageBox.ShowDialog("提示", "日志发送次数超过限制", "");
                        }
                        else
                        {
                            // The loading form is shown modally below; the background task closes
                            // it through Invoke when sending ends.
                            FrmLoading ld = new FrmLoading("正在发送邮件...");
                            Task.Factory.StartNew(() =>
                            {
                                bool ret = EmailManager.Instance.SendErrorLog();
                                this.Invoke((Action)delegate ()
                                {
                                    // The check skips Close when the loading form has already been
                                    // disposed.
                                    if (ld != null && !ld.IsDisposed)
                                    {
                                        ld.Close();
                                    }
                                    if (ret)
                                    {
                                        FrmSmallMessageBox.ShowDialog("提示", "日志发送成功", "");
                                    }
                                    else
                                    {
                                        FrmMessageBox.ShowDialog("提示", "日志发送失败", "请检查网络是否连通并重试", FrmMessageBox.MessageboxType.OK);
                                    }
                                });
                            });
                            // ShowDialog blocks here while its message loop still runs the task's
                            // Invoke calls.
                            ld.ShowDialog();
                        }
                        break;
                    case MorePopupList.OperationEnum.Activate:
                        // ActivateManager handles this request, since EventBusSubscible subscribed
                        // it to PlatformActivateRequestModel.
                        EventBusManager.Instance.Publish(new PlatformActivateRequestModel());
                        break;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        private void _connectSuccInfoControl_OnLogout()
        {
            // Disconnects the teacher with code 5.
            K12SessionFactory.DisconnectTeacher(5);
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Restores the window only when it is minimized.
            if (this.WindowState == FormWindowState.Minimized)
            {
                ShowMainWindow();
            }
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            // The tray icon appears when the window is minimized; ShowMainWindow hides it again.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.notifyIcon1.Visible = true;
            }
            // Any size change hides the More popup and closes the settings control's popup.
            if (_morePopupForm != null)
            {
                _morePopupForm.Visible = false;
            }

            if (_connectSettingControl != null)
            {
                _connectSettingControl.ClosePopup();
            }
        }

        /// <summary>
        /// 显示主窗口
        /// </summary>
        private void ShowMainWindow()
        {

            // Restores the window, hides the tray icon, then shows and activates the form.
            this.WindowState = FormWindowState.Normal;
            this.notifyIcon1.Visible = false;
            this.Show();
            this.Activate();

        }

        /// <summary>
        /// 检查一些运行依赖
        /// </summary>
        private void Checkdependenics()
        {
            try
            {
                // The SDK check runs only when the stored broadcast-warning setting is false.
                if (!CustomerSettingManager.GetBroadcastWarn())
                {
                    if (!BoradCastHelper.CheckIntelMediaSDK())
                    {
                        var w = new FrmDependenicsWarn(true);
                        w.ShowDialog();
                    }
                }
            }
            catch (Exception e)
            {
                // When the check throws, a warning is shown with false instead of true.
                FrmDependenicsWarn w = new FrmDependenicsWarn(false);
                w.ShowDialog();
            }


            //监测防火墙配置，因为ngix需要添加防火墙策略
            bool ret = FirewallHelper.SetConfig();
            // A false result from FirewallHelper.SetConfig shows a red warning, and startup
            // continues.
            if (!ret)
            {
                FrmMessageBox.ShowDialog("", "配置防火墙策略失败", "没有权限修改系统防火墙策略，程序将无法正常使用", FrmMessageBox.MessageboxType.OK, Color.Red);
            }

            //监测NGIX文件服务器是否开启
            if (Process.GetProcessesByName("nginx").Count() < 1)
            {
                FrmMessageBox.ShowDialog("", "监测到文件服务器未开启", "请关闭程序再重新打开。如果还显示此提示说明文件损坏需要重新安装程序。", FrmMessageBox.MessageboxType.OK);
            }
        }

        /// <summary>
        /// >>>>>>>窗体拖卡
        /// </summary>
        private void MainForm_MouseDown(object sender, MouseEventArgs e)
        {
            // Stores the pointer position in screen coordinates at the start of a left-button
            // drag.
            if (e.Button == MouseButtons.Left)
            {
                currentPosition = MousePosition;
                isMouseDown = true;
            }
        }

        private void MainForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // Moves the form by the pointer delta since the last event. For example, a press
                // at (500, 300) followed by a move to (510, 295) shifts the form by (10, -5).
                Point temp = new Point((MousePosition.X - currentPosition.X), (MousePosition.Y - currentPosition.Y));
                currentPosition = MousePosition;
                this.Location = new Point(Location.X + temp.X, Location.Y + temp.Y);
                // Dragging closes the More popup and the settings popup, so they do not stay at
                // the old position.
                if (_morePopupForm != null)
                {
                    if (_morePopupForm.Visible)
                    {
                        _morePopupForm.Visible = false;
                    }
                }
                if (_connectSettingControl != null)
                {
                    _connectSettingControl.ClosePopup();
                }
            }
        }

        private void MainForm_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Ends the drag and resets the stored position.
                isMouseDown = false;
                this.currentPosition = new Point(0, 0);
            }
        }
        #endregion

        private void InitialConfig()
        {
            // Caches the stored document tool panel display status for other code to read.
            CacheStatus.PCDocumentToolPanelDisplayStatus = CustomerSettingManager.GetDocumentToolPanelDisplayStatus();
        }

        /// <summary>
        /// 读取多屏互动路径
        /// </summary>
        private void ReadMultiScreenAidPath()
        {
            try
            {
                // CreateSubKey opens SOFTWARE\K12 under HKLM, or creates it, and needs write
                // access. If the value is missing, intptr is null and ToString throws, which is
                // caught and logged below.
                var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE").CreateSubKey("K12");
                var intptr = key.GetValue("GroupTeachingPath");
                MultiScreenManager.Instance.MultiScreenAidApplicationPath = intptr.ToString();
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("读取多屏互动位置失败", ex);

            }
        }

        /// <summary>
        /// Takes the activation info from CloudActivateManager rather than from the event. With
        /// info, it creates or updates the room info panel on pictureBox1 and swaps the image.
        /// Without info, it hides the panel and restores the default image. The event is returned
        /// unchanged.
        /// </summary>
        public CloudActivateStatusChangedEventModel EventHandle(CloudActivateStatusChangedEventModel evt)
        {
            var model = CloudActivateManager.Instance.GetActivateInfo();
            string message = evt.msg;
            if (model != null)
            {
                this.Invoke((Action)delegate ()
                {
                    if (_cloudRoomInfo == null)
                    {
                        // The first event with info creates the panel as wide as pictureBox1 and
                        // adds it to that picture box.
                        _cloudRoomInfo = new CloudRoomInfo(model, message);
                        _cloudRoomInfo.Width = this.pictureBox1.Width;
                        this.pictureBox1.Controls.Add(_cloudRoomInfo);
                    }
                    else
                    {
                        _cloudRoomInfo.SetContent(model, message);
                        _cloudRoomInfo.RefreshRoomInfo();
                    }
                    // Sits 20 px above the bottom edge. For example, a form height of 620 and a
                    // panel height of 100 give Y 500.
                    _cloudRoomInfo.Location = new Point(0, this.Height - _cloudRoomInfo.Height - 20);
                    this.pictureBox1.Image = Resources.dengluchahua1;
                });
            }
            else
            {
                this.Invoke((Action)delegate ()
                {
                    // The panel is hidden, not removed, so a later event reuses it.
                    if (_cloudRoomInfo != null)
                    {
                        _cloudRoomInfo.Visible = false;
                    }
                    this.pictureBox1.Image = Resources.dengluchahua;
                });

            }
            return evt;

        }
    }
}
