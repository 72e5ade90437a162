/*
 * Handles key "40". The request body is decoded as UTF-8 and passed to a new
 * DistributeQuestionCommandHandler, with no lock and no state kept between calls.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class DistributeQuestion : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "40"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The whole body is one message. Encoding.UTF8 turns invalid byte sequences into
                // replacement characters rather than throwing.
                string json = Encoding.UTF8.GetString(requestInfo.Body);
                var handler = new DistributeQuestionCommandHandler();
                handler.Execute(json);
            }
            catch (Exception exp)
            {
                // A null body also ends up here, because GetString throws on null.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
