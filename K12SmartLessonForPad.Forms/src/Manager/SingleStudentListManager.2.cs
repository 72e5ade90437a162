/*
 * Saves the student roster as a CSV file beside the executable, one line per student in the form
 * SN,SNumber,Name, and reads it back. CheckStudentListDifferName compares a new roster with the
 * saved file and adds to a shared cache list the student numbers whose name changed while the SN
 * and SNumber stayed the same. Only saving takes the lock. Errors are logged, and a failed read
 * returns whatever rows were parsed before the error.
 */
using K12SmartLesson.Common.Loggers;
using K12SmartLessonForPad.Data.Dto.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Linq;

namespace K12SmartLessonForPad.Forms.Manager
{
    public class SingleStudentListManager
    {
        private const string FileName = "StudentList.csv";

        private static object _lock = new object();

        private static SingleStudentListManager _instance;
        /// <summary>
        /// The instance is created the first time it is requested and reused after that.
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

        public void SaveStudentList(List<StudentInfo> students)
        {
            try
            {
                lock (_lock)
                {
                    string path = Path.Combine(Application.StartupPath, FileName);
                    // The old file is deleted before FileMode.Create writes a new one, so no
                    // earlier lines remain.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                    using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
                    {
                        // Closing the writer flushes it and also closes the underlying file
                        // stream.
                        StreamWriter writer = new StreamWriter(fileStream, Encoding.UTF8);
                        foreach (var s in students)
                        {
                            // Fields are joined without quoting. A value containing a comma splits
                            // into more than three parts on reading, so GetStudentList skips that
                            // line.
                            writer.WriteLine(s.SN + "," + s.SNumber + "," + s.Name);
                        }
                        writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(this.GetType().Name + ":SaveStudentList", ex);
            }
        }
        public List<StudentInfo> GetStudentList()
        {
            List<StudentInfo> list = new List<StudentInfo>();
            try
            {
                var path = Path.Combine(Application.StartupPath, FileName);
                if (!File.Exists(path))
                {
                    return list;
                }
                using (StreamReader reader = new StreamReader(path, Encoding.UTF8))
                {
                    // Peek returns -1 at the end of the stream, so every line is read.
                    while (reader.Peek() > -1)
                    {
                        var texts = reader.ReadLine().Split(',');
                        // Blank lines and lines without exactly three fields are skipped.
                        if (texts.Count() == 3)
                        {
                            StudentInfo s = new StudentInfo();
                            s.SN = texts[0];
                            s.SNumber = texts[1];
                            s.Name = texts[2];
                            list.Add(s);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(this.GetType().Name + ":GetStudentList", ex);
            }
            return list;
        }
        public void CheckStudentListDifferName(List<StudentInfo> newList)
        {
            List<string> snumbers = new List<string>();
            var oldList = GetStudentList();
            foreach (var item in newList)
            {
                // Students are matched by SN, using the first saved match. For example, saved
                // "A1,1001,Li" and new A1/1001/Wang adds 1001. A new SNumber, or an SN that is not
                // in the file, adds nothing.
                StudentInfo lastStudent = oldList.FirstOrDefault(p => p.SN == item.SN);
                if (lastStudent != null && lastStudent.SNumber == item.SNumber && lastStudent.Name != item.Name)
                {
                    snumbers.Add(lastStudent.SNumber);
                }
            }
            K12AdapterLibrary.DataCache.CacheDataFactory.NeedCheckSNumber.AddRange(snumbers);
            // Duplicates are removed after appending, so repeated checks do not grow the list.
            // Distinct keeps the first occurrence of each number, in order.
            K12AdapterLibrary.DataCache.CacheDataFactory.NeedCheckSNumber = K12AdapterLibrary.DataCache.CacheDataFactory.NeedCheckSNumber.Distinct().ToList();
        }
    }
}
