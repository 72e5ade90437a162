namespace K12SmartLessonForPad.Utility.NetWork
{
    /// <summary>
    /// Names used with K12ApplicationSessionManager for the programs (not pads) that log in.
    /// </summary>
    public static class K12ApplicationSessionConstants
    {
        /// <summary>
        /// The Kid the multi-screen big-screen program logs in with, and its session key (the same
        /// as K12ApplicationSessionManager.MutliScreenApplication).
        /// </summary>
        public const string APPNAME_MUTLISCREEN = "MutliScreenApplication";

        /// <summary>
        /// The command key of messages to that program (MultiScreenManager sends them as "aa").
        /// </summary>
        public const string CMD_AIDAPPKID = "aa";
    }
}
