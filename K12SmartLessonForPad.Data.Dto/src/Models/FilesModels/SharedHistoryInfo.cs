namespace K12SmartLessonForPad.Data.Dto.Models.FilesModels
{
    using System.Collections.Generic;
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// Sharing history of a teacher's class ("47"): the store fills Batchs, newest first, and
    /// Result; the reply carries the whole object.
    /// </summary>
    public class SharedHistoryInfo : IEventData
    {
        public string TeacherId { get; set; }
        public int ClassId { get; set; }
        public List<BatchShareRecord> Batchs { get; set; } = new List<BatchShareRecord>();
        public ResultType Result { get; set; }
    }
}
