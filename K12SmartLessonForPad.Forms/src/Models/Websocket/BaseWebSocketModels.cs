/*
 * Payload shapes for the websocket. They cover a class key with a message, question dispatch
 * details, an uploaded file name, attendance state, connection info, a student list, a student
 * login and an answer submit. None of them implement IEventData. A few constructors derive values:
 * WebSocketUploadFileModel strips the directory from a path, and WebSocketSubmitAdapterAnswer
 * reads the classroom key from CacheCloudClassroom.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Models.Websocket
{
    /// <summary>
    /// 发送一个空消息给平台
    /// </summary>
    public class WebSocketEmptyModel
    {
    }
    /// <summary>
    /// Websocket  下发问题 用作平台关闭试卷
    /// </summary>
    public class WebSocketQuestion
    {
        /// <param name="attachFileName">问题附件文件名 不带扩展名</param>
        public WebSocketQuestion(string key, string message, bool isStartQuestion,string attachFileName)
        {
            Key = key;
            Message = message;
            IsStartQuestion = isStartQuestion;
            AttachFileName = attachFileName;
            // This form never sets QuestionFileName, so it stays null while IsQuestionInFile is
            // false.
            IsQuestionInFile = false;
        }

        public WebSocketQuestion(string key, string message, bool isStartQuestion, string attachFileName, string questionFileName)
        {
            Key = key;
            Message = message;
            IsStartQuestion = isStartQuestion;
            AttachFileName = attachFileName;
            QuestionFileName = questionFileName;
            // This is the only constructor that sets QuestionFileName. IsQuestionInFile is true
            // here, so the flag shows which constructor built the object unless its public setter
            // changes it.
            IsQuestionInFile = true;
        }

        /// <summary>
        /// 班级唯一标识
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 要转换Json的实体对象
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 是否是下发问题 答题时为true 当关闭问题时为false
        /// </summary>
        public bool IsStartQuestion { get; set; }

        /// <summary>
        /// 附件名称 不带文件后缀 如果是答题的时候 会自动加文件后缀
        /// </summary>
        public string AttachFileName { get; set; }

        /// <summary>
        /// 用来判断要下发的问题在文件夹中
        /// </summary>
        public bool IsQuestionInFile { get; set; }

        /// <summary>
        /// 下发的试卷名称
        /// </summary>
        public string QuestionFileName { get; set; }

    }

    /// <summary>
    /// 本地上传时提交平台的
    /// </summary>
    public class WebSocketUploadFileModel
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public WebSocketUploadFileModel(string fullName)
        {
            // Keeps only the last path segment: "C:\docs\a.pptx" gives "a.pptx". A path ending in
            // a separator gives an empty string, and null gives null.
            FileName = System.IO.Path.GetFileName(fullName);
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }
    }

    /// <summary>
    /// 是否开始上课
    /// </summary>
    public class WebSocketAttend
    {
        /// <summary>
        /// An int here, unlike the string roomId of CloudRoomAttendClass.
        /// </summary>
        public int roomId { get; set; }

        public bool isAttendClass { get; set; }
    }

    public class WebSocketDataModel
    {
        /// <summary>
        /// 初始化
        /// </summary>
        public WebSocketDataModel(string key, string message)
        {
            Key = key;
            Message = message;
        }

        /// <summary>
        /// 班级唯一标识
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// 要下发的字符串
        /// </summary>
        public string Message { get; set; }
    }


    /// <summary>
    /// websocket
    /// </summary>
    public class WebSocketInfo
    {
        public string classId { get; set; }
        public string subject { get; set; }
        public string teacherId { get; set; }
        public string regionId { get; set; }
        public string schoolId { get; set; }
        public string schoolName { get; set; }
        public string className { get; set; }
        public bool isMain { get; set; }
        public int deviceMode { get; set; }
        public int roomId { get; set; }
        public string roomName { get; set; }
        public string teacherName { get; set; }
    }

    public class WebSocketStudentListModel
    {
        /// <summary>
        /// Sets the three ids only; list stays null until assigned. Unlike CloudRoomStudentList, no
        /// combined key is derived.
        /// </summary>
        public WebSocketStudentListModel(string region_id, string school_id, string class_id)
        {
            this.region_id = region_id;
            this.school_id = school_id;
            this.class_id = class_id;
        }

        public string region_id { get; set; }

        public string school_id { get; set; }

        public string class_id { get; set; }

        public List<StudentInfo> list { get; set; }
    }

    /// <summary>
    /// WEBSOCKET
    /// </summary>
    public class WebSocketStudentLogin
    {
        /// <summary>
        /// 教室唯一标识
        /// </summary>
        public string key { get; set; }
        /// <summary>
        /// 学生唯一标识
        /// </summary>
        public string kid { get; set; }
        /// <summary>
        /// 是否成功登录
        /// </summary>
        public bool isLogin { get; set; }
    }

    /// <summary>
    /// 答题器问题
    /// </summary>
    public class WebSocketSubmitAdapterAnswer
    {
        public WebSocketSubmitAdapterAnswer()
        {
            // Reads the cached classroom key once, at construction; a later change to the cache is
            // not reflected.
            key = K12SmartLessonForPad.Data.Dto.DataCache.CacheCloudClassroom.CloudClassroomClassKey;
        }
        /// <summary>
        /// 教室唯一标识
        /// </summary>
        public string key { get; set; }
    }
}
