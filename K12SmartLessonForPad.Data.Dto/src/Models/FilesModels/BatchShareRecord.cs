namespace K12SmartLessonForPad.Data.Dto.Models.FilesModels
{
    using System.Collections.Generic;

    /// <summary>
    /// The files shared in one sharing round, which Timestamp names.
    /// </summary>
    public class BatchShareRecord
    {
        public long Timestamp { get; set; }
        public string SharedDateTime { get; set; }
        public List<StudentShareRecordInfo> Records { get; set; }
    }
}
