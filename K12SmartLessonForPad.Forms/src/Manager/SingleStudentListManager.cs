/*
 * Saves a student list to a CSV file in the application startup folder and reads it back, one line
 * per student. A single lazily created instance serves all callers. A static lock covers only the
 * write path. The comparison method reloads the saved list and, for students whose number is
 * unchanged but whose name differs, adds their numbers to a shared cache list.
 */
using K12AdapterLibrary.DataCache;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using K12SmartLessonForPad.Data.Dto.Models;
using System.IO;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms.Manager
{
    /// <summary>
    /// 学生列表单一配置管理
    /// </summary>
    public class SingleStudentListManager
    {
        /// <summary>
        /// Both reading and writing combine this name with Application.StartupPath, so they always
        /// use the same file.
        /// </summary>
        private const string FileName = "StudentList.csv";

        private static SingleStudentListManager _instance;
        /// <summary>
        /// Created on first access and reused after that.
        /// </summary>
        public static SingleStudentListManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SingleStudentListManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Only SaveStudentList takes this lock; GetStudentList reads the file without it.
        /// </summary>
        private static object _lock = new object();
        #region 暂存操作

        /// <summary>
        /// 数据文件写入
        /// </summary>
        /// <param name="students"></param>
        public void SaveStudentList(List<StudentInfo> students)
        {
            try
            {
                lock (_lock)
                {
                    string filePath = Path.Combine(Application.StartupPath, FileName);
                    // Removing the old file means the new list fully replaces the saved one.
                    if (File.Exists(filePath))
                    {
                        File.Delete(filePath);
                    }
                    using (FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.ReadWrite))
                    {
                        StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);
                        foreach (var item in students)
                        {
                            // For example, SnList ["A1","B2"], number "07" and name "Li" give the
                            // line "A1|B2,07,Li". A comma inside a number or name adds a field,
                            // and the reader then skips that line.
                            sw.WriteLine(string.Join("|", item.SnList) + "," + item.SNumber + "," + item.Name);
                        }
                        // Closing the writer flushes buffered text before the stream is disposed.
                        sw.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller gets no sign that the save
                // failed.
                LoggerManager.LogInstance.Error(GetType().Name + ":SaveStudentList", ex);
            }
        }

        /// <summary>
        /// 数据文件读取
        /// </summary>
        /// <returns></returns>
        public List<StudentInfo> GetStudentList()
        {
            List<StudentInfo> result = new List<StudentInfo>();
            try
            {
                string filePath = Path.Combine(Application.StartupPath, FileName);
                if (!File.Exists(filePath))
                {
                    // A missing file gives an empty list.
                    return result;
                }
                using (var sr = new StreamReader(filePath, Encoding.UTF8, false))
                {
                    while (sr.Peek() > -1)
                    {
                        var str = sr.ReadLine();
                        string[] strList = str.Split(',');
                        // Any line that does not split into exactly three fields is skipped.
                        if (strList.Count() == 3)
                        {
                            StudentInfo studnet = new StudentInfo();
                            // An empty first field still yields one empty string, so AddSN is
                            // called once with it.
                            foreach (var item in strList[0].Split('|'))
                            {
                                studnet.AddSN(item);
                            }
                            studnet.SNumber = strList[1];
                            studnet.Name = strList[2];
                            result.Add(studnet);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On error, the students parsed before the failure are still returned.
                LoggerManager.LogInstance.Error(GetType().Name + ":GetStudentList", ex);
            }
            return result;
        }

        /// <summary>
        /// Students are matched to the saved list by Kid, and the old number is queued only when
        /// the number matches and the name differs.
        /// </summary>
        public void CheckStudentListDifferName(List<StudentInfo> newList)
        {
            List<string> needCheckSNumberChanged = new List<string>();
            var oldData = GetStudentList();
            foreach (var item in newList)
            {
                var oldStudent = oldData.FirstOrDefault(p => p.Kid == item.Kid);
                if (null == oldStudent || oldStudent.SNumber != item.SNumber || oldStudent.Name == item.Name)
                {
                    continue;
                }
                needCheckSNumberChanged.Add(oldStudent.SNumber);
            }
            CacheDataFactory.NeedCheckSNumber.AddRange(needCheckSNumberChanged);
            // Duplicates are removed after appending, so repeated calls do not grow the shared
            // list with the same number.
            CacheDataFactory.NeedCheckSNumber = CacheDataFactory.NeedCheckSNumber.Distinct().ToList();
        }

        #endregion 暂存操作
    }
}
