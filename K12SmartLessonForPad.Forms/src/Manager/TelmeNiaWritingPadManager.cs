/*
 * Connects the writing-pad hardware, the application's event bus and the teacher connection during
 * pad-based lessons. A single lazily created instance subscribes in its constructor to seven bus
 * event types and to device and answer-confirm callbacks, then asks the pad manager to connect.
 * Device info and online changes keep a per-mac session table and report each bound student's
 * online state both on the bus and to the teacher. When a student confirms answers, each one is
 * scored locally, and handwritten questions have their strokes rendered to a thumbnail and a point
 * file, which are then zipped. The result is queued, and the queue's send callback republishes it
 * on the bus, while the other bus events open, close and drive the demo and track-playback windows
 * on the main UI context.
 */
using K12TelmeNiaWritingPad;
using K12TelmeNiaWritingPad.Models;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto;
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
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using QuestionModel = K12SmartLessonForPad.Data.Dto.Models.WritePadModels.QuestionModel;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// Only the OnKeyPress handler is ever detached here; the bus subscriptions and the device and
    /// confirm handlers made in the constructor stay attached for as long as the instance lives.
    /// </summary>
    public class TelmeNiaWritingPadManager : BasePageManager,
        IEventHandler<WritingPadExhibitionModel>,
        IEventHandler<WritingPadRushStatusModel>,
        IEventHandler<WritingPadTrackExhibitionModel>,
        IEventHandler<WritingPadTrackExhibitionControlModel>,
        IEventHandler<WritingPadEndExhibitionModel>,
        IEventHandler<WritePadStartQuestionEventModel>,
        IEventHandler<WritePadEndQuestionEventModel>
    {
        //投递抢答结果的队列
        private MessageQueueManager<StudentHandJsonInfo> _queue;
        //书写板演示窗口
        private FrmWritePadContainer _writePadContainer;
        //书写板轨迹窗口
        private FrmWritePadExhibition _writePadExhibition;

        /// <summary>
        /// Set from WritingPadRushStatusModel.isStart; Instance_OnDevKeyPress ignores every key
        /// press while it is false.
        /// </summary>
        private bool isRushStart;
        /// <summary>
        /// Target passed to SendQuestion and EndQuestion by the rush and end-question handlers, as
        /// opposed to the single student mac used in Instance_OnConfirm.
        /// </summary>
        private string allMacAddress = "00-00-00-00-00-00";
        private int _maxX;
        private int _maxY;

        //单例模式
        private static TelmeNiaWritingPadManager _instance;

        //最后一个点
        private Point lastPoint = new Point(0, 0);
        //画笔
        private Pen curPen = new Pen(Brushes.Black, 3);

        /// <summary>
        /// Private so that construction happens only through Instance; every handler is attached
        /// before ConnectAP runs, so device callbacks raised by connecting are already handled.
        /// </summary>
        private TelmeNiaWritingPadManager()
        {
            EventBusManager.Instance.Subscribe<WritingPadExhibitionModel>(this);
            EventBusManager.Instance.Subscribe<WritingPadRushStatusModel>(this);
            EventBusManager.Instance.Subscribe<WritingPadTrackExhibitionModel>(this);
            EventBusManager.Instance.Subscribe<WritingPadTrackExhibitionControlModel>(this);
            EventBusManager.Instance.Subscribe<WritingPadEndExhibitionModel>(this);
            EventBusManager.Instance.Subscribe<WritePadStartQuestionEventModel>(this);
            EventBusManager.Instance.Subscribe<WritePadEndQuestionEventModel>(this);
            // Results added in Instance_OnConfirm leave through onMessageSend, which republishes
            // them on the event bus.
            _queue = new MessageQueueManager<StudentHandJsonInfo>("41");
            _queue.onMessageSend += Manager_onMessageSend;

            WritePadManager.Instance.OnDeviceInfo += Instance_OnDeviceInfo;
            WritePadManager.Instance.OnDeviceOnlineStatusChanged += Instance_OnDevOnlineStatusChanged;
            QuestionManager.Instance.OnConfirm += Instance_OnConfirm;

            // Kept last so the device and confirm handlers above are in place when the connection
            // starts.
            WritePadManager.Instance.ConnectAP();
        }

        public static TelmeNiaWritingPadManager Instance
        {
            get
            {
                // First access creates the instance and so also runs all constructor subscriptions
                // and the ConnectAP call.
                if (_instance == null)
                {
                    _instance = new TelmeNiaWritingPadManager();
                }
                return _instance;
            }
        }

        #region 板卡连接情况

        private void Instance_OnDeviceInfo(TelmeNiaDeviceInfo obj)
        {
            // A session is added only for a mac not yet known, so repeated info for the same pad
            // keeps the existing session.
            if (K12TelmeNiaWritingPadSessionFactory.GetSession(obj.mac) == null)
            {
                K12TelmeNiaWritingPadSessionFactory.AddSession(obj);
            }

            // Pads are matched to students by Wacom_SN; a pad bound to no student still gets its
            // session but produces no status report.
            var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == obj.mac);
            if (student == null) return;
            // Online state goes both to local listeners on the bus and to the teacher, so both
            // views stay in step.
            EventBusManager.Instance.Publish(new DeviceOnOfflineStatusChanged(student.Kid, true, "S"));
            SendOnlineStatusToTeacher(student.Kid, true);
        }

        private void Instance_OnDevOnlineStatusChanged(TelmeNiaDeviceOnlineStatusModel obj)
        {
            // Status changes for this mac are dropped entirely, with no session or student update.
            if (obj.mac == "FF-FF-FF-FF-FF-FF")
                return;
            if (obj.isOnline)
            {
                // Going online only requests device info; the session and the online report come
                // later, when Instance_OnDeviceInfo receives the reply.
                WritePadManager.Instance.GetDeviceInfo(obj.mac);
            }
            else
            {
                // Going offline drops the session, then reports offline for the bound student, if
                // any.
                K12AlroTixWritingPadSessionFactory.RemoveSession(obj.mac);

                var student = CacheDataFactory.StudentList.FirstOrDefault(p => p.Wacom_SN == obj.mac);
                if (student == null) return;
                EventBusManager.Instance.Publish(new DeviceOnOfflineStatusChanged(student.Kid, false, "S"));
                SendOnlineStatusToTeacher(student.Kid, false);
            }
        }

        #endregion

        #region 抢答功能

        /// <summary>
        /// Builds one HandAnswerJsonInfo per source question in source order; a question the
        /// student left unanswered gets an empty option rather than being skipped.
        /// </summary>
        private void Instance_OnConfirm(StudentQuestionModel obj)
        {
            var data = new StudentHandJsonInfo();

            data.kid = obj.Kid;
            for (int i = 0; i < obj.SourceQuestions.Count(); i++)
            {
                var q = obj.SourceQuestions[i];
                var studentAnswer = obj.GetAnswer(q.uuid.ToString());
                var padAnswer = new HandAnswerJsonInfo();
                padAnswer.uuid = q.uuid;
                padAnswer.option = studentAnswer == null ? string.Empty : studentAnswer.answer;
                // For long-answer class types every answer is marked right = 1 without checking;
                // otherwise CheckAnswer yields 1, 0, or the NotAuto value for questions of type 3
                // or 4.
                if (obj.DistributeQuestionModel.classType != (int)K12AnswerAdapter.Data.Dto.ClassType.LongAnswer)
                {
                    //有答案，正确与否，通过判断答案
                    padAnswer.right = CheckAnswer(q, padAnswer.option);
                }
                else
                {
                    //简答题
                    padAnswer.right = 1;
                }

                data.answer.Add(padAnswer);
            }

            // Handwriting is packaged only when at least one question is of type 3 or 4; files go
            // into a per-kid folder named by a millisecond timestamp in the yyyyMMddHHmmssfff
            // format.
            if (obj.Questions.FirstOrDefault(p => p.type == "3" || p.type == "4") != null)//非自动批改
            {
                string fileDir = Path.Combine(K12FilePathConstants.UploadFilePath, obj.Kid);
                if (!Directory.Exists(fileDir))
                {
                    Directory.CreateDirectory(fileDir);
                }
                string fileName = $"{DateTime.Now.ToString("yyyyMMddHHmmssfff")}";
                string png = DrawPoints(fileName, obj);
                string point = PointToJson(fileName, obj);
                // The zip is made only when both the image and the point file were written; if
                // either returned empty, zipPackageName and url keep their defaults.
                if (!string.IsNullOrWhiteSpace(png) && !string.IsNullOrWhiteSpace(point))
                {
                    data.zipPackageName = ZipFile(obj.Kid, fileDir);
                    data.url = K12FilePathConstants.GetFileUrlAddress(data.zipPackageName, FileNames.WritePad_AnswerThumbs);
                }
                // Deleting the kid folder keeps the zip, because ZipFile writes it to the
                // UploadFilePath root, outside that folder.
                ClearDirectory(fileDir);
            }
            // The result is queued first, then the question is ended on this student's pad only.
            _queue.AddItem(data);
            WritePadManager.Instance.EndQuestion(obj.Mac);
        }

        //抢答结束
        private void Instance_OnDevKeyPress(TelmeNiaKeyDataInfo obj)
        {
            // Reacts only while a rush is running and only when bit 0x0200 of buttonValue is set;
            // other buttons are ignored.
            if (isRushStart && (obj.buttonValue & 0x0200) > 0)//左边
            {
                var session = K12AlroTixWritingPadSessionFactory.GetSession(obj.mac);
                if (session != null)
                {
                    // The question is ended only when a session exists for the mac, but the rush
                    // answer below is published either way, with the mac as uid.
                    WritePadManager.Instance.EndQuestion(session.mac);
                }

                EventBusManager.Instance.Publish(new WritingPadRushAnswerModel() { uid = obj.mac });
            }
        }

        #endregion 抢答功能

        #region 监听事件

        public WritingPadExhibitionModel EventHandle(WritingPadExhibitionModel evt)
        {
            // The lock serializes show and hide requests, and Invoke runs the window work on the
            // main UI context.
            lock (this)
            {
                try
                {
                    LoggerManager.LogInstance.Info($"手写板演示:{evt.flag}");
                    // Flag 0 closes the demo window, flag 1 replaces any open one with a new
                    // window for evt.kids, and any other value does nothing.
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
                    // Errors are logged and evt is still returned, so the publisher sees no
                    // exception.
                    LoggerManager.LogInstance.Error(ex);
                }
            }
            return evt;
        }

        //抢答
        public WritingPadRushStatusModel EventHandle(WritingPadRushStatusModel evt)
        {
            isRushStart = evt.isStart;
            if (evt.isStart)
            {
                // Removing before adding leaves exactly one handler attached even when several
                // start events arrive in a row.
                WritePadManager.Instance.OnKeyPress -= Instance_OnDevKeyPress;
                WritePadManager.Instance.OnKeyPress += Instance_OnDevKeyPress;
                WritePadManager.Instance.SendQuestion(1, 4, allMacAddress);
            }
            else
            {
                // Detaching here, together with the isRushStart check, stops key presses from
                // counting once the rush has ended.
                WritePadManager.Instance.OnKeyPress -= Instance_OnDevKeyPress;
                WritePadManager.Instance.EndQuestion(allMacAddress);
            }
            return evt;
        }

        public WritingPadTrackExhibitionModel EventHandle(WritingPadTrackExhibitionModel evt)
        {
            if (evt.isStart)
            {
                // A new window is created on the UI context only when none exists or the old one
                // was disposed; otherwise the existing window just loads the new file.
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
                    // This call goes straight to the existing window from the calling thread,
                    // without Invoke.
                    _writePadExhibition.LoadTrack(evt.fileName);
                }
            }
            else
            {
                // Stopping closes the window and clears the field, so the next start creates a
                // fresh one.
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

        //书写板轨迹的播放控制
        public WritingPadTrackExhibitionControlModel EventHandle(WritingPadTrackExhibitionControlModel evt)
        {
            // Playback control is forwarded only while a track window exists; otherwise it is
            // silently dropped.
            if (_writePadExhibition != null)
            {
                _writePadExhibition.SetControl(evt);
            }
            return evt;
        }

        public WritingPadEndExhibitionModel EventHandle(WritingPadEndExhibitionModel evt)
        {
            Console.WriteLine("演示已经停止");
            // Tells the teacher that the demo stopped by sending cmd 4, serialized to JSON and
            // packaged with "65".
            var jObj = new PadBasicModel() { cmd = 4 };
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(jObj), "65"));
            return evt;
        }

        public WritePadStartQuestionEventModel EventHandle(WritePadStartQuestionEventModel evt)
        {
            // Instance_OnConfirm is the handler attached to QuestionManager's OnConfirm, which is
            // where answers to these questions are handled.
            QuestionManager.Instance.SetQuestion(evt.DistributeQuestion, evt.Questions);
            return evt;
        }

        public WritePadEndQuestionEventModel EventHandle(WritePadEndQuestionEventModel evt)
        {
            // Clears the question state first, then ends the question on the pads through
            // allMacAddress.
            QuestionManager.Instance.ClearQuestion();
            WritePadManager.Instance.EndQuestion(allMacAddress);
            return evt;
        }

        #endregion 监听事件

        #region 客户端判分（非最终结果，需待服务端二次判分）

        /// <summary>
        /// Returns 1 for right and 0 for wrong, unknown types or any exception; types 3 and 4
        /// return the NotAuto status value instead.
        /// </summary>
        private int CheckAnswer(QuestionModel question, string answer)
        {
            try
            {
                if (question.type == "1" && !question.IsMultiChoice)//选择题,单选
                {
                    // Single choice and true/false use an exact, case-sensitive string comparison.
                    return answer == question.answer ? 1 : 0;
                }
                else if (question.type == "1" && question.IsMultiChoice)//选择题，多选
                {
                    // An empty answer key scores any submitted answer as right.
                    if (string.IsNullOrWhiteSpace(question.answer))
                    {
                        return 1;
                    }
                    // Both strings are sorted by character and then compared; for example, key
                    // "CA" and answer "AC" both become A,C and score 1, while "ABC" against "AC"
                    // differs in length and scores 0.
                    var c1 = question.answer.ToArray().OrderBy(p => p).ToArray();
                    var c2 = answer.ToArray().OrderBy(p => p).ToArray();
                    if (c1.Count() != c2.Count())
                    {
                        return 0;
                    }
                    for (int i = 0; i < c1.Count(); i++)
                    {
                        if (c1[i] != c2[i])
                        {
                            return 0;
                        }
                    }
                    return 1;
                }
                else if (question.type == "2")//判断题
                {
                    return answer == question.answer ? 1 : 0;
                }
                else if (question.type == "3" || question.type == "4")//填空题
                {
                    return (int)K12AnswerAdapter.Data.Dto.RightOrWrongStatus.NotAuto;
                }
                return 0;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
                return 0;
            }
        }

        #endregion 客户端判分（非最终结果，需待服务端二次判分）

        #region 发送在线状态

        public void SendOnlineStatusToTeacher(string kid, bool isConnected)
        {
            // Sends kid, the current screen-lock flag as l and the connection flag as b,
            // serialized to JSON and packaged with "01".
            var jObj = new { kid = kid, l = CacheStatus.IsScreenLock, b = isConnected };
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(jObj), "01"));
        }

        #endregion 发送在线状态

        #region 辅助方法

        /// <summary>
        /// Runs for each item the queue sends and republishes it on the bus.
        /// </summary>
        private void Manager_onMessageSend(StudentHandJsonInfo obj)
        {
            EventBusManager.Instance.Publish(obj);
        }

        /// <summary>
        /// 画图
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private string DrawPoints(string fileName, StudentQuestionModel model)
        {
            try
            {
                // The bitmap is the device's maximum coordinate range scaled by 0.1; for example,
                // maxX 21000 and maxY 14800 give a 2100 by 1480 image, and each point is scaled
                // the same way below.
                double scaling = 0.1;//写字板数据会很大，绘图以后无意义，所以缩小
                using (Bitmap thumbsBmp = new Bitmap((int)(model.DevInfo.maxX * scaling), (int)(model.DevInfo.maxY * scaling)))
                {
                    var textGp = Graphics.FromImage(thumbsBmp);
                    textGp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    textGp.FillRectangle(Brushes.White, 0, 0, thumbsBmp.Width, thumbsBmp.Height);

                    //绘制轨迹
                    for (int i = 0; i < model.Tracks.Count; i++)
                    {
                        var item = model.Tracks[i];
                        var curPoint = new Point((int)(item.x * 0.1), (int)(item.y * 0.1));
                        // A pressure of 0 is a pen-up and resets lastPoint to the origin; the
                        // first pressed point after that only sets the start, and each later
                        // pressed point draws a line from the previous one.
                        if (item.pressure == 0)
                        {
                            //抬笔
                            lastPoint = new Point(0, 0);
                        }
                        else
                        {
                            // A point at exactly (0,0) is treated the same as having no previous
                            // point.
                            if (lastPoint.X == 0 && lastPoint.Y == 0)
                            {
                                lastPoint = curPoint;
                            }
                            else
                            {
                                textGp.DrawLine(curPen, lastPoint.X, lastPoint.Y, curPoint.X, curPoint.Y);
                                lastPoint = curPoint;
                            }
                        }
                    }
                    // Written as a JPEG into the kid folder that Instance_OnConfirm created; any
                    // failure returns an empty string, which makes the caller skip zipping.
                    string curPath = Path.Combine(K12FilePathConstants.UploadFilePath, model.Kid, fileName + ".jpg");
                    thumbsBmp.Save(curPath, ImageFormat.Jpeg);
                    return curPath;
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
        /// 轨迹转为点,只处理触摸点
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        private string PointToJson(string fileName, StudentQuestionModel model)
        {
            try
            {
                // Width and height are the raw device maxima, and the points stay unscaled, unlike
                // the thumbnail.
                var trackJsonModel = new TrackJsonModel();
                trackJsonModel.width = model.DevInfo.maxX;
                trackJsonModel.height = model.DevInfo.maxY;
                List<TrackListPointsModel> lst = new List<TrackListPointsModel>();
                TrackListPointsModel item = new TrackListPointsModel();

                // Groups consecutive pressed points into strokes, and only a stroke followed by a
                // pen-up point is added; for example, pressures 5,5,0,0,7,0 give two strokes, of 2
                // points and 1 point.
                for (int i = 0; i < model.Tracks.Count; i++)
                {
                    var curPoint = model.Tracks[i];
                    if (curPoint.pressure != 0)
                    {
                        item.p.Add(new TrackPointModel(curPoint.x, curPoint.y));
                    }
                    else
                    {
                        // A pen-up point on an empty stroke adds nothing, so repeated pen-ups
                        // create no empty strokes.
                        if (curPoint.pressure == 0 && item.p.Count > 0)
                        {
                            lst.Add(item);
                            item = new TrackListPointsModel();
                        }
                    }
                }
                trackJsonModel.points = lst;
                var jsonstr = JsonConvert.SerializeObject(trackJsonModel);
                string curPath = Path.Combine(K12FilePathConstants.UploadFilePath, model.Kid, fileName + ".point");
                File.WriteAllText(curPath, jsonstr);
                return curPath;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("===手写板生成点失败===");
                LoggerManager.LogInstance.Error(ex);
                return string.Empty;
            }
        }

        private void ClearDirectory(string dir)
        {
            try
            {
                if (Directory.Exists(dir))
                {
                    // Deletes recursively, so all files inside go with the folder; any error is
                    // logged, not thrown.
                    Directory.Delete(dir, true);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 打包文件
        /// </summary>
        /// <param name="kid">学生kid</param>
        /// <param name="directory">图片、点所在的目录</param>
        /// <returns></returns>
        private string ZipFile(string kid, string directory)
        {
            try
            {
                // The name combines a MMddHHmmssfff timestamp and the kid; only the file name is
                // returned, and the caller turns it into a URL with GetFileUrlAddress.
                string zipFileName = $"{DateTime.Now.ToString("MMddHHmmssfff")}_{kid}.zip";
                string z1 = Path.Combine(K12FilePathConstants.UploadFilePath, zipFileName); // 生成的压缩文件路径
                ZipHelper.ZipFile(directory, z1);
                return zipFileName;
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("===手写板生成压缩文件失败===");
                LoggerManager.LogInstance.Error(ex);
                // An empty name on failure leaves data.url built from an empty package name.
                return string.Empty;
            }
        }

        #endregion 辅助方法
    }
}
