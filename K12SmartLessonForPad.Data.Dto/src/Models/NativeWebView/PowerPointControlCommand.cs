namespace K12SmartLessonForPad.Data.Dto.Models.NativeWebView
{
    /// <summary>
    /// Flag of a PowerPoint control message seen by the other players.
    /// </summary>
    public static class PowerPointControlCommand
    {
        /// <summary>
        /// A presentation is opened (PowerPointCommand.Open).
        /// </summary>
        public const int Start = (int)PowerPointCommand.Open;
    }
}
