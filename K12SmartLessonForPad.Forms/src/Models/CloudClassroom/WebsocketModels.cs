/*
 * Defines the payload and event-data types around the cloud-classroom websocket, plus a
 * process-wide answer cache and the numeric command codes. Most classes are plain property bags
 * that implement IEventData. A few hold logic: CloudRoomAnswerCache groups StudentHandJsonInfo
 * answers per key under a lock, and CloudRoomStatusChanged turns deviceMode into a display label.
 * CloudRoomStudentList builds its key by joining three ids, and CloudRoomSubmitAnswers takes its
 * key from CacheCloudClassroom when it is constructed. WebSocketCommandName keeps its codes as
 * plain int constants rather than enum members: 1 to 12, 20 and 99.
 */
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models.PlatformModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Models.CloudClassroom
{
    /// <summary>
    /// 本地云教室更新授权状态
    /// </summary>
    public class CloudRoomActivateStatus : IEventData
    {
        public bool isVaild { get; set; }
        /// <summary>
        /// Both dates are OfficialDate values and stay null until assigned; isVaild defaults to
        /// false.
        /// </summary>
        public OfficialDate official_date { get; set; }
        public OfficialDate test_date { get; set; }
    }

    /// <summary>
    /// 考勤教室信息
    /// </summary>
    public class CloudRoomAttendClassroomInfo : IEventData
    {
        /// <summary>
        /// Starts attendClassroom as an empty list, so entries can be added without a null check.
        /// The top-level roomID, roomName, schoolName and attendDateTime stay null until set.
        /// </summary>
        public CloudRoomAttendClassroomInfo()
        {
            this.attendClassroom = new List<AttendClassModel>();
        }
        /// <summary>
        /// 子教室唯一标识
        /// </summary>
        public string roomID { get; set; }

        /// <summary>
        /// 子教室名称
        /// </summary>
        public string roomName { get; set; }

        /// <summary>
        /// 连接记录时的学校名称
        /// </summary>
        public string schoolName { get; set; }

        /// <summary>
        /// 考勤时间
        /// </summary> 
        public string attendDateTime { get; set; }

        /// <summary>
        /// 考勤类的数据结构
        /// </summary>
        public List<AttendClassModel> attendClassroom { get; set; }

        /// <summary>
        /// 循环中要用的数据
        /// </summary>
        public class AttendClassModel
        {
            /// <summary>
            /// 子教室唯一标识
            /// </summary>
            public string roomID { get; set; }
            /// <summary>
            /// 子教室名称
            /// </summary>
            public string roomName { get; set; }
            /// <summary>
            /// 连接记录时的学校名称
            /// </summary> 
            public string schoolName { get; set; }
            /// <summary>
            ///  考勤时间
            /// </summary>
            public string attendDateTime { get; set; }
        }
    }

    /// <summary>
    /// 发布问题给UI自己
    /// </summary>
    public class CloudRoomAdapterQuestionSend : IEventData
    {
        /// <summary>
        /// 发送构造
        /// </summary>
        public CloudRoomAdapterQuestionSend(K12AdapterLibrary.Models.SendQuestion sendQuestion)
        {
            // Keeps the reference as passed; a null sendQuestion is stored as null.
            SendQuestion = sendQuestion;
        }

        /// <summary>
        /// 答题器题目
        /// </summary>
        public K12AdapterLibrary.Models.SendQuestion SendQuestion { get; set; }
    }

    /// <summary>
    /// All state here is static, so every caller in the process shares one Answers list and one
    /// CloudAnswers dictionary.
    /// </summary>
    public class CloudRoomAnswerCache
    {
        /// <summary>
        /// Created empty by the static constructor; AddAnswer never writes here, only to
        /// CloudAnswers.
        /// </summary>
        public static List<StudentHandJsonInfo> Answers { get; set; }
        /// <summary>
        /// Maps each key to the answers added under it, in the order AddAnswer received them.
        /// </summary>
        public static Dictionary<string, List<StudentHandJsonInfo>> CloudAnswers { get; set; }
        /// <summary>
        /// Runs once before the class is first used, so both collections exist before any AddAnswer
        /// call.
        /// </summary>
        static CloudRoomAnswerCache()
        {
            Answers = new List<StudentHandJsonInfo>();
            CloudAnswers = new Dictionary<string, List<StudentHandJsonInfo>>();
        }


        private static object _lock = new object();
        /// <summary>
        /// Appends answer to the list for key, creating that list on the first answer for the key.
        /// Nothing is de-duplicated: the same answer added twice is stored twice. A null key makes
        /// the dictionary throw ArgumentNullException. Example: AddAnswer("a", x) then
        /// AddAnswer("a", y) leaves CloudAnswers["a"] holding [x, y].
        /// </summary>
        public static void AddAnswer(string key, StudentHandJsonInfo answer)
        {
            // The lock spans the ContainsKey check and the Add. Without it, two first calls for
            // the same key could both pass the check, and the second Add would throw.
            lock (_lock)
            {
                if (!CloudAnswers.ContainsKey(key))
                {
                    CloudAnswers.Add(key, new List<StudentHandJsonInfo>());
                }
                CloudAnswers[key].Add(answer);
            }
        }
    }
    /// <summary>
    /// 班级是否上课
    /// </summary>
    public class CloudRoomAttendClass : IEventData
    {
        /// <summary>
        /// This roomId is a string, whereas WebSocketAttend declares its roomId as an int.
        /// </summary>
        public string roomId { get; set; }

        public bool isAttendClass { get; set; }
    }

    /// <summary>
    /// 发布异常事件,中断websocket通信
    /// </summary>
    public class CloudRoomDisconnect : IEventData
    {
        /// <summary>
        /// 异常信息
        /// </summary>
        public string msg { get; set; } = "发生异常,连接中断";
    }

    /// <summary>
    /// 平台上传web文件返回模型
    /// </summary>
    public class CloudRoomFileUploadResponseModel
    {
        /// <summary>
        /// Not an IEventData; the upload reply is modelled as a single file name.
        /// </summary>
        public string fileName { get; set; }
    }
    /// <summary>
    /// 平台连接成功发布事件
    /// </summary>
    public class CloudRoomLogin : IEventData
    {
        /// <summary>
        /// 教室ID
        /// </summary>
        public string roomId { get; set; }
        /// <summary>
        /// 是否上课
        /// </summary>
        public bool isMain { get; set; }
    }
    /// <summary>
    ///  平台退出登录发布事件
    /// </summary>
    public class CloudRoomLogout : IEventData { }

    /// <summary>
    /// 主平在接收子平板共享文件,发布此事件
    /// </summary>
    public class CloudRoomRequestSharedFile : IEventData
    {
        public string classKey { get; set; }
        public string className { get; set; }
        /// <summary>
        /// The constructor creates no list here, so urls is null until assigned.
        /// </summary>
        public List<string> urls { get; set; }
    }

    /// <summary>
    /// 发送到平台
    /// </summary>
    public class CloudRoomSendToTeacher : IEventData
    {
        /// <summary>
        /// 准备发送到平台
        /// </summary>
        public CloudRoomSendToTeacher(int cmd, string json)
        {
            // json is a string, so any object has to be serialised by the caller before it is
            // passed in.
            this.cmd = cmd;
            this.json = json;

        }
        public int cmd { get; set; }
        public string json { get; set; }
    }

    /// <summary>
    /// 通知主教室收到新的共享文件
    /// </summary>
    public class CloudRoomNotifyMainclassroomFileShare
    {
        /// <summary>
        /// Unlike its neighbours, this type does not implement IEventData; it carries only a count.
        /// </summary>
        public int count { get; set; }
    }

    /// <summary>
    /// Websocket连接
    /// </summary>
    public class CloudRoomSocketConnect : IEventData
    {

    }

    /// <summary>
    /// B平板连接到A平板的时候,webSocket连接状态发生变化,发布此事件
    /// </summary>
    public class CloudRoomStatusChanged : IEventData
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool isConnect { get; set; }

        /// <summary>
        /// 当前走班课使用的教室key
        /// </summary>
        public string roomKey { get; set; }

        /// <summary>
        /// 学校名称
        /// </summary>
        public string schoolName { get; set; }

        public string className { get; set; }

        public bool isMain { get; set; }

        public string subjectName { get; set; }

        public string roomName { get; set; }

        /// <summary>
        /// A string here, while WebSocketInfo carries roomId as an int.
        /// </summary>
        public string roomId { get; set; }
        /// <summary>
        /// 设备模式 1 pad 2答题器 3不使用设备
        /// </summary>
        public int deviceMode { get; set; }

        /// <summary>
        /// 设备模式
        /// </summary>
        public string deviceModeName
        {
            // Computed on every read from deviceMode, with no backing field. Example: deviceMode 2
            // returns the second label. deviceMode 0 passes every branch and returns "模式异常:0".
            get
            {
                if (deviceMode == 1)
                {
                    return "学生使用Pad";
                }
                else if (deviceMode == 2)
                {
                    return "学生使用答题器";
                }
                else if (deviceMode == 3)
                {
                    return "学生不使用设备";
                }
                // This is the fallback for any value other than 1, 2 or 3, including negatives.
                // The number is appended, so the unexpected mode stays visible in the text.
                return "模式异常:" + deviceMode;
            }
        }

        /// <summary>
        /// 老师名称
        /// </summary>
        public string teacherName { get; set; }
    }

    /// <summary>
    /// 主教室收到班级的学生列表信息
    /// </summary>
    public class CloudRoomStudentList : IEventData
    {
        /// <summary>
        /// Sets only the three ids that key is built from; list stays null until assigned.
        /// </summary>
        public CloudRoomStudentList(string region_id, string school_id, string class_id)
        {
            this.region_id = region_id;
            this.school_id = school_id;
            this.class_id = class_id;
        }

        /// <summary>
        /// 区域唯一标识
        /// </summary>
        public string region_id { get; set; }

        /// <summary>
        /// 学校唯一标识
        /// </summary>
        public string school_id { get; set; }

        /// <summary>
        /// 班级唯一标识
        /// </summary>
        public string class_id { get; set; }

        /// <summary>
        /// 根据以上三项生成的唯一标识Key
        /// </summary>
        public string key
        {
            // Recomputed on each read by joining the three ids with no separator, so changing any
            // id changes key at once. Example: region "10", school "2" and class "7" give "1027".
            // A null part counts as an empty string in the concatenation.
            get
            {
                return region_id + school_id + class_id;
            }
        }

        /// <summary>
        /// 学生列表
        /// </summary>
        public List<StudentInfo> list { get; set; }
    }

    /// <summary>
    /// 学生登录发布事件
    /// </summary>
    public class CloudRoomStudentLogin : IEventData
    {
        /// <summary>
        /// Leaves key, kid and isLogin at their defaults: null, null and false.
        /// </summary>
        public CloudRoomStudentLogin() { }
        /// <summary>
        /// Sets kid and isLogin only; key stays null until assigned.
        /// </summary>
        public CloudRoomStudentLogin(string kid, bool isLogin)
        {
            this.kid = kid;
            this.isLogin = isLogin;
        }
        /// <summary>
        /// 会话唯一标识
        /// </summary>
        public string key { get; set; }
        /// <summary>
        /// 学生唯一标识
        /// </summary>
        public string kid { get; set; }
        /// <summary>
        /// 是否登录
        /// </summary>
        public bool isLogin { get; set; }
    }

    /// <summary>
    /// 提交答题器答案
    /// </summary>
    public class CloudRoomSubmitAnswers : IEventData
    {
        public CloudRoomSubmitAnswers()
        {
            // Copies the classroom key from the cache once, at construction; a later change in
            // CacheCloudClassroom does not update this object. list is not created here and stays
            // null until set.
            this.key = CacheCloudClassroom.CloudClassroomClassKey;

        }
        /// <summary>
        /// 班级KEY
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 提交的答案集合
        /// </summary>
        public List<StudentHandJsonInfo> list { get; set; }
    }

    /// <summary>
    /// 学生提交答案
    /// </summary>
    public class CloudRoomStudentSubmitAnswer : IEventData
    {
        public string key { get; set; }

        public string kid { get; set; }

        /// <summary>
        /// Carries the answer beside key and kid; nothing here links them.
        /// </summary>
        public StudentHandJsonInfo studentHandJson { get; set; }
    }

    /// <summary>
    /// 子教室发送文件
    /// </summary>
    public class CloudSubRoomFileSendModel : IEventData
    {
        public string key { get; set; }

        /// <summary>
        /// 当前走PPT的文件名
        /// </summary>
        public string filename { get; set; }

        /// <summary>
        /// 0表示webview放映的.
        /// 1表示Pad阅读器显示的.
        /// </summary>
        public int from { get; set; }
    }

    /// <summary>
    /// Websocket命令码,枚举只能使用数字
    /// </summary>
    public class WebSocketCommandName
    {
        /// <summary>
        /// 主平台每10秒发1次
        /// </summary>
        public const int HeartBeat = 1;
        /// <summary>
        /// 子教室连接上主教室发送的信音
        /// </summary>
        public const int ReportInfo = 2;
        /// <summary>
        /// 连接状态发生变化
        /// </summary>
        public const int ConnectStatusChanged = 3;
        /// <summary>
        /// 课堂数据
        /// </summary>
        public const int Data = 4;
        /// <summary>
        /// 学生列表
        /// </summary>
        public const int StudentList = 5;
        /// <summary>
        /// 考勤
        /// </summary>
        public const int AttendClass = 6;
        /// <summary>
        /// 学生登录
        /// </summary>
        public const int StudentLogin = 7;
        /// <summary>
        /// 答题器下课提交答案
        /// </summary>
        public const int AdapterAnswerSubmit = 8;
        /// <summary>
        /// 学生提交答案
        /// </summary>
        public const int StudentSubmitAnswer = 9;
        /// <summary>
        /// 当前显示的问题(用作回放问题)
        /// </summary>
        public const int Question = 10;
        /// <summary>
        /// 收到问题后通知平板答题完毕
        /// </summary>
        public const int ConfirmQuestionReceive = 11;
        /// <summary>
        /// 发送答题器问题给答题器
        /// </summary>
        public const int SendAdapterQuestionByFile = 12;

        /// <summary>
        /// 子教室分享文件
        /// </summary>
        public const int SubClassroomShareFile = 20;
        /// <summary>
        /// 文件上传(网络版)
        /// </summary>
        public const int FileUpload = 99;
    }
}
