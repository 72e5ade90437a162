using K12SmartLessonForPad.EventBus;

namespace K12SmartLessonForPad.Forms.Processer
{
    /// <summary>
    /// Progress of the download of a new version: bytes received of the total (-1 when the server
    /// does not tell the length).
    /// </summary>
    public class PCUpdateProgressInfo : IEventData
    {
        public PCUpdateProgressInfo(long totalCount, long currentCount)
        {
            TotalCount = totalCount;
            CurrentCount = currentCount;
        }

        public long TotalCount { get; set; }

        public long CurrentCount { get; set; }
    }
}
