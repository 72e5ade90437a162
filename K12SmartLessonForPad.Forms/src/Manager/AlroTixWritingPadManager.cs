/*
 * Connects the classroom's handwriting tablets to the lesson: it relays device connect, name and
 * key events, drives tablet modes for rush-answer and question sessions, and serves the exhibition
 * windows. The private constructor subscribes to event-bus commands and device callbacks, then
 * opens the tablet link, so the first access to Instance starts everything. When a student
 * confirms answers, Instance_OnConfirm grades them and may render the handwriting track into an
 * image and a point file, zipped for upload. It then queues the result and resets that tablet.
 * Queued results come back through Manager_onMessageSend and are published on the event bus.
 */
using K12AlroTixWritingPad;
using K12AlroTixWritingPad.Interops;
using WritePadManager = K12AlroTixWritingPad.WritePadManager;
using K12AlroTixWritingPad.Models;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Constants;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.QuestionModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.FrmPage.WritingPad;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.WritingPad;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using SuperSocket.Common;
using QuestionModel = K12SmartLessonForPad.Data.Dto.Models.WritePadModels.QuestionModel;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 汉王手写板管理、逻辑处理类
    /// </summary>
    public class AlroTixWritingPadManager : BasePageManager, IEventHandler<WritingPadExhibitionModel>,
        IEventHandler<WritingPadRushStatusModel>,
        IEventHandler<WritingPadTrackExhibitionModel>,
        IEventHandler<WritingPadTrackExhibitionControlModel>,
        IEventHandler<WritingPadEndExhibitionModel>,
        IEventHandler<WritePadStartQuestionEventModel>,
        IEventHandler<WritePadEndQuestionEventModel>,
        IEventHandler<DevInfoLoggerDataModel>

    {
        /// <summary>
        /// Buffers one StudentHandJsonInfo per confirmed answer; Instance_OnConfirm adds items, and
        /// the queue delivers them to Manager_onMessageSend.
        /// </summary>
        private MessageQueueManager<StudentHandJsonInfo> _queue;

        /// <summary>
        /// 手写板容器窗体
        /// </summary>
        private FrmWritePadContainer _writePadContainer;

        /// <summary>
        /// 手写板演示窗体
        /// </summary>
        private FrmWritePadExhibition _writePadExhibition;

        /// <summary>
        /// Set by the rush-status handler; Instance_OnDevKeyPress ignores key presses while it is
        /// false.
        /// </summary>
        private bool isRushStart;

        /// <summary>
        /// 实际画板最大尺寸
        /// </summary>
        private int _maxX;

        private int _maxY;

        #region 单例模式

        /// <summary>
        /// Runs once, from the first access to Instance, and wires every inbound path: bus
        /// commands, the answer queue, device callbacks and question confirmation.
        /// </summary>
        private AlroTixWritingPadManager()
        {
            EventBusManager.Instance.Subscribe<WritingPadExhibitionModel>(this);
            EventBusManager.Instance.Subscribe<WritingPadRushStatusModel>(this);
            EventBusManager.Instance.Subscribe<WritingPadTrackExhibitionModel>(this);
            EventBusManager.Instance.Subscribe<WritingPadTrackExhibitionControlModel>(this);
            EventBusManager.Instance.Subscribe<WritingPadEndExhibitionModel>(this);
            EventBusManager.Instance.Subscribe<WritePadStartQuestionEventModel>(this);
            EventBusManager.Instance.Subscribe<WritePadEndQuestionEventModel>(this);
            EventBusManager.Instance.Subscribe<DevInfoLoggerDataModel>(this);

            // The queue is created and its send handler attached before any answer can be
            // confirmed, so Instance_OnConfirm always has a queue to add to.
            _queue = new MessageQueueManager<StudentHandJsonInfo>("41");
            _queue.onMessageSend += Manager_onMessageSend;

            // Device callbacks are attached before Open below, so events raised once the tablet
            // link opens reach these handlers.
            WritePadManager.Instance.OnDevName += Instance_OnDevName;
            WritePadManager.Instance.OnDevOnlineStatusChanged += Instance_OnDevOnlineStatusChanged;
            QuestionManager.Instance.OnConfirm += Instance_OnConfirm;
            WritePadManager.Instance.Open(6000);
        }

        private static AlroTixWritingPadManager _instance;

        /// <summary>
        /// Creates the manager lazily on first read, which also subscribes it to the bus and opens
        /// the tablet link; later reads return the same object.
        /// </summary>
        public static AlroTixWritingPadManager Instance
        {
            get
            {
                if (_instance==null)
                {
                    _instance=new AlroTixWritingPadManager();
                }
                return _instance;
            }
        }

        #region 接收设备信息
        /// <summary>
        /// 获取到设备名称回调
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnDevName(K12AlroTixWritingPad.Models.DevNameDataModel obj)
        {
            // Matches the tablet to a student by comparing the student's Wacom_SN with the device
            // uid; tablets of unknown students are left unchanged.
            StudentInfo student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == obj.uid);
            if (student == null)
            {
                return;
            }
            // SetName needs the device's mac, which is only known from a session registered by the
            // online-status handler, so a device without a session is skipped.
            DevInfoModel session = K12AlroTixWritingPadSessionFactory.GetSession(obj.uid);
            if (session == null)
            {
                return;
            }
            // Renames the tablet only when its reported name differs from the student's name, so a
            // tablet already showing that name gets no command.
            if (obj.name != student.Name)
            {
                WritePadManager.Instance.SetName(session.mac, student.Name);
            }

        }
        #endregion
        /// <summary>
        /// 设备在线离线监听事件
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnDevOnlineStatusChanged(DevInfoModel obj)
        {
            // The session table is updated before the student lookup, so even tablets with no
            // matching student are tracked by uid and can be found later by GetSession.
            if (obj.isConnected)
            {
                K12AlroTixWritingPadSessionFactory.AddSession(obj);
            }
            else
            {
                K12AlroTixWritingPadSessionFactory.RemoveSession(obj.uid);
            }
            // Status changes are reported only for tablets bound to a student through Wacom_SN.
            StudentInfo student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == obj.uid);
            if (student == null)
            {
                return;
            }
            // The change is announced locally on the bus and also sent to the teacher machine with
            // the same kid and connection flag.
            EventBusManager.Instance.Publish(new DeviceOnOfflineStatusChanged(student.Kid, obj.isConnected, "S"));
            SendOnlineStatusToTeacher(student.Kid, obj.isConnected);

        }



        /// <summary>
        /// 抢答/答题确认后触发的事件
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnConfirm(StudentQuestionModel obj)
        {
           // StudentQuestionModel转StudentHandJsonInfo
            StudentHandJsonInfo info = new StudentHandJsonInfo();
            // Builds one answer entry per source question; GetAnswer looks up the student's option
            // by the question's sNumber as a string.
            info.kid = obj.Kid;

            //收集答案，推送到任务队列，线程里推送到教师机
            for (int i = 0; i < obj.SourceQuestions.Count(); i++)
            {
                QuestionModel question = obj.SourceQuestions[i];
                string pad_option = obj.GetAnswer(question.sNumber.ToString());
                HandAnswerJsonInfo jsonInfo = new HandAnswerJsonInfo();
                jsonInfo.uuid = question.uuid;
                jsonInfo.option = pad_option;
                // For any classType other than 6 the option is graded by CheckAnswer (0, 1 or 2);
                // for classType 6 every answer is marked 1.
                if (obj.DistributeQuestionModel.classType != 6)
                {
                    jsonInfo.right = CheckAnswer(question, pad_option);
                }
                else
                {
                    jsonInfo.right = 1;
                }
                info.answer.Add(jsonInfo);
            }

            //轨迹文件
            var finds = obj.Questions.FirstOrDefault(p => p.type == "3" || p.type == "4");
            // Files are produced only when at least one question has type "3" or "4", which are
            // the types CheckAnswer leaves ungraded with 2.
            if (finds != null)
            {
                // Each student works in a folder named by kid under the upload path; DrawPoints
                // and PointToJson build the same folder path, so it must exist before they run.
                string savePath = Path.Combine(K12FilePathConstants.UploadFilePath, obj.Kid);
                #region 保存文件
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }
             
                // One millisecond timestamp names both the .jpg and the .point file, which pairs
                // the image with its points in the zip.
                string fileName = DateTime.Now.ToString("yyyyMMddHHmmssfff");
                string pngResultname = DrawPoints(fileName, obj);
                string pointResultname = PointToJson(fileName, obj);
                // The zip is built only if both files were written; if either failed its method
                // returned an empty string and the answer is sent with no package or url.
                if (!string.IsNullOrWhiteSpace(pngResultname) && !string.IsNullOrWhiteSpace(pointResultname))
                {
                    // ZipFile returns just the zip's file name, which is stored on the answer and
                    // also used to derive its download url.
                    info.zipPackageName = ZipFile(obj.Kid, savePath);
                    info.url = K12FilePathConstants.GetFileUrlAddress(info.zipPackageName, FileNames.StudentCommonFiles);
                }
                // The per-student folder is deleted after zipping; the zip is written one level up
                // in the upload path, so it survives this deletion.
                ClearDirectory(savePath); 
                #endregion
            }
            // The answer is queued rather than published directly; the queue delivers it later
            // through Manager_onMessageSend.
            _queue.AddItem(info);


            #region 发送确认答题答案

            // Acknowledges the answer on the student's tablet by mac and returns that tablet alone
            // to Init mode.
            WritePadManager.Instance.ReponseAnswer(obj.StrMac);
            WritePadManager.Instance.SetDeviceMode(enumTabletMode.Init, obj.StrMac);
            #endregion
        }


        #region 抢答

        /// <summary>
        /// 抢答时输入键盘事件
        /// </summary>
        /// <param name="obj"></param>
        private void Instance_OnDevKeyPress(DevKeyDataModel obj)
        {
            // This handler is only attached while a rush is running, and the flag also stops late
            // key events after the rush ends.
            if (!isRushStart)
            {
                return;
            }
            // Only the Confirm key claims a rush; any other key is ignored.
            if (obj.keyType != KeyConstants.Confirm)
            {
                return;
            }
            // The tablet gets its acknowledgement only when a session exists, but the rush claim
            // below is published for every Confirm press, keyed by uid.
            DevInfoModel session = K12AlroTixWritingPadSessionFactory.GetSession(obj.uid);
            if (session != null)
            {
                WritePadManager.Instance.ReponseAnswer(session.mac);
            }
            //发送抢答命令
            EventBusManager.Instance.Publish(new WritingPadRushAnswerModel() { uid = obj.uid });
        }

        #endregion



        #endregion

        #region 实现IEventHandler接口

        #region 手写板演示指令

        /// <summary>
        /// 处理手写板演示指令
        /// </summary>
        /// <param name="evt"></param>
        public WritingPadExhibitionModel EventHandle(WritingPadExhibitionModel evt)
        {
            // Serializes window commands on this manager; the window work itself runs through
            // _mainContext.Invoke.
            lock (this)
            {
                try
                {
                    LoggerManager.LogInstance.Info("手写板演示:" + evt.flag);
                    // Flag 0 closes the container window, flag 1 replaces it with a new one for
                    // evt.kids, and any other flag does nothing.
                    if (evt.flag == 0)
                    {
                        _mainContext.Invoke(new Action(() =>
                        {
                            if (_writePadContainer != null)
                            {
                                _writePadContainer.Close();
                                _writePadContainer = null;
                            }
                        }));
                    }
                    else if (evt.flag == 1)
                    {
                        // An existing container is closed before a new one is created, so at most
                        // one container window is open at a time.
                        _mainContext.Invoke(new Action(() =>
                        {
                            if (_writePadContainer != null)
                            {
                                _writePadContainer.Close();
                                _writePadContainer = null;
                            }
                            _writePadContainer = new FrmWritePadContainer(evt.kids);
                            _writePadContainer.Show();
                            _writePadContainer.Activate();
                        }));
                    }
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }
            return evt;
        }

        #endregion

        #region 发起抢答


        /// <summary>
        /// Starting a rush puts all tablets in Rush mode with a single-choice prompt; stopping
        /// returns them to Init mode and stops serial responses.
        /// </summary>
        public WritingPadRushStatusModel EventHandle(WritingPadRushStatusModel evt)
        {
            isRushStart = evt.isStart;
            if (evt.isStart)
            {
                // The key handler is removed before being added, so repeated start events still
                // leave exactly one subscription and each key press is handled once.
                WritePadManager.Instance.OnDevKeyPress -= Instance_OnDevKeyPress;
                WritePadManager.Instance.OnDevKeyPress += Instance_OnDevKeyPress;
                WritePadManager.Instance.SetDeviceMode(enumTabletMode.Rush);
                WritePadManager.Instance.SetAnsnwerTypeByte(enumAnsType.SingleChoice, 1);
                WritePadManager.Instance.SetDisplayInfoByte("按“确认”键抢答");
            }
            else
            {
                // Removing the key handler here means key presses after the rush no longer reach
                // Instance_OnDevKeyPress.
                WritePadManager.Instance.OnDevKeyPress -= Instance_OnDevKeyPress;
                WritePadManager.Instance.SetDeviceMode(enumTabletMode.Init);
                WritePadManager.Instance.SetAnsnwerTypeByte(enumAnsType.Undefine, 1);
                WritePadManager.Instance.SetAnswerStatus(enumAnsStatus.StopSerialResponse);
                WritePadManager.Instance.SetMultiCommonAnswerStateByte(K12AlroTixWritingPad.Interops.enumAnsStatus.StopSerialResponse);
            }
            return evt;
        }

        #endregion

        #region 轨迹演示

        /// <summary>
        /// 轨迹演示
        /// </summary>
        /// <param name="evt"></param>
        public WritingPadTrackExhibitionModel EventHandle(WritingPadTrackExhibitionModel evt)
        {
            // isStart true shows a track; false closes the exhibition window.
            if (evt.isStart)
            {
                // A new window is created when none exists or the previous one was disposed, for
                // example closed by the user; otherwise the open window loads the new track.
                if (_writePadExhibition == null || _writePadExhibition.IsDisposed)
                {
                    _mainContext.Invoke(new Action(() =>
                    {
                        _writePadExhibition = new FrmWritePadExhibition();
                        _writePadExhibition.Show();
                        _writePadExhibition.Activate();
                        _writePadExhibition.LoadTrack(evt.fileName);
                    }));
                }
                else
                {
                    _writePadExhibition.LoadTrack(evt.fileName);
                }
            }
            else
            {
                // Closing clears the field, so the next start creates a fresh window.
                _mainContext.Invoke(new Action(() =>
                {
                    if (_writePadExhibition != null)
                    {
                        _writePadExhibition.Close();
                        _writePadExhibition = null;
                    }
                }));
            }
            return evt;
        }


        #endregion

        #region 演示控制

        /// <summary>
        /// Control commands are forwarded only while an exhibition window exists; without one they
        /// are dropped.
        /// </summary>
        public WritingPadTrackExhibitionControlModel EventHandle(WritingPadTrackExhibitionControlModel evt)
        {
            if (_writePadExhibition != null)
            {
                _writePadExhibition.SetControl(evt);
            }
            return evt;
        }

        #endregion

        #region 结束演示

        public WritingPadEndExhibitionModel EventHandle(WritingPadEndExhibitionModel evt)
        {
            Console.WriteLine("演示已经停止");
                // Tells the teacher machine that the exhibition has stopped, using a PadBasicModel
                // with cmd set to 4.
                PadBasicModel model = new PadBasicModel() { cmd = 4 };
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "65"));


            return evt;
        }

        #endregion

        #region 发起答题
        /// <summary>
        /// 发起单题练习
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public WritePadStartQuestionEventModel EventHandle(WritePadStartQuestionEventModel evt)
        {
            // QuestionManager holds the questions and later raises OnConfirm with each student's
            // answers, which Instance_OnConfirm then handles; the tablets switch to Question mode
            // only after the questions are set.
            QuestionManager.Instance.SetQuestion(evt.DistributeQuestion, evt.Questions);
            WritePadManager.Instance.SetDeviceMode(enumTabletMode.Question);
            return evt;
        }
        #endregion

        #region 结束答题
        /// <summary>
        /// 答题结束
        /// </summary>
        /// <returns></returns>
        public WritePadEndQuestionEventModel EventHandle(WritePadEndQuestionEventModel evt)
        {
            // Stops answer responses on the tablets and returns them to Init mode, then clears the
            // question so no later confirm refers to it.
            WritePadManager.Instance.SetAnswerStatus(enumAnsStatus.StopSerialResponse);
            WritePadManager.Instance.SetDeviceMode(enumTabletMode.Init);
            WritePadManager.Instance.SetMultiCommonAnswerStateByte(enumAnsStatus.StopSerialResponse);
            QuestionManager.Instance.ClearQuestion();
            return evt;
        }
        #endregion


        /// <summary>
        /// 发送日志内容
        /// </summary>
        /// <param name="evt"></param>
        /// <returns></returns>
        public DevInfoLoggerDataModel EventHandle(DevInfoLoggerDataModel evt)
        {
            // Writes device log text raised on the bus to the application log.
            LoggerManager.LogInstance.Info(evt.Info);
            return evt;
        }


        #endregion

        #region 辅助方法

        #region 最后一题答案判断（0，错，1对  2手写不判断）

        /// <summary>
        /// 判断最后一题答案是否正确（0，错，1对  2手写不判断）
        /// </summary>
        /// <param name="question"></param>
        /// <param name="answer"></param>
        /// <returns></returns>
        private int CheckAnswer(QuestionModel question, string answer)
        {
            // Any exception during grading is logged and counted as wrong (0).
            try
            {
                //判断当前题目是否选择题，如果是选择题，并且不是多选则判断结果是否正确
                if (question.type == "1" && !question.IsMultiChoice)
                {
                    // Single choice is graded by exact string equality, for example "B" against
                    // "B" gives 1 and "b" gives 0.
                    return answer == question.answer ? 1 : 0;
                }
                //如果是多选题，则先判断是否有正确答案，如果没有默认所有答案正确，如果有正确答案则判断答案是否包含所有正确答案
                if (question.type == "1" && question.IsMultiChoice)
                {
                    // A multiple-choice question with a blank key counts every answer as right.
                    if (string.IsNullOrWhiteSpace(question.answer))
                    {
                        return 1;
                    }
                    // Both answers are sorted by character, so order does not matter: key "AC" and
                    // answer "CA" both become A,C and give 1; key "ABC" and answer "AB" differ in
                    // length and give 0. A null answer throws here and is caught as 0.
                    char[] rightAnswer = question.answer.ToArray().OrderBy(p => p).ToArray();
                    char[] myAnswer = answer.ToArray().OrderBy(p => p).ToArray();
                    if (rightAnswer.Count() != myAnswer.Count())
                    {
                        return 0;
                    }
                    for (int i = 0; i < rightAnswer.Count(); i++)
                    {
                        if (rightAnswer[i] != myAnswer[i])
                        {
                            return 0;
                        }
                    }
                    return 1;
                }
                //如果是判断题，则判断输入的答案跟题目答案是否一致
                if (question.type == "2")
                {
                    // True/false questions use the same exact comparison as single choice.
                    return answer == question.answer ? 1 : 0;
                }
                //如果是轨迹题和笔算题，那么就提交轨迹文件和PNG给服务器，由服务器来判断
                if (question.type == "3" || question.type == "4")
                {
                    // Types "3" and "4" return 2 so the server grades them from the uploaded track
                    // files.
                    return 2;
                }
                // Any other question type is graded 0.
                return 0;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                return 0;
            }
        }

        #endregion

        #region 触发学生在线离线状态变化
        /// <summary>
        /// 触发学生在线离线状态变化
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="isConnected"></param>
        public void SendOnlineStatusToTeacher(string kid, bool isConnected)
        {
            // The anonymous object serializes with the property names kid, IsScreenLock and
            // isConnected, and also carries the current screen-lock state.
            var model = new { kid, CacheStatus.IsScreenLock, isConnected };
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "01"));


        }
        #endregion

        #region 难度算题答案队列触发事件
        /// <summary>
        /// Called by the queue for each delivered answer; publishing it on the bus passes it on to
        /// whichever handler sends answers onward.
        /// </summary>
        private void Manager_onMessageSend(StudentHandJsonInfo obj)
        {
            EventBusManager.Instance.Publish(obj);
        }
        #endregion



        /// <summary>
        /// 绘制坐标
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private string DrawPoints(string fileName, StudentQuestionModel model)
        {
            try
            {
                // Renders at one tenth of the device resolution: a 20000 by 15000 pad gives a 2000
                // by 1500 image, and a sample at (12345, 678) lands at (1234, 67).
                double partitionNum = 0.1;
                // The bitmap size comes from the device's maxX and maxY, so the track coordinates
                // are assumed to lie in that range.
                using (Bitmap bmp = new Bitmap((int)(model.DevInfo.maxX * partitionNum), (int)(model.DevInfo.maxY * partitionNum)))
                {
                    // The background is filled white first, and strokes are drawn over it with the
                    // shared black pen of width 3.
                    Graphics g = Graphics.FromImage(bmp);
                    g.SmoothingMode = SmoothingMode.HighQuality;
                    g.FillRectangle(Brushes.White, 0, 0, bmp.Width, bmp.Height);
                    for (int i = 0; i < model.Tracks.Count; i++)
                    {
                        DrawDataModel currPoint = model.Tracks[i];
                        Point point = new Point((int)(currPoint.x * partitionNum), (int)(currPoint.y * partitionNum));
                        // A zero-pressure sample marks pen-up; lastPoint is reset to (0,0), which
                        // means no previous point.
                        if (currPoint.pressure == 0)
                        {
                            lastPoint = new Point(0, 0);
                        }
                        else
                        {
                            // The first pressed point after a pen-up only becomes the starting
                            // point; each later pressed point draws a line from the previous one.
                            // Samples at pressures 5, 5, 0, 7, 7 give one line, then a break, then
                            // a second line.
                            if (lastPoint.X == 0 && lastPoint.Y == 0)
                            {
                                lastPoint = point;
                            }
                            else
                            {
                                g.DrawLine(curPen, lastPoint.X, lastPoint.Y, point.X, point.Y);
                                lastPoint = point;
                            }
                        }
                    }
                    // The image is saved into the per-student folder that Instance_OnConfirm
                    // created, and the full path is returned; on failure the error is logged and
                    // an empty string returned.
                    string savePath = Path.Combine(K12FilePathConstants.UploadFilePath, model.Kid, fileName + ".jpg");
                    bmp.Save(savePath, System.Drawing.Imaging.ImageFormat.Jpeg);
                    return savePath;
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("===手写板生成图片失败===");
                LoggerManager.LogInstance.Error(ex);
                return string.Empty;
            }
        }

        /// <summary>
        /// 绘制坐标
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private string PointToJson(string fileName, StudentQuestionModel model)
        {
            try
            {
                // Saves the track as JSON: width and height from the device, and a list of strokes
                // in raw device coordinates, unscaled.
                TrackJsonModel trackJson = new TrackJsonModel();
                trackJson.width = model.DevInfo.maxX;
                trackJson.height = model.DevInfo.maxY;
                List<TrackListPointsModel> points = new List<TrackListPointsModel>();
                TrackListPointsModel item = new TrackListPointsModel();
                for (int i = 0; i < model.Tracks.Count; i++)
                {
                    DrawDataModel currPoint = model.Tracks[i];
                    // Pressed samples are appended to the current stroke.
                    if (currPoint.pressure != 0)
                    {
                        item.p.Add(new TrackPointModel(currPoint.x, currPoint.y));
                    }
                    else
                    {
                        // A zero-pressure sample closes the current stroke only if it has points,
                        // so repeated pen-up samples do not add empty strokes. Pressures 5, 5, 0,
                        // 0, 7, 0 give two strokes of two and one points.
                        if (currPoint.pressure == 0 && item.p.Count > 0)
                        {
                            points.Add(item);
                            item = new TrackListPointsModel();
                        }
                    }
                }
                trackJson.points = points;
                string json = JsonConvert.SerializeObject(trackJson);
                // Written next to the image under the same timestamp with a .point extension; the
                // full path is returned, or an empty string if writing fails.
                string savePath = Path.Combine(K12FilePathConstants.UploadFilePath, model.Kid, fileName + ".point");
                File.WriteAllText(savePath, json);
                return savePath;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("===手写板生成点失败===");
                LoggerManager.LogInstance.Error(ex);
                return string.Empty;
            }
        }
        /// <summary>
        /// 上一个坐标
        /// </summary>
        private Point lastPoint = new Point(0, 0);
        /// <summary>
        /// 当前绘图的画笔
        /// </summary>
        private Pen curPen = new Pen(Brushes.Black, 3); 

        /// <summary>
        /// 清空文件夹
        /// </summary>
        /// <param name="dir"></param>
        private void ClearDirectory(string dir)
        {
            // Deletes the folder with all its contents; errors are logged and not rethrown, so a
            // failed cleanup does not stop the answer from being queued.
            try
            {
                if (Directory.Exists(dir))
                {
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 压缩图片和点
        /// </summary>
        /// <param name="kid"></param>
        /// <param name="directory"></param>
        /// <returns></returns>
        private string ZipFile(string kid, string directory)
        {
            try
            {
                #region 压缩文件
                //压缩文件名
                string zipAddress = DateTime.Now.ToString("MMddHHmmssfff") + "_" + kid + ".zip";
                // The zip is placed in the upload folder itself, outside the per-student folder
                // that is deleted afterwards; its name is built from a month-to-millisecond
                // timestamp plus the kid.
                string zipFilePath = Path.Combine(K12FilePathConstants.UploadFilePath, zipAddress);
                ZipHelper.ZipFile(directory, zipFilePath);
                // Only the file name is returned, which the caller turns into the download url; an
                // empty string signals failure.
                return zipAddress;
                #endregion
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("===手写板生成压缩文件失败===");
                LoggerManager.LogInstance.Error(ex);
                return string.Empty;
            }
        }

        #endregion
    }
}
