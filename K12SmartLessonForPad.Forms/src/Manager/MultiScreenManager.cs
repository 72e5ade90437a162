/*
 * Coordinates a multi-screen group session between the teacher client, the middle-screen pads held
 * as PC sessions, the student clients and a separate big-screen helper program started from disk.
 * A lazily created singleton subscribes to five event types on the event bus and reacts to pad
 * logins, start and stop commands, subject distribution, helper startup and requests for the list
 * of online pads. The group mode, the running flag and the current subject file name are shared
 * state. The handlers write that state, and later calls such as SendModeToStudent and
 * SendSubjectToStudent replay it to clients that connect afterwards. Every message is a
 * JSON-serialized PadBasicModel package sent through one of several session managers.
 */
namespace K12SmartLessonForPad.Forms.Manager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using K12SmartLesson.Common.Helpers;
    using K12SmartLessonForPad.Data.Dto.Constants;
    using K12SmartLessonForPad.EventBus;
    using K12SmartLessonForPad.Forms.Models;
    using K12SmartLessonForPad.Forms.Models.EventModels;
    using K12SmartLessonForPad.Forms.Models.EventModels.MultiScreenModel;
    using K12SmartLessonForPad.Forms.Models.MultiScreen;
    using K12SmartLessonForPad.Forms.SuperSocket;
    using K12SmartLessonForPad.Forms.Utility;
    using Newtonsoft.Json;

    /// <summary>
    /// Mutli screen manager.
    /// </summary>
    public class MultiScreenManager : BasePageManager,
        IEventHandler<MultiScreenLoginEventModel>,
        IEventHandler<MultiScreenControlModel>,
        IEventHandler<MultiScreenDistributeSubjectModel>,
        IEventHandler<MultiScreenAidAppLoginEventModel>,
        IEventHandler<MultiScreenRequestStudentScreenOnlineEventModel>
    {
        /// <summary>
        /// The _instance.
        /// </summary>
        private static MultiScreenManager _instance;

        /// <summary>
        /// The screen cache
        /// </summary>
        private Dictionary<string, MultiScreenShotRefreshEventModel> _screenShotCache = new Dictionary<string, MultiScreenShotRefreshEventModel>();

        /// <summary>
        /// Initializes a new instance of the <see cref="T:K12SmartLessonForPad.Forms.Manager.MultiScreenManager"/> class.
        /// </summary>
        private MultiScreenManager()
        {
            // Subscriptions are made only here, so none of the handlers below receive events until
            // Instance has been read at least once.
            EventBusManager.Instance.Subscribe<MultiScreenLoginEventModel>(this);
            EventBusManager.Instance.Subscribe<MultiScreenControlModel>(this);
            EventBusManager.Instance.Subscribe<MultiScreenDistributeSubjectModel>(this);
            EventBusManager.Instance.Subscribe<MultiScreenAidAppLoginEventModel>(this);
            EventBusManager.Instance.Subscribe<MultiScreenRequestStudentScreenOnlineEventModel>(this);
        }

        /// <summary>
        /// Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static MultiScreenManager Instance
        {
            get
            {
                // Creates the instance on first read, which is when the constructor's bus
                // subscriptions run.
                if (_instance == null)
                {
                    _instance = new MultiScreenManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Gets or sets the multi screen aid application path.
        /// </summary>
        /// <value>The multi screen aid application path.</value>
        public string MultiScreenAidApplicationPath
        {
            // Full path of the helper executable; the control handler and SendMultiScreenAvailable
            // test it with File.Exists, and its file name without extension is the process name
            // used when killing it.
            get;
            set;
        }

        /// <summary>
        /// Gets the name of the current subject file.
        /// </summary>
        /// <value>The name of the current subject file.</value>
        public string CurrentSubjectFileName
        {
            // Holds the name as received in the distribute event, not a path or URL; each target
            // builds its own form from it (a local path under UploadFilePath for the helper, a
            // GetFileUrlAddress URL for pads and students); it is cleared to empty on stop.
            get;
            private set;
        }

        /// <summary>
        /// Gets the group mode.
        /// </summary>
        /// <value>
        /// The group mode.
        /// 0，未选择；1，供题目切分；2，供分组讨论；
        /// </value>
        public int GroupMode
        {
            // Written only by the control handler: copied from the command on start and reset to 0
            // on stop; SendModeToStudent treats 0 as nothing to send.
            get;
            private set;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="T:K12SmartLessonForPad.Forms.Manager.MultiScreenManager"/> is multi screening.
        /// </summary>
        /// <value><c>true</c> if is multi screening; otherwise, <c>false</c>.</value>
        public bool IsMultiScreening
        {
            // True between a start and a stop command; its value is what
            // MultiScreenStatusChangedEventModel carries after each handled command.
            get;
            private set;
        }

        /// <summary>
        /// Handles the Evt.
        /// 中屏登陆大屏。
        /// </summary>
        /// <returns>The EV.</returns>
        /// <param name="evt">Evt.</param>
        public MultiScreenLoginEventModel EventHandle(MultiScreenLoginEventModel evt)
        {
            Console.WriteLine("中屏连接大屏:" + evt.Id + " " + evt.Name + " " + evt.IsLogin.ToString());

            // Only logins get the screenshot, mode and subject messages; a logout goes straight to
            // the two relays below, which run in both cases and carry evt.IsLogin along.
            if (evt.IsLogin)
            {
                // 控制开启中屏截屏。
                MultiScreenShotControlEventModel m3 = new MultiScreenShotControlEventModel() { IsStart = true };
                PadBasicModel<MultiScreenShotControlEventModel> package3 = new PadBasicModel<MultiScreenShotControlEventModel>(1, m3);
                // This overload takes no session id, while the two sends below target evt.Id only.
                K12PCSessionManager.SendMessage("ab", package3);

                // 给指定的学生端发送指定模式。
                if (LivingManager.Instance.IsMultiScreenStart)
                {
                    // Sent only while LivingManager reports the multi-screen feature as started;
                    // otherwise the newly joined pad gets no group broadcast.
                    MultiScreenGroupBroadcastEventModel m = new MultiScreenGroupBroadcastEventModel() { IsStart = true };
                    PadBasicModel<MultiScreenGroupBroadcastEventModel> package = new PadBasicModel<MultiScreenGroupBroadcastEventModel>(5, m);
                    K12PCSessionManager.SendMessage(evt.Id, "ab", package);
                }

                // 通知指定学生端下发主题。
                if (!string.IsNullOrWhiteSpace(CurrentSubjectFileName))
                {
                    MultiScreenDistributeSubjectModel m2 = new MultiScreenDistributeSubjectModel();
                    // Lets a pad that joins after a subject was distributed still receive it, as a
                    // URL built from the stored file name.
                    m2.FileName = K12FilePathConstants.GetFileUrlAddress(CurrentSubjectFileName, FileNames.MultiScreenDistributeSubject);
                    PadBasicModel<MultiScreenDistributeSubjectModel> package2 = new PadBasicModel<MultiScreenDistributeSubjectModel>(4, m2);
                    K12PCSessionManager.SendMessage(evt.Id, "ab", package2);
                }
            }

            // The display name is built as 第 + Name + 组, so a Name of "3" gives "第3组"; the helper
            // copy keeps evt.Id as its first argument.
            MultiScreenLoginEventModel model = new MultiScreenLoginEventModel(evt.Id, "第" + evt.Name + "组", evt.IsLogin);
            PadBasicModel<MultiScreenLoginEventModel> aidPackage = new PadBasicModel<MultiScreenLoginEventModel>(1, model);
            // The teacher copy that follows passes evt.Name where the helper copy passes evt.Id,
            // the same argument choice as the replay in the online-request handler.
            K12ApplicationSessionManager.SendMessage("MutliScreenApplication", "aa", aidPackage);
            // 发送给老师多屏互动学生登陆信息。
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<MultiScreenLoginEventModel>(2, new MultiScreenLoginEventModel(evt.Name, "第" + evt.Name + "组", evt.IsLogin))), "83"));
            return evt;
        }

        /// <summary>
        /// Handles the Evt.
        /// 老师端打开关闭多屏互动。
        /// </summary>
        /// <returns>The EV.</returns>
        /// <param name="evt">Evt.</param>
        public MultiScreenControlModel EventHandle(MultiScreenControlModel evt)
        {
            Console.WriteLine("打开/关闭多屏互动辅助程序:" + evt.Type.ToString());

            // A missing executable aborts the whole command: no state change, no status event and
            // no screenshot or stop message.
            if (!File.Exists(this.MultiScreenAidApplicationPath))
            {
                LoggerManager.LogInstance.Error("多屏互动大屏程序不存在。 " + MultiScreenAidApplicationPath);
                return evt;
            }

            // Type values other than 0 and 1 change no state, but they still fall through to the
            // status event and a screenshot-stop message below.
            if (evt.Type == 0)
            {
                // 0 结束 1 开启
                this.GroupMode = 0;
                this.IsMultiScreening = false;
                this.CurrentSubjectFileName = string.Empty;

                // Must come after the reset so that students receive GroupMode 0 in the mode
                // package.
                SendModeToStudents();

                // Kills by process name; a path ending in Tool.exe kills processes named Tool.
                ProcessHelper.Kill(Path.GetFileNameWithoutExtension(MultiScreenAidApplicationPath));

                // 通知当前远程桌面观看是否在线;
                EventBusManager.Instance.Publish(new MultiScreenLivingStatusControlModel());
            }
            else if (evt.Type == 1)
            {
                this.GroupMode = evt.GroupMode;
                this.IsMultiScreening = true;
                Process.Start(MultiScreenAidApplicationPath);
                // GroupMode was set just above, so the broadcast carries the newly chosen mode.
                SendModeToStudents();
            }

            // Published for each command that passes the file check, with the flag as left by the
            // branches above.
            EventBusManager.Instance.Publish(new MultiScreenStatusChangedEventModel() { IsStart = this.IsMultiScreening });

            // IsStart is true only for type 1, so stop and unknown types both send IsStart false
            // to the pads.
            MultiScreenShotControlEventModel m3 = new MultiScreenShotControlEventModel() { IsStart = evt.Type == 1 };
            PadBasicModel<MultiScreenShotControlEventModel> package3 = new PadBasicModel<MultiScreenShotControlEventModel>(1, m3);
            K12PCSessionManager.SendMessage("ab", package3);
            // Only on stop does an extra EmptyModel package go to the pads.
            if (evt.Type == 0)
            {
                PadBasicModel<EmptyModel> package = new PadBasicModel<EmptyModel>(6, new EmptyModel());
                K12PCSessionManager.SendMessage("ab", package);
            }

            return evt;
        }

        /// <summary>
        /// Handles the Evt.
        /// 老师端下发主题。
        /// </summary>
        /// <returns>The EV.</returns>
        /// <param name="evt">Evt.</param>
        public MultiScreenDistributeSubjectModel EventHandle(MultiScreenDistributeSubjectModel evt)
        {
            Console.WriteLine("下发主题:" + evt.FileName);

            // Stored before the check, so a whitespace-only name is kept but treated as no subject
            // everywhere, including later replays.
            this.CurrentSubjectFileName = evt.FileName;
            // When false, every target below receives an empty string in place of a path or URL.
            bool hasSubject = !string.IsNullOrWhiteSpace(this.CurrentSubjectFileName);

            // 通知大屏下发主题。
            MultiScreenDistributeSubjectModel aidModel = new MultiScreenDistributeSubjectModel();
            // The helper gets a local file path under UploadFilePath, while pads and students get
            // a URL.
            aidModel.FileName = hasSubject ? Path.Combine(K12FilePathConstants.UploadFilePath, evt.FileName) : string.Empty;
            PadBasicModel<MultiScreenDistributeSubjectModel> aidPackage = new PadBasicModel<MultiScreenDistributeSubjectModel>(4, aidModel);
            K12ApplicationSessionManager.SendMessage("MutliScreenApplication", "aa", aidPackage);

            // 通知中屏下发主题。
            MultiScreenDistributeSubjectModel padModel = new MultiScreenDistributeSubjectModel();
            padModel.FileName = hasSubject ? K12FilePathConstants.GetFileUrlAddress(evt.FileName, FileNames.MultiScreenDistributeSubject) : string.Empty;
            PadBasicModel<MultiScreenDistributeSubjectModel> padPackage = new PadBasicModel<MultiScreenDistributeSubjectModel>(4, padModel);
            K12PCSessionManager.SendMessage("ab", padPackage);

            // 通知学生端下发主题。
            string url = hasSubject ? K12FilePathConstants.GetFileUrlAddress(this.CurrentSubjectFileName, FileNames.MultiScreenDistributeSubject) : string.Empty;
            // Broadcast to all student clients; a student that connects later can get the same URL
            // through SendSubjectToStudent.
            K12SessionFactory.SendMessageAllClient(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<MultiScreenDistributeSubjectToPadModel>(3, new MultiScreenDistributeSubjectToPadModel() { Url = url })), "83"));

            return evt;
        }

        /// <summary>
        /// Handles the Evt.
        /// 大屏启动时通知大屏参数。
        /// </summary>
        /// <param name="evt">Evt.</param>
        /// <returns>The EV.</returns>
        public MultiScreenAidAppLoginEventModel EventHandle(MultiScreenAidAppLoginEventModel evt)
        {
            // Replays every connected pad as logged in, using p.Kid as the id, so a helper started
            // after pads joined still receives them.
            K12PCSessionManager.Sessions.ForEach(p =>
            {
                PadBasicModel<MultiScreenLoginEventModel> aidPackage = new PadBasicModel<MultiScreenLoginEventModel>(1, new MultiScreenLoginEventModel(p.Kid, "第" + p.Name + "组", true));
                K12ApplicationSessionManager.SendMessage("MutliScreenApplication", "aa", aidPackage);
            });

            // The subject is resent in the same local-path form the distribute handler uses for
            // the helper.
            if (!string.IsNullOrWhiteSpace(this.CurrentSubjectFileName))
            {
                MultiScreenDistributeSubjectModel m2 = new MultiScreenDistributeSubjectModel();
                m2.FileName = Path.Combine(K12FilePathConstants.UploadFilePath, this.CurrentSubjectFileName);
                PadBasicModel<MultiScreenDistributeSubjectModel> package = new PadBasicModel<MultiScreenDistributeSubjectModel>(4, m2);
                K12ApplicationSessionManager.SendMessage("MutliScreenApplication", "aa", package);
            }

            return evt;
        }

        /// <summary>
        /// Handles the Evt.
        /// 大屏启动时通知大屏截屏信息。
        /// </summary>
        /// <param name="evt">Evt.</param>
        /// <returns>The EV.</returns>
        public MultiScreenRequestStudentScreenOnlineEventModel EventHandle(MultiScreenRequestStudentScreenOnlineEventModel evt)
        {
            // Reports each connected pad to the teacher as online, passing p.Name as the first
            // argument just as the login handler's teacher message does.
            K12PCSessionManager.Sessions.ForEach(p =>
            {
                MultiScreenLoginEventModel model = new MultiScreenLoginEventModel(p.Name, "第" + p.Name + "组", true);
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<MultiScreenLoginEventModel>(2, model)), "83"));
            });

            return evt;
        }

        /// <summary>
        /// Sends the multi screen mode.
        /// </summary>
        public void SendModeToStudents()
        {
            // Sends regardless of GroupMode, so a stop broadcasts mode 0 to all students.
            K12SessionFactory.SendMessageAllClient(this.BuildModePackage());
        }

        /// <summary>
        /// Sends the multi screen mode to student.
        /// </summary>
        /// <param name="kid">Kid.</param>
        public void SendModeToStudent(string kid)
        {
            // 没有选择过多屏互动模式，无需下发模式。
            if (this.GroupMode > 0)
            {
                // Built at call time from the current GroupMode.
                byte[] message = this.BuildModePackage();
                K12SessionFactory.SendMessageByKid(kid, message);
            }
        }

        /// <summary>
        /// Sends the subject to student.
        /// </summary>
        /// <param name="kid">Kid.</param>
        public void SendSubjectToStudent(string kid)
        {
            // Also returns on the empty string set on stop.
            if (string.IsNullOrWhiteSpace(this.CurrentSubjectFileName))
            {
                // 没有下发过主题，无需下发主题。
                return;
            }

            MultiScreenDistributeSubjectToPadModel model = new MultiScreenDistributeSubjectToPadModel() { Url = K12FilePathConstants.GetFileUrlAddress(this.CurrentSubjectFileName, FileNames.MultiScreenDistributeSubject) };
            byte[] message = PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<MultiScreenDistributeSubjectToPadModel>(3, model)), "83");
            // Sent only to the client identified by kid, in the same URL form as the broadcast in
            // the distribute handler.
            K12SessionFactory.SendMessageByKid(kid, message);
        }

        /// <summary>
        /// Sends the multi screen available.
        /// </summary>
        public void SendMultiScreenAvailable()
        {
            LoggerManager.LogInstance.Debug("大屏安装位置:" + MultiScreenAidApplicationPath);
            // Without the executable nothing is sent, so the teacher gets no notice.
            if (!File.Exists(this.MultiScreenAidApplicationPath))
            {
                return;
            }

            // 大屏存在，通知老师端即可。
            LoggerManager.LogInstance.Debug("大屏已安装发送命令");
            // The package carries no data beyond its number 7 and an empty model.
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<EmptyModel>(7, new EmptyModel())), "83"));
        }

        /// <summary>
        /// Builds the mode package.
        /// </summary>
        /// <returns>The mode package.</returns>
        private byte[] BuildModePackage()
        {
            // Reads GroupMode when called, so callers must update it first, as the stop and start
            // branches do.
            MultiScreenModeStudentPadSelectEventModel model = new MultiScreenModeStudentPadSelectEventModel() { GroupMode = this.GroupMode };
            return PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<MultiScreenModeStudentPadSelectEventModel>(5, model)), "83");
        }
    }
}
