using K12AdapterLibrary.Models;

namespace K12SmartLessonForPad.Forms.Models.Mapping
{
    public class StudentListMapping
    {
        /// <summary>
        /// 学生信息映射
        /// </summary>
        /// <param name="studentInfo"></param>
        /// <returns></returns>
        public static StudentInfo StudentListToAdpaterStudentList(Data.Dto.Models.StudentInfo studentInfo)
        {
            // The seven fields are copied one by one, so a field added to either StudentInfo is
            // not mapped until it is listed here. A null studentInfo throws.
            StudentInfo info = new StudentInfo()
            {
                ClassId = studentInfo.ClassId,
                ClassName = studentInfo.ClassName,
                Kid = studentInfo.Kid,
                macAddress = studentInfo.macAddress,
                Name = studentInfo.Name,
                SN = studentInfo.SN,
                SNumber = studentInfo.SNumber
            };
            return info;
        }
    }
}
