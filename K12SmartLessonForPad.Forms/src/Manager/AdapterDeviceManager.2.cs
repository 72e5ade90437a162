/*
 * Turns answer-adapter events from the event bus into messages sent to the teacher through
 * K12SessionFactory.SendMessageToTeacher, and passes log events on to the logger. When the PC is
 * in multimedia use and in interactive mode, an adapter connecting or disconnecting also updates
 * CacheDataFactory.StudentList. A connecting adapter gets a student built by
 * CreateStudentInfoModel, and a disconnecting one has its student removed. The change is then
 * published on the bus and sent to the teacher. Every handler except the log handler catches and
 * logs its own exceptions, and every handler returns the event it was given.
 */
using K12AdapterLibrary;
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models.EventModel;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter;
using K12SmartLessonForPad.Forms.AnswerAdapter.Models;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.Mapping;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Forms.Utility;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class AdapterDeviceManager : K12SmartLessonForPad.EventBus.IEventHandler<AdapterStatusChangedEventData>
                                      , K12SmartLessonForPad.EventBus.IEventHandler<DeviceChangedEventData>
                                      , K12SmartLessonForPad.EventBus.IEventHandler<DistrubteQuestionResultEventData>
                                      , K12SmartLessonForPad.EventBus.IEventHandler<LogEventData>
                                      , K12SmartLessonForPad.EventBus.IEventHandler<ReceiveAnswerEventData>
    {
        /// <summary>
        /// Created once per manager and reused by every ReceiveAnswerEventData call.
        /// </summary>
        K12AnswerSender sender = new K12AnswerSender();

        public AdapterDeviceManager()
        {
        }

        public DeviceChangedEventData EventHandle(DeviceChangedEventData evt)
        {
            try
            {
                // Any device change sends the adapter base status with the value 3 and no payload,
                // whatever the event holds.
                QuickSendHelper.SendAdapterBaseStatus(3, null);
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DeviceChangedEventData", e);
            }
            return evt;
        }

        public AdapterStatusChangedEventData EventHandle(AdapterStatusChangedEventData evt)
        {
            try
            {
                // Adapter sessions are only handled in multimedia usage; for any other type the
                // event returns at once, so nothing is published or sent to the teacher.
                if (CacheDataFactory.Type != Data.Dto.Models.PCUsageType.Multimedia)
                {
                    return evt;
                }

                Console.WriteLine(evt.Session.name + " " + evt.IsConnect.ToString());
                // The student list is only kept in step in interactive mode; outside it, the two
                // publishes and the teacher message below still run.
                if (CacheStatus.CurrentUsageMode == CacheStatus.UsageMode.Interactive)
                {
                    var list = K12AnwerAdapterSessionFactory.GetAllConnectStudentKid;
                    var studentInfo = CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Session.kid);
                    StudentListChangedModel stuModel;
                    // A student is added only on connect when the kid is not cached, and removed
                    // only on disconnect when it is. For example, a second connect for kid "A1"
                    // leaves the list as it is, but a StudentListChangedModel is still published
                    // and sent.
                    if (evt.IsConnect && studentInfo == null)
                    {
                        var student = CreateStudentInfoModel(evt.Session.kid);
                        CacheDataFactory.StudentList.Add(student);

                        // The new student is also mapped to the adapter library's model and pushed
                        // to the adapter sessions, so both sides hold the same name and number.
                        K12AnwerAdapterSessionFactory.UpdateSessionInfo(new System.Collections.Generic.List<K12AdapterLibrary.Models.StudentInfo> { StudentListMapping.StudentListToAdpaterStudentList(student) });
                    }
                    else if (!evt.IsConnect && studentInfo != null)
                    {
                        CacheDataFactory.StudentList.Remove(studentInfo);
                    }
                    Console.WriteLine("===答题器连上来了");
                    // Built from the event whether or not the list changed; it is published
                    // locally first and then sent to the teacher.
                    stuModel = new StudentListChangedModel(evt.Session.kid, evt.IsConnect);
                    EventBusManager.Instance.Publish(stuModel, null);
                    SendStudentListToTeacher(stuModel);
                }
                // Published for every multimedia connection change, in any usage mode, tagged with
                // "S".
                EventBusManager.Instance.Publish(new StudentLoginInfo { Type = "S", Kid = evt.Session.kid, IsConnection = evt.IsConnect }, null);
                EventBusManager.Instance.Publish(new SessionStatusChangedModel(evt.Session.kid, evt.IsConnect, "S"), null);
                // The teacher message packs the kid, the current screen-lock flag and the connect
                // flag, and is framed with "01".
                var jsonString4 = JsonConvert.SerializeObject(new BaseModel<string, bool, bool>(evt.Session.kid, CacheStatus.IsScreenLock, evt.IsConnect));
                K12SessionFactory.SendMessageToTeacher(jsonString4.MessageToBytes("01"));
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AdapterStatusChangedEventData", e);
            }
            return evt;
        }

        public DistrubteQuestionResultEventData EventHandle(DistrubteQuestionResultEventData evt)
        {
            try
            {
                if (evt.IsSuccess)
                {
                    // Successful results are only reported for Cmd 2 or 3; any other successful
                    // command returns without a message.
                    if (evt.Cmd != 2 && evt.Cmd != 3)
                    {
                        return evt;
                    }
                    // Success sends cmd 98 and failure sends cmd 99 with the event's message, both
                    // framed with "61".
                    var willsend = new { cmd = 98 };
                    var jsonString = JsonConvert.SerializeObject(willsend);
                    K12SessionFactory.SendMessageToTeacher(jsonString.MessageToBytes(
                        "61"));
                }
                else if (!evt.IsSuccess)
                {
                    var willsend = new { cmd = 99, msg = evt.Msg };
                    var jsonString = JsonConvert.SerializeObject(willsend);
                    K12SessionFactory.SendMessageToTeacher(jsonString.MessageToBytes("61"));
                }
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DistrubteQuestionResultEventData", e);
            }
            return evt;
        }

        public LogEventData EventHandle(LogEventData evt)
        {
            // There is no try/catch here; log types other than Debug, Error and Info are ignored,
            // and Error logs evt.Error rather than evt.Msg.
            switch (evt.Type)
            {
                case LogEventData.LogType.Debug:
                    LoggerManager.LogInstance.Debug(evt.Msg);
                    break;

                case LogEventData.LogType.Error:
                    LoggerManager.LogInstance.Error(evt.Error);
                    break;

                case LogEventData.LogType.Info:
                    LoggerManager.LogInstance.Info(evt.Msg);
                    break;

                default:
                    break;
            }
            return evt;
        }

        public ReceiveAnswerEventData EventHandle(ReceiveAnswerEventData evt)
        {
            try
            {
                sender.SendAnswerToTeacher(evt.Answer);
            }
            catch (Exception e)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DistrubteQuestionResultEventData", e);
            }
            return evt;
        }

        private void SendStudentListToTeacher(StudentListChangedModel model)
        {
            // The change model is wrapped in a PadBasicModel with the value 2 and framed with
            // "03".
            var jsonString = JsonConvert.SerializeObject(new PadBasicModel<StudentListChangedModel>(2, model));
            K12SessionFactory.SendMessageToTeacher(jsonString.MessageToBytes("03"));
        }

        /// <summary>
        /// 创建学生数据: 如果是单列表模式, 多课件中转换时如果学生已存在(记录数据中存在该学生)
        /// 使用历史记录里面相同学生数据初始化 各种选项(学生姓名/学生学号)
        /// </summary>
        /// <param name="kid"></param>
        /// <returns></returns>
        public static StudentInfo CreateStudentInfoModel(string kid)
        {
            StudentInfo historyStudentInfo = null;
            // History is only looked up when the single list is enabled; when it is disabled, the
            // name and number always fall back to the kid.
            if (!CacheDataFactory.SingleListDisabled)
            {
                historyStudentInfo = CacheDataFactory.RecordStudentInfoContainer.FirstOrDefault(p => p.Kid == kid);
            }
            // The kid is used as Kid and SN and, as ASCII bytes, as macAddress. For example, "A1"
            // gives the bytes 0x41 and 0x31; any non-ASCII character becomes '?'.
            var student = new StudentInfo
            {
                ClassId = CacheDataFactory.ClassId,
                ClassName = CacheDataFactory.ClassName,
                Kid = kid,
                macAddress = Encoding.ASCII.GetBytes(kid),
                SN = kid
            };
            if (historyStudentInfo != null)
            {
                student.Name = historyStudentInfo.Name;
                student.SNumber = historyStudentInfo.SNumber;
            }
            else
            {
                // With no history record, the kid doubles as the display name and the student
                // number.
                student.Name = kid;
                student.SNumber = kid;
            }
            return student;
        }
    }
}
