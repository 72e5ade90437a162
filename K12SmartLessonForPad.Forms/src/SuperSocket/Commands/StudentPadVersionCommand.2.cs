/*
 * Command that decodes the request body as UTF-8 JSON and runs a new
 * StudentPadVersionCommandHandler with the session. Its constructor also creates a
 * StudentPadVersionConfigService held in a field. Exceptions are logged and not rethrown.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Services.Interfaces;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 学生Pad版本命令
    /// </summary>
    [LogTimeCommandFilter]
    public class StudentPadVersionCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Runs once per command instance and creates the service object.
        /// </summary>
        public StudentPadVersionCommand() 
        {
                mStudentPadVersionService = new StudentPadVersionConfigService();
        }

        /// <summary>
        /// Typed as the interface and set only by the constructor.
        /// </summary>
        IStudentPadVersionService mStudentPadVersionService;

        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Key SuperSocket uses to route requests to this command.
                return "08";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = Encoding.UTF8.GetString(requestInfo.Body);
                // The handler is built from the session and name only; the service field is not
                // passed to it.
                new StudentPadVersionCommandHandler(session, Name).Execute(json);
            }
            catch (Exception ex)
            {
                // Errors are logged with the command name.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
