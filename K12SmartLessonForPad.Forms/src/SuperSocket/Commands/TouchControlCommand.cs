/*
 * Handles key "50". The body is decoded as UTF-8 and passed to a fresh TouchControlCommandHandler.
 * Exceptions are logged and not rethrown.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 调用PadCAI的接触界面
    /// </summary>
    [LogTimeCommandFilter]
    public class TouchControlCommand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        /// <summary>
        /// SuperSocket selects this command when the request key is "50".
        /// </summary>
        public override string Name
        {
            get { return "50"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                // A new handler is built per message, so no state carries over.
                var handler = new TouchControlCommandHandler();
                handler.Execute(json);
            }
            catch (System.Exception exp)
            {
                // The failure is logged with the command name.
                LoggerManager.LogInstance.Error("Command:" + Name+".Exception", exp);
            }  
        }

        #endregion
    }
}
