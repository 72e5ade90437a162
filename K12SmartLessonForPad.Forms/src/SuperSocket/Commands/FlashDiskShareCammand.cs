/*
 * Handles key "59". Inside a lock held on this command instance, the UTF-8 body is passed to a new
 * FlashDiskShareCammandHandler. Runs are timed by LogTimeCommandFilter, and exceptions are logged
 * under the command name.
 */
using System;
using System.Text;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.SuperSocket.CommandHandlers;
using SuperSocket.SocketBase.Command;
using K12SmartLessonForPad.Forms.SuperSocket.Filters;

namespace K12SmartLessonForPad.Forms.SuperSocket.Commands
{
    [LogTimeCommandFilter]
    public class FlashDiskShareCammand : CommandBase<K12SocketSession, K12RequestInfo>
    {
        readonly object _syncObject = new object();
        public override string Name
        {
            get { return "59"; }
        }

        public override void ExecuteCommand(K12SocketSession session, K12RequestInfo requestInfo)
        {
            try
            {
                // The lock makes concurrent "59" requests through this command run their handlers
                // one at a time, never overlapping.
                lock (_syncObject)
                {
                    string json = Encoding.UTF8.GetString(requestInfo.Body);
                    FlashDiskShareCammandHandler flashDiskShareCammandHandler = new FlashDiskShareCammandHandler();
                    flashDiskShareCammandHandler.Execute(json);
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error("Command:" + Name + ".Exception", ex);
            }
        }
    }
}
