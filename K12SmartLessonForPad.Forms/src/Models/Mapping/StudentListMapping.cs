/*
 * Builds a new StudentInfo from a Data.Dto StudentInfo. It copies the class, kid, name and SNumber
 * fields directly and adds each SN and MAC address one by one through AddSN and AddMacAddress.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.Models;

namespace K12SmartLessonForPad.Forms.Models.Mapping
{
    /// <summary>
    /// 学生
    /// </summary>
    public class StudentListMapping
    {
        /// <summary>
        /// 学生列表转换成答题器支持的学生列表数据格式
        /// </summary>
        public static StudentInfo StudentListToAdpaterStudentList(K12SmartLessonForPad.Data.Dto.Models.StudentInfo studentInfo)
        {
            // A null studentInfo, SnList or MacAddressList throws NullReferenceException before
            // the copy is returned.
            StudentInfo newStudentInfo = new StudentInfo();
            newStudentInfo.ClassId = studentInfo.ClassId;
            newStudentInfo.ClassName = studentInfo.ClassName;
            newStudentInfo.Kid = studentInfo.Kid;
            newStudentInfo.Name = studentInfo.Name;
            studentInfo.SnList.ForEach(p =>
            {
                newStudentInfo.AddSN(p);
            });
            studentInfo.MacAddressList.ForEach(p =>
            {
                newStudentInfo.AddMacAddress(p);
            });
            newStudentInfo.SNumber = studentInfo.SNumber;
            return newStudentInfo;
        }
    }
}
