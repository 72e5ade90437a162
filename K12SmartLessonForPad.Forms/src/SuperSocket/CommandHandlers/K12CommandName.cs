namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Command keys shared by a command and its handler.
    /// </summary>
    public static class K12CommandName
    {
        /// <summary>
        /// 计时器. Two characters like every key; "55" is free among the commands.
        /// </summary>
        public const string TIMER_CONTROL = "55";
    }
}
