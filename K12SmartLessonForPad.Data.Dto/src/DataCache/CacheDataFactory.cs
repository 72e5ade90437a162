/*
 * Process-wide state of the signed-in teacher and class: identity, the class roster, other
 * classes' rosters, usage type and pad brand. UpdateStudentList merges edited student records into
 * RecordStudentInfoContainer and copies the number and name into matching roster entries.
 * CheckIsMinority derives IsMinority from the roster names, so it has to run again after the
 * roster changes.
 */
namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using K12SmartLessonForPad.Data.Dto.Models;
    using K12SmartLessonForPad.Data.Dto.Models.CloudClassroom;
    using K12SmartLessonForPad.Data.Dto.Models.WritePadModels;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class CacheDataFactory
    {
        public static List<StudentInfo> StudentList = new List<StudentInfo>();
        public static Dictionary<string, List<StudentInfo>> OtherClassStudentList = new Dictionary<string, List<StudentInfo>>();
        public static string TeacherName { get; set; }
        public static string TeacherKid { get; set; }
        public static string SchoolCode { get; set; }
        public static string SchoolName { get; set; }
        public static string RegionId { get; set; }
        public static string Subject { get; set; }
        public static long TeacherLoginTimestamp { get; set; }
        public static int ClassId { get; set; }
        public static string ClassName { get; set; }
        public static long BatchShareTimestamp { get; set; }
        public static bool IsMinority { get; set; }

        /// <summary>
        /// 判断是否少数民族
        /// </summary>
        public static void CheckIsMinority()
        {
            IsMinority = false;
            // With an empty roster, IsMinority stays false.
            if (StudentList.Count <= 0)
                return;
            // Takes each name's part before '·' and counts the parts longer than four characters.
            // The count must exceed a third of the roster, using integer division: with 10
            // students, 10/3 = 3, so four long names set true. Blank names are skipped from the
            // count but still included in the total.
            IsMinority = StudentList.Where(p => !string.IsNullOrWhiteSpace(p.Name)).Select(p => p.Name.Split('·')[0]).Where(p => p.Length > 4).Count() > StudentList.Count / 3;
        }

        public static bool SingleListDisabled { get; set; }
        public static List<RoomInfo> RoomInfoList = new List<RoomInfo>();
        public static PCUsageType Type { get; set; } = PCUsageType.None;
        public static WritePadType WritePadType { get; set; } = WritePadType.AlroTix;

        public static void UpdateStudentList(List<StudentInfo> newList)
        {
            // A null or empty list changes nothing.
            if (newList == null || newList.Count <= 0)
                return;
            Console.WriteLine("当前名单修改SN:{0}", string.Join(",", newList.SelectMany(p => p.SnList)));
            var sns = newList.Select(p => p.Kid);
            // Drops earlier records with the same Kid, so the container keeps the latest copy of
            // each edited student.
            RecordStudentInfoContainer.RemoveAll(p => sns.Contains(p.Kid));
            RecordStudentInfoContainer.AddRange(newList);
            // Only students already on the roster are updated; Kids not found there are not added
            // to StudentList.
            foreach (var item in newList)
            {
                var student = StudentList.FirstOrDefault(p => p.Kid == item.Kid);
                if (student != null)
                {
                    student.SNumber = item.SNumber;
                    student.Name = item.Name;
                }
            }
        }
        /// <summary>
        /// Accumulates edited records across calls and is never cleared here.
        /// </summary>
        public static List<StudentInfo> RecordStudentInfoContainer = new List<StudentInfo>();
    }
}
