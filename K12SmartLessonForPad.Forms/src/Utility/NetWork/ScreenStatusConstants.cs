using K12SmartLessonForPad.Data.Dto.DataCache;

namespace K12SmartLessonForPad.Utility.NetWork
{
    /// <summary>
    /// The values of CacheStatus.ScreenStatus.
    /// </summary>
    public static class ScreenStatusConstants
    {
        public const string Locked = CacheStatus.SCREENLOCKSTATUS;
        public const string Unlocked = CacheStatus.SCREENUNLOCKSTATUS;
    }
}
