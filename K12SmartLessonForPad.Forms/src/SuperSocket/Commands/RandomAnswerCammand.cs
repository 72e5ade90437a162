/*
 * Handles key "51". Under a lock owned by this command object, the body is decoded as UTF-8 and
 * passed to RandomAnswerCammandHandler. Errors are logged.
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
    /// 随机考查命令
    /// </summary>
    [LogTimeCommandFilter]
    public class RandomAnswerCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        /// <summary>
        /// SuperSocket matches this key against the request key to choose this command.
        /// </summary>
        public override string Name
        {
            get { return "51"; }
        }
        /// <summary>
        /// Readonly lock object, so concurrent calls on this instance all lock the same object.
        /// </summary>
        private readonly object _syncObject = new object();

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Decoding and handling run inside the lock, so a second call waits until the
                // first handler returns.
                lock (_syncObject)
                {
                    string json = Encoding.UTF8.GetString(requestInfo.Body);
                    var handler = new RandomAnswerCammandHandler();
                    handler.Execute(json);
                }
            }
            catch (System.Exception exp)
            {
                // The logged message names the command, for example "Command:51.Exception".
                LoggerManager.LogInstance.Error("Command:" + Name+".Exception", exp);
            }
        }

        #endregion
    }
}
