/*
 * Keeps a process-wide cache of student-group layouts keyed by kid, and looks up which group a
 * student belongs to. For successful Cmd 1 or 2 events, the handler stores the deserialized
 * StudentGroup under the event's Kid. For Cmd 1 with a groupNmber of 0, it also sends a
 * StudentGroupInfo with Cmd 7 to all clients under command "11". GetStudentGroupNo later reads
 * this cache with a teacher kid and a student kid.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLesson.Common.Helpers;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class StudentGroupManager : IEventHandler<StudentGroupInfo>
    {
        /// <summary>
        /// Static, so every instance and the static helpers share one map. A later layout for the
        /// same kid replaces the earlier one.
        /// </summary>
        private static Dictionary<string, StudentGroup> _cache = new Dictionary<string, StudentGroup>();

        public static void SetStudentGroupCache(string kid, StudentGroup group)
        {
            if (_cache.ContainsKey(kid))
            {
                _cache[kid] = group;
            }
            else
            {
                _cache.Add(kid, group);
            }
        }

        public StudentGroupInfo EventHandle(StudentGroupInfo studentGroupInfo)
        {
            try
            {
                if (studentGroupInfo.Cmd == 1 || studentGroupInfo.Cmd == 2)
                {
                    if (studentGroupInfo.Result == ResultType.Success)
                    {
                        var studentGroup = JsonConvert.DeserializeObject<StudentGroup>(studentGroupInfo.Information);

                        SetStudentGroupCache(studentGroupInfo.Kid, studentGroup);
                    }
                }

                // Cmd 1 deserializes the payload again whatever the Result was, so the groupNmber
                // 0 broadcast also happens for results other than Success.
                if (studentGroupInfo.Cmd == 1)
                {
                    var studentGroup = JsonConvert.DeserializeObject<StudentGroup>(studentGroupInfo.Information);

                    if (studentGroup.groupNmber == 0)
                    {
                        K12SessionFactory.SendMessageAllClient(
                            PackageHelper.MessageToBytes(
                                JsonConvert.SerializeObject(new StudentGroupInfo
                                {
                                    Cmd = 7
                                }), "11"));
                    }
                }


            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(GetType().Name + ":StudentGroupInfo", ex);
            }
            return null;
        }

        public static string GetStudentGroupNo(string teacherKid, string studentKid)
        {
            // An unknown teacher kid yields "0", the same value as a student found in no group.
            if (!_cache.ContainsKey(teacherKid))
            {
                return "0";
            }
            StudentGroup studentGroup = _cache[teacherKid];
            string groupNo = "0";
            // The break leaves only the inner loop, so later groups are still scanned and the last
            // match wins. For example, a kid listed in groups "1" and "3" returns "3".
            foreach (var studentGroupItem in studentGroup.list)
            {
                foreach (var itemBean in studentGroupItem.itemBeans)
                {
                    if (itemBean.kid == studentKid)
                    {
                        groupNo = itemBean.groupId;
                        break;
                    }
                }
            }
            return groupNo;
        }

        #region 班组分组相关类
        /// <summary>
        /// The constructors create empty lists, so a JSON payload without list or itemBeans leaves
        /// an empty list and the nested loops in GetStudentGroupNo simply find nothing.
        /// </summary>
        public class StudentGroup
        {
            public StudentGroup()
            {
                list = new List<StudentGroupItem>();
            }
            public string class_id { get; set; }
            public int groupNmber { get; set; }
            public List<StudentGroupItem> list { get; set; }
        }
        public class StudentGroupItem
        {
            public StudentGroupItem()
            {
                itemBeans = new List<ItemBean>();
            }

            /// <summary>
            /// Title
            /// </summary>
            public string group_title { get; set; }
            public string group_id { get; set; }
            public List<ItemBean> itemBeans { get; set; }
        }

        public class ItemBean
        {
            public string student_name { get; set; }
            public string groupId { get; set; }
            public string kid { get; set; }
        }
        #endregion

    }
}
