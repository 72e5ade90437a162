using K12SmartLessonForPad.Data.Dto.DataCache;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Models.Mapping;
using Newtonsoft.Json;
using K12SmartLesson.Common.Helpers;
using System.Collections.Generic;
using System.Linq;
using K12AdapterLibrary.AnswerAdapter;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Handles both the full class student list and the single-list batches sent to this teacher
    /// side.
    /// </summary>
    public class ReceiveStudentCommandHandler : BaseCommandHandler
    {
        public ReceiveStudentCommandHandler(string name)
            : base(name)
        {
        }

        protected override void Handle(string json)
        {
            // The body is parsed twice: first as the plain envelope to read cmd, then as the typed
            // envelope for the chosen branch.
            var baObject = JsonConvert.DeserializeObject<PadBasicModel>(json);
            if (baObject.cmd == (int)ControlTypes.StudentInfo)
            {
                var info = JsonConvert.DeserializeObject<PadBasicModel<ClassInfo>>(json).data;
                CacheDataFactory.StudentList.Clear();
                // A missing Students array becomes an empty list, so the cache is emptied rather
                // than left with the previous class.
                CacheDataFactory.StudentList.AddRange(info.Students ?? new StudentInfo[0]);

                //3.4.12需要缓存学号
                K12AdapterLibrary.DataCache.CacheDataFactory.NeedCheckSNumber.Clear();
                Data.Dto.DataCache.CacheDataFactory.CheckIsMinority();//判断选中班级是否是少数民族班级

                //添加Adapter学生列表
                K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.Clear();
                // The adapter list is rebuilt from the local list just filled, so both caches hold
                // the same students in the same order.
                List<K12AdapterLibrary.Models.StudentInfo> students = new List<K12AdapterLibrary.Models.StudentInfo>();
                students.AddRange(CacheDataFactory.StudentList.Select(p => StudentListMapping.StudentListToAdpaterStudentList(p)));
                K12AdapterLibrary.DataCache.CacheDataFactory.UpdateStudentList(students);

                System.Console.WriteLine("收到学生列表.....");
                //通知平板激活
                if (CacheStatus.IsNeedActivate)
                {
                    EventBusManager.Instance.Publish(new PadActivateModel() { Timestamp = CacheDataFactory.TeacherLoginTimestamp });
                }
                try
                {
                    // The class id goes out under command "04" after the caches are filled; a send
                    // failure is only logged and leaves the caches updated.
                    K12SessionFactory.SendMessageTOConnectSession(PackageHelper.MessageToBytes($"{{\"ClassId\":\"{CacheDataFactory.ClassId}\"}}", "04"));
                }
                catch (System.Exception ex)
                {
                    LoggerManager.LogInstance.Error(ex);
                }
            }
            else if (baObject.cmd == (int)ControlTypes.SingleStudentInfoList)
            {
                var inoObject = JsonConvert.DeserializeObject<PadBasicModel<ClassInfo>>(json);

                //重新链接时节点的判断
                if (inoObject.data.IsInitial)
                {
                    // On IsInitial every student cache and the adapter sessions are emptied before
                    // this batch is applied.
                    CacheDataFactory.RecordStudentInfoContainer.Clear();
                    CacheDataFactory.StudentList.Clear();
                    K12AdapterLibrary.DataCache.CacheDataFactory.StudentList.Clear();
                    K12AdapterLibrary.DataCache.CacheDataFactory.NeedCheckSNumber.Clear();
                    K12AnwerAdapterSessionFactory.ClearSession();
                }

                var info = inoObject.data;
                //对学号跟姓名都相同的学生进行判断，5.3.1新增
                SingleStudentListManager.Instance.CheckStudentListDifferName(inoObject.data.Students.ToList());

                List<K12AdapterLibrary.Models.StudentInfo> students = new List<K12AdapterLibrary.Models.StudentInfo>();
                info.Students.ToList().ForEach(p =>
                {
                    students.Add(StudentListMapping.StudentListToAdpaterStudentList(p));
                });
                K12AdapterLibrary.DataCache.CacheDataFactory.UpdateStudentList(students);
                CacheDataFactory.UpdateStudentList(info.Students.ToList());
                EventBusManager.Instance.Publish(new SingleListContentChanged());
                EventBusManager.Instance.Publish(new SingleListEnabledChanged(
                    Data.Dto.DataCache.CacheDataFactory.SingleListDisabled));
                // Adapter sessions are cleared after every batch, not only when IsInitial is set.
                K12AnwerAdapterSessionFactory.ClearSession();

                //4.14版本将学生列表添加到缓存中
                SingleStudentListManager.Instance.SaveStudentList(CacheDataFactory.RecordStudentInfoContainer);
            }
        }
    }
}
