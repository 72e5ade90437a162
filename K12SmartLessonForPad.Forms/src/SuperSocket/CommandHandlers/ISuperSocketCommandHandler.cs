namespace K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers
{
    /// <summary>
    /// Each handler receives the raw JSON text and parses it itself.
    /// </summary>
    public interface ISuperSocketCommandHandler
    {
        /// <summary>
        /// 执行命令
        /// </summary>
        /// <param name="json"></param>
        void Execute(string json);
    }
}
