/*
 * Handles key "70". The body is decoded as UTF-8 and ClassOverCammandHandler is run with the
 * session, under a lock owned by this command instance. Failures are logged.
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
    public class ClassOverCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        #region ICommand<ESTMUSSession,K8RequestInfo> Members

        public override string Name
        {
            get { return "70"; }
        }

        /// <summary>
        /// This lock object is private to the instance, so it only orders calls made on the same
        /// command object.
        /// </summary>
        private readonly object _syncObject = new object();

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                lock (_syncObject)
                {
                    string json = Encoding.UTF8.GetString(requestInfo.Body);
                    // Unlike the handlers built without arguments, this handler is given the
                    // session the request arrived on.
                    var handler = new ClassOverCammandHandler(session);
                    handler.Execute(json);
                }
            }
            catch (System.Exception exp)
            {
                LoggerManager.LogInstance.Error("Command:" + Name+".Exception", exp);
            }  
        }

        #endregion
    }
}
