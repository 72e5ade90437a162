/*
 * Handles requests keyed "57": inside a per-instance lock, the body is decoded as UTF-8 and given
 * to a new RushToAnswerCammandHandler. LogTimeCommandFilter times each call, and errors are
 * logged.
 */
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.Utility;
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using System.Text;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.States;
using System.Windows.Forms;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Window;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class RushToAnswerCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
       /// <summary>
       /// This lock object is owned by the command instance and makes concurrent calls on that
       /// instance take turns.
       /// </summary>
       private readonly object _syncObject = new object();
        public override string Name
        {
            get
            {
                return "57";
            }
        }
        private K12SocketSession _session;
        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // When several requests arrive close together, their handlers run one after
                // another in the order they acquire the lock, not in parallel.
                lock (_syncObject)
                {
                    var str = Encoding.UTF8.GetString(requestInfo.Body);
                    RushToAnswerCammandHandler rush = new RushToAnswerCammandHandler(Name);
                    rush.Execute(str);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }

    }

}
