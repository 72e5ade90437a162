/*
 * Handles key "25". It decodes the request body as UTF-8 and gives the text to a new
 * CaptureScreenCommandHandler; the session is not used. Any exception from decoding or handling is
 * logged under the command name and not rethrown.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 云课堂截图
    /// </summary>
    public class CaptureScreenCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get { return "25"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                CaptureScreenCommandHandler captureScreenCommandHandler = new CaptureScreenCommandHandler();
                captureScreenCommandHandler.Execute(json);
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
