/*
 * Handles requests keyed "07" by running a new PCInformationCommandHandler with the session,
 * without reading the request body. The class carries LoggedInValidationFilter as well as
 * LogTimeCommandFilter.
 */
using K12AdapterLibrary.Forms;
using K12AdapterLibrary.Utility;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Window;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Metadata;
using System;
using System.Net.Sockets;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LoggedInValidationFilter]
    [LogTimeCommandFilter]
    public class PCInformationCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "07";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The session is passed so the handler has the connection that asked.
                PCInformationCommandHandler pcInformation = new PCInformationCommandHandler(session, Name);
                // The handler gets null instead of text, because this command uses no payload.
                pcInformation.Execute(null);
            }
            catch (Exception ex)
            {
                // Errors are logged under this command's Name.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }
}
