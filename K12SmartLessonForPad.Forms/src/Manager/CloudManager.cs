/*
 * Relays cloud-classroom events between the event bus, the cloud websocket and the local teacher
 * client. The constructor subscribes one instance to every event type it handles, and each handler
 * returns its event after updating shared static caches or sending messages. The caches are the
 * classroom flags, the remote room list, other classes' students, collected answers and shared
 * files. Most handlers wrap their payload in a PadBasicModel with one of the command numbers below
 * and send it through SendToTeacher. Other handlers queue messages on WebSocketManager for the
 * cloud. The login handler sets the main-classroom flag and the room id, which later handlers
 * read. Incoming file names are resolved against the upload folder and checked with
 * IsInUploadFolder before they are uploaded or decompressed.
 */
using K12AdapterLibrary.Models;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
using K12SmartLessonForPad.Data.Dto.Models.StudentList;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.CloudClassroom;
using K12SmartLessonForPad.Forms.Models.Websocket;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 云课堂消息管理
    /// </summary>
    public class CloudManager : IEventHandler<CloudRoomLogin>, IEventHandler<CloudRoomLogout>,
        IEventHandler<CloudRoomAttendClass>, IEventHandler<CloudRoomDisconnect>,
        IEventHandler<CloudRoomStatusChanged>, IEventHandler<CloudRoomAdapterQuestionSend>,
        IEventHandler<CloudRoomStudentLogin>, IEventHandler<CloudRoomSubmitAnswers>,
        IEventHandler<CloudRoomStudentSubmitAnswer>, IEventHandler<CloudRoomSendToTeacher>,
        IEventHandler<CloudSubRoomFileSendModel>, IEventHandler<CloudRoomRequestSharedFile>
    {
        #region 命令

        /// <summary>
        /// Command numbers placed as the first argument of each PadBasicModel, so every message
        /// sent from this class carries one of them.
        /// </summary>
        public const int Login = 1;
        public const int Logout = 2;
        public const int StatusChanged = 3;
        public const int Disconnect = 4;
        public const int AttentClass = 5;
        public const int StudentList = 6;
        public const int SendAdapterQuestionToClassromm = 7;
        public const int StudentLogin = 9;
        public const int SendAdapterAnswerToClassroom = 10;
        public const int StudentSubmitAnswer = 11;
        public const int SendFileToMainclassroom = 12;
        public const int NotifyShareToMainclassroom = 13;
        public const int RequestResponseShareToMainclassroom = 14;
        public const int CloudRoomActivateStatus = 15;
        public const int CloudRoomActivateInfo = 16;

        #endregion
        /// <summary>
        /// Registers this instance for all twelve event types, so that every later Publish of one
        /// of them reaches the matching EventHandle overload below.
        /// </summary>
        public CloudManager()
        {
            EventBusManager.Instance.Subscribe<CloudRoomLogin>(this);
            EventBusManager.Instance.Subscribe<CloudRoomLogout>(this);
            EventBusManager.Instance.Subscribe<CloudRoomAttendClass>(this);
            EventBusManager.Instance.Subscribe<CloudRoomDisconnect>(this);
            EventBusManager.Instance.Subscribe<CloudRoomStatusChanged>(this);
            EventBusManager.Instance.Subscribe<CloudRoomAdapterQuestionSend>(this);
            EventBusManager.Instance.Subscribe<CloudRoomStudentLogin>(this);
            EventBusManager.Instance.Subscribe<CloudRoomSubmitAnswers>(this);
            EventBusManager.Instance.Subscribe<CloudRoomStudentSubmitAnswer>(this);
            EventBusManager.Instance.Subscribe<CloudRoomSendToTeacher>(this);
            EventBusManager.Instance.Subscribe<CloudSubRoomFileSendModel>(this);
            EventBusManager.Instance.Subscribe<CloudRoomRequestSharedFile>(this);
        }

        /// <summary>
        /// 教师端（本机）进入课堂
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomLogin EventHandle(CloudRoomLogin evt)
        {
            // The classroom role and room id are cached before connecting, because the attend,
            // question and file handlers read them to decide what to forward.
            CacheCloudClassroom.IsMainClassroom = evt.isMain;
            CacheCloudClassroom.CurrentRoomId = evt.roomId;

            //云课堂连接状态
            CacheCloudClassroom.IsConnectCloud = true;

            // Opens the cloud websocket for the joined room. The connection flag above is already
            // true at this point.
            WebSocketManager.Instance.Connect(evt.roomId);

            return evt;
        }
        /// <summary>
        /// 教师端（本机）退出课堂
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomLogout EventHandle(CloudRoomLogout evt)
        {
            WebSocketManager.Instance.Disconnect(true, true, "");

            return evt;
        }
        /// <summary>
        /// 开始上课结果给教师端
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomAttendClass EventHandle(CloudRoomAttendClass evt)
        {
            // Stores the attend state first, because the record check below reads it back from the
            // cache rather than from the event.
            CacheCloudClassroom.IsAttendClass = evt.isAttendClass;

            int roomId = 0;
            // A numeric room id such as "1024" queues an attend message for room 1024. A
            // non-numeric id skips that message, but the rest of the handler still runs.
            if (int.TryParse(evt.roomId, out roomId))
            {
                WebSocketManager.Instance.AddAttentClassMessage(roomId, evt.isAttendClass);
            }

            // Only a sub-classroom, and only when the main classroom is already in class and this
            // event starts class, queues a request for the student list.
            if (!CacheCloudClassroom.IsMainClassroom && WebSocketManager.Instance.IsMainAttendClass && evt.isAttendClass)
            {
                WebSocketManager.Instance.AddStudentListMessage();
            }


            //记录本班上课信息
            if (CacheCloudClassroom.IsAttendClass && CacheCloudClassroom.IsMainClassroom)
            {
                // The main classroom records its own attendance, using the local room id and name
                // with isSelf true. Records for remote rooms are published from the status handler
                // with isSelf false.
                var cloudRoomAttendRecord = new CloudRoomAttendRecord()
                {
                    classRoomID = CacheCloudClassroom.RoomId.ToString(),
                    classRoomName = CacheCloudClassroom.RoomName,
                    schoolName = CacheDataFactory.SchoolName,
                    isSelf = true,
                };

                EventBusManager.Instance.Publish(cloudRoomAttendRecord);
            }

            return evt;
        }
        /// <summary>
        /// 状态改变
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomDisconnect EventHandle(CloudRoomDisconnect evt)
        {
            // Forwards the disconnect event to the teacher unchanged, under command 4.
            var message = new PadBasicModel<CloudRoomDisconnect>(CloudManager.Disconnect, evt);
            this.SendToTeacher(message);

            return evt;
        }
        /// <summary>
        /// 分享的班级标识状态改变
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomStatusChanged EventHandle(CloudRoomStatusChanged evt)
        {
            // The room is looked up before the cache is changed below, so a disconnect is
            // forwarded only for a room that is currently listed.
            var classRoom = CacheDataFactory.RoomInfoList.FirstOrDefault(p => p.key == evt.roomKey);
            // This condition reduces to isConnect or a known room. Every connect is forwarded, and
            // a disconnect of an unlisted room is dropped silently.
            if (evt.isConnect || (!evt.isConnect && classRoom != null))
            {
                var message = new PadBasicModel<CloudRoomStatusChanged>(CloudManager.StatusChanged, evt);
                this.SendToTeacher(message);
            }


            if (evt.isConnect)
            {
                var cloudClassroom = CacheDataFactory.RoomInfoList.FirstOrDefault(p => p.key == evt.roomKey);
                // The first entry with the same key is removed before adding. A reconnect
                // therefore replaces the room's details instead of listing the room twice.
                if (cloudClassroom != null)
                {
                    CacheDataFactory.RoomInfoList.Remove(cloudClassroom);
                }

                CacheDataFactory.RoomInfoList.Add(new RoomInfo(evt.roomKey, evt.className, evt.schoolName, evt.subjectName,evt.roomName));


                //记录分班上课信息
                if (evt.isMain)
                {
                    var cloudRoomAttendRecord = new CloudRoomAttendRecord()
                    {
                        classRoomID = CacheCloudClassroom.CurrentRoomId,
                        classRoomName = evt.roomName,
                        schoolName = evt.schoolName,
                        isSelf = false
                    };

                    EventBusManager.Instance.Publish(cloudRoomAttendRecord);
                }
            }
            else
            {
                // On disconnect, every entry with this key is removed, along with any cached
                // student list of that class.
                CacheDataFactory.RoomInfoList.RemoveAll(p => p.key == evt.roomKey);

                if (CacheDataFactory.OtherClassStudentList.ContainsKey(evt.roomKey))
                {
                    CacheDataFactory.OtherClassStudentList.Remove(evt.roomKey);
                }
            }
            var log = $"{evt.className}的状态发生改变，状态为:{evt.isConnect}";
            LoggerManager.LogInstance.Info(log);
            return evt;
        }
        /// <summary>
        /// 发送习题到远端教室
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomAdapterQuestionSend EventHandle(CloudRoomAdapterQuestionSend evt)
        {
            // Returns without sending when there is no question or when its cmd is 4 or higher.
            // For example, cmd 2 continues and cmd 4 stops here.
            if (evt.SendQuestion == null || (evt.SendQuestion != null && evt.SendQuestion.cmd >= 4))
            {
                return evt;
            }

            // Questions are forwarded to the teacher only by a sub-classroom that is currently in
            // class.
            if (!CacheCloudClassroom.IsMainClassroom && CacheCloudClassroom.IsAttendClass)
            {
                var message = new PadBasicModel<SendQuestion>(CloudManager.SendAdapterQuestionToClassromm, evt.SendQuestion);
                this.SendToTeacher(message);
            }

            return evt;
        }
        /// <summary>
        ///  发送学生登录给教师端
        /// </summary>        
        /// <param name="evt"></param>
        public CloudRoomStudentLogin EventHandle(CloudRoomStudentLogin evt)
        {
            // The teacher is notified first. After that, the cached login flag is updated when
            // both the class key and the student's Kid are found. An unknown student leaves the
            // cache unchanged, but the event below is still published.
            var message = new PadBasicModel<CloudRoomStudentLogin>(CloudManager.StudentLogin, evt);
            this.SendToTeacher(message);

            if (CacheDataFactory.OtherClassStudentList.ContainsKey(evt.key))
            {
                var studentInfo = CacheDataFactory.OtherClassStudentList[evt.key].FirstOrDefault(p => p.Kid == evt.kid);
                if (studentInfo != null)
                {
                    studentInfo.IsLogin = evt.isLogin;
                }
            }

            EventBusManager.Instance.Publish(new OtherClassroomStudentLogin(evt.key, evt.kid, evt.isLogin));

            return evt;
        }
        /// <summary>
        /// 答案保存
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomSubmitAnswers EventHandle(CloudRoomSubmitAnswers evt)
        {
            Console.WriteLine("==发送完整学生答案给教师端");

            // Per-class cached answers take priority. The local answer list is used only when the
            // key is this classroom's own cloud class key; otherwise the list that arrived in the
            // event is sent as it is.
            if (CloudRoomAnswerCache.CloudAnswers.ContainsKey(evt.key))
            {
                evt.list = CloudRoomAnswerCache.CloudAnswers[evt.key];
            }
            else if (evt.key == CacheCloudClassroom.CloudClassroomClassKey)
            {
                evt.list = CloudRoomAnswerCache.Answers;
            }

            var message = new PadBasicModel<CloudRoomSubmitAnswers>(CloudManager.SendAdapterAnswerToClassroom, evt);
            this.SendToTeacher(message);

            return evt;
        }
        /// <summary>
        ///  发送学生提交答案给本班教师端
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomStudentSubmitAnswer EventHandle(CloudRoomStudentSubmitAnswer evt)
        {
            Console.WriteLine("==远端学生提交答案给本班教师端");

            // Decompression and caching run on a background task. The send to the teacher below is
            // started without waiting for that task.
            Task.Factory.StartNew(() =>
            {
                if (evt.studentHandJson != null)
                {
                    string fullName = Path.Combine(K12FilePathConstants.UploadFilePath, 
                        evt.studentHandJson.zipPackageName);
                    // Only an exact ".zip" extension inside the upload folder is unpacked, so
                    // "a.ZIP" or a name that resolves outside the folder is cached with its
                    // original url.
                    if (Path.GetExtension(evt.studentHandJson.zipPackageName) == ".zip" && IsInUploadFolder(fullName))
                    {
                        string directoryName = K12FilePathConstants.GetCloudDecompressFilePath(evt.key);
                        var list = ZipHelper.DecompressFullName(fullName, directoryName);
                        Console.WriteLine("fullName:" + fullName);
                        Console.WriteLine("directoryName:" + directoryName);
                        List<string> urls = new List<string>();
                        // Each extracted file becomes a url under the class key, and the urls are
                        // joined with commas. For example, two extracted images give "url1,url2".
                        list.ForEach(p => urls.Add(K12FilePathConstants.GetCloudClassRoomUploadFileUrlAddress(
                               Path.GetFileName(p), evt.key)));
                        evt.studentHandJson.url = string.Join(",", urls);
                    }

                    // A null studentHandJson never reaches this line, so nothing is cached for it.
                    CloudRoomAnswerCache.AddAnswer(evt.key, evt.studentHandJson);

                }
            });
            var message = new PadBasicModel<CloudRoomStudentSubmitAnswer>(CloudManager.StudentSubmitAnswer, evt);
            this.SendToTeacher(message);

            return evt;
        }
        /// <summary>
        /// 发送数据给教师端
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomSendToTeacher EventHandle(CloudRoomSendToTeacher evt)
        {
            Console.WriteLine("发送云课堂数据给教师端。Cmd:" + evt.cmd);
            // The json text must be a single JSON object, otherwise JObject.Parse throws and
            // nothing is sent. The event's own cmd is used as the command number.
            var message = new PadBasicModel<JObject>(evt.cmd, JObject.Parse(evt.json));
            this.SendToTeacher(message);

            return evt;
        }
        /// <summary>
        /// 文件互传
        /// </summary>
        /// <param name="evt"></param>
        public CloudSubRoomFileSendModel EventHandle(CloudSubRoomFileSendModel evt)
        {
            /**
            1、文件分两次发送，第一次主班级接收，发送到云端；第二次云端接收，发送到分班级
            2、主班级会暂存一份共享文件的信息
            **/

            //文件分两次发送，第一次由分班发送，主班接收
            if (evt.from == 0)
            {
                //发送单个文件
                var fullName = System.IO.Path.Combine(K12FilePathConstants.UploadFilePath, evt.filename);
                // Only an existing file that lies within the upload folder is uploaded. The share
                // message below is queued whether or not the upload took place.
                if (IsInUploadFolder(fullName) && System.IO.File.Exists(fullName))
                {
                    WebSocketUploadFileModel wsFileData = new WebSocketUploadFileModel(WebSocketManager.Instance.CloudFileUpload(fullName));
                    WebSocketManager.Instance.AddFileUploadMessage(wsFileData);
                }
                //发送教室共享
                evt.from = 1;
                // The event's from field is changed to 1 before it is serialized, so the copy that
                // comes back from the cloud is handled by the second branch.
                var cloudSharedMsg = new PadBasicModel<CloudSubRoomFileSendModel>(CloudManager.SendFileToMainclassroom, evt);
                WebSocketManager.Instance.AddShareFileMessage("80", JsonConvert.SerializeObject(cloudSharedMsg));
            }
            //由云端发送通知给主班
            else if (evt.from == 1)
            {
                var msgExt = new CloudRoomNotifyMainclassroomFileShare();
                string fullName = Path.Combine(K12FilePathConstants.UploadFilePath, evt.filename);
                List<string> urls = new List<string>();
                // A zip file is unpacked into the class's folder and yields one url per extracted
                // file. Any other file yields one url built from its bare file name.
                if (Path.GetExtension(evt.filename) == ".zip")
                {
                    // A zip file that resolves outside the upload folder ends the handler without
                    // caching a share or notifying the teacher.
                    if (!IsInUploadFolder(fullName))
                    {
                        return evt;
                    }
                    string directoryName = K12FilePathConstants.GetCloudDecompressFilePath(evt.key);
                    var list = ZipHelper.DecompressFullName(fullName, directoryName);
                    list.ForEach(p => urls.Add(K12FilePathConstants.GetCloudClassRoomUploadFileUrlAddress(
                           Path.GetFileName(p), evt.key)));
                }
                else
                {
                    urls.Add(K12FilePathConstants.GetCloudClassRoomUploadFileUrlAddress(
                           Path.GetFileName(evt.filename), evt.key));
                }

                var classroom = CacheDataFactory.RoomInfoList.FirstOrDefault(p => p.key == evt.key);
                var cloudRoomNotifyMainclassroomFileShase = new CacheCloudSharedFile.ShareInfo();
                if (classroom != null)
                {
                    // The display name is the school and class joined by a space, for example
                    // "North School" and "Class 3" give "North School Class 3". An unlisted room
                    // leaves the name unset.
                    cloudRoomNotifyMainclassroomFileShase.className = classroom.schoolName + " " + classroom.className;
                }
                cloudRoomNotifyMainclassroomFileShase.classKey = evt.key;
                cloudRoomNotifyMainclassroomFileShase.urls = urls;
                // Every received share is appended to the cache, and the cache later feeds the
                // file-request handler. The count sent to the teacher is read after this append.
                CacheCloudSharedFile.List.Add(cloudRoomNotifyMainclassroomFileShase);
                var message = new PadBasicModel<CloudRoomNotifyMainclassroomFileShare>(CloudManager.NotifyShareToMainclassroom, msgExt);
                msgExt.count = CacheCloudSharedFile.SharedCount;
                this.SendToTeacher(message);
            }
            return evt;
        }
        /// <summary>
        /// 教师端文件管理请求返回消息
        /// </summary>
        /// <param name="evt"></param>
        public CloudRoomRequestSharedFile EventHandle(CloudRoomRequestSharedFile evt)
        {
            // Groups the cached shares by class key, keeping the first class name seen for each
            // key. For example, shares A[u1], B[u2], A[u3] become A[u1,u3] and B[u2].
            List<CloudRoomRequestSharedFile> clouds = new List<CloudRoomRequestSharedFile>();
            CacheCloudSharedFile.List.ForEach(p =>
            {
                var cloudRoom=clouds.FirstOrDefault(t=>t.classKey==p.classKey);
                if(cloudRoom!=null)
                {
                    cloudRoom.urls.AddRange(p.urls);
                }
                else
                {
                    var c = new CloudRoomRequestSharedFile();
                    c.classKey = p.classKey;
                    c.className = p.className;
                    c.urls = new List<string>();
                    c.urls.AddRange(p.urls);
                    clouds.Add(c);
                }
            });

            // Reversing each list puts later shares first, so A[u1,u3] is returned as A[u3,u1].
            clouds.ForEach(p => p.urls.Reverse()); //将已收集的文件路径倒序返回

            var msg = new PadBasicModel<List<CloudRoomRequestSharedFile>>(CloudManager.RequestResponseShareToMainclassroom, clouds);
            this.SendToTeacher(msg);
            return evt;
        }

        /// <summary>
        /// 发送消息教师端
        /// </summary>
        /// <typeparam name="T">实体类</typeparam>
        /// <param name="model">实体类消息集</param>
        private void SendToTeacher<T>(T model)
        {
            // The model is serialized to JSON, packed into bytes with the "80" tag, and sent to
            // the teacher session.
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "80"));
        }

        /// <summary>
        /// 判断文件路径是否位于上传目录内
        /// </summary>
        /// <param name="fullName">文件完整路径</param>
        internal static bool IsInUploadFolder(string fullName)
        {
            // An empty or null upload path falls back to the current directory.
            string uploadPath = K12FilePathConstants.UploadFilePath;
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(uploadPath) ? "." : uploadPath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(fullName);
            return target.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
