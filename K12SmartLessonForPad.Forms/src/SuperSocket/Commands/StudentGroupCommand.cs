/*
 * Handles key "11". It decodes the body as UTF-8 and runs a new StudentGroupCommandHandler on the
 * text. LogTimeCommandFilter times each run, and failures are logged with the command name rather
 * than rethrown.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    ///  学生分组 11
    /// </summary>
    [LogTimeCommandFilter]
    public class StudentGroupCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "11"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // The variable name aside, the handler created here is StudentGroupCommandHandler.
                StudentGroupCommandHandler sharedInfoCommandHandler = new StudentGroupCommandHandler();
                sharedInfoCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }

    }
}
