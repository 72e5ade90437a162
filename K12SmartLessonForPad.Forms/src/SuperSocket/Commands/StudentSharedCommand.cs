/*
 * Handles key "44". It decodes the body as UTF-8 and passes it, with the session, to a new
 * StudentSharedCommandHandler. Runs are timed by LogTimeCommandFilter, and exceptions are logged
 * under the command name and not rethrown.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    /// <summary>
    /// 结束学生辅助截图
    /// </summary>
    public class StudentSharedCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {

        public override string Name
        {
            get { return "44"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // The session is handed to the handler along with the JSON.
                StudentSharedCommandHandler studentSharedCommandHandler = new StudentSharedCommandHandler(session);
                studentSharedCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
