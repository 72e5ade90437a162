/*
 * Handles requests keyed "45" by passing the UTF-8 body to a new
 * MutilAnswerAccuracyCommandHandler. LogTimeCommandFilter times the call, and errors are logged
 * and not rethrown.
 */
using K12AdapterLibrary.Forms;
using K12AdapterLibrary.Utility;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Window;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class MutilAnswerAccuracyCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "45";
            }
        }

        /// <summary>
        /// The body is read as one piece and no block fields are checked, so the sender must fit
        /// the payload in one request.
        /// </summary>
        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                MutilAnswerAccuracyCommandHandler mutilAnswerAccuracy = new MutilAnswerAccuracyCommandHandler(Name);
                mutilAnswerAccuracy.Execute(str);
            }
            catch (Exception ex)
            {
                // The log entry carries the command Name and the exception, and nothing is sent to
                // the sender.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }           
        }

    }
}
