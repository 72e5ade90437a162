namespace K12SmartLessonForPad.Data.Dto.Models.ToolModels
{
    /// <summary>
    /// Type of the "70" message telling a client why its connection ends. The teacher's own "70"
    /// uses 0 (disconnect) and 1 (closed the app) the same way.
    /// </summary>
    public enum ConnectCloseReasonType
    {
        TeacherDisconnect = 0,
        TeacherOffline = 1,
        ServerPause = 2,
        /// <summary>
        /// The same Kid signed in on another device.
        /// </summary>
        KidLogin = 3
    }

    /// <summary>
    /// "46" flag: 0 starts student sharing, any other value ends it.
    /// </summary>
    public enum AnswerFlag
    {
        Exit = 1
    }

    /// <summary>
    /// "54" Flag: 1 starts watching a pad's screen, 2 ends it.
    /// </summary>
    public enum SurveyFlag
    {
        Exit = 2
    }
}
