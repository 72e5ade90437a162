/*
 * Handles requests keyed "59": inside a per-instance lock, the UTF-8 body is handed to a new
 * FlashDiskShareCammandHandler, and LogTimeCommandFilter times the run.
 */
using SuperSocket.SocketBase;
using SuperSocket.SocketBase.Command;
using System;
using System.Net.Sockets;
using System.Text;
using K12AdapterLibrary.Forms;
using K12AdapterLibrary.Utility;
using K12SmartLessonForPad.Forms;
using K12SmartLessonForPad.Forms.Facades;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using K12SmartLessonForPad.Forms.Utility;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class FlashDiskShareCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        public override string Name
        {
            get
            {
                return "59";
            }
        }


        /// <summary>
        /// This lock guards ExecuteCommand, so requests handled by this command object run one at a
        /// time.
        /// </summary>
        private readonly object _syncObject = new object();

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The filter's timer starts before the lock is taken, so time spent waiting for an
                // earlier request also counts toward the five-second threshold.
                lock (_syncObject)
                {
                    var str = Encoding.UTF8.GetString(requestInfo.Body);
                    FlashDiskShareCammandHandler flashDiskShare = new FlashDiskShareCammandHandler(Name);
                    flashDiskShare.Execute(str);
                }
            }
            catch (Exception ex)
            {
                // The catch sits outside the lock block, so the error is logged after the lock is
                // released.
                LoggerManager.LogInstance.Error("Command:" + this.Name + ".Exception", ex);
            }
        }
    }

}
