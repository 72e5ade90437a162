namespace K12SmartLessonForPad.Data.Dto.Models
{
    /// <summary>
    /// The version of one client type's package.
    /// </summary>
    public class PadVersionDetailInfo
    {
        public string Version { get; set; }
        public string ApkName { get; set; }
        public string course_id { get; set; }
        public string course_name { get; set; }
        public int mandatory { get; set; }
        public string description { get; set; }
    }
}
