using K12AdapterLibrary.AnswerAdapter;
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Instantaneous;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.Mapping;
using K12AlroTixWritingPad;
using K12TelmeNiaWritingPad;
using Newtonsoft.Json;
using SuperSocket.SocketBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    public class ReceiveStudentCommandHandler : BaseCommandHandler
    {
        public ReceiveStudentCommandHandler() : base("03")
        {
        }

        /// <summary>
        /// cmd 1 replaces the whole class list. cmd 3 adds to it, and when IsInitial is set it
        /// clears the list first. Every call, whatever its cmd, ends with a teacher reconnect.
        /// </summary>
        public override void Handle(string json)
        {
            var basicModel = JsonConvert.DeserializeObject<PadBasicModel>(json);
            if (basicModel.cmd == 1)
            {
                var list = JsonConvert.DeserializeObject<PadBasicModel<ClassInfo>>(json).data;
                // The local list is cleared and refilled before adapters are matched, so
                // MatchStudents sees only the new class.
                CacheDataFactory.StudentList.Clear();
                // A missing Students array leaves the list empty rather than failing.
                CacheDataFactory.StudentList.AddRange(list.Students ?? new StudentInfo[] { });
                K12AnwerAdapterSessionFactory.ClearSession();
                AdapterBindTemplateManager.Instance.MatchStudents(CacheDataFactory.StudentList);
                

                K12AdapterLibrary.DataCache.CacheDataFactory.NeedCheckSNumber.Clear();
                K12AdapterLibrary.DataCache.CacheDataFactory.HasLocalAdpaterList = AdapterBindTemplateManager.Instance.HasLocalAdapterList;
                CacheDataFactory.CheckIsMinority();

                // The adapter library keeps its own list. It is rebuilt by mapping each entry of
                // the refreshed local list.
                K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.Clear();
                var studentList = new List<StudentInfo>();
                studentList.AddRange(CacheDataFactory.StudentList.Select(p => StudentListMapping.StudentListToAdpaterStudentList(p)));
                K12AdapterLibrary.DataCache.CacheDataFactory.UpdateStudentList(studentList);
                //记录返回
                Console.WriteLine("收到学生列表.....");
                // Writing pads get the students only on a teacher PC. Any other pad type gets
                // nothing here.
                if (CacheDataFactory.Type == PCUsageType.Teacher)
                {
                    if (CacheDataFactory.WritePadType == Data.Dto.Models.WritePadModels.WritePadType.AlrotixPad)
                    {
                        K12AlroTixWritingPad.QuestionManager.Instance.SetStudents(CacheDataFactory.StudentList);
                        K12AlroTixWritingPadSessionFactory.NotifyWritePadOnlineStatus();
                    }
                    else if (CacheDataFactory.WritePadType == Data.Dto.Models.WritePadModels.WritePadType.TelmeNiaPad)
                    {
                        K12TelmeNiaWritingPad.QuestionManager.Instance.SetStudents(CacheDataFactory.StudentList);
                        // TelmeNia pads also have their MAC addresses added to the route before
                        // online status is sent.
                        K12TelmeNiaWritingPadSessionFactory.AddMacAddressToRoute();
                        K12TelmeNiaWritingPadSessionFactory.NotifyWritePadOnlineStatus();
                    }
                }

                if (CacheStatus.IsNeedActivate)
                {
                    EventBusManager.Instance.Publish(new PadActivateModel { Timestamp = CacheDataFactory.TeacherLoginTimestamp });
                }


                // A failure sending the class id is logged. It does not stop the reconnect below.
                try
                {
                    K12SessionFactory.SendMessageTOConnectSession(PackageHelper.MessageToBytes(string.Format("{{\"ClassId\":\"{0}\"}}", CacheDataFactory.ClassId), "04"));
                }
                catch (Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
              
            }
            else if (basicModel.cmd == 3)
            {
                var data = JsonConvert.DeserializeObject<PadBasicModel<ClassInfo>>(json);
                // Only an initial packet clears the caches and adapter sessions. Later packets add
                // to what is already held.
                if (data.data.IsInitial)
                {
                    CacheDataFactory.RecordStudentInfoContainer.Clear();
                    CacheDataFactory.StudentList.Clear();

                    K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.Clear();
                    K12AdapterLibrary.DataCache.CacheDataFactory.NeedCheckSNumber.Clear();

                    K12AnwerAdapterSessionFactory.ClearSession();
                }
                var model = data.data;

                SingleStudentListManager.Instance.CheckStudentListDifferName(data.data.Students.ToList());

                var students = new List<StudentInfo>();
                model.Students.ToList().ForEach(p =>
                {
                    students.Add(StudentListMapping.StudentListToAdpaterStudentList(p));
                });
                // The adapter library copy is updated before the local list. The change events
                // follow both updates.
                K12AdapterLibrary.DataCache.CacheDataFactory.UpdateStudentList(students);
                CacheDataFactory.UpdateStudentList(model.Students.ToList());
                EventBusManager.Instance.Publish(new SingleListContentChanged());
                EventBusManager.Instance.Publish(new SingleListEnabledChanged(CacheDataFactory.SingleListDisabled));
                K12AnwerAdapterSessionFactory.ClearSession();
                SingleStudentListManager.Instance.SaveStudentList(CacheDataFactory.RecordStudentInfoContainer);
            }
            // Runs for every cmd, including values neither branch handles.
            K12SessionFactory.TeacherReconnect();
        }
    }
}
