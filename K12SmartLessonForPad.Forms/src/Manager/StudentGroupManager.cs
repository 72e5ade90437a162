/*
 * Keeps a static cache of student groups keyed by the teacher's kid and answers which group a
 * student is in. EventHandle takes Cmd 1 and Cmd 2 events with a successful Result, deserializes
 * their JSON Information into StudentGroup and stores it under the event's kid. For Cmd 1, if the
 * group number is 0, it also broadcasts a Cmd 7 message to all clients under command "11".
 * GetStudentGroupNo reads only that cache, so it returns "0" until a matching event has arrived.
 */
using K12SmartLesson.Common.Helpers;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Data.Dto.Models.ConnectModels;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.SuperSocket;
using K12SmartLessonForPad.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 学生分组管理
    /// </summary>
    public class StudentGroupManager: IEventHandler<StudentGroupInfo>
    {
        /// <summary>
        /// Shape of the JSON carried in Information. Property names must match the payload's keys
        /// for Newtonsoft to bind them.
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
            public string group_id { get; set; }
            public string group_title { get; set; }
            public List<ItemBean> itemBeans { get; set; }
        }

        public class ItemBean
        {
            public string groupId { get; set; }
            public string kid { get; set; }
            public string student_name { get; set; }
        }

        /// <summary>
        /// Static, so every handler instance shares it. The key is the event's kid, the same value
        /// later passed as teacherKid.
        /// </summary>
        private static Dictionary<string,StudentGroup> _cache = new Dictionary<string, StudentGroup>();


        /// <summary>
        /// Inserts or replaces, so a later event for the same kid overwrites the earlier grouping.
        /// </summary>
        public static void SetStudentGroupCache(string kid,StudentGroup group)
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

        public static string GetStudentGroupNo(string teacherKid,string studentKid)
        {
            if (!_cache.ContainsKey(teacherKid))
                return "0";

            StudentGroup studentGroup = _cache[teacherKid];
            // "0" is returned both when the teacher has no entry and when the student is found in
            // no group.
            string retStudentGroup = "0";
            foreach (var item in studentGroup.list)
            {
                foreach (var item2 in item.itemBeans)
                {
                    if (item2.kid == studentKid)
                    {
                        retStudentGroup = item2.groupId;
                        // This leaves only the inner loop. The outer loop keeps scanning, so if
                        // the kid appears in several groups, the last match is returned.
                        break;
                    }
                }
            }
            return retStudentGroup;
        }

        public StudentGroupInfo EventHandle(StudentGroupInfo studentGroupInfo)
        {
            try
            {
                if (studentGroupInfo.Cmd == 1 || studentGroupInfo.Cmd == 2)
                {
                    if (studentGroupInfo.Result == ResultType.Success)
                    {
                        StudentGroup studentGroup =
                            JsonConvert.DeserializeObject<StudentGroup>(studentGroupInfo.Information);
                        SetStudentGroupCache(studentGroupInfo.Kid,studentGroup);
                    }
                }

                // Runs whatever the Result is, so a failed Cmd 1 still deserializes Information
                // and can trigger the broadcast.
                if (studentGroupInfo.Cmd == 1 )
                {
                    var studentGroup = JsonConvert.DeserializeObject<StudentGroup>(studentGroupInfo.Information);
                    // A payload that deserializes to null throws here. The catch below logs it and
                    // nothing is broadcast.
                    if (studentGroup.groupNmber == 0)
                    {
                        var model = new StudentGroupInfo(){ Cmd = 7};
                        K12SessionFactory.SendMessageAllClient(PackageHelper.MessageToBytes(JsonConvert.SerializeObject(model), "11"));
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerManager.LogInstance.Error(this.GetType().Name + ":StudentGroupInfo", exception);
            }

            // Always returns null, whatever the command or outcome.
            return null;
        }
    }
}
