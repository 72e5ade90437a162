/*
 * Handles key "80". It decodes the body with UTF-8 and runs a new CloudCommandHandler on the text.
 * Exceptions are caught and logged with the command name, so a bad message does not reach the
 * socket server.
 */
using SuperSocket.SocketBase.Command;
using System;
using System.Text;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Manager;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 云课堂开始下课
    /// </summary>
    public class CloudCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "80"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // UTF8Encoding.UTF8 is the same static UTF-8 encoding as Encoding.UTF8 used
                // elsewhere.
                var json = UTF8Encoding.UTF8.GetString(requestInfo.Body);

                var cloudCommandHandler = new CloudCommandHandler();
                cloudCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
