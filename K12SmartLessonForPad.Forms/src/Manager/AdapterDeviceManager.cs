/*
 * Reacts to event-bus notifications from answer-adapter devices and forwards their effects to the
 * teacher side. Connection changes update the shared student cache in CacheDataFactory, publish
 * follow-up events on EventBusManager and send JSON packets through K12SessionFactory, each packed
 * by PackageHelper with a short type code such as "01", "03" or "61". Question results and
 * received answers are relayed the same way, and log events go to LoggerManager. Every handler
 * returns the event it was given, and all but the log handler catch and log their own exceptions.
 */
using System;
using System.Linq;
using System.Text;
using K12AdapterLibrary.AnswerAdapter;
using K12AdapterLibrary.Models.EventModel;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.AnswerAdapter;
using K12SmartLessonForPad.Forms.Models.EventModels;
using K12SmartLessonForPad.Forms.Models.Mapping;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLesson.Common.Helpers;
using Newtonsoft.Json;
using System.Collections.Generic;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class AdapterDeviceManager :
        K12SmartLessonForPad.EventBus.IEventHandler<AdapterStatusChangedEventData>,
        K12SmartLessonForPad.EventBus.IEventHandler<DeviceChangedEventData>,
        K12SmartLessonForPad.EventBus.IEventHandler<DistrubteQuestionResultEventData>,
        K12SmartLessonForPad.EventBus.IEventHandler<LogEventData>,
        K12SmartLessonForPad.EventBus.IEventHandler<ReceiveAnswerEventData>
    {
        /// <summary>
        /// One sender instance is kept for the manager's lifetime and relays every received answer.
        /// </summary>
        private K12AnswerSender sender = new K12AnswerSender();

        public DeviceChangedEventData EventHandle(DeviceChangedEventData evt)
        {
            try
            {
                // Any device change just resends the base adapter status with the fixed argument
                // 3; the event's contents are not read.
                QuickSendHelper.SendAdapterBaseStatus(3);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DeviceChangedEventData", ex);
            }
            return evt;
        }

        public AdapterStatusChangedEventData EventHandle(AdapterStatusChangedEventData evt)
        {
            try
            {
                // 判断如果不是班牌就不使用答题器
                if (CacheDataFactory.Type != Data.Dto.Models.PCUsageType.Class)
                {
                    // Outside the Class usage type the event is returned untouched, so no cache
                    // update, event or teacher message follows.
                    return evt;
                }

                Console.WriteLine(evt.Session.name + " " + evt.IsConnect);
                // During a cloud class the web side hears only about real transitions: a student
                // already in the same login state sends nothing, and unknown kids are ignored.
                if (CacheCloudClassroom.IsAttendClass)
                {

                    StudentInfo studentInfo = CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Session.kid);
                    // 如果登录状态发生改变，则通知web
                    if (studentInfo != null && studentInfo.IsLogin != evt.IsConnect)
                    {
                        WebSocketManager.Instance.AddStudentLoginMessage(evt.Session.kid, evt.IsConnect);
                    }
                }
                // In Local mode a connecting unknown kid is added and a disconnecting known one
                // removed; a reconnect of a listed kid or a disconnect of an unknown one changes
                // nothing, yet still reaches the publish and send steps below.
                if (CacheStatus.CurrentNetworkMode == CacheStatus.NetworkMode.Local)
                {
                    var list = K12AnwerAdapterSessionFactory.GetAllConnectStudentKid;

                    StudentInfo studentInfo = CacheDataFactory.StudentList.FirstOrDefault(p => p.Kid == evt.Session.kid);
                    // 增加学生设备
                    if (evt.IsConnect && studentInfo == null)
                    {
                        // The new entry is mapped and passed to UpdateSessionInfo as a one-element
                        // list, keeping the session side in step with the local cache.
                        StudentInfo newStudentInfo = CreateStudentInfoModel(evt.Session.kid);

                        CacheDataFactory.StudentList.Add(newStudentInfo);
                        K12AnwerAdapterSessionFactory.UpdateSessionInfo(new List<StudentInfo>() {
                    StudentListMapping.StudentListToAdpaterStudentList(newStudentInfo)
                });
                    }
                    else if (!evt.IsConnect && studentInfo != null)
                    {
                        CacheDataFactory.StudentList.Remove(studentInfo);
                    }

                    Console.WriteLine("===答题器连上来了");
                    var model = new StudentListChangedModel(evt.Session.kid, evt.IsConnect);
                    EventBusManager.Instance.Publish(model);

                    SendStudentListToTeacher(model);
                }
                // This runs in every network mode once the Class check passes, tagging the change
                // with "S".
                EventBusManager.Instance.Publish(new DeviceOnOfflineStatusChanged(evt.Session.kid, evt.IsConnect, "S"));

                // The teacher gets the kid, online state and current screen-lock flag.
                K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new
                {
                    Kid = evt.Session.kid,
                    IsLockScreen = CacheStatus.IsScreenLock,
                    IsOnline = evt.IsConnect
                }), "01"));
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":AdapterStatusChangedEventData", ex);
            }
            return evt;
        }


        public DistrubteQuestionResultEventData EventHandle(DistrubteQuestionResultEventData evt)
        {
            try
            {
                if (evt.IsSuccess)
                {
                    // A successful result notifies the teacher only for commands 2 and 3, with
                    // code 98; other successful commands end silently.
                    if (evt.Cmd != 2 && evt.Cmd != 3)
                    {
                        return evt;
                    }
                    K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new Message<int>(98)), "61"));
                }
                else
                {
                    if (!evt.IsSuccess)
                    {
                        // A failed result reaches the teacher with code 99 and the failure
                        // message, whatever the command.
                        K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new Message<int, string>(99, evt.Msg)), "61"));
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DistrubteQuestionResultEventData", ex);
            }

            return evt;
        }

        public LogEventData EventHandle(LogEventData evt)
        {
            // Only Debug, Error and Info are logged, and Error logs the carried error object
            // rather than Msg; any other type is returned unlogged.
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
            }
            return evt;
        }

        public ReceiveAnswerEventData EventHandle(ReceiveAnswerEventData evt)
        {
            try
            {
                sender.SendAnswerToTeacher(evt.Answer);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":DistrubteQuestionResultEventData", ex);
            }
            return evt;
        }

        private void SendStudentListToTeacher(StudentListChangedModel model)
        {
            // Wraps the change in a PadBasicModel with type 2 and sends it as packet type "03".
            K12SessionFactory.SendMessageToTeacher(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(new PadBasicModel<StudentListChangedModel>(2, model)), "03"));
        }

        /// <summary>
        /// Builds a roster entry whose MAC address is the kid's ASCII bytes and whose SN is the
        /// kid. Name and number come from RecordStudentInfoContainer only when the single list is
        /// enabled and the kid is recorded there; otherwise both fall back to the kid, e.g. kid
        /// "A1" gives Name "A1" and SNumber "A1".
        /// </summary>
        public static StudentInfo CreateStudentInfoModel(string kid)
        {
            StudentInfo studentInfoModel = null;
            if (!CacheDataFactory.SingleListDisabled)
            {
                studentInfoModel = CacheDataFactory.RecordStudentInfoContainer.FirstOrDefault(p => p.Kid == kid);
            }

            StudentInfo studentInfo = new StudentInfo();
            studentInfo.ClassId = CacheDataFactory.ClassId;
            studentInfo.ClassName = CacheDataFactory.ClassName;
            studentInfo.Kid = kid;
            studentInfo.AddMacAddress(Encoding.ASCII.GetBytes(kid));
            studentInfo.AddSN(kid);

            if (studentInfoModel != null)
            {
                studentInfo.Name = studentInfoModel.Name;
                studentInfo.SNumber = studentInfoModel.SNumber;
            }
            else
            {
                studentInfo.Name = kid;
                studentInfo.SNumber = kid;
            }
            return studentInfo;
        }
    }
}
