/*
 * Handles requests keyed "25" by decoding the body as UTF-8 and passing it to a new
 * CaptureScreenCommandHandler, logging any exception instead of letting it escape.
 */
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    public class CaptureScreenCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "25";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                var str = Encoding.UTF8.GetString(requestInfo.Body);
                CaptureScreenCommandHandler captureScreen = new CaptureScreenCommandHandler(Name);
                captureScreen.Execute(str);
            }
            catch (Exception ex)
            {
                // LoggerManager is named in full here because this file has no using directive for
                // its namespace.
                K12SmartLessonForPad.Forms.Manager.LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }

        }
    }
}
