/*
 * Handles key "08". The body is decoded as UTF-8 and StudentPadVersionCommandHandler runs with the
 * session, while the constructor creates a StudentPadVersionConfigService for the command object.
 * Exceptions are logged.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Services.Immp;
using K12SmartLessonForPad.Services.Interfaces;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// CommandBase is qualified with global:: because inside this namespace a bare "SuperSocket"
    /// would resolve to K12SmartLessonForPad.Forms.SuperSocket.
    /// </summary>
    [LogTimeCommandFilter]
    public class StudentPadVersionCommand : global::SuperSocket.SocketBase.Command.CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Held as the interface type and set once per command object by the constructor.
        /// </summary>
        private IStudentPadVersionService mStudentPadVersionService;

        public StudentPadVersionCommand()
        {
            this.mStudentPadVersionService = new StudentPadVersionConfigService();
        }

        public override string Name
        {
            get { return "08"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new StudentPadVersionCommandHandler(session);
                // The handler receives the requesting session as well as the JSON text.
                handler.Execute(json);
            }
            catch (Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }
    }
}
