/*
 * Handles key "57". Inside a lock held on this command instance, the UTF-8 body is passed to a new
 * RushToAnswerCammandHandler. Runs are timed by LogTimeCommandFilter, and exceptions are logged
 * under the command name.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class RushToAnswerCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        readonly object _syncObject = new object();
        private K12SocketSession _session;
        public override string Name
        {
            get { return "57"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Serializes handler runs on this instance, so two requests arriving together are
                // handled in turn rather than at the same moment.
                lock (_syncObject)
                {
                    string json = Encoding.UTF8.GetString(requestInfo.Body);
                    RushToAnswerCammandHandler rushToAnswerCammandHandler = new RushToAnswerCammandHandler();
                    rushToAnswerCammandHandler.Execute(json);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
