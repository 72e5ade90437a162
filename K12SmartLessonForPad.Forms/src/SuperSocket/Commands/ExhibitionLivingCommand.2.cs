/*
 * Handles requests keyed "52" by decoding the UTF-8 body and passing it to a new
 * ExhibitionLivingCommandHandler; LogTimeCommandFilter times each run.
 */
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Manager;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class ExhibitionLivingCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "52";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                // A fresh handler is made for each request from the command's Name and does not
                // get the session.
                ExhibitionLivingCommandHandler living = new ExhibitionLivingCommandHandler(Name);
                living.Execute(str);
            }
            catch (Exception ex)
            {
                // Exceptions stop here and are logged.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
