namespace K12SmartLessonForPad.Data.Dto.DataCache
{
    using K12SmartLessonForPad.EventBus;

    /// <summary>
    /// Body of "52" (platform live showing): Cmd is an ExhibitionTypes value, Flag 2 ends showing
    /// the pad given by Kid.
    /// </summary>
    public class ExhibitionLiveInfo : IEventData
    {
        public int Cmd { get; set; }
        public int Flag { get; set; }
        public string Kid { get; set; }
    }
}
