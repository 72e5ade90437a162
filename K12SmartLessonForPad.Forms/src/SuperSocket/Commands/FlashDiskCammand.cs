/*
 * Handles key "53". Under a lock owned by this command object, the body is decoded as UTF-8 and
 * handed to FlashDiskCammandHandler. Any exception is logged.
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
    /// 通知刷新命令
    /// </summary>
    [LogTimeCommandFilter]
    public class FlashDiskCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "53"; }
        }
        /// <summary>
        /// The field is readonly, so the lock target stays the same object across calls.
        /// </summary>
        private readonly object _syncObject = new object();

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // Decoding and handling both run inside the lock, so a second call on this
                // instance waits until the first handler returns.
                lock (_syncObject)
                {
                    string json = Encoding.UTF8.GetString(requestInfo.Body);
                    var handler = new FlashDiskCammandHandler();
                    handler.Execute(json);
                }
            }
            catch (System.Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", exp);
            }
        }

        #endregion
    }
}
