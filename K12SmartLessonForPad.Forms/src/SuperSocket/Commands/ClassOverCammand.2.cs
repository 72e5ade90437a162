/*
 * Command that decodes a class-over request body as UTF-8 JSON and runs ClassOverCammandHandler
 * with the session, holding a lock for the whole step. Exceptions are logged and not rethrown.
 */
using System;
using System.Text;
using SuperSocket.SocketBase.Command;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 下课命令
    /// </summary>
    [LogTimeCommandFilter]
    public class ClassOverCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Lock owned by this command instance. Requests reaching the same instance run their
        /// decode and handler one at a time.
        /// </summary>
        readonly object _syncObject = new object();
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Request key SuperSocket matches to pick this command.
                return "70";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                lock (_syncObject)
                {
                    var json = Encoding.UTF8.GetString(requestInfo.Body);
                    // The handler gets the session so it can act on this connection.
                    new ClassOverCammandHandler(session, Name).Execute(json);
                }
            }
            catch (Exception ex)
            {
                // The lock is released before logging, since the catch is outside it.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
