namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using K12SmartLessonForPad.Data.Dto.Models.PackageModels;
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// Asks the update manager to look for a new PC version: Cmd 0 offers an installer already
    /// downloaded, Cmd 1 asks the platform. IsShow shows the offer even while a teacher is signed in.
    /// </summary>
    public class PCUpdateInfo : IEventData
    {
        public PCUpdateInfo(int cmd, bool isShow = false)
        {
            Cmd = cmd;
            IsShow = isShow;
        }

        /// <summary>
        /// The check the program makes at start for one target.
        /// </summary>
        public PCUpdateInfo(PCUpdataTarget target, bool isShow)
            : this((int)target, isShow)
        {
        }

        public int Cmd { get; set; }
        public bool IsShow { get; set; }
    }
}
