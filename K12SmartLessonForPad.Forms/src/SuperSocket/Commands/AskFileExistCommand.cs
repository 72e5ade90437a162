/*
 * Handles key "09". The UTF-8 body is passed, together with the session, to a new
 * AskFileExistCommandHandler. Runs are timed by LogTimeCommandFilter, and any exception is written
 * to the shared logger rather than thrown back into the socket server.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 文件窗口询问
    /// </summary>
    [LogTimeCommandFilter]
    public class AskFileExistCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "09"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // Unlike most commands here, this handler receives the session as well as the
                // JSON.
                AskFileExistCommandHandler askFileExistCommandHandler = new AskFileExistCommandHandler(session);
                askFileExistCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
