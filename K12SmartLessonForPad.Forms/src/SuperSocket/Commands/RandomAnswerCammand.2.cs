/*
 * Command that decodes the request body as UTF-8 JSON and runs RandomAnswerCammandHandler with the
 * session while holding an instance lock. Exceptions are logged rather than rethrown.
 */
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using SuperSocket.SocketBase.Command;
using System;
using System.Text;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    /// <summary>
    /// 抢答器命令
    /// </summary>
    [LogTimeCommandFilter]
    public class RandomAnswerCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        /// <summary>
        /// Lock of this command instance. Overlapping requests here run their handlers strictly one
        /// at a time.
        /// </summary>
        readonly object _syncObject = new object();
        /// <summary>
        /// 名称
        /// </summary>
        public override string Name
        {
            get
            {
                // Key SuperSocket uses to route requests to this command.
                return "51";
            }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                lock (_syncObject)
                { 
                var json = Encoding.UTF8.GetString(requestInfo.Body);
                // The session is passed so the handler can work with this connection.
                new RandomAnswerCammandHandler(session, Name).Execute(json);
                }
            }
            catch (Exception ex)
            {
                // The catch is outside the lock, so the lock is freed before logging.
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
