namespace K12SmartLessonForPad.Data.Dto.Constants
{
    /// <summary>
    /// Reply bodies sent to the pads; the ones taking a value are string.Format patterns.
    /// </summary>
    public static class K12ResponseModel
    {
        /// <summary>
        /// Student login accepted; {0} is the student's group number.
        /// </summary>
        public const string KidLoginSuccessWithGroupNo = "{{\"Result\":\"Sucess\",\"GroupNo\":\"{0}\"}}";

        /// <summary>
        /// Teacher login refused because its authorisation ran out.
        /// </summary>
        public const string LoginTimestampExpired = "{\"Result\":\"AuthorizeExpired\"}";

        /// <summary>
        /// Screen lock state; {0} is CacheStatus.ScreenStatus ("L" locked, "O" open).
        /// </summary>
        public const string ScreenStatus = "{{\"Type\":\"{0}\"}}";

        /// <summary>
        /// Live watch state; {0} is the Flag ("1" start, "2" stop).
        /// </summary>
        public const string ExhibitionLivingWatch = "{{\"Flag\":\"{0}\"}}";
    }
}
